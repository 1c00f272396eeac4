/*
 * Builds client-to-server binary packets and sends them through the TCPSocketManager singleton.
 * Each packet starts with a 4-byte size that counts every byte after it, then a one-byte
 * C2SPROTOCAL code, then the payload. setGameServer must run before connectToGame, which opens the
 * socket and sends the identify packet. sendContinueReq and sendGameCmd then each send a one-byte
 * payload over that same connection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

#region Data Structures

// Client --> Server

enum C2SPROTOCAL
{
    P_IDENTIFY,         // 0
    P_COMMAND,          // 1  

    P_CONTINUE          // 2
}

public class C2SPacketManager : MonoBehaviour
{
    private struct Header
    {
        uint size;
    };

    /// <summary>
    /// Header holds a single uint, so this is 4, the width of the size field.
    /// </summary>
    int headerSize = Marshal.SizeOf(typeof(Header));


    static private C2SPacketManager instance = null;
    /// <summary>
    /// Created on first access, on a new GameObject of its own.
    /// </summary>
    public static C2SPacketManager Instance
    {
        get
        {
            if (null == instance)
            {
                GameObject go = new GameObject("C2SPacketManager");
                instance = go.AddComponent<C2SPacketManager>();
            }
            return instance;
        }
    }

    /// <summary>
    /// For a one-byte payload this gives 1 + 4 + 4 = 9 bytes, all zero until written.
    /// </summary>
    byte[] allocPacket(int dataSize)
    {

        // header + protocode 4 + fragment size
        var packet = new byte[dataSize + headerSize + 4];
        return packet;
    }

    byte[] writeHeaderProtocal(byte[] buff, C2SPROTOCAL protocal)
    {
        // header
        var size = buff.Length -  headerSize;
        // The size is the buffer length minus the header, which is 5 for a 9-byte packet, so it
        // also covers the three zero bytes after the one-byte payload; BitConverter writes it in
        // the platform's byte order.
        Buffer.BlockCopy(BitConverter.GetBytes(size), 0, buff, 0, 4);

        // protocol
        Buffer.BlockCopy(new byte[] { (byte)protocal }, 0, buff, 4, 1);
        return buff;
    }

    /// <summary>
    /// Uses BinaryWriter instead of the header helpers, and the string gets a length prefix. The
    /// size id.Length + 2 (protocol byte, prefix, characters) matches the body only while the
    /// prefix is one byte and each character encodes to one byte, for example an ASCII id shorter
    /// than 128 characters.
    /// </summary>
    byte[] playerIdentifyPacket(string id)
    {
        using (MemoryStream memStream = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(memStream))
            {
                writer.Write(id.Length + 2);     // size
                writer.Write((byte)C2SPROTOCAL.P_IDENTIFY);     // protocal
                writer.Write(id);
                writer.Flush();
                byte[] data = memStream.ToArray();
                return data;
            }
        }
    }

    byte[] continueArcadePacket(WEB_SOCKET_CONTINUE_REQ continueReq)
    {
        // The payload byte goes at offset 5, right after the 4-byte size and the protocol byte at
        // offset 4.
        var packet = writeHeaderProtocal(allocPacket(1), C2SPROTOCAL.P_CONTINUE);
        // protocol data
        Buffer.BlockCopy(new byte[] { (byte)continueReq }, 0, packet, 5, 1);
        return packet;
    }

    byte[] directionPacket(byte dir)
    {

        // current 5
        var packet = writeHeaderProtocal(allocPacket(1), C2SPROTOCAL.P_COMMAND);
        Buffer.BlockCopy(new byte[] { dir }, 0 , packet, 5, 1);
        return packet;
    }
    
    /// <summary>
    /// Static, so an address set through one instance is seen by every instance.
    /// </summary>
    private static string gameServerIP;
    private static int gameServerPort;
    public void setGameServer(string IP, int Port)
    {
        Debug.Log("gameServer ip: " + IP + " port: " + Port);
        gameServerIP = IP;
        gameServerPort = Port;
    }

    /// <summary>
    /// If a connection already exists this only logs. If Connect fails it just logs too, and
    /// SendData then drops the identify packet because the socket is not connected.
    /// </summary>
    public void connectToGame(string playerID, uint arcadeNo)
    {
        if (TCPSocketManager.Instance.isConnected)
        {
            Debug.LogError("identifyGame TCP Socket already exist");
            return ;
        }
        TCPSocketManager.Instance.Connect(gameServerIP, gameServerPort);
        TCPSocketManager.Instance.SendData(playerIdentifyPacket(playerID));
    }

    public void sendContinueReq(WEB_SOCKET_CONTINUE_REQ req)
    {
        TCPSocketManager.Instance.SendData(continueArcadePacket(req));
    }

    public void sendGameCmd(DIRECTION cmd)
    {
        TCPSocketManager.Instance.SendData(directionPacket((byte)cmd));
    }
}
#endregion
