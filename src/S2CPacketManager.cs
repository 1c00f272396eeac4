/*
 * Reassembles length-prefixed server messages from arbitrary TCP fragments and dispatches them on
 * the Unity main thread. handlePacket runs on TCPSocketManager's receive thread. It appends each
 * fragment to an accumulation buffer, reads the 4-byte size once enough bytes exist, then cuts out
 * each complete body and enqueues it. Update drains the queue, and dispatch splits off the first
 * body byte as the protocol code for S2CPacketDispatcher. The queue is shared between the two
 * threads.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using System.Runtime.InteropServices;



/* Format
 * 
 * +------------+--------------+------------+------  + ... +
 * |      4 bytes TOTAL SIZE   | 1byte type |         Packet
 * +------------+--------------+------------+------ + ... +
 *                                   <--- total size --->  
 */



enum S2C_PROTOCAL
{
    T_IDENTIFY_FINISH,  // = 0,
    T_STREAMING,        // = 1,
    T_ROUND_RESULT,     // = 2,

    T_CONTINUE_RESULT   // = 3      指令成功或失敗將收到此訊息, 並註明失敗原因
};


public class S2CPacketManager : MonoBehaviour
{
    /// <summary>
    /// Mirrors the 4-byte size field, so Marshal.SizeOf gives 4.
    /// </summary>
    struct msgHeader
    {
        public UInt32 packetSize;

        public void readFromBytes(byte[] bytes)
        {
            packetSize = BitConverter.ToUInt32(bytes, 0);
        }
    }

    /// <summary>
    /// One byte, so msgBodySize is 1: the protocol code at the start of each body.
    /// </summary>
    struct msgBody
    {
        public byte protocal;

        public void readFromBytes(byte[] bytes)
        {
            protocal = bytes[0];
        }
    }

    int msgHeaderSize = Marshal.SizeOf(typeof(msgHeader));
    int msgBodySize = Marshal.SizeOf(typeof(msgBody));

    /// <summary>
    /// Use this instead of AddComponent, because init creates the dispatcher, buffer and queue that
    /// handlePacket and Update rely on.
    /// </summary>
    public static S2CPacketManager Create()
    {
        Debug.Log("S2CPacketManager Create");
        GameObject go = new GameObject("S2CPacketManager");
        S2CPacketManager manager = go.AddComponent<S2CPacketManager>();

        manager.init();
        return manager;
    }

    // ------------------------------
    Queue<byte[]> packetQueue;

    /// <summary>
    /// Body length still awaited for the current header. 0 means no header has been read yet, which
    /// is unambiguous because valid sizes are at least 1.
    /// </summary>
    UInt32 packetWaitingLength;
    byte[] packetAccumBuffer;

    S2CPacketDispatcher dispatcher;
    //-----------------------------------


    public void init()
    {
        Debug.Log("S2CPacketManager init");
        dispatcher = new S2CPacketDispatcher();

        packetAccumBuffer = new byte[0];
        packetWaitingLength = 0;
        packetQueue = new Queue<byte[]>();
    }

    /// <summary>
    /// Each step that changes state calls this again with an empty fragment, so one fragment can
    /// yield several messages. Example: 10 bytes whose header says 3 first set the awaited length
    /// to 3. The next pass cuts bytes 4 to 6 out as a body and keeps the last 3 bytes. It then
    /// stops, because 3 bytes cannot hold a header.
    /// </summary>
    public void handlePacket(byte[] packetFragment)
    {        
        var accumBuffer = new byte[packetAccumBuffer.Length + packetFragment.Length];
        Buffer.BlockCopy(packetAccumBuffer, 0, accumBuffer, 0, packetAccumBuffer.Length);
        Buffer.BlockCopy(packetFragment, 0, accumBuffer, packetAccumBuffer.Length, packetFragment.Length);
        packetAccumBuffer = accumBuffer;                    // 此動作為必要，因為累積緩衝會被改變

        if (packetAccumBuffer.Length >= msgHeaderSize)
        {

            if (packetWaitingLength == 0)
            {
                msgHeader msg = new msgHeader();
                msg.readFromBytes(packetAccumBuffer);

                // A size below one body byte, or too large to fit an int together with the header,
                // is skipped. Only its 4 header bytes are dropped, and parsing restarts on
                // whatever follows them.
                if (msg.packetSize < msgBodySize || msg.packetSize > int.MaxValue - msgHeaderSize)
                {
                    // 封包大小不合法，略過此標頭
                    byte[] restBytes = new byte[packetAccumBuffer.Length - msgHeaderSize];
                    Buffer.BlockCopy(packetAccumBuffer, msgHeaderSize, restBytes, 0, restBytes.Length);
                    packetAccumBuffer = restBytes;
                    this.handlePacket(new byte[0]);
                    return;
                }

                packetWaitingLength = msg.packetSize;
                this.handlePacket(new byte[0]);

            }
            /// >= header size + packetWaitingLength
            else if (packetAccumBuffer.Length >= msgHeaderSize + packetWaitingLength)
            {
                // tail
                byte[] packet = new byte[packetWaitingLength];
                // The header stays in the buffer until the whole body has arrived, so the body
                // starts at offset 4.
                Buffer.BlockCopy(packetAccumBuffer, msgHeaderSize, packet, 0, (int)packetWaitingLength);

                byte[] remainBytes = new byte[packetAccumBuffer.Length - msgHeaderSize - packetWaitingLength];
                if (remainBytes.Length > 0)
                {
                    Buffer.BlockCopy(packetAccumBuffer, msgHeaderSize + (int)packetWaitingLength, remainBytes, 0, remainBytes.Length);
                }
                packetAccumBuffer = remainBytes;
                // Reset so the next pass reads a new header.
                packetWaitingLength = 0;

                packetQueue.Enqueue(packet);
                this.handlePacket(new byte[0]);

            }
        }
    }

    void dispatch(byte[] packet)
    {
        msgBody body = new msgBody();
        body.readFromBytes(packet);


        // Handlers get only the bytes after the protocol code.
        var data = new byte[packet.Length - msgBodySize];
        System.Buffer.BlockCopy(packet, msgBodySize, data, 0, data.Length);

        dispatcher.dispatch(body.protocal, data);
    }

    public int queueCount()
    {
        return packetQueue.Count;
    }

    /// <summary>
    /// At most 10 messages per frame; the rest wait for later frames.
    /// </summary>
    void Update()
    {        
        for (int i = 0; i < 10; ++i)
        {
            if ( packetQueue.Count > 0)
            {
                var packet = packetQueue.Dequeue();
                dispatch(packet);
            }
        }

        return;
    }

    void OnDestroy()
    {
        Debug.Log("S2CPacketManager destroy");
    }

}
