/*
 * Buffers frame byte arrays in one queue per stream index, sized by GameDefine.streamNum. Instance
 * creates a persistent GameObject and calls init on first use. Producers enqueue frames with
 * addFrameData, and getFrameData hands them out.
 */
using System.Collections.Generic;
using UnityEngine;

public class StreamDataManager : MonoBehaviour
{
	Queue<byte[]>[] streamArray;

	private static StreamDataManager instance;

	public static StreamDataManager Instance
	{
		get {
			if (null == instance) {
				GameObject go = new GameObject("StreamDataManager");
				instance = go.AddComponent<StreamDataManager>();
				instance.init();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	void OnDestroy()
	{
		instance = null;
	}

	public void init()
	{
		streamArray = new Queue<byte[]>[GameDefine.streamNum];
		for (int i = 0; i < GameDefine.streamNum; i++){
			streamArray[i] = new Queue<byte[]>();
		}
	}

	/// <summary>
	/// A negative index, the default, clears every queue.
	/// </summary>
	public void clear(int streamIdx = -1)
	{
		if (streamIdx >= 0) {
			streamArray[streamIdx].Clear();
		} else {
			for (int i = 0; i < GameDefine.streamNum; ++i) {
				streamArray[i].Clear();
			}
		}
	}

	private Queue<byte[]> getStreamQueue (int streamIdx)
	{
		return streamArray[streamIdx];
	}

	public void addFrameData(int streamIdx, byte[] frameData)
	{
		Queue<byte[]> stream = getStreamQueue(streamIdx);
		stream.Enqueue(frameData);
	}

	/// <summary>
	/// Always leaves at least one frame queued: with 0 or 1 frames it returns null. Below 20 it
	/// returns the oldest frame. At 20 or more it discards frames that checkDrop flags until one
	/// passes, returning null if all are dropped. For example, 25 queued with the first three
	/// flagged returns the fourth and leaves 21.
	/// </summary>
	public byte[] getFrameData(int streamIdx)
	{
		Queue<byte[]> stream = getStreamQueue(streamIdx);
		if (stream.Count > 1) {
			if (stream.Count >= 20) {
				while (stream.Count > 0) {
					byte[] frameData = stream.Dequeue();
					bool drop = checkDrop(frameData);
					if (!drop) {
						return frameData;
					}	
				}
				return null;
			} else {
				return stream.Dequeue();
			}
		}

		return null;
	}

	public int getStreamPacketCount(int streamIdx)
	{
		Queue<byte[]> stream = getStreamQueue(streamIdx);
		return null != stream ? stream.Count : 0;
	}

	/// <summary>
	/// Frames whose fifth byte equals 0x61 are droppable; frames shorter than 5 bytes never are.
	/// </summary>
	bool checkDrop(byte[] data)
	{
		if (data.Length >= 5 &&
		    data[4] == 0x61) {
			return true;
		}
		return false;
	}
}
