/*
 * Wraps a single Unity WWW request and awaits it by polling once per frame through UniRx. Polling
 * ends when the request finishes, reports an error, is cancelled, or makes no progress for longer
 * than timeoutSeconds. The static helpers build a client for host plus path and tie an outside
 * CancellationToken to cancel. Read-only properties pass through to the WWW once a request exists
 * and return null or 0 before that or after Dispose. The timeout flag and the disposed flag
 * override what isDone and error report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UniRx;

public class HttpClient : IDisposable
{
    /// <summary>
    /// This is the stall limit in seconds, measured from the last change in progress rather than
    /// from when the request started.
    /// </summary>
    public const float defaultTimeoutSeconds = 30.0f;

    UnityEngine.WWW wwwClient;
    string wwwUrl;
    bool disposed;
    bool isTimeout;
    bool canceled;
    CancellationTokenSource cancellationTokenSource;

    public WWW www { get { return wwwClient; } }

    /// <summary>
    /// A timed-out request counts as done even though the WWW never finished. After Dispose the WWW
    /// is null, so the disposed flag decides the result.
    /// </summary>
    public bool isDone
    {
        get
        {
            if (isTimeout) return true;
            if (www != null) return www.isDone;
            if (disposed) return true;
            return false;
        }
    }
    public byte[] bytes
    {
        get
        {
            // The body is withheld whenever the WWW reports an error, so callers get null rather
            // than a partial response.
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                return www.bytes;
            }
            return null;
        }
    }
    public string text
    {
        get
        {
            if (www != null && string.IsNullOrEmpty(www.error))
            {
                return www.text;
            }
            return null;
        }
    }

    public string error
    {
        get
        {
            // The order of these checks matters: a timeout reports "timeout" even if the WWW has
            // its own error, and only a disposed client with no WWW reports "disposed". Before any
            // request, the result is null.
            if (isTimeout)
                return "timeout";
            if (www != null)
                return www.error;
            if (disposed)
                return "disposed";
            return null;
        }
    }

    public Dictionary<string, string> responseHeaders
    {
        get
        {
            if (www != null) return www.responseHeaders;
            return null;
        }
    }
    public int bytesDownloaded
    {
        get
        {
            if (www != null) return www.bytesDownloaded;
            return 0;
        }
    }
    public string url
    {
        get
        {
            if (www != null)
                return www.url;
            return wwwUrl;
        }
    }
    public float progress
    {
        get
        {
            if (www != null) return www.progress;
            return 0;
        }
    }

    public float uploadProgress
    {
        get
        {
            if (www != null) return www.uploadProgress;
            return 0;
        }
    }
    public AudioClip audioClip
    {
        get
        {
            if (www != null)
                return www.GetAudioClip();
            return null;
        }
    }

    public Texture2D texture
    {
        get
        {
            if (www != null)
                return www.texture;
            return null;
        }
    }

    public Texture2D textureNonReadable
    {
        get
        {
            if (www != null)
                return www.textureNonReadable;
            return null;
        }
    }

    #region Timeout
    public bool isCanceled { get { return canceled; } }
    /// <summary>
    /// For example, with 30 seconds, progress stuck at 0.4 for 31 seconds times out. A long request
    /// that keeps advancing never does.
    /// </summary>
    public float timeoutSeconds { get; set; }

    ~HttpClient()
    {
        // Passes false so the finalizer never touches the WWW object.
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes repeated calls no-ops. Only the Dispose() path releases the WWW and
        // clears it, after which the properties fall back to their no-request values.
        if (!disposed)
        {
            disposed = true;
            if (disposing && wwwClient != null)
            {
                wwwClient.Dispose();
                wwwClient = null;
            }
        }
    }

    #endregion

    #region Async


    public static async Task<HttpClient> post(string host, string path, byte[] data, Dictionary<string, string> headers, CancellationToken ct,float timeout = defaultTimeoutSeconds)
    {
        var httpClient = new HttpClient(host, path);
        httpClient.timeoutSeconds = timeout;
        // When ct is cancelled, cancel runs and the polling loop throws OperationCanceledException
        // on its next pass.
        ct.Register(httpClient.cancel);

        // response callback and cancel.
        return await httpClient.post(data, headers);
    }

    public static async Task<HttpClient> download(string host, string path, float timeoutSeconds, CancellationToken ct)
    {
        var httpClient = new HttpClient(host, path);
        // The timeout is set before the request starts, because the loop reads it on every frame.
        httpClient.timeoutSeconds = timeoutSeconds;
        ct.Register(httpClient.cancel);

        // response callback and cancel.
        return await httpClient.download();
    }

    public void cancel()
    {
        if (cancellationTokenSource != null)
        {
            // Nulling the source makes a second cancel a no-op. The polling loop holds its own
            // copy of the token, so it still sees the cancellation.
            cancellationTokenSource.Cancel();
            cancellationTokenSource = null;
            canceled = true;
        }
    }
    #endregion
    public HttpClient(string host, string path)
    {
        // No separator is added between host and path. Only spaces are escaped, so "a b.png"
        // becomes "a%20b.png".
        this.wwwUrl = host + path.Replace(" ", "%20");

        // init parameter
        timeoutSeconds = defaultTimeoutSeconds;
    }


    private async Task<HttpClient> download()
    {
        wwwClient = new WWW(url);

        float lastTime = Time.realtimeSinceStartup;
        float lastProgress = 0;

        cancellationTokenSource = new CancellationTokenSource();
        var ct = cancellationTokenSource.Token;

        while (wwwClient != null)
        {
            // Each pass checks cancellation first, then throws Exception carrying the WWW error
            // text, then stops if the request is done, and only then checks for a stall.
            ct.ThrowIfCancellationRequested();

            var error = wwwClient.error;
            if (!String.IsNullOrEmpty(error))
            {
                throw new System.Exception(error);
            }
            if (wwwClient.isDone)
                break;

            var currentTime = Time.realtimeSinceStartup;
            var currentProgress = wwwClient.progress;
            // Any change in progress, however small, resets the clock. With a 30-second limit,
            // progress at 0.2 when t is 10 and still 0.2 when t is 40.5 gives 30.5 > 30, so the
            // request times out.
            if (Math.Abs(currentProgress - lastProgress) < float.Epsilon)
            {
                if (currentTime - lastTime > timeoutSeconds)
                {
                    // isTimeout is set before throwing, so isDone and error report the timeout to
                    // anyone still holding the client.
                    isTimeout = true;
                    throw new System.TimeoutException();
                }
            }
            else
            {
                lastTime = currentTime;
                lastProgress = currentProgress;
            }

            // This resumes on the next Update frame, so the loop runs at most once per frame on
            // Unity's main loop. realtimeSinceStartup keeps the stall clock independent of
            // Time.timeScale.
            await Observable.NextFrame(FrameCountType.Update).GetAwaiter();
        }

        // Returns the client itself, so the caller reads text, bytes or headers from it.
        return this;
    }
    public async Task<HttpClient> post(byte[] data, Dictionary<string, string> headers)
    {
        // Each instance carries one request; a second post on the same client throws
        // InvalidOperationException.
        if (wwwClient != null) throw new InvalidOperationException();

        // Passing a body to WWW sends the request as a POST with the given headers.
        wwwClient = new WWW(url, data, headers);

        float lastTime = Time.realtimeSinceStartup;
        float lastProgress = 0;

        cancellationTokenSource = new CancellationTokenSource();
        var ct = cancellationTokenSource.Token;

        while (wwwClient != null)
        {
            ct.ThrowIfCancellationRequested();
            var error = wwwClient.error;
            if (!String.IsNullOrEmpty(error))
            {
                throw new System.Exception(error);
            }
            if (wwwClient.isDone)
                break;

            var currentTime = Time.realtimeSinceStartup;
            var currentProgress = wwwClient.progress;
            if (Math.Abs(currentProgress - lastProgress) < float.Epsilon)
            {
                if (currentTime - lastTime > timeoutSeconds)
                {
                    isTimeout = true;
                    throw new System.TimeoutException();
                }
            }
            else
            {
                lastTime = currentTime;
                lastProgress = currentProgress;
            }
            await Observable.NextFrame(FrameCountType.Update).GetAwaiter();
        }

        return this;
    }

    /// <summary>
    /// from www to audioclip.
    /// </summary>
    public AudioClip getAudioClipStream(bool threeD, AudioType type = AudioType.UNKNOWN)
    {
        if (wwwClient == null) return null;
        // The second argument asks WWW for a streamed clip, so playback can begin before the
        // download completes. With no request, the result is null.
        return wwwClient.GetAudioClip(threeD, true, type);
    }

    IEnumerator waitResponse(Action<HttpClient> callback)
    {
        float lastTime = Time.realtimeSinceStartup;
        float lastProgress = 0;
        while (wwwClient != null)
        {
            if (wwwClient.isDone || !string.IsNullOrEmpty(wwwClient.error))
                break;

            var currentTime = Time.realtimeSinceStartup;
            var currentProgress = wwwClient.progress;
            if (Math.Abs(currentProgress - lastProgress) < float.Epsilon)
            {
                if (currentTime - lastTime > timeoutSeconds)
                {
                    isTimeout = true;
                    break;
                }
            }
            else
            {
                lastTime = currentTime;
                lastProgress = currentProgress;
            }

            yield return null;
        }
        if (callback != null) callback(this);
    }
}
