/*
 * Double-buffers 65536-byte arrays: setWriteBuffer copies into the array not being read, and
 * swapBuffer flips which one getReadBuffer returns.
 */
using UnityEngine;
using System;
public class ColorArrayBufferManager {

	static int readBufferIndex = 0;

	static byte[][] buffers = new byte[][] { new byte[65536], new byte[65536] }; // two buffers
	
	public static void Init()
	{
	}

	public static void setWriteBuffer(byte[] buffer)
	{
		int writeBufferIndex = (readBufferIndex + 1 ) % 2;
		// Longer input throws; shorter input leaves older bytes in the tail.
		buffer.CopyTo(buffers[writeBufferIndex], 0);
	}

	public static byte[] getReadBuffer()
	{
		return buffers[readBufferIndex];
	}

	public static void swapBuffer()
	{
		readBufferIndex = (readBufferIndex + 1 ) % 2;
	}

}
