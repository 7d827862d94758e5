using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SylaTra.Tests
{
    /// <summary>Serves the test's pages on 127.0.0.1.</summary>
    internal sealed class PageServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> pages;

        public PageServer(Dictionary<string, string> pages)
        {
            this.pages = pages;
            Port = FreePort();
            // HttpListener prefixes must end with '/', which Root always does.
            listener.Prefixes.Add(Root);
            listener.Start();
            // A background thread, so a test that throws before Dispose cannot keep the process
            // alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get; private set; }

        public string Root
        {
            get { return "http://127.0.0.1:" + Port + "/"; }
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the thread.
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string html;
                // An unknown path leaves html null, and the reply is 404 with a "not found" body.
                context.Response.StatusCode = pages.TryGetValue(context.Request.Url.AbsolutePath, out html) ? 200 : 404;
                byte[] body = Encoding.UTF8.GetBytes(html ?? "not found");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
