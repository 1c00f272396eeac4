/*
 * Switches the visible video between a URL stream texture and socket stream textures. It moves
 * their RectTransforms shiftAmount units off screen rather than relying on hiding alone.
 * prepareToSwap records the current and next views and parks next off screen while reactivating
 * it; swap then hides current and moves next to showPos. In audience mode swap runs at once, while
 * in playing mode it waits for the front texture's first frame, so the old view stays up until
 * then. bindTexture must run before the other methods.
 */
using System;
using UnityEngine;

public class StreamTextureManager : MonoBehaviour
{
	/// <summary>
	/// Only read here; as a static float it starts at 0.
	/// </summary>
	static float frontYshift;
	static float shiftAmount = 6000f;
	Vector3 showPos = new Vector3(0, -75, 0);

	[HideInInspector]
	public WebStreamTexture socketStreamTexture_front;
	[HideInInspector]
	public RectTransform socketStreamTexture_side;
	[HideInInspector]
	public RTSPTexture httpUrlTexture;

	[HideInInspector]
	public int currentStreamId;

	static RectTransform currentTextureTransform;
	static RectTransform nextTextureTransform;

	private static StreamTextureManager instance;
	public static StreamTextureManager Instance { get { return instance; } }
	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void bindTexture(WebStreamTexture frontSource, RectTransform sideSource, RTSPTexture urlSource)
	{
		this.socketStreamTexture_front = frontSource;
		this.socketStreamTexture_side = sideSource;
		this.socketStreamTexture_front.onReadFirstFrame += swap;
		this.httpUrlTexture = urlSource;
	}

	/// <summary>
	/// Enabling sets the URL before activating and opening the stream; disabling stops rendering
	/// before deactivating.
	/// </summary>
	public void showUrlTexture(Boolean enable, string url = "")
	{
		if (enable) {
			httpUrlTexture.ChangeSourceUrl(url);
			httpUrlTexture.gameObject.SetActive(enable);
			httpUrlTexture.openStreamThenDecode();
           
		} else {
			httpUrlTexture.StopRender();
			httpUrlTexture.gameObject.SetActive(enable);
		}
	}

	public void showSocketTexture(Boolean enable)
	{
		socketStreamTexture_front.gameObject.SetActive(enable);
	}

	/// <summary>
	/// PLAYING places the front texture on screen and the side texture shiftAmount higher, then
	/// prepares a swap from the URL view to the socket view's parent. Any other mode hides the URL
	/// view, prepares the reverse swap, opens channel 0 and swaps at once.
	/// </summary>
	public void switchMode(GAME_CLOW_MODE mode)
	{
        if (mode==GAME_CLOW_MODE.PLAYING)
        {
			socketStreamTexture_front.GetComponent<RectTransform>().localPosition = new Vector3(showPos.x,frontYshift, showPos.z);
			socketStreamTexture_side.localPosition = new Vector3(showPos.x,showPos.y+shiftAmount, showPos.z);
			prepareToSwap(httpUrlTexture.GetComponent<RectTransform>(), socketStreamTexture_front.transform.parent.GetComponent<RectTransform>());
        }
        else
        {
			if (httpUrlTexture.gameObject.activeInHierarchy)
			{
				httpUrlTexture.gameObject.SetActive(false);
			}

			prepareToSwap(socketStreamTexture_front.transform.parent.GetComponent<RectTransform>(), httpUrlTexture.GetComponent<RectTransform>());
            showUrlTexture(true, getAudienceUrl(DataStore.player.currentArcadeId, 0));
			currentStreamId = 0;
			swap();
		}

		// force GC
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
	}

	/// <summary>
	/// The parity of currentStreamId picks the camera. Going from 0 to 1 gives activeIdx 1, so the
	/// front texture moves to y 6000 + frontYshift and the side texture to y 0.
	/// </summary>
	public void swapCamera()
	{
		currentStreamId++;
		int activeIdx = currentStreamId % 2;
		int deactiveIdx = (activeIdx + 1) % 2;
		socketStreamTexture_front.GetComponent<RectTransform>().localPosition = 
			new Vector3(showPos.x, shiftAmount * activeIdx + frontYshift, showPos.z);
		socketStreamTexture_side.localPosition =
			new Vector3(showPos.x, shiftAmount * deactiveIdx, showPos.z);
	}

	/// <summary>
	/// For arcade 12 and channel 0 this gives "{streamHost}/zldr/12_0.flv".
	/// </summary>
	private string getAudienceUrl(int arcadeId, int channel)
	{
        string rtmpHost = "zldr";
		return string.Format("{0}/{1}/{2}_{3}.flv", DataStore.streamHost, rtmpHost, arcadeId, channel);
	}
	private void prepareToSwap (RectTransform current, RectTransform next)
	{
		currentTextureTransform = current;
		nextTextureTransform = next;
		nextTextureTransform.localPosition = new Vector3(showPos.x + shiftAmount, showPos.y, showPos.z);
        // Deactivating before reactivating makes an already active object still pass through
        // OnDisable and OnEnable.
        if (next.gameObject.activeSelf) {
            next.gameObject.SetActive(false);
        }

		next.gameObject.SetActive(true);
	}

	void swap()
	{
		currentTextureTransform.localPosition = new Vector3(showPos.x + shiftAmount, showPos.y, showPos.z);
		currentTextureTransform.gameObject.SetActive(false);

		if (nextTextureTransform.gameObject.name == "urlStreamTexture") {
			nextTextureTransform.localPosition = new Vector3(showPos.x, showPos.y, showPos.z);
		} else {
			nextTextureTransform.localPosition = new Vector3(showPos.x, showPos.y, showPos.z);
		} 
	}
}
