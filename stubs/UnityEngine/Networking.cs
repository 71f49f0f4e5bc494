// Stand-in for the engine's web requests (UnityEngine.Networking, WWW): http(s) through HttpClient,
// file:// and plain paths from the file system. Errors read as the engine words them.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data
        {
            get { return m_Data; }
        }

        public string text
        {
            get { return m_Data == null ? null : System.Text.Encoding.UTF8.GetString(m_Data); }
        }

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();

        readonly System.Collections.Generic.Dictionary<string, string> m_Headers = new System.Collections.Generic.Dictionary<string, string>();
        volatile bool m_Done;
        string m_Error;
        bool m_NetworkError;
        bool m_HttpError;
        long m_ResponseCode;
        byte[] m_Result;
        CancellationTokenSource m_Cancel;

        public string url;
        public string method = "GET";
        public int timeout;
        public DownloadHandler downloadHandler;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest req = new UnityWebRequest(uri);
            req.downloadHandler = new DownloadHandlerBuffer();
            return req;
        }

        public void SetRequestHeader(string name, string value)
        {
            m_Headers[name] = value;
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        public string error
        {
            get { return m_Done ? m_Error : null; }
        }

        public bool isNetworkError
        {
            get { return m_Done && m_NetworkError; }
        }

        public bool isHttpError
        {
            get { return m_Done && m_HttpError; }
        }

        /// <summary>
        /// This stub reports 0 until the request finishes and then 1, and downloadedBytes below
        /// stays 0 until then; the engine updates both as data arrives.
        /// </summary>
        public float downloadProgress
        {
            get { return m_Done ? 1f : 0f; }
        }

        public ulong downloadedBytes
        {
            get { return m_Done && m_Result != null ? (ulong)m_Result.Length : 0UL; }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            op.webRequest = this;
            op.m_IsDone = () => m_Done;
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0)
            {
                m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            Task.Run(() => Run(m_Cancel.Token));
            return op;
        }

        async Task Run(CancellationToken token)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using (HttpRequestMessage msg = new HttpRequestMessage(new HttpMethod(method), url))
                    {
                        foreach (var h in m_Headers)
                        {
                            msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        using (HttpResponseMessage resp = await s_Client.SendAsync(msg, token))
                        {
                            m_ResponseCode = (long)resp.StatusCode;
                            m_Result = await resp.Content.ReadAsByteArrayAsync(token);
                            if (m_ResponseCode >= 400)
                            {
                                m_HttpError = true;
                                m_Error = "HTTP/1.1 " + m_ResponseCode + " " + resp.ReasonPhrase;
                            }
                        }
                    }
                }
                else
                {
                    string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
                    if (File.Exists(path))
                    {
                        m_Result = File.ReadAllBytes(path);
                        m_ResponseCode = 200;
                    }
                    else
                    {
                        m_ResponseCode = 404;
                        m_HttpError = true;
                        m_Error = "HTTP/1.1 404 Not Found";
                    }
                }
            }
            catch (OperationCanceledException)
            {
                m_NetworkError = true;
                m_Error = "Request timeout";
            }
            catch (Exception)
            {
                // Every failure other than cancellation gives this one message in this stub, while
                // the engine words other causes differently, such as a host it cannot resolve.
                m_NetworkError = true;
                m_Error = "Cannot connect to destination host";
            }
            if (downloadHandler != null)
            {
                downloadHandler.m_Data = m_Result;
            }
            m_Done = true;
        }

        public void Dispose()
        {
            if (downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting
        {
            get { return !m_Request.isDone; }
        }

        public bool isDone
        {
            get { return m_Request.isDone; }
        }

        public float progress
        {
            get { return m_Request.downloadProgress; }
        }

        public string error
        {
            get { return m_Request.error; }
        }

        public byte[] bytes
        {
            get { return m_Request.downloadHandler.data; }
        }

        public void Dispose()
        {
            m_Request.Dispose();
        }
    }
}
