/*
 * Plays an RTSP stream onto this object's renderer through a native plugin. openStreamThenDecode
 * starts a background thread that retries opening the URL set by ChangeSourceUrl. Meanwhile a
 * coroutine checks every frame until the open succeeds, then creates or reuses the main texture,
 * hands its native pointer to the plugin, and starts a decode thread and a render coroutine. The
 * threads and coroutines share plain bool flags: openSuccess and retryFailed report the open
 * result, interruptOpenSource and keepDecode ask the threads to stop, and finishFlag carries the
 * replay end signal to Update. Disabling or destroying the component stops everything through
 * closeAllTask.
 */
using System;
using System.Collections;
using System.Threading;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SceneManagement;

//=============================================================================
// rtsp client

[RequireComponent(typeof(Renderer))]
public class RTSPTexture : MonoBehaviour
{
	//=========================================================================
	// Dll Interface

	const string libName = "RTSPUnityPlugin";

	[DllImport(libName, EntryPoint = "SetTimeFromUnity")]
	static extern void SetTimeFromUnity(float t);
	[DllImport(libName, EntryPoint = "GetRenderEventFunc")]
	private static extern IntPtr GetRenderEventFunc();
	[DllImport(libName, EntryPoint = "rtspRenderFrame")]
	static extern int rtspRenderFrame();

	//=========================================================================
	// FFmpeg Interface

	[DllImport(libName, EntryPoint = "SetSourceUrl")]
	private static extern int SetSourceUrl(string rtsp_uri, ref int srcWidth, ref int srcHeight , int timeoutSeconds);
	[DllImport(libName, EntryPoint = "SetTargetTexture")]
	static extern int SetTargetTexture(IntPtr texture, int h, int w);

	[DllImport(libName, EntryPoint = "ReadAndDecode")]
	static extern int ReadAndDecode(int timeoutSeconds);
	[DllImport(libName, EntryPoint = "interruptStream")]
	static extern void interruptStream();
	[DllImport(libName, EntryPoint = "CloseStream")]
	static extern void CloseStream();

	//=========================================================================
	bool readFrameYet = true;

	/// <summary>
	/// Raised on the first rendered frame after each call to openStreamThenDecode.
	/// </summary>
	public event Action onReadFirstFrame;
	public GameObject loadingEffect;

	/// <summary>
	/// 表示是否為重播狀態
	/// </summary>
	public bool replayState = false;

	// 是否跑到終點一次
	bool finishFlag = false;

	/// <summary>
	/// 播放到相同內容格數時的錯誤訊息
	/// 發生這個錯誤時，會關閉視訊串流
	/// </summary>
	public Action breakCallback;

	string url = string.Empty;
	/// <summary>
	/// Timeout for the first open attempt; every retry uses double this.
	/// </summary>
	int rtspTimeout = 5; // seconds
	Material cachedMaterial;

	bool retryFailed = false;
	bool openSuccess = false;
	bool interruptOpenSource = false;
	Thread openSourceThread = null;
	Thread decodeThread = null;
	Coroutine openRoutine = null;
	Coroutine renderRoutine = null;
	bool keepDecode = false;
	int retryCount = 0;

	// Use this for initialization
	void Start ()
	{
		cachedMaterial = GetComponent<Renderer>().material;
	}

	void OnEnable()
	{
		// 用來避免被Disable時設為true
		// 開啟時設為false
		interruptOpenSource = false;
		// Shows the loading effect until CallPluginAtEndOfFrames gets a frame; loadingEffect must
		// be assigned.
		loadingEffect.SetActive(true);
	}

	/// <summary>
	/// Order matters. The open coroutine stops first so it cannot start decoding after the threads
	/// are gone. The stop flags are set before each Join so both loops can exit. CloseStream runs
	/// last, once no thread still uses the stream.
	/// </summary>
	void closeAllTask()
	{
		if (null != openRoutine) this.StopCoroutine(openRoutine);
		StopRender();
		interruptOpenSource = true;
		interruptStream();
		keepDecode = false;
		if(null != openSourceThread)
		{
			// The open thread checks interruptOpenSource only after a failed attempt, so this
			// waits for any SetSourceUrl call in progress to return.
			openSourceThread.Join();
			openSourceThread = null;
		}
		if(null != decodeThread)
		{
			decodeThread.Join();
			decodeThread = null;
		}
		CloseStream();
	}

	void Update()
	{
		// finishFlag is set on the decode thread; raising breakCallback here keeps the callback on
		// the main thread.
		if (finishFlag)
		{
			finishFlag = false;
			if (breakCallback != null) breakCallback();
		}
	}

	void OnDestroy()
	{
		closeAllTask();

		// Destroys the material taken from the renderer in Start, along with whatever main texture
		// it holds.
		if (null != cachedMaterial)
		{
			Texture cachedTexture = cachedMaterial.mainTexture;
			if (null != cachedTexture)
			{
				Debug.Log("destroy texture");
				cachedMaterial.mainTexture = null;
				DestroyImmediate(cachedTexture);
			}

			DestroyImmediate(cachedMaterial);
			cachedMaterial = null;
		}
	}

	void OnDisable()
	{
		closeAllTask();
	}

	void threadOpenSource()
	{
		// With an empty URL the thread ends at once without setting openSuccess or retryFailed, so
		// waitSourceOpen keeps checking until closeAllTask stops it.
		if ( string.Empty != url )
		{
			// Start values passed by ref; after a successful open they are copied to GameDefine as
			// the source size.
			int widthSrc = 360, heightSrc = 640;
			while (true)
			{
				// retryCount is only ever incremented. Once any attempt in this component has
				// failed, every later attempt, including those of later opens, waits 10 seconds
				// instead of 5.
				float timeout = retryCount == 0? rtspTimeout : rtspTimeout*2;
				int retOpen = SetSourceUrl(url, ref widthSrc, ref heightSrc, (int)timeout);
				if (retOpen >= 0)
				{
					openSuccess = true;
					Debug.LogWarning("open Success");
					GameDefine.webCamWidth = widthSrc;
					GameDefine.webCamHeight = heightSrc;
					break;
				}

				// Checked only after a failure, so the loop retries without limit until it opens
				// or closeAllTask sets the flag.
				if(interruptOpenSource)
				{
					Debug.Log("try open interrupted");
					retryFailed = true;
					break;
				}
				retryCount++;
			}
		}
	}

	void openSource()
	{
		finishFlag = false;
		retryFailed = false;
		openSuccess = false;
		openRoutine = this.StartCoroutine(waitSourceOpen());
		openSourceThread = new Thread(threadOpenSource);
		openSourceThread.IsBackground = true;
		openSourceThread.Start();
	}
	/// <summary>
	/// Checks once per frame and ends after handling a successful open, or when retryFailed is set.
	/// </summary>
	IEnumerator waitSourceOpen() 
	{
		while (!retryFailed)
		{
			if (openSuccess) {
				Texture cachedTexture = cachedMaterial.mainTexture;
				// An existing texture is reused as it is; its size is not compared with the new
				// source.
				if (null == cachedTexture) {
					cachedTexture = createSatisfyTexture (GameDefine.webCamWidth, GameDefine.webCamHeight);
					cachedMaterial.mainTexture = cachedTexture;
				}

				// ffmpeg 把texture的指標塞進去
				int retSetTexture = SetTargetTexture (cachedTexture.GetNativeTexturePtr (), cachedTexture.height, cachedTexture.width);
				// Disabling the component runs closeAllTask through OnDisable before the error
				// message is shown.
				if (retSetTexture < 0) {
					// 開啟串流失敗
					this.enabled = false;
					AppManager.Instance.showErrMsgThenBackToLobby (LanguageService.Instance.getFromFile ("STREAM_INVALID", "猫儿加载视频掉包啦…"));
				} else {
					// 開始解封包
					doDecode ();
					// 開始轉換成材質
					renderRoutine = this.StartCoroutine (CallPluginAtEndOfFrames ());
				}
				break;            
			}
			yield return null;
		}
	}

	void threadDecode()
	{
		// 只有"重播"需要避免重複相同畫面太多而錯誤地結束串流。
		// 又為了避免增加錯誤機率，故以背景線程來計算。
		if (replayState)
		{
			// Twenty consecutive zero results, at least 0.05 s apart, mean at least one second
			// without a new frame before finishFlag is raised.
			const int expectedLoopSize = 20;
			DateTime passingTime = DateTime.Now;
			int repeatDecodeTimes = 0;
			int lastDecodeResult = 0;

			while ( keepDecode )
			{
				// 用系統當下時間算多久執行一次
				if (DateTime.Compare(passingTime, DateTime.Now) < 0)
				{
					// The next call is allowed 0.05 s after this one starts; until then the loop
					// spins without sleeping.
					passingTime = DateTime.Now;
					// 0.05s
					passingTime = passingTime.AddSeconds(0.05);

					int ret = ReadAndDecode(30);
					if (ret == 0)
					{
						// Only consecutive zeros count: results 0, 0, 1, 0 leave the counter at 1,
						// 2, 2, then 1, because a zero after a non-zero result starts over.
						if (lastDecodeResult != 0) repeatDecodeTimes = 0;
						repeatDecodeTimes += 1;
						// 有非常久沒解到新畫面
						if (repeatDecodeTimes == expectedLoopSize)
						{
							finishFlag = true;
							break;
						}
					}
					lastDecodeResult = ret;
					// A negative result ends decoding in both modes.
					if (ret < 0) break;
				}
			}
		}
		else
		{
			while(keepDecode)
			{
				// Decodes back to back until keepDecode is cleared or the plugin returns a
				// negative value, passing 30 as its timeout in seconds.
				int ret = ReadAndDecode(30);
				if(ret < 0) break;
			}
		}
		Debug.Log("threadDecode Loop End");
	}
	void doDecode()
	{
		// Set before the thread starts so its loop does not exit at once.
		keepDecode = true;
		decodeThread = new Thread(threadDecode);
		decodeThread.Start();
	}

	/// <summary>
	/// ARGB32 without mipmaps; Apply uploads the empty texture before its native pointer is handed
	/// to the plugin.
	/// </summary>
	Texture2D createSatisfyTexture(int width, int height)
	{
		Debug.Log("new rtsp texture");
		Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		texture.filterMode = FilterMode.Bilinear;
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.Apply();
		return texture;
	}

	public void openStreamThenDecode()
	{
		// Re-arms onReadFirstFrame for this stream.
		readFrameYet = true;
		openSource();
	}

	public void StopRender()
	{
		if (null != renderRoutine) StopCoroutine(renderRoutine);
	}

	public void ChangeSourceUrl(string url)
	{
		this.url = url;
	}

	private void fireFirstFrameEvent()
	{
		// readFrameYet is cleared only when a handler runs, so a handler added after the first
		// frame still fires on the next one.
		if ( onReadFirstFrame != null && readFrameYet )
		{
			readFrameYet = false;
			onReadFirstFrame ();
		}
	}

	IEnumerator CallPluginAtEndOfFrames()
	{
		while (true)
		{
			// Wait until all frame rendering is done
			yield return new WaitForEndOfFrame();

			SetTimeFromUnity (Time.timeSinceLevelLoad);
			
			// A positive result means a frame was drawn. The loop keeps running until StopRender
			// or closeAllTask stops the coroutine.
			int retFrame = rtspRenderFrame ();
			if (retFrame > 0) {
				if (loadingEffect.activeInHierarchy) {
					loadingEffect.SetActive (false);
				}
				fireFirstFrameEvent ();
			}
		}
	}
}
