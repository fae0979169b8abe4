// Stand-in for UnityEngine.Networking: real HTTP through HttpClient (which honours HTTP_PROXY), off the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler { internal byte[] data; public string contentType = "application/json"; }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

    public class DownloadHandler
    {
        internal byte[] bytes;
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public override bool isDone => request.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>
        /// Every request times out after 10 seconds here; Unity's timeout defaults to 0, which
        /// means no limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        WWWForm form;
        volatile bool done;
        public bool isDone => done;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        /// <summary>
        /// Progress jumps from 0 to 1 here, where Unity reports fractions while the body downloads.
        /// </summary>
        public float downloadProgress => done ? 1 : 0;
        Dictionary<string, string> headers = new Dictionary<string, string>();

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Post(string uri, WWWForm form) =>
            new UnityWebRequest(uri, "POST") { form = form, downloadHandler = new DownloadHandlerBuffer() };

        /// <summary>Requests still in flight; a frame waits for them, so simulated time does not pass a request by.</summary>
        internal static int pending;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            System.Threading.Interlocked.Increment(ref pending);
            Task.Run(async () =>
            {
                try
                {
                    var message = new HttpRequestMessage(new HttpMethod(method), url);
                    if (form != null) message.Content = new FormUrlEncodedContent(form.fields);
                    else if (uploadHandler?.data != null)
                    {
                        message.Content = new ByteArrayContent(uploadHandler.data);
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    using var response = await client.SendAsync(message);
                    responseCode = (long)response.StatusCode;
                    // Only the content headers are kept, so GetResponseHeader finds none of the
                    // other response headers that Unity would return.
                    foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(",", h.Value);
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (downloadHandler != null) downloadHandler.bytes = body;
                    if (response.IsSuccessStatusCode) result = Result.Success;
                    else { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase; }
                }
                catch (Exception e)
                {
                    result = Result.ConnectionError;
                    error = e.GetBaseException().Message;
                }
                finally { done = true; System.Threading.Interlocked.Decrement(ref pending); }
            });
            return new UnityWebRequestAsyncOperation { request = this };
        }

        public string GetResponseHeader(string name) => headers.TryGetValue(name, out var v) ? v : null;
        /// <summary>
        /// Dispose does nothing here; in Unity it releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
