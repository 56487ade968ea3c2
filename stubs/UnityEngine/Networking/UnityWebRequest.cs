// Stand-in for UnityEngine (the Unity engine, not available here): UnityWebRequest, real HTTP through HttpClient and file:// reads.
// The transfer runs in the background; its data reaches the handlers on the main thread as the loop polls the operation.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        private static readonly HttpClient s_Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentQueue<byte[]> m_Chunks = new ConcurrentQueue<byte[]>();
        private CancellationTokenSource m_Cancel;
        private Task m_Task;
        private string m_Error;
        private long m_ResponseCode;
        private long m_ContentLength = -1;
        private bool m_NetworkError;
        private bool m_IsDone;
        private bool m_Aborted;

        public UnityWebRequest()
        {
            method = kHttpVerbGET;
        }

        public UnityWebRequest(string url) : this()
        {
            this.url = url;
        }

        public UnityWebRequest(string url, string method) : this()
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }

        public string method { get; set; }

        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public bool disposeDownloadHandlerOnDispose { get; set; } = true;

        /// <summary>
        /// Stored but never read in this stub, while in Unity it turns on chunked transfer encoding
        /// for the upload.
        /// </summary>
        public bool chunkedTransfer { get; set; }

        public long responseCode
        {
            get { return m_ResponseCode; }
        }

        public string error
        {
            get { return m_Error; }
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public bool isNetworkError
        {
            get { return m_NetworkError; }
        }

        public bool isHttpError
        {
            get { return m_ResponseCode >= 400; }
        }

        public ulong downloadedBytes { get; private set; }

        public float downloadProgress
        {
            get
            {
                if (m_IsDone)
                {
                    return 1f;
                }
                return m_ContentLength > 0 ? Mathf.Clamp01((float)downloadedBytes / m_ContentLength) : 0f;
            }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            string boundary = "----" + Guid.NewGuid().ToString("N");
            MemoryStream body = new MemoryStream();
            foreach (IMultipartFormSection section in multipartFormSections)
            {
                string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + section.sectionName + "\""
                    + (section.fileName != null ? "; filename=\"" + section.fileName + "\"" : "") + "\r\n"
                    + (section.contentType != null ? "Content-Type: " + section.contentType + "\r\n" : "") + "\r\n";
                byte[] headBytes = System.Text.Encoding.UTF8.GetBytes(head);
                body.Write(headBytes, 0, headBytes.Length);
                byte[] data = section.sectionData ?? new byte[0];
                body.Write(data, 0, data.Length);
                body.Write(new byte[] { 13, 10 }, 0, 2);
            }
            byte[] tail = System.Text.Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
            body.Write(tail, 0, tail.Length);
            UnityWebRequest request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(body.ToArray()));
            request.uploadHandler.contentType = "multipart/form-data; boundary=" + boundary;
            return request;
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString((s ?? "").Replace("+", " "));
        }

        public void SetRequestHeader(string name, string value)
        {
            m_RequestHeaders[name] = value;
        }

        public string GetResponseHeader(string name)
        {
            return m_ResponseHeaders.TryGetValue(name, out string value) ? value : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return new Dictionary<string, string>(m_ResponseHeaders);
        }

        /// <summary>
        /// A second call here starts another transfer on the same object, while Unity throws, since
        /// a request can be sent only once.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0)
            {
                m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            }
            byte[] body = uploadHandler?.data;
            string contentType = uploadHandler?.contentType;
            m_Task = Task.Run(() => Transfer(body, contentType, m_Cancel.Token));
            return new UnityWebRequestAsyncOperation(this);
        }

        private async Task Transfer(byte[] body, string contentType, CancellationToken token)
        {
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    // "file://" + an absolute path, with any number of slashes, as Unity reads it.
                    string path = Uri.UnescapeDataString(url.Substring(5));
                    while (path.StartsWith("//"))
                    {
                        path = path.Substring(1);
                    }
                    byte[] bytes = File.ReadAllBytes(path);
                    m_ContentLength = bytes.Length;
                    m_Chunks.Enqueue(bytes);
                    return;
                }
                using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), new Uri(url)))
                {
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        if (contentType != null)
                        {
                            message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                        }
                    }
                    foreach (KeyValuePair<string, string> header in m_RequestHeaders)
                    {
                        if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                        {
                            message.Content.Headers.Remove(header.Key);
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token))
                    {
                        m_ResponseCode = (long)response.StatusCode;
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                        {
                            m_ResponseHeaders[header.Key] = string.Join(", ", header.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                        {
                            m_ResponseHeaders[header.Key] = string.Join(", ", header.Value);
                        }
                        m_ContentLength = response.Content.Headers.ContentLength ?? -1;
                        if (m_ResponseCode >= 400)
                        {
                            m_Error = "HTTP/1.1 " + m_ResponseCode + " " + response.ReasonPhrase;
                        }
                        using (Stream stream = await response.Content.ReadAsStreamAsync(token))
                        {
                            byte[] buffer = new byte[64 * 1024];
                            int read;
                            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                            {
                                byte[] chunk = new byte[read];
                                Buffer.BlockCopy(buffer, 0, chunk, 0, read);
                                m_Chunks.Enqueue(chunk);
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                m_NetworkError = true;
                m_Error = m_Aborted ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                m_NetworkError = true;
                m_Error = e is UriFormatException ? "Malformed URL" : "Cannot connect to destination host";
            }
        }

        // Main thread: hands the received data to the download handler; true once the transfer has ended.
        internal bool Poll()
        {
            if (m_IsDone)
            {
                return true;
            }
            bool finished = m_Task == null || m_Task.IsCompleted;
            while (m_Chunks.TryDequeue(out byte[] chunk))
            {
                downloadedBytes += (ulong)chunk.Length;
                if (downloadHandler != null && !m_NetworkError)
                {
                    downloadHandler.ReceiveDataInternal(chunk, m_ContentLength);
                }
            }
            if (!finished)
            {
                return false;
            }
            m_IsDone = true;
            if (downloadHandler != null)
            {
                downloadHandler.CompleteInternal(m_Error == null);
            }
            return true;
        }

        public void Abort()
        {
            m_Aborted = true;
            m_Cancel?.Cancel();
        }

        public void Dispose()
        {
            m_Cancel?.Cancel();
            if (disposeDownloadHandlerOnDispose)
            {
                downloadHandler?.Dispose();
            }
            // The upload handler is disposed on every call here, while Unity skips it when
            // disposeUploadHandlerOnDispose is false.
            uploadHandler?.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }

        public override float progress
        {
            get { return webRequest.downloadProgress; }
        }

        internal override bool Poll()
        {
            return webRequest.Poll();
        }
    }

    public class DownloadHandler : IDisposable
    {
        private readonly MemoryStream m_Buffer = new MemoryStream();

        public bool isDone { get; private set; }

        public byte[] data
        {
            get { return GetData(); }
        }

        public string text
        {
            get { return GetText(); }
        }

        protected virtual byte[] GetData()
        {
            return m_Buffer.ToArray();
        }

        protected virtual string GetText()
        {
            byte[] bytes = GetData();
            return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
        }

        protected virtual bool ReceiveData(byte[] data, int dataLength)
        {
            m_Buffer.Write(data, 0, dataLength);
            return true;
        }

        protected virtual void ReceiveContentLengthHeader(ulong contentLength)
        {
            ReceiveContentLength((int)contentLength);
        }

        // The older form of ReceiveContentLengthHeader, which that calls by default.
        protected virtual void ReceiveContentLength(int contentLength)
        {
        }

        protected virtual float GetProgress()
        {
            return isDone ? 1f : 0f;
        }

        protected virtual void CompleteContent()
        {
        }

        private bool m_LengthSent;

        internal void ReceiveDataInternal(byte[] chunk, long contentLength)
        {
            // The length is passed on just before the first chunk is handed over, so a response
            // with an empty body never reports it, while Unity reports it when the header arrives.
            if (!m_LengthSent && contentLength >= 0)
            {
                m_LengthSent = true;
                ReceiveContentLengthHeader((ulong)contentLength);
            }
            ReceiveData(chunk, chunk.Length);
        }

        internal void CompleteInternal(bool success)
        {
            isDone = true;
            CompleteContent();
        }

        public virtual void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }

        public string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public interface IMultipartFormSection
    {
        string sectionName { get; }

        byte[] sectionData { get; }

        string fileName { get; }

        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public MultipartFormDataSection(string name, byte[] data)
        {
            sectionName = name;
            sectionData = data;
        }

        public string sectionName { get; private set; }

        public byte[] sectionData { get; private set; }

        public string fileName
        {
            get { return null; }
        }

        public string contentType
        {
            get { return null; }
        }
    }
}
