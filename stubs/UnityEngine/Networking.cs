// Stand-in for the Unity engine's UnityWebRequest and its handlers (UnityEngine.Networking) and WWWForm: real HTTP through HttpClient, completed by the player loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
namespace UnityEngine.Networking
{
    public partial class DownloadHandler : IDisposable
    {
        internal byte[] m_data;
        internal bool m_done;
        public byte[] data { get { return m_data; } }
        /// <summary>
        /// This always decodes the bytes as UTF-8, whereas Unity picks the encoding from the
        /// charset in the response's Content-Type header and uses UTF-8 only when there is none.
        /// </summary>
        public string text { get { return m_data == null ? null : Encoding.UTF8.GetString(m_data); } }
        public string error { get; internal set; }
        public virtual void Dispose() { }
        internal virtual void Receive(byte[] bytes) { m_data = bytes; m_done = true; }
    }
    public sealed partial class DownloadHandlerBuffer : DownloadHandler
    {
    }
    public sealed partial class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_texture;
        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable argument is ignored, whereas in Unity it decides whether the decoded
        /// texture's pixels stay readable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { if (m_texture == null && m_data != null) { m_texture = new Texture2D(2, 2); m_texture.LoadImage(m_data); } return m_texture; } }
        /// <summary>
        /// This stub gives null when the request has no DownloadHandlerTexture, whereas Unity
        /// throws an exception.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerTexture)?.texture; }
    }
    public sealed partial class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_path;
        public DownloadHandlerFile(string path) { m_path = path; }
        /// <summary>
        /// The append argument is ignored, so Receive always overwrites the file, whereas Unity
        /// appends to an existing file when append is true.
        /// </summary>
        public DownloadHandlerFile(string path, bool append) { m_path = path; }
        internal override void Receive(byte[] bytes)
        {
            var dir = System.IO.Path.GetDirectoryName(m_path);
            if (!string.IsNullOrEmpty(dir)) System.IO.Directory.CreateDirectory(dir);
            System.IO.File.WriteAllBytes(m_path, bytes);
            base.Receive(bytes);
        }
    }
    public sealed partial class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// <summary>
        /// These constructors ignore their url, version, hash and crc arguments, so no CRC check is
        /// made, whereas Unity's handler uses them to check and cache the downloaded bundle.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { }
    }
    public partial class DownloadHandlerAudioClip : DownloadHandler
    {
        /// <summary>
        /// The url and audioType arguments are ignored, so the handler only keeps the raw bytes,
        /// whereas Unity decodes them into an AudioClip of that type.
        /// </summary>
        public DownloadHandlerAudioClip(string url, AudioType audioType) { }
    }

    public partial class UploadHandler : IDisposable
    {
        internal byte[] m_data;
        public byte[] data { get { return m_data; } }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }
    public sealed partial class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { m_data = data; } }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request, Func<bool> poll) : base(poll) { webRequest = request; }
        public UnityWebRequest webRequest { get; internal set; }
    }

    public partial class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, UseCookies = false });
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
        CancellationTokenSource m_cts;
        Task m_task;
        bool m_done;
        UnityWebRequestAsyncOperation m_op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri.ToString(); }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone { get { return m_done; } }

        public void SetRequestHeader(string name, string value) { m_headers[name] = value; }
        public string GetRequestHeader(string name) { return m_headers.TryGetValue(name, out var v) ? v : null; }
        public Dictionary<string, string> GetResponseHeaders() { return m_done ? new Dictionary<string, string>(m_responseHeaders) : null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_op != null) return m_op;
            m_cts = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            m_task = Task.Run(Run);
            m_op = new UnityWebRequestAsyncOperation(this, () => m_task.IsCompleted);
            m_op.m_onComplete = Finish;
            return m_op;
        }

        byte[] m_body; long m_code; string m_error; Result m_result; Dictionary<string, string> m_respHeaders;
        async Task Run()
        {
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null && uploadHandler.data != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.data);
                    var ct = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
                    msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var kv in m_headers)
                {
                    if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { if (msg.Content != null) { msg.Content.Headers.Remove("Content-Type"); msg.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value); } continue; }
                    if (!msg.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && msg.Content != null) msg.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
                using (var resp = await s_client.SendAsync(msg, m_cts.Token).ConfigureAwait(false))
                {
                    m_code = (long)resp.StatusCode;
                    m_body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    m_respHeaders = new Dictionary<string, string>();
                    foreach (var h in resp.Headers) m_respHeaders[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) m_respHeaders[h.Key] = string.Join(", ", h.Value);
                    if (m_code >= 400) { m_result = Result.ProtocolError; m_error = "HTTP/1.1 " + m_code + " " + resp.ReasonPhrase; }
                    else m_result = Result.Success;
                }
            }
            catch (OperationCanceledException) { m_result = Result.ConnectionError; m_error = m_aborted ? "Request aborted" : "Request timeout"; }
            catch (Exception ex) { m_result = Result.ConnectionError; m_error = "Cannot connect to destination host (" + ex.Message + ")"; }
        }

        void Finish()
        {
            responseCode = m_code;
            error = m_error;
            result = m_result;
            if (m_respHeaders != null) m_responseHeaders = m_respHeaders;
            if (m_body != null && downloadHandler != null)
            {
                try { downloadHandler.Receive(m_body); } catch (Exception ex) { result = Result.DataProcessingError; error = ex.Message; }
            }
            m_done = true;
        }

        bool m_aborted;
        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in (e ?? Encoding.UTF8).GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    public static partial class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null); }
    }
}
