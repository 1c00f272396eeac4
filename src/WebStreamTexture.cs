/*
 * Creates an RGBA32 texture of GameDefine.webCamWidth by webCamHeight on this renderer's own
 * material and passes its native pointer to the native decoder chosen by streamIdx when the
 * component is enabled. While enabled, a coroutine takes byte arrays from StreamDataManager once
 * per rendered frame and hands them to that decoder, which draws into the texture. Disabling stops
 * the loop, clears that channel and frees the decoder. Awake must run before OnEnable, because
 * OnEnable reads the texture that Awake put on the material.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;


[RequireComponent(typeof(Renderer))]
public class WebStreamTexture : MonoBehaviour
{
	/// <summary>
	/// Picks both the decoder entry points and the StreamDataManager channel; only 0 and 1 have
	/// decoder calls.
	/// </summary>
	public int streamIdx;

	private const string libName = "RTSPUnityPlugin";

	[DllImport (libName)]
	private static extern void DecodeLogEnable();

	[DllImport (libName)]
	private static extern int initDecoder (int sourceWidth, 
	                                      int sourceHeight, 
	                                      IntPtr texture, 
	                                      int targetWidth, 
	                                      int targetHeight);

	[DllImport (libName)]
	private static extern int initDecoder_1 (int sourceWidth, 
	                                       int sourceHeight, 
	                                       IntPtr texture, 
	                                       int targetWidth, 
	                                       int targetHeight);

	[DllImport (libName)]
	private static extern int freeDecoder ();

	[DllImport (libName)]
	private static extern int freeDecoder_1 ();

	private Material cachedMaterial;

	private Coroutine decodeRoutine;
	
	// Static
	private static Queue<byte[]> frameDataQueue = new Queue<byte[]>();
	
	// Video frame treatment
	[DllImport (libName)]
	private static extern int bufferDecode (
		byte[] buffer,
		int bufSize);

	[DllImport (libName)]
	private static extern int bufferDecode_1 (
		byte[] buffer,
		int bufSize);

    private bool readFrameYet = true;

    public event Action onReadFirstFrame;

    void Awake()
    {
		Renderer r = this.GetComponent<Renderer>();
		if (null == r) {
			Debug.Log("renderer null");
		}
        // Reading material gives this renderer its own material instance, which OnDestroy destroys
        // along with its texture.
        cachedMaterial = r.material;

        Texture2D tex;
		if (streamIdx == 0) {
			tex = new Texture2D (GameDefine.webCamWidth, GameDefine.webCamHeight, TextureFormat.RGBA32, false);  
		} else {
			tex = new Texture2D (GameDefine.webCamWidth, GameDefine.webCamHeight, TextureFormat.RGBA32, false);  
		}
        tex.filterMode = FilterMode.Bilinear;
        tex.wrapMode = TextureWrapMode.Clamp;
        // Apply uploads the texture, so a native texture exists before OnEnable asks for its
        // pointer.
        tex.Apply();
        cachedMaterial.mainTexture = tex;
    }

    void OnDestroy()
    {

        if (null != decodeRoutine)
        {
            StopCoroutine(decodeRoutine);
            decodeRoutine = null;
        }
        if (null != cachedMaterial)
        {
            Texture tex = cachedMaterial.mainTexture;
            if (null != tex)
            {
                DestroyImmediate(tex);
                cachedMaterial.mainTexture = null;
            }
            DestroyImmediate(cachedMaterial);
			cachedMaterial = null;
        }

    }



    void OnEnable()
    {
		Texture tex = cachedMaterial.mainTexture;
		int ret = -1;
		if( streamIdx == 0 ) {
			// Source and target sizes are both the webcam size, and the decoder draws straight
			// into this texture through its native pointer.
			ret = initDecoder(GameDefine.webCamWidth, GameDefine.webCamHeight, tex.GetNativeTexturePtr(), GameDefine.webCamWidth, GameDefine.webCamHeight);
		} else if ( streamIdx == 1 ) {
			ret = initDecoder_1(GameDefine.webCamWidth, GameDefine.webCamHeight, tex.GetNativeTexturePtr(), GameDefine.webCamWidth, GameDefine.webCamHeight);
		}
		// A negative result shows an error and returns to the lobby without starting the decode
		// loop.
		if (0 > ret)
		{
			Debug.Log("initDecoder Error");
			AppManager.Instance.showErrMsgThenBackToLobby( LanguageService.Instance.getFromFile("STREAM_INVALID","猫儿加载视频掉包啦…"));
			return;
		}
     	decodeRoutine = StartCoroutine(decodeAndRender());
    }

    void OnDisable()
    {
		// The loop stops before the decoder is freed, so no bufferDecode call runs after
		// freeDecoder.
		if (null != decodeRoutine) {
			StopCoroutine(decodeRoutine);
			decodeRoutine = null;
		}
		
		StreamDataManager.Instance.clear(streamIdx);
		
		if( streamIdx == 0 ) {
		   freeDecoder();
		} else {
		   freeDecoder_1();
		}
    }

    /// <summary>
    /// Listeners run one frame later and only once per loop start, because readFrameYet is cleared
    /// before the yield; with no listeners the flag stays set.
    /// </summary>
    IEnumerator fireFirstFrameEvent()
    {
        if (null != onReadFirstFrame)
        {
            if (readFrameYet)
            {
                readFrameYet = false;
                yield return null;
                onReadFirstFrame();

				Debug.LogWarning("onRenderFirstFrame");
            }
        }
    }

	private IEnumerator decodeAndRender()
	{
		Debug.Log ("start decode And Render: "+streamIdx+" readFrameYet: "+ readFrameYet);
		// Reset on every start, so each enable can fire onReadFirstFrame again.
		readFrameYet = true;

		while (true)
		{
			// Waiting for the end of each frame limits decoding to at most one packet per rendered
			// frame.
			yield return new WaitForEndOfFrame();

			byte[] frameData = StreamDataManager.Instance.getFrameData(streamIdx);

			// A null from getFrameData means no packet was ready, and the loop waits for the next
			// frame.
			if (null != frameData)
			{
				if(streamIdx == 0) {
					int ret = bufferDecode(frameData, frameData.Length);
					// A positive result counts as a shown frame; fireFirstFrameEvent ignores every
					// call after the first.
					if (ret > 0)
					{
						StartCoroutine(fireFirstFrameEvent());
					}
				} else if( streamIdx == 1 ) {
					int ret = bufferDecode_1(frameData, frameData.Length);
					if (ret > 0) {
					}
				}
			}
		}
	}
}
