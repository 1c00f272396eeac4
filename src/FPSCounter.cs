/*
 * Counts rendered frames and shows a frame rate on a UI Text, refreshed every two seconds of game
 * time. It also keeps streaming-related Text references and values in static fields, so other code
 * can reach them without an instance. Start wires up the child Text components once, and Update
 * does the per-frame counting.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour {
	public Text fpsCountText;
	public Text liveText;
	public Text streammingInfoText; 
	/// <summary>
	/// Static, so every FPSCounter shares it, and the last instance to run Start decides which Text
	/// it refers to.
	/// </summary>
	public static Text packetId;
    public static Text framePacketNum = null;

	private int frameCount;
	private float nextUpdateTime;
	private float fps;
    private int liveNum;
    
    private float updateRate = 2.0f; 

	private static int _framePacketId;
    private static int _framePacketNum;
    private static uint _packetNum;
    
	void Start () 
	{
		nextUpdateTime = Time.time;
		// transform.Find returns null when no child has this exact name, and reading .gameObject
		// from null throws, so the object needs children named PacketId and FramePacketNum.
		packetId = transform.Find ("PacketId").gameObject.GetComponent<Text> ();
        framePacketNum = transform.Find("FramePacketNum").gameObject.GetComponent<Text>();
        streammingInfoText.enabled = true;
	}

	void Update()
	{
		frameCount ++;
		if(Time.time > nextUpdateTime)
		{
			// The divisor is always updateRate, not the measured time, so 120 frames in a window
			// shows 60. Start sets nextUpdateTime to the current time, so the first window closes
			// on the next frame with 2 frames counted and shows 1.
			fps = frameCount / updateRate;
			fpsCountText.text = string.Format("{0}", (int)fps);
			frameCount = 0;
			nextUpdateTime = Time.time + updateRate;
		}
	}

	private void updateStreammingInfo()
    {
        float totalBytes = TCPSocketManager.Instance.getTotalReceivedBytes();
        
        if (totalBytes>0)
        {
            float pastTime = Time.time - TCPSocketManager.Instance.startTime; 
            float totalKb = totalBytes / 1024;
            float bandwidth = totalKb / pastTime;  
             
            streammingInfoText.text = string.Format("{0}KB/s, total: {1}KB, unhandled packet: {2}, streamBufer: {3}; {4}",
                (int)bandwidth,
                (int)totalKb,
                TCPSocketManager.Instance.getUnhandledPacket(),
                StreamDataManager.Instance.getStreamPacketCount(0),
                StreamDataManager.Instance.getStreamPacketCount(1)
            );
        }
        else
        {
            streammingInfoText.text = string.Format("unhandled packet: {0}", 
                TCPSocketManager.Instance.getUnhandledPacket()
            );
        } 
	}

	public static void setFramePacketId(int val)
	{
		_framePacketId = val;
	}

    public static void setFramePacketNum(int val)
    {
        _framePacketNum = val;
    }
    
    public static void setpacketNum(uint val)
    {
        _packetNum = val;
    }
}
