// Stand-in for the browser part of Internet Explorer's WebBrowser control (SHDocVw), which no
// registry serves and Mono can't host. It is no renderer: it loads a page over http, https or file,
// and reports its text, its <title> and the addresses its window.open calls ask for.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace SHDocVw
{
    public class WebBrowser
    {
        private int navigation;

        /// <summary>Raised on the caller's thread once a page has loaded.</summary>
        public event Action<WebPage> DocumentComplete;

        /// <summary>Raised on the caller's thread with the address and the error when a page can't load.</summary>
        public event Action<string, string> NavigateError;

        /// <summary>Starts loading the address and returns at once; a later call replaces an earlier one.</summary>
        public void Navigate2(string url)
        {
            int current = Interlocked.Increment(ref navigation);
            SynchronizationContext caller = SynchronizationContext.Current ?? new SynchronizationContext();
            Task.Run(() => Load(url)).ContinueWith(task => caller.Post(delegate
            {
                if (current != navigation) return;
                if (task.Exception == null)
                {
                    if (DocumentComplete != null) DocumentComplete(task.Result);
                }
                else if (NavigateError != null)
                {
                    NavigateError(url, task.Exception.GetBaseException().Message);
                }
            }, null));
        }

        private static WebPage Load(string url)
        {
            Uri address = new Uri(url);
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                return WebPage.Parse(address, client.DownloadString(address));
            }
        }
    }

    public class WebPage
    {
        private static readonly Regex TitleTag = new Regex(@"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex WindowOpen = new Regex(@"window\.open\(\s*['""]([^'""]*)['""]");
        private static readonly Regex Hidden = new Regex(@"<(script|style|title)[^>]*>.*?</\1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Tag = new Regex(@"<[^>]*>");

        public string Url { get; private set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public IList<string> PopUps { get; private set; }

        public static WebPage Parse(Uri address, string html)
        {
            WebPage page = new WebPage();
            page.Url = address.ToString();
            Match title = TitleTag.Match(html);
            page.Title = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : page.Url;
            string text = Tag.Replace(Hidden.Replace(html, " "), " ");
            page.Text = Regex.Replace(WebUtility.HtmlDecode(text), @"[ \t]*(\r?\n[ \t]*)+", Environment.NewLine).Trim();
            page.PopUps = new List<string>();
            foreach (Match open in WindowOpen.Matches(html))
                page.PopUps.Add(new Uri(address, open.Groups[1].Value).ToString());
            return page;
        }
    }
}
