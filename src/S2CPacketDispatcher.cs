/*
 * Routes each server message body to a handler chosen by its protocol byte, and decodes the fixed
 * byte layouts of the payloads. S2CPacketManager passes in the data that follows the protocol
 * byte. The handlers update StreamDataManager, DataStore.player and GameClowLogic.
 */
using System;
using System.Collections.Generic;

public class S2CPacketDispatcher
{
    Dictionary<S2C_PROTOCAL, Action<byte[]>> handlerMap;

    public S2CPacketDispatcher()
    {
        handlerMap = new Dictionary<S2C_PROTOCAL, Action<byte[]>>();

        // regis handler  
        handlerMap.Add(S2C_PROTOCAL.T_STREAMING,        framePacketHandler);

        handlerMap.Add(S2C_PROTOCAL.T_ROUND_RESULT,     roundResult);
        handlerMap.Add(S2C_PROTOCAL.T_IDENTIFY_FINISH,  identifyFinish);
        handlerMap.Add(S2C_PROTOCAL.T_CONTINUE_RESULT,  continueResult);

    }

    /// <summary>
    /// Codes with no registered handler are dropped without notice.
    /// </summary>
    public void dispatch(byte protocal, byte[] data)
    {
        Action<byte[]> handler;

        if (handlerMap.TryGetValue((S2C_PROTOCAL)protocal, out handler))
        {
            handler(data);
        }
    }

    /// <summary>
    /// Layout: byte 0 is the index, bytes 1 to 4 the packet id, bytes 5 to 8 the frame length, and
    /// the frame bytes start at 9. A 109-byte packet with length 100 copies bytes 9 to 108; shorter
    /// or inconsistent packets are dropped.
    /// </summary>
    void framePacketHandler(byte[] framePacket)
    {
        if (framePacket.Length < 9)
        {
            return;
        }
        var index = framePacket[0];
        var packetId = BitConverter.ToInt32(framePacket,1);
        var frameLength = BitConverter.ToInt32(framePacket, 5);

        if (frameLength < 0 || frameLength > framePacket.Length - 9)
        {
            return;
        }

        FPSCounter.setFramePacketId(packetId);

        // clone frame
        var frameData = new byte[frameLength];
        System.Buffer.BlockCopy(framePacket, 9, frameData, 0, frameLength);


        StreamDataManager.Instance.addFrameData(index, frameData);
    }

    void identifyFinish(byte[] packet)
    {        
        // Byte 0 non-zero means success; needs at least one byte.
        var success = BitConverter.ToBoolean(packet, 0);
        GameClowLogic.Instance.handleIdentifyFinish(success);
    }

    void continueResult(byte[] packet)
    {        
        // Needs 9 bytes: an error code byte, then the ticket at offset 1 and the coin at offset 5.
        var error = (TCP_SOCKET_CONTINUE_RES)packet[0];    //根據PG修正為單一BIT
        var ticket = BitConverter.ToInt32(packet, 1);
        var coin = BitConverter.ToInt32(packet, 5);
        UnityEngine.Debug.Log("continueResult: " + ticket + " coin: " + coin);

        // A negative value leaves the stored amount unchanged.
        if (ticket >= 0)
            DataStore.player.ticket = ticket;
        if (coin >= 0)
            DataStore.player.coin = coin;

        GameClowLogic.Instance.handleContinueResult(error);
    }
    
    void roundResult(byte[] packet)
    {        
        // Two bytes read as booleans, non-zero meaning true.
        var win = BitConverter.ToBoolean(packet, 0);
        var ondoll = BitConverter.ToBoolean(packet, 1);
        GameClowLogic.Instance.handleGameResult(win, ondoll);
    }
}
