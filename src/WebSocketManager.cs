using UnityEngine;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WebSocketSharp;
using System.Threading;

/// <summary>
/// 负责与大厅服的通讯; WebSocketManager.cs
/// </summary>
public class WebSocketManager : MonoBehaviour
{
    #region fields
    public int arcadeId = 0;

    private static WebSocketManager _instance = null;
    string hostIP = string.Empty;

    private WebSocketSharp.WebSocket webSocket;

    static EventHandler onOpen;
    static EventHandler<WebSocketSharp.ErrorEventArgs> onError;
    static Action onTimeOut;
    static Action onConnected;

    ConcurrentQueue<MemoryStream> packetQueue = new ConcurrentQueue<MemoryStream>();
    Dictionary<SC2TYPE, Action<BinaryReader>> packetHandler = new Dictionary<SC2TYPE, Action<BinaryReader>>();

    float connectingTimeout = 0;
    float keepAliveTimer = 0;
    bool pingAlert = false;
    bool hang = false;

    Thread pingLoopThread;
    bool doPing = true;
    ManualResetEvent pingStopped = new ManualResetEvent(false);
    #endregion

    #region properties
    /// <summary>
    /// WebSocketManager单例类
    /// </summary>
    /// <value>The instance.</value>
    public static WebSocketManager Instance
    {
        get
        {
            if (null == _instance)
            {
                var go = new GameObject();
                GameObject.DontDestroyOnLoad(go);
                go.name = "WebSocketManager";
                _instance = go.AddComponent<WebSocketManager>();

                _instance.initHandler();
                SysInfoManager.Instance.setConnectionWarningMsg(
                    LanguageService.Instance.getFromFile("SYSINFO_CONNECTION_WARNING", "网络不太给力，请谨慎投币"));
            }

            return _instance;
        }
    }
    #endregion

    #region Packet Handler
    void initHandler()
    {
        packetHandler.Add(SC2TYPE.ARCADE_INFO, arcadeInfo);
        packetHandler.Add(SC2TYPE.CHAT_MESSAGE, chatInfo);
        packetHandler.Add(SC2TYPE.MARQUEE_MESSAGE, marqueeInfo);
        packetHandler.Add(SC2TYPE.PURCHASE_DONE, weiXinPrePayRes);
        packetHandler.Add(SC2TYPE.SOCKET_TEST, webSocketTest);
        packetHandler.Add(SC2TYPE.ALIPAY_DONE, alipayPrePayRes);
        packetHandler.Add(SC2TYPE.INVALID_VERSION, invalidVersionHandler);
        packetHandler.Add(SC2TYPE.MAINTENANCE, maintenanceHandler);
        packetHandler.Add(SC2TYPE.PLAYING, playingHandler);
        packetHandler.Add(SC2TYPE.CREDIT_DONE, creditPrePayRes);
    }
    #endregion

    #region socket 相关功能
    private void newSocket(string ip)
    {
        var webSocketHeadURL = "wss://";
        #if UNITY_EDITOR
        webSocketHeadURL = "wss://";
        #endif
        webSocket = new WebSocketSharp.WebSocket(webSocketHeadURL + ip + "/ws/");

        webSocket.OnOpen += (sender, e) => {
            Debug.Log("socket connecting");
        };

        webSocket.OnMessage += (sender, e) =>
        {
            packetQueue.Enqueue(new System.IO.MemoryStream(e.RawData));
        };

        webSocket.OnError += (sender, e) =>
        {
            Debug.Log("socket error:" + e.Message);
        };

        webSocket.OnClose += (sender, e) =>
        {
            Debug.Log("socket close: " + webSocket.ReadyState);
        };

        hostIP = ip;
        hang = false;
    }

    /// <summary>
    /// 连接Socket
    /// </summary>
    /// <param name="ip">Host.</param>
    /// <param name="async">Connect asynchronously.</param>
    public void openSocket(
        string ip,
        bool async = false

    )
    {
        Debug.Log("openSocket: " + ip);

        newSocket(ip);
        resetConnectingTimeout();
        resetKeepAliveTimer();

        if (async)
        {
            SysInfoManager.Instance.showConnectingBox(true);
            webSocket.OnOpen += (sender, e) =>
            {
                OutAuthenticated(DataStore.player.accountId);
            };
            webSocket.ConnectAsync();
        }
        else
        {
            webSocket.Connect();
            OutAuthenticated(DataStore.player.accountId);
        }

        doPing = true;

        pingLoopThread = new Thread(pingLoop);
        pingLoopThread.IsBackground = true;
        pingLoopThread.Start();

    }

    public void closeSocket()
    {
        doPing = false;
        pingStopped.Set();
        pingLoopThread.Join();
        DestroyImmediate(_instance.gameObject);
    }

    public void setHang(bool hang)
    {
        this.hang = hang;
    }

    void resetConnectingTimeout()
    {
        connectingTimeout = Time.time + 5;
    }

    void resetKeepAliveTimer()
    {
        keepAliveTimer = Time.time + 3;
    }

    bool keepAlive()
    {
        if (webSocket.ReadyState == WebSocketState.Closed)
        {
            TCPSocketManager.Instance.Close();
            closeSocket();
            WebSocketManager.Instance.openSocket(hostIP, true);
        }
        else if (webSocket.ReadyState == WebSocketState.Connecting)
        { 
            if (connectingTimeout < Time.time)
            {   
                closeSocket();
                WebSocketManager.Instance.openSocket(hostIP, true);
            }
        }
        else if (webSocket.ReadyState == WebSocketState.Open)
        {
            SysInfoManager.Instance.showConnectingBox(false);
            return true;
        }
        return false;
    }
        

    /// <summary>
    /// 心跳检测
    /// </summary> 
    void pingLoop()
    {
        while (doPing)
        {
            pingAlert = webSocket.Ping();

            pingStopped.WaitOne(4000);
        }
    }

    void OnDestroy()
    {
        if (webSocket != null && webSocket.ReadyState == WebSocketState.Open)
        {
			webSocket.Close();
        }
        webSocket = null;
        _instance = null;
    }

    void dispatch()
    {   
        if (hang) // 因為 pause , 心跳停掉了...
             return;
        MemoryStream stream;
        while (packetQueue.TryDequeue(out stream))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                byte type = reader.ReadByte();
                if (packetHandler.ContainsKey((SC2TYPE)type))
                    packetHandler[(SC2TYPE)type](reader);
                else Debug.Log("socket packet: " + type + " does not exist handler");
            }
        }
    }
    void Update()
    {
        dispatch();
        if (Time.time > keepAliveTimer)
        {
            resetKeepAliveTimer();
            
            if (keepAlive()){
                SysInfoManager.Instance.showConnectionWarning(!pingAlert);
            }
        }
    }

    /// <summary>
    /// Sends the player's account id as the socket's first message (type 0).
    /// </summary>
    public void OutAuthenticated(string ticket)
    {
        using (var stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write((byte)0);
            writer.Write(ticket);
            writer.Flush();
            byte[] data = stream.ToArray();
            webSocket.Send(data);
        }
    }

    /// <summary>
    /// Arcade info: the address of the machine to play on.
    /// </summary>
    /// <param name="reader">Reader.</param>
    void arcadeInfo(BinaryReader reader)
    {
        if (!PageManager.Instance.isInPage(PageName.main))
        {
            return;
        }

        byte stringLen = reader.ReadByte();
        byte[] arcadeBytes = reader.ReadBytes(stringLen);
        string arcadeIp = System.Text.Encoding.Default.GetString(arcadeBytes);
        int arcadePort = reader.ReadInt32();

        Debug.Log("StringLen:" + stringLen + ",ip:" + arcadeIp + ",port:" + arcadePort);
        Debug.Log("AppManager.Instance.PL: " + AppManager.PL);

        DataStore.player.waitingCount = 0;

        {
            // call game server

            C2SPacketManager.Instance.setGameServer(arcadeIp, arcadePort);

            GameClowLogic.Instance.connectToGame();
        }
    }

    /// <summary>
    /// A chat line of the room: it runs across the video while the chat window exists.
    /// </summary>
    /// <param name="reader">Reader.</param>
    public void chatInfo(BinaryReader reader)
    {
        UInt32 msgId = reader.ReadUInt32();
        byte stringLen = reader.ReadByte();
        byte[] accountBytes = reader.ReadBytes(stringLen);
        string account = System.Text.Encoding.Default.GetString(accountBytes);
        string nickname = readString(reader);
        string message = readString(reader);

        if (ChatUI.Instance != null)
        {
            var chatData = new PlayerMsgInfo();

            var playerInfo = nickname + " : " + message;
            // 弹幕
            DanmakuManager.Instance.addMessage(playerInfo);
            if (playerInfo.Length >= 25 && account != DataStore.player.accountId)
                playerInfo = nickname + " : \n" + message;
            else if (playerInfo.Length < 25 && account != DataStore.player.accountId)
                playerInfo = nickname + " : " + message;
            else
                playerInfo = message;
            chatData.message =  playerInfo;
            chatData.accountId = account;

            Canvas.ForceUpdateCanvases(); 
        }
    }


    /// <summary>
    /// A marquee line: types 2 and 3 for everyone, 4 for one room, 5 a catch to share.
    /// </summary>
    /// <param name="reader">Reader.</param>
    public void marqueeInfo(BinaryReader reader)
    {
        uint type = reader.ReadUInt32();

        if (type == 2)
        {
            string note = readString(reader);
            if (note != String.Empty)
            {
                MarqueeManager.Instance.addMessage(note);
            }
        }
        else if (type == 3)
        {
            string note = readString(reader);
            if (note != String.Empty)
            {
                MarqueeManager.Instance.addMessage(note);
            }
        }
        else if (type == 4)
        {
            string arcadeId = readString(reader);
            string note = readString(reader);

            if (DataStore.currentRoomInfo._id == arcadeId && note != String.Empty)
            {
                MarqueeManager.Instance.addMessage(note);
            }
        }
        else if (type == 5) // 顯示抓中娃娃
        {
            string arcadeId = readString(reader);
            string nickname = readString(reader);
            string productName = readString(reader);
            string eggtype = readString(reader);

            string showNickname = nickname;
            string showText = LanguageService.Instance.getFromFile("MARQUEE_PRODUCT", "夾中") + Util.trimNewLine(productName);
            if (showNickname != String.Empty)// add the data to catch share badge
            {
                var shareData = new CatchShareData(showNickname, showText
                    , eggtype);
                CatchShareManager.Instance.AddMessage(shareData);
            }   
        }
    }

    void safeRedeem(Action redeemAction)
    {
        if (PageManager.Instance.isInPage(PageName.lobby)) // at game online can't do it.
        {
            LobbyMessage.addOrFireMessage(redeemAction);
        }
        else
        {
            Util.trigger(redeemAction);  
        }
    }

    /// <summary>
    /// Weis the xin pre pay res.
    /// </summary>
    /// <param name="reader">Reader.</param>
    public void weiXinPrePayRes(BinaryReader reader)
    {
        var tId = this.readString(reader);
        var result = reader.ReadInt32();
        
        if (result == 0)
        {
            safeRedeem(()=>{
                ServerProxy.confirmCharge(tId, "weixin").forget();
            });
        }
        else
        {
            SysInfoManager.Instance.showMsgBox("weiXinPrePayRes err: " + result).forget();
        }
    }

    /// <summary>
    /// Alipays the pre pay res.
    /// </summary>
    /// <param name="reader">Reader.</param> 
    public void alipayPrePayRes(BinaryReader reader)
    {
        var tId = this.readString(reader);
        var result = reader.ReadInt32();

        if (result == 0)
        {
            safeRedeem(()=>{
                ServerProxy.confirmCharge(tId, "alipay").forget();
            });
        }
        else
        {
            SysInfoManager.Instance.showMsgBox("alipayPrePayRes err: " + result).forget();
        }
    }

    public void creditPrePayRes(BinaryReader reader)
    {
        var tId = this.readString(reader);
        var result = reader.ReadInt32();

        if (result == 0)
        {
            safeRedeem(() =>
            {
                ServerProxy.confirmCharge(tId, "credit").forget();
            });
        }
        else
        {
            SysInfoManager.Instance.showMsgBox("creditPrePayRes err: " + result).forget();
        }
    }

    /// <summary>
    /// The server refuses this app version: a message box that goes back to the login.
    /// </summary>
    /// <param name="reader">Reader.</param>
    public void invalidVersionHandler(BinaryReader reader)
    {
        SysInfoManager.Instance.showMsgBox(
            LanguageService.Instance.getFromFile("SYSINFO_INVALID_VERSION", "Error"),
            -1f,
            null,
            () => {
                AppManager.changeScene("Login").forget(); 
            }
        ).forget();
    }

    public void maintenanceHandler(BinaryReader reader)
    {
        string msg = readString(reader);
        SysInfoManager.Instance.showMsgBox(
            msg,
            -1f,
            null,
            () =>
            {
                AppManager.changeScene("Login").forget(); 
            }
        ).forget();
    }

    public void webSocketTest(System.IO.BinaryReader reader)
    {
        Debug.LogWarning("recv WS test");
    }

    public void playingHandler(BinaryReader reader)
    {
        string accountId = readString(reader);
        string nickname = readString(reader);

        DanmakuManager.Instance.addMessage(
            string.Format("{0} : {1}", accountId, LanguageService.Instance.getFromFile("GAME_CLOW_PLAY","上机了"))
        );

        GameClowLogic.Instance.setPlayerUI(nickname, string.Empty);
    }
    #endregion

    #region handy functions

    public string readString(BinaryReader reader)
    {
        List<byte> strByte = new List<byte>();
        while (true)
        {
            byte next = reader.ReadByte();
            if (next != 0)
            {
                strByte.Add(next);
            }
            else break;
        }

        return UTF8Encoding.UTF8.GetString(Util.toArray(strByte));
    }
    #endregion

}
