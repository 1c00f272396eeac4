/*
 * Holds the single TCP connection to the game server. Connect resolves the host, connects
 * synchronously and starts a receive thread that feeds every received chunk into a new
 * S2CPacketManager. SendData starts asynchronous sends while connected. Close aborts the thread,
 * shuts down the socket and destroys the packet manager; it runs on destroy, and from
 * checkConnected when the link is down.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class TCPSocketManager : MonoBehaviour {
	/// <summary>
	/// Static, so the connection belongs to the class rather than to one component.
	/// </summary>
	private static Socket clientSocket = null;
	private static TCPSocketManager instance = null;

	public static TCPSocketManager Instance
	{
		get
		{
			if(null == instance)
			{
				GameObject go = new GameObject("TCPSocketManager");
				instance = go.AddComponent<TCPSocketManager>();
			}		
			return instance;
		}
	}

	private Thread receiveThread;

	uint totalReceivedBytes;
	uint recvPacketCount;
	S2CPacketManager s2cPacketManager;

	void OnDestroy()
	{
		Close();
	}

	public float startTime;

	/// <summary>  
	/// 连接服务端  
	/// </summary>  
	/// <param name="IP">IP</param>  
	/// <param name="Port">Port</param>
	public void Connect(string IP, int Port)
	{

		// Writes to the singleton's field through instance, so call this through Instance.
		try
		{
			instance.s2cPacketManager = S2CPacketManager.Create();
			IPAddress ipaddress = AlmeRexUtil.resolveHost(IP, Port.ToString());
			clientSocket = new Socket(ipaddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			clientSocket.Connect(new IPEndPoint(ipaddress, Port));

			receiveThread = new Thread(new ThreadStart(receiveTask));
			receiveThread.Start();

			totalReceivedBytes = 0;
			startTime = Time.time;
		}
		catch (SocketException ex)
		{
			Debug.LogException(ex);
		}

	}
	public bool isConnected
	{
		get
		{
			if(null != clientSocket)
			{
				return clientSocket.Connected;
			}
			return false;
		}
	}

	/// <summary>
	/// Returns the state seen before closing, so false also means everything was released.
	/// </summary>
	public bool checkConnected()
	{
		var ret = this.isConnected;
		if(!this.isConnected)
			this.Close();

		return ret;
	}
	/// <summary>  
	/// 发送数据  
	/// </summary>  
	/// <param name="data">data</param>  
	public void SendData(byte[] data)
	{
		if(this.isConnected)
		{
			// A new SocketAsyncEventArgs for each send; the call returns without waiting for the
			// data to go out.
			SocketAsyncEventArgs sendArgs = new SocketAsyncEventArgs();
			sendArgs.SetBuffer(data, 0, data.Length);
			clientSocket.SendAsync(sendArgs);
		}
	}

	// ---------------------------
	public void Close()
	{
		if(null != receiveThread)
		{
			// The receive thread is stopped before the socket and packet manager it uses are
			// released.
			receiveThread.Abort();
			receiveThread = null;
		}
		if(null != clientSocket)
		{
			if(clientSocket.Connected)
			{
				clientSocket.Shutdown(SocketShutdown.Both);
			}
			clientSocket.Close();
			clientSocket = null;
		}
		if(null != s2cPacketManager)
		{
			DestroyImmediate(s2cPacketManager.gameObject);
			s2cPacketManager = null;
		}
	}

	public uint getTotalReceivedBytes()
	{
		return totalReceivedBytes;
	}
	public int getUnhandledPacket()
	{
		if(null != s2cPacketManager)
		{
			return s2cPacketManager.queueCount();
		}
		return 0;
	}

	void receiveTask()
	{        
		// Chunks of up to 1024 bytes are copied out and passed to handlePacket on this thread,
		// which restores the message boundaries.
		byte[] recvBytes = new byte[1024];
		while(true)
		{   
			int readBytes = 0;
			try
			{
				readBytes = clientSocket.Receive(recvBytes, recvBytes.Length, 0);
			}
			catch (SocketException) { } // 連線重置或出錯：同對方已關閉連線

			// Zero bytes means the peer closed; a SocketException leaves readBytes at 0 and ends
			// the loop the same way.
			if(readBytes > 0)
			{
				totalReceivedBytes += (uint)readBytes;
				recvPacketCount++;
				FPSCounter.setpacketNum( recvPacketCount );

				var newBuffer = new byte[readBytes];
				Buffer.BlockCopy(recvBytes, 0, newBuffer, 0, readBytes);
				s2cPacketManager.handlePacket(newBuffer);
			}
			else
			{
				// 對方已關閉連線
				break;
			}
		}

	} // end background
}
