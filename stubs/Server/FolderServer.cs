// Replacement for the update server, the config server and the report endpoint the launcher calls:
// serves the files of a local folder over http on 127.0.0.1 (404 for what the folder lacks), and
// answers the report endpoint. Every request is recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LocalServer
{
    public sealed class FolderServer : IDisposable
    {
        public const string ReportPath = "/dot/recordMsgOther.php";

        readonly HttpListener mListener = new HttpListener();
        readonly List<string> mRequests = new List<string>();
        readonly Thread mThread;

        public readonly string Root;
        public readonly string BaseUrl;

        public FolderServer(string root)
        {
            Root = Path.GetFullPath(root);
            Directory.CreateDirectory(Root);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            mListener.Prefixes.Add(BaseUrl);
            mListener.Start();
            mThread = new Thread(Serve) { IsBackground = true, Name = "FolderServer" };
            mThread.Start();
        }

        /// <summary>Path and query of every request so far, in arrival order.</summary>
        public List<string> Requests
        {
            get
            {
                lock (mRequests)
                {
                    return new List<string>(mRequests);
                }
            }
        }

        void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = mListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(ctx);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("FolderServer: " + e.Message);
                }
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
            lock (mRequests)
            {
                mRequests.Add(Uri.UnescapeDataString(ctx.Request.Url.PathAndQuery));
            }
            byte[] body;
            if (path == ReportPath)
            {
                body = Encoding.UTF8.GetBytes("ok");
            }
            else
            {
                string file = Path.GetFullPath(Path.Combine(Root, path.TrimStart('/')));
                if (!file.StartsWith(Root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(file))
                {
                    ctx.Response.StatusCode = 404;
                    ctx.Response.Close();
                    return;
                }
                body = File.ReadAllBytes(file);
            }
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
