// Stand-in of the Unity engine: UnityWebRequest, handed on to System.Net.Http. A coroutine that
// yields the request waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler { internal byte[] data; }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Requests give up after 20 seconds, while Unity's UnityWebRequest has no timeout unless
        /// one is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string url;
        public string method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;

        /// <summary>Null when the request succeeded.</summary>
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
            op.task = Send();
            return op;
        }

        async System.Threading.Tasks.Task Send()
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    request.Content = new ByteArrayContent(uploadHandler.data);
                    // Of the headers set, only Content-Type is sent, and only with a body; Unity
                    // sends every header set on the request.
                    if (headers.TryGetValue("Content-Type", out string type)) request.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                }
                HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (downloadHandler != null) downloadHandler.bytes = body;
                if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose() { }
    }
}
