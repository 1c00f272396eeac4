// Stand-in for Unity's WWW and UnityWebRequest: real HTTP(S) through System.Net.Http. Every server certificate is
// accepted (the server stand-in's is self-signed), and the host map (UNITY_HOST_MAP="name=address,...") sends the fixed outside hosts that
// the scripts name to addresses on this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    static class Web
    {
        static HttpClient client;
        internal static HttpClient http
        {
            get
            {
                if (client != null) return client;
                System.Net.ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
                var handler = new HttpClientHandler { UseCookies = false, ServerCertificateCustomValidationCallback = (m, c, ch, e) => true };
                return client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) };
            }
        }

        /// <summary>Rewrites the host of a URL through the host map.</summary>
        internal static string map(string url)
        {
            var setting = Environment.GetEnvironmentVariable("UNITY_HOST_MAP");
            Uri uri;
            if (string.IsNullOrEmpty(setting) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) return url;
            foreach (var pair in setting.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                if (kv.Length == 2 && string.Equals(kv[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    return uri.Scheme + "://" + kv[1].Trim() + uri.PathAndQuery;
            }
            return url;
        }

        internal class Result
        {
            // As in the player, a request is never done in the frame that started it.
            readonly int startFrame = Player.frameCount;
            public volatile bool finished;
            public bool done { get { return finished && Player.frameCount > startFrame; } }
            public string error;
            public long code;
            public byte[] body = new byte[0];
            public Dictionary<string, string> headers = new Dictionary<string, string>();
        }

        internal static Result send(string method, string url, byte[] body, Dictionary<string, string> headers)
        {
            var result = new Result();
            Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(new HttpMethod(method), map(url));
                    string contentType = null;
                    if (headers != null)
                        foreach (var h in headers)
                        {
                            if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) { }
                        }
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                    }
                    using (var resp = await http.SendAsync(req).ConfigureAwait(false))
                    {
                        result.code = (long)resp.StatusCode;
                        foreach (var h in resp.Headers.Concat(resp.Content.Headers)) result.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        result.body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!resp.IsSuccessStatusCode) result.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    var inner = e;
                    while (inner.InnerException != null) inner = inner.InnerException;
                    result.error = inner.Message;
                }
                result.finished = true;
            });
            return result;
        }
    }

    public partial class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
        public byte[] data { get { return System.Text.Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); } }
    }

    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Web.Result result;
        public WWW(string url) { this.url = url; result = Web.send("GET", url, null, null); }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            result = Web.send(postData == null ? "GET" : "POST", url, postData ?? null, headers);
        }
        public string url { get; private set; }
        public bool isDone { get { return result.done; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return result.done ? result.error : null; } }
        public byte[] bytes { get { return result.done ? result.body : new byte[0]; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public int bytesDownloaded { get { return bytes.Length; } }
        /// <summary>
        /// Progress jumps from 0 straight to 1 when the request is done, unlike Unity, which
        /// reports fractional progress while the transfer runs.
        /// </summary>
        public float progress { get { return result.done ? 1f : 0f; } }
        public float uploadProgress { get { return result.done ? 1f : 0f; } }
        public Dictionary<string, string> responseHeaders { get { return result.headers; } }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        /// <summary>
        /// Returns an empty clip named after the URL, with no audio decoded from the downloaded
        /// bytes, unlike Unity, which builds the clip from the response.
        /// </summary>
        public AudioClip GetAudioClip() { return new AudioClip { name = url }; }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(); }
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) { return GetAudioClip(); }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        /// <summary>
        /// Dispose does nothing here, unlike Unity, which releases the request.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public partial class DownloadHandler : IDisposable
    {
        internal byte[] received = new byte[0];
        public byte[] data { get { return received; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(received); } }
        public bool isDone { get; internal set; }
        internal virtual void receive(byte[] body) { received = body; isDone = true; }
        public void Dispose() { }
    }
    public partial class DownloadHandlerBuffer : DownloadHandler { }
    public partial class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        internal override void receive(byte[] body) { System.IO.File.WriteAllBytes(path, body); base.receive(body); }
    }
    public partial class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored; the texture is built the same way either way.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(received); return t; } }
    }
    public partial class UploadHandler : IDisposable { internal byte[] payload; public byte[] data { get { return payload; } } public string contentType { get; set; } public void Dispose() { } }
    public partial class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { payload = data; } }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public partial class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        Web.Result result;
        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }
        public string url { get; set; }
        public string method { get; set; } = "GET";
        /// <summary>
        /// The timeout is ignored here: every request uses the shared client's fixed 60-second
        /// limit, unlike Unity, which aborts the request after this many seconds.
        /// </summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get { return result != null && result.done; } }
        public bool isNetworkError { get { return isDone && result.error != null && result.code == 0; } }
        public bool isHttpError { get { return isDone && result.code >= 400; } }
        public string error { get { return isDone ? result.error : null; } }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            if (uploadHandler != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
            result = Web.send(method, url, uploadHandler == null ? null : uploadHandler.payload, headers);
            var ctx = System.Threading.SynchronizationContext.Current;
            Task.Run(async () =>
            {
                while (!result.done) await Task.Delay(5).ConfigureAwait(false);
                ctx.Post(_ => { if (result.error == null || result.body.Length > 0) downloadHandler.receive(result.body); op.complete(); }, null);
            });
            return op;
        }
        public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }
        /// <summary>
        /// Abort does nothing here: the request runs to the end and still completes the operation,
        /// unlike Unity, which cancels it.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }
        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            var r = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), uploadHandler = new UploadHandlerRaw(form.data) { contentType = "application/x-www-form-urlencoded" } };
            return r;
        }
        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(postData)) { contentType = "application/x-www-form-urlencoded" } };
        }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }

    public static partial class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() }; }
        /// <summary>
        /// The nonReadable flag is ignored; this gives the same request as the one-argument
        /// overload.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) { return GetTexture(uri); }
    }
}
