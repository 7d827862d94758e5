// Stand-in for the ActiveX wrapper of Internet Explorer's WebBrowser control (AxInterop.SHDocVw),
// which no registry serves and Mono's AxHost can't host. It is a plain Control that drives the
// SHDocVw stand-in, shows a loaded page's text (or the error) and raises the control's events.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxSHDocVw
{
    public class AxWebBrowser : Control, ISupportInitialize
    {
        private readonly SHDocVw.WebBrowser browser = new SHDocVw.WebBrowser();
        private readonly Label view = new Label();

        public AxWebBrowser()
        {
            view.BackColor = System.Drawing.Color.White;
            view.Padding = new Padding(4);
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
            browser.DocumentComplete += Browser_DocumentComplete;
            browser.NavigateError += (url, message) => view.Text = url + Environment.NewLine + message;
        }

        public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
        public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
        public event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;

        public AxHost.State OcxState { get; set; }

        /// <summary>The browser object behind the control, which a NewWindow2 handler hands back as the new window.</summary>
        public object Application
        {
            get { return browser; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>
        /// Only the URL is used here. The real control also applies the flags, target frame, post
        /// data and headers.
        /// </summary>
        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            browser.Navigate2(Convert.ToString(URL));
        }

        private void Browser_DocumentComplete(SHDocVw.WebPage page)
        {
            view.Text = page.Text;
            if (TitleChange != null) TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent(page.Title));
            foreach (string popUp in page.PopUps)
            {
                DWebBrowserEvents2_NewWindow3Event open = new DWebBrowserEvents2_NewWindow3Event(false, page.Url, popUp);
                if (NewWindow3 != null) NewWindow3(this, open);
                // A ppDisp that a handler sets is never read, so no new window is hosted in it as
                // the real control would.
                if (!open.cancel && NewWindow2 != null) NewWindow2(this, new DWebBrowserEvents2_NewWindow2Event());
            }
        }
    }

    public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);
    public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);
    public delegate void DWebBrowserEvents2_NewWindow3EventHandler(object sender, DWebBrowserEvents2_NewWindow3Event e);

    public class DWebBrowserEvents2_TitleChangeEvent
    {
        public string text;

        public DWebBrowserEvents2_TitleChangeEvent(string text)
        {
            this.text = text;
        }
    }

    public class DWebBrowserEvents2_NewWindow2Event
    {
        public object ppDisp;
    }

    public class DWebBrowserEvents2_NewWindow3Event
    {
        public bool cancel;
        public string bstrUrlContext;
        public string bstrUrl;

        public DWebBrowserEvents2_NewWindow3Event(bool cancel, string bstrUrlContext, string bstrUrl)
        {
            this.cancel = cancel;
            this.bstrUrlContext = bstrUrlContext;
            this.bstrUrl = bstrUrl;
        }
    }

    public class DWebBrowserEvents2_DocumentCompleteEvent
    {
        public object uRL;
    }

    public class DWebBrowserEvents2_NavigateErrorEvent
    {
    }
}
