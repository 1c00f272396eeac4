// Stand-in for the game's lobby websocket (wss://host/ws/): the auth packet in, SC2TYPE pushes out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

// The first byte of a server->client message.
public enum SC2TYPE : byte
{
    ARCADE_INFO = 1, CHAT_MESSAGE = 2, MARQUEE_MESSAGE = 3, PURCHASE_DONE = 4, SOCKET_TEST = 5,
    ALIPAY_DONE = 6, INVALID_VERSION = 7, MAINTENANCE = 8, PLAYING = 9, CREDIT_DONE = 10
}

public static class LobbySocket
{
    static readonly Dictionary<string, WebSocket> sockets = new Dictionary<string, WebSocket>();  // by accountId

    public static void map(WebApplication app)
    {
        app.Map("/ws", async (HttpContext http) =>
        {
            if (!http.WebSockets.IsWebSocketRequest)
            {
                http.Response.StatusCode = 400;
                return;
            }
            using (var ws = await http.WebSockets.AcceptWebSocketAsync())
            {
                await serve(ws);
            }
        });
    }

    static async Task serve(WebSocket ws)
    {
        string account = null;
        var buffer = new byte[4096];
        try
        {
            while (ws.State == WebSocketState.Open)
            {
                var message = new MemoryStream();
                WebSocketReceiveResult r;
                do
                {
                    r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    message.Write(buffer, 0, r.Count);
                } while (!r.EndOfMessage);
                if (r.MessageType == WebSocketMessageType.Close) break;
                message.Position = 0;
                var reader = new BinaryReader(message, Encoding.UTF8);
                if (message.Length > 0 && reader.ReadByte() == 0)
                {
                    account = reader.ReadString();
                    lock (sockets) sockets[account] = ws;
                    Server.log("ws auth " + account);
                }
            }
            if (ws.State == WebSocketState.CloseReceived)
            {
                await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
            }
        }
        catch (Exception e) when (e is WebSocketException || e is IOException)
        {
        }
        finally
        {
            if (account != null)
            {
                bool gone = false;
                lock (sockets) if (sockets.TryGetValue(account, out var cur) && cur == ws) gone = sockets.Remove(account);
                if (gone) lock (Server.gate) if (Accounts.players.TryGetValue(account, out var player)) Lobby.stopWatching(player);
                Server.log("ws closed " + account);
            }
        }
    }

    // Sends one message (type byte, then payload) to the account's socket; false when it has none.
    public static bool Push(string accountId, byte type, byte[] payload)
    {
        WebSocket ws;
        lock (sockets)
        {
            if (!sockets.TryGetValue(accountId, out ws)) return false;
        }
        send(ws, type, payload);
        return true;
    }

    // Cuts the account's socket, as a network cut would (the operator's command "drop ACCOUNT").
    public static void drop(string accountId)
    {
        WebSocket ws;
        lock (sockets) sockets.TryGetValue(accountId, out ws);
        if (ws != null) ws.Abort();
    }

    public static void Broadcast(byte type, byte[] payload)
    {
        List<WebSocket> all;
        lock (sockets) all = new List<WebSocket>(sockets.Values);
        foreach (var ws in all) send(ws, type, payload);
    }

    static void send(WebSocket ws, byte type, byte[] payload)
    {
        var data = new byte[payload.Length + 1];
        data[0] = type;
        payload.CopyTo(data, 1);
        lock (ws)  // one send at a time on a socket
        {
            try
            {
                ws.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None).GetAwaiter().GetResult();
            }
            catch (Exception e) when (e is WebSocketException || e is IOException || e is ObjectDisposedException)
            {
            }
        }
    }

    // A string as the client's readString reads it: UTF-8 bytes ended by a 0 byte.
    public static byte[] str(string s)
    {
        var b = Encoding.UTF8.GetBytes(s ?? "");
        Array.Resize(ref b, b.Length + 1);
        return b;
    }
}
