/*
 * Wraps the game server's HTTP API for the client. Each Net API method builds a MessagePack
 * message from its arguments when it needs a body, packs it to bytes with pack, and passes it to
 * callApi with an endpoint path. callApi adds the shared headers and the session cookie and posts
 * to the base URL set by changeHost. It returns the raw response bytes, or a packed error response
 * if the request throws. Responses are never decoded here, and the login methods also record the
 * token they send in accountToken.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using MessagePack;
using UnityEngine;
using System.Threading;

/// <summary>
/// Targets one host at a time, and every request goes to the host set by the most recent changeHost
/// call.
/// </summary>
public class ServerProvider
{
    /// <summary>
    /// Host exactly as given, without a scheme; the IP property returns it.
    /// </summary>
    string ip;
    string httpHost;

    public ServerProvider(string server)
    {
        // Runs changeHost so that httpHost is set before any request can be made.
        changeHost(server);
    }

    #region public properties
    public string IP
    {
        get
        {
            return ip;
        }
    }
    #endregion

    #region public interface
    public void changeHost(string host)
    {
        ip = host;
        string protocol = "https://";
        httpHost = protocol + host;
    }
    #endregion

    #region packet structure
    /// <summary>
    /// MessagePackObject(true) serializes each message as a map keyed by its field names. The field
    /// names in this region are therefore the wire keys, and renaming one changes the request the
    /// server receives.
    /// </summary>
    [MessagePackObject(true)]
    public class RegisterMessage
    {
        public string device;
        public string bindId;
        public Dictionary<string, object> deviceDetail;
        public string agentId;
    }

    [MessagePackObject(true)]
    public class LaunchMessage
    {
        public string deviceInfo;
        public Dictionary<string, object> deviceDetail;
    }

    /// <summary>
    /// Sent by loginNew. It has no loginType field, so the login type travels only in the URL path.
    /// </summary>
    [MessagePackObject(true)]
    public class LoginMessage
    {
        public string token;
        public string name;
        public string[] playerInfo;
        public string bindId;
        public string agentId;
    }

    /// <summary>
    /// Sent by login, which sends the login type twice: as an integer in this field and as the enum
    /// member name in the path.
    /// </summary>
    [MessagePackObject(true)]
    public class OldLoginMessage
    {
        public int loginType;
        public string token;
        public string name;
        public string[] playerInfo;
        public string bindId;
        public string agentId;
    }

    /// <summary>
    /// Sent by bind. Unlike the login messages it has no agentId key.
    /// </summary>
    [MessagePackObject(true)]
    public class BindMessage
    {
        public int loginType;
        public string token;
        public string bindId;
        public string name;
        public string[] playerInfo;
    }

	[MessagePackObject(true)]
    public class RequestWXPlayerInfoMessage
    {
        public string token;
    }

    [MessagePackObject(true)]
    public class AnnounceMessage
    {
        public bool init;
    }

    [MessagePackObject(true)]
    public class ChargeMessage
    {
        public string itemId;
        public string channel;
    }

    [MessagePackObject(true)]
    public class NotifyShareMessage
    {
        public string agent;
        public string platform;
        public string type;
    }

    [MessagePackObject(true)]
    public class RedeemMessage
    {
        public string tId;
    }

    [MessagePackObject(true)]
    public class MailMessage
    {
        public string mailId;
    }

    [MessagePackObject(true)]
    public class MailOpMessage
    {
        public string[] mailId;
    }

    /// <summary>
    /// requestShipping always sets shipMethod to 0 and area to "CN"; only cart and city come from
    /// the caller.
    /// </summary>
    [MessagePackObject(true)]
    public class CartCountMessage
    {
        public string[] cart;
        public int city;
        public int shipMethod;
        public string area;
    }

    [MessagePackObject(true)]
    public class SaleProductMessage
    {
        public string[] cartId;
        public bool isCoin;
    }

    /// <summary>
    /// Filled field by field from SendInfo by renewSend. ShipMessage repeats these ten fields, so a
    /// change to the address data must be made in both classes and both copy blocks.
    /// </summary>
    [MessagePackObject(true)]
    public class RenewMessage
    {
        public string name;
        public string phone;
        public string email;
        public string address;
        public int how;
        public int city;
        public string cityName_0;
        public string cityName_1;
        public string cityName_2;
        public string cityName_3;
    }

    /// <summary>
    /// Adds the cart ids, Freight, activeReason and a fixed area to the address fields shared with
    /// RenewMessage.
    /// </summary>
    [MessagePackObject(true)]
    public class ShipMessage
    {
        public string name;
        public string phone;
        public string email;
        public string address;
        public int how;
        public int city;
        public string cityName_0;
        public string cityName_1;
        public string cityName_2;
        public string cityName_3;
        public string[] cartId;
        public double Freight;
        public int activeReason;
        public string area;
    }

    [MessagePackObject(true)]
    public class RankListMessage
    {
        /// <summary>
        /// A byte, so only values from 0 to 255 can be requested.
        /// </summary>
        public byte rank;
    }

    [MessagePackObject(true)]
    public class ExchangeMessage
    {
        public string changeID;
        public string[] own;
    }

    [MessagePackObject(true)]
    public class MoreArcadeMessage
    {
        public int skipCount;
        public int tag;
    }

    [MessagePackObject(true)]
    public class LobbySelectMessage
    {
        public string category;
    }

    [MessagePackObject(true)]
    public class LobbyListMessage
    {
        public int arcadeId;
    }

    [MessagePackObject(true)]
    public class RenameMessage
    {
        public string name;
    }

    [MessagePackObject(true)]
    public class InviteMessage
    {
        public string inviteCode;
    }

    [MessagePackObject(true)]
    public class ChatMessage
    {
        public string msg; 
    }

    [MessagePackObject(true)]
    public class ReplayMessage
    {
        public int arcadeId;
    }

    [MessagePackObject(true)]
    public class ChestMessage
    {
        public int chestBox;
    }

    [MessagePackObject(true)]
    public class AliyunApiMessage
    {
        public string rawData;
        public string sign;
    }

    [MessagePackObject(true)]
    public class CardMoneyMessage
    {
        public int type;
    }

    [MessagePackObject(true)]
    public class CardMessage
    {
        public string password;
    }
        
    /// <summary>
    /// Nine flags, grouped as three triples of recommend, click and OK for gift, charge and invite.
    /// noMoneyLog copies each of them one to one from NoMoneyLogInfo.
    /// </summary>
    [MessagePackObject(true)]
    public class NoMoneyLogMessage
    {
        public bool recommendGift;
        public bool recommendGiftClick;
        public bool giftOK;

        public bool recommendCharge;
        public bool recommendChargeClick;
        public bool chargeOK;

        public bool recommendInvite;
        public bool recommendInviteClick;
        public bool inviteOK;
    }
    #endregion

    #region gateway
    /// <summary> Default MessagePack serializer/unserializer. </summary>
    /// <param name="obj"> Target value. </param>
    /// <returns> Binary serialized. </returns>
    private byte[] pack<T>(T obj)
    {
        // Uses the default serializer options, so the wire layout comes from each class's
        // MessagePackObject attribute.
        return MessagePackSerializer.Serialize(obj);
    }

    #region private method
    /// <summary> Actually calls API. and return response data. </summary>
    /// <param name="api"> API path. </param>
    /// <param name="data"> Data. </param>
    /// <param name="numRetry"> Retry counter. </param>
    /// <returns> byte[]. msgpack data. </returns>
    async Task<byte[]> callApi(string api, byte[] data, int numRetry = 0, float timeout = 30f)
    {
        // Forwards CancellationToken.None, so requests made through this overload cannot be
        // cancelled by the caller.
        return await callApi(api, data, CancellationToken.None, numRetry, timeout);
    }

    /// <summary>
    /// Every request passes through here, with or without a body. The method returns bytes in every
    /// case and never throws the request's exception to the caller.
    /// </summary>
    async Task<byte[]> callApi(string api, byte[] data, CancellationToken ct, int numRetry = 0, float timeout = 30f)
    {
        byte[] result;
        // Headers are rebuilt on every call, so each request carries the session id that is
        // current at that moment.
        var headers = new Dictionary<string, string>();
        // Both the request body and the expected response are declared as msgpack, matching what
        // pack produces.
        headers.Add("Content-type", "application/x-msgpack");
        headers.Add("Accept", "application/x-msgpack");
        headers.Add("AppVersion", AppManager.appVersion);
        headers.Add("user-agent", AppManager.userAgent);
        // Always sends "chinese", the lowercased name of Unity's SystemLanguage.Chinese, whatever
        // the device language is.
        headers.Add("Language", SystemLanguage.Chinese.ToString().ToLower());

        // The sid cookie is added only when a non-empty session id exists; otherwise the request
        // goes out without a Cookie header.
        if (!string.IsNullOrEmpty(DataStore.session.sid))
        {
            headers.Add("Cookie", "sid=" + DataStore.session.sid);
        }

        try
        {
            // The base URL and the path are passed separately, together with the headers, the
            // token and the timeout. Any exception thrown here is handled by the catch below
            // instead of reaching the caller.
            var client = await HttpClient.post(httpHost, api, data, headers, ct, timeout);
            result = client.bytes;
        }
        catch (Exception err)
        {
            // The failure is only logged at normal level before it is turned into a response.
            Debug.Log(err);

            // Failure is reported in the returned bytes: a ServerResponse with res set to
            // Result.ERR_UNKNOWN. Callers therefore get msgpack bytes instead of an exception and
            // have to check res to detect the failure.
            var errorResponse = new ServerProxy.ServerResponse();
            errorResponse.res = Result.ERR_UNKNOWN;

            // Serializes into a MemoryStream, and ToArray then copies out exactly the bytes
            // written.
            var stream = new System.IO.MemoryStream();
            MessagePackSerializer.Serialize(stream, errorResponse);

            result = stream.ToArray();
        }

        return result;
    }
    #endregion

    /// <summary>
    /// Set by loginNew and login to the token they send. It is assigned before the request is
    /// awaited, so it holds that token even when the request fails. Only this class can write it.
    /// </summary>
    public string accountToken
    {
        get;
        private set;
    }

    public string gameServerId
    {
        get;
        private set;
    }

    #endregion

    #region Net APIs

    /// <summary>
    /// The path ends in the LoginType member name produced by enum ToString, so a value named X
    /// posts to "/register/X". Device details and the agent id come from global sources, not from
    /// the arguments.
    /// </summary>
    public async Task<byte[]> register(LoginType type, string device, string bindId)
    {
        var msg = new RegisterMessage {
                device = device,
                bindId = bindId,
                deviceDetail = AlmeRexUtil.deviceInfo,
                agentId = AgentConfig.Instance.AgentId
            };

        var pack = this.pack(msg);

        return await callApi("/register/" + type, pack);
    }

    public async Task<byte[]> launch(string deviceInfo, Dictionary<string, object> deviceDetail)
    {
        var msg = new LaunchMessage {
                deviceInfo = deviceInfo,
                deviceDetail = deviceDetail
            };

        var pack = this.pack(msg);

        return await callApi("/launch", pack);
    }

    /// <summary>
    /// The type goes only into the path "/login/new/" plus the member name. The body carries the
    /// token, name, player info, bind id and the configured agent id.
    /// </summary>
    public async Task<byte[]> loginNew(LoginType type, string token, string name, string[] playerInfo, string bindId)
    {
        var msg = new LoginMessage {
                token = token,
                name = name,
                playerInfo = playerInfo,
                bindId = bindId,
                agentId = AgentConfig.Instance.AgentId
            };

        var pack = this.pack(msg);

        // Stored before the await, so callers that read accountToken while the call is in flight
        // already see the new token.
        accountToken = token;

        return await callApi("/login/new/" + type, pack);
    }

    /// <summary>
    /// Posts to "/login/" plus the member name. It uses OldLoginMessage, which also carries the
    /// type as its integer value.
    /// </summary>
    public async Task<byte[]> login(LoginType type, string token, string bindId, string name, string[] playerInfo)
    {
        var msg = new OldLoginMessage {
                loginType = (int)type,
                token = token,
                bindId = bindId,
                name = name,
                playerInfo = playerInfo,
                agentId = AgentConfig.Instance.AgentId
            };

        var pack = this.pack(msg);

        accountToken = token;

        return await callApi("/login/" + type, pack);
    }

    /// <summary>
    /// The userInfo argument is sent under the playerInfo key. No agent id is sent, and
    /// accountToken is not changed.
    /// </summary>
    public async Task<byte[]> bind(LoginType type, string token, string bindId, string name, string[] userInfo)
    {
        var msg = new BindMessage {
                loginType = (int)type,
                token = token,
                bindId = bindId,
                name = name,
                playerInfo = userInfo,
            };

        var pack = this.pack(msg);

        return await callApi("/bind/" + type, pack);
    }

    public async Task<byte[]> requestWXPlayerInfo(string token)
    {
        var msg = new RequestWXPlayerInfoMessage {
                token = token
            };

        var pack = this.pack(msg);

        return await callApi("/wexin/WXLoginRequest", pack);
    }

    public async Task<byte[]> refreshPlayerInvite()
    {
        // Endpoints called with a null body send no packed data and rely only on the headers and
        // the session cookie.
        return await callApi("/player/refreshInvite", null);
    }

    public async Task<byte[]> checkLevel()
    {
        return await callApi("/player/checkLevel_new", null);
    }

    public async Task<byte[]> activityListGet()
    {
        return await callApi("/announce/new", null);
    }

    public async Task<byte[]> storeInfoGet()
    {
        return await callApi("/purchase/getList", null);
    }

    /// <summary>
    /// The channel key always carries the configured agent id. payWay only selects the path, so
    /// payWay p posts to "/purchase/order/p".
    /// </summary>
    public async Task<byte[]> askCharge(string id, string payWay)
    {
        var msg = new ChargeMessage {
                itemId = id,
                channel = AgentConfig.Instance.AgentId
            };

        var pack = this.pack(msg);

        return await callApi("/purchase/order/" + payWay, pack);
    }

    public async Task<byte[]> shareGet()
    {
        return await callApi("/player/shareget", null);
    }

    public async Task<byte[]> notifyShareInfo(string agent, string platform, string type)
    {
        var msg = new NotifyShareMessage {
                agent = AgentConfig.Instance.AgentId,
                platform = platform,
                type = type
            };

        var pack = this.pack(msg);

        return await callApi("/player/notifyShare", pack);
    }

    /// <summary>
    /// Uses the same payWay path suffix as askCharge, under "/purchase/redeem/". The body carries
    /// only tId.
    /// </summary>
    public async Task<byte[]> confirmCharge(string tId, string payWay)
    {
        var msg = new RedeemMessage {
                tId = tId
            };

        var pack = this.pack(msg);

        return await callApi("/purchase/redeem/" + payWay, pack);
    }

    public async Task<byte[]> mailListGet()
    {
        return await callApi("/mail/list", null);
    }

    public async Task<byte[]> mailInfoGet(string mailId)
    {
        var msg = new MailMessage {
                mailId = mailId
            };

        var pack = this.pack(msg);

        return await callApi("/mail/mailContent", pack);
    }

    public async Task<byte[]> mailDeleteOrRecive(byte status, string[] mailId)
    {
        var msg = new MailOpMessage {
                mailId = mailId
            };

        var pack = this.pack(msg);

        // Only status 0 posts to "/mail/getMailItem"; any other value, such as 1 or 255, posts to
        // "/mail/del". Both endpoints receive the same list of mail ids.
        if (status == 0)
            return await callApi("/mail/getMailItem", pack);
        else
            return await callApi("/mail/del", pack);
    }

    /// <summary>
    /// One of the lookups that take a CancellationToken, which is passed through to callApi so the
    /// caller can abandon the request.
    /// </summary>
    public async Task<byte[]> shippingListGet(CancellationToken ct)
    {
        return await callApi("/cart/find", null, ct);
    }

    public async Task<byte[]> expireCartListGet()
    {
        return await callApi("/cart/findExpired", null);
    }

    public async Task<byte[]> sendInfoGet(CancellationToken ct)
    {
        return await callApi("/send", null, ct);
    }

    public async Task<byte[]> swopInfoGet(CancellationToken ct)
    {
        return await callApi("/change", null, ct);
    }

    public async Task<byte[]> AlmsGet()
    {
        return await callApi("/player/alms", null);
    }

    /// <summary>
    /// Only cart and city are caller-controlled, while the shipping method and area are fixed.
    /// </summary>
    public async Task<byte[]> requestShipping(string[] cart, int city)
    {
        var msg = new CartCountMessage {
                cart = cart,
                city = city,
                shipMethod = 0,
                area = "CN"
            };

        var pack = this.pack(msg);

        return await callApi("/cart/count", pack);
    }

    public async Task<byte[]> saleProductRequest(string[] cartId, bool isCoin)
    {
        var msg = new SaleProductMessage {
                cartId = cartId,
                isCoin = isCoin
            };

        var pack = this.pack(msg);

        return await callApi("/cart/saleProduct", pack);
    }

    /// <summary>
    /// Copies the ten address fields from SendInfo one by one. A field added to SendInfo is not
    /// sent unless it is also added here and to RenewMessage.
    /// </summary>
    public async Task<byte[]> renewSend(SendInfo sendInfo)
    {
        var msg = new RenewMessage {
                name = sendInfo.name,
                phone = sendInfo.phone,
                email = sendInfo.email,
                address = sendInfo.address,
                how = sendInfo.how,
                city = sendInfo.city,
                cityName_0 = sendInfo.cityName_0,
                cityName_1 = sendInfo.cityName_1,
                cityName_2 = sendInfo.cityName_2,
                cityName_3 = sendInfo.cityName_3
            };

        var pack = this.pack(msg);

        return await callApi("/send/renew", pack);
    }

    /// <summary>
    /// Sends the same address fields as renewSend, plus the cart ids, Freight and activeReason
    /// given by the caller and a fixed area of "CN".
    /// </summary>
    public async Task<byte[]> shipperSend(SendInfo sendInfo, string[] cartId, double Freight, int activeReason)
    {
        var msg = new ShipMessage {
                name = sendInfo.name,
                phone = sendInfo.phone,
                email = sendInfo.email,
                address = sendInfo.address,
                how = sendInfo.how,
                city = sendInfo.city,
                cityName_0 = sendInfo.cityName_0,
                cityName_1 = sendInfo.cityName_1,
                cityName_2 = sendInfo.cityName_2,
                cityName_3 = sendInfo.cityName_3,

                cartId = cartId,
                Freight = Freight,
                activeReason = activeReason,
                area = "CN"
            };

        var pack = this.pack(msg);
        return await callApi("/ship", pack);
    }

    public async Task<byte[]> rankList(byte rank)
    {
        var msg = new RankListMessage {
                rank = rank
            };

        var pack = this.pack(msg);

        return await callApi("", pack);
    }

    public async Task<byte[]> swopSend(string changeID, string[] own)
    {
        var msg = new ExchangeMessage {
                changeID = changeID,
                own = own
            };

        var pack = this.pack(msg);

        return await callApi("/change/setnew", pack);
    }

    public async Task<byte[]> list()
    {
        return await callApi("/lobby/list", null);
    }

    public async Task<byte[]> tagList()
    {
        return await callApi("/lobby/tagList", null);
    }

    /// <summary>
    /// The tag goes into the path, so tag 3 posts to "/lobby/listByTag/3" with no body.
    /// </summary>
    public async Task<byte[]> listByTag(int tag, CancellationToken ct)
    {
        return await callApi("/lobby/listByTag/" + tag, null, ct);
    }

    /// <summary>
    /// currentCount is sent as skipCount. Passing the number of rooms already loaded, for example
    /// 20, asks the server for entries after the first 20 under that tag.
    /// </summary>
    public async Task<byte[]> requestMoreArcadeRoom(int currentCount, int tag)
    {
        var msg = new MoreArcadeMessage {
                skipCount = currentCount,
                tag = tag
            };

        var pack = this.pack(msg);

        return await callApi("/lobby/requestMoreArcadeRoomByTag", pack);
    }

    public async Task<byte[]> select(string type)
    {
        var msg = new LobbySelectMessage {
                category = type,
            };

        var pack = this.pack(msg);

        return await callApi("/lobby/select", pack);
    }

    /// <summary>
    /// The type string selects the path, such as "/lobby/list/" plus type, while arcadeId goes in
    /// the body.
    /// </summary>
    public async Task<byte[]> selectMType(string type, int arcadeId, CancellationToken ct)
    {
        var msg = new LobbyListMessage {
                arcadeId = arcadeId
            };
        var pack = this.pack(msg);

        return await callApi("/lobby/list/" + type, pack, ct);
    }

    public async Task<byte[]> home()
    {
        // Logs a warning on every call, before the request is sent.
        Debug.LogWarning("home request");
        return await callApi("/home", null);
    }

    public async Task<byte[]> WaitingOverMes()
    {
        return await callApi("/WaitingOverMes", null);
    }

    public async Task<byte[]> ChangeName(string PlayerName)
    {
        var msg = new RenameMessage {
                name = PlayerName
            };

        var pack = this.pack(msg);

        return await callApi("/player/rename", pack);
    }

    public async Task<byte[]> sendInvite(string inviteCode)
    {
        var msg = new InviteMessage {
                inviteCode = inviteCode
            };

        var pack = this.pack(msg);

        return await callApi("/player/invite", pack);
    }

    public async Task<byte[]> enterArcade(int arcadeId)
    {
        // The id is formatted into the path, so arcadeId 42 gives "/arcade/enter/42" with no body.
        string enterApi = string.Format("/arcade/enter/{0}", arcadeId);

        return await callApi(enterApi, null);
    }

    public async Task<byte[]> leaveArcade(int arcadeId)
    {
        string leaveApi = string.Format("/arcade/leave/{0}", arcadeId);

        return await callApi(leaveApi, null);
    }

    /// <summary>
    /// The arcade id goes in the path and the text in the body. For example, id 7 with text t posts
    /// {msg: t} to "/arcade/chat/7".
    /// </summary>
    public async Task<byte[]> chat(int arcadeId, string msg)
    {
        var chatMessage = new ChatMessage {
                msg = msg
            };

        var pack = this.pack(chatMessage);

        string chatApi = string.Format("/arcade/chat/{0}", arcadeId);

        return await callApi(chatApi, pack);
    }

    /// <summary>
    /// Same path pattern as enterArcade, but this one can be cancelled through ct.
    /// </summary>
    public async Task<byte[]> refreshArcade(int arcadeId, CancellationToken ct)
    {
        string refreshApi = string.Format("/arcade/refresh/{0}", arcadeId);

        return await callApi(refreshApi, null, ct);
    }

    public async Task<byte[]> preorderArcade(int arcadeId, CancellationToken ct)
    {
        string preorderApi = string.Format("/arcade/preorder/{0}", arcadeId);

        return await callApi(preorderApi, null, ct);
    }

    /// <summary>
    /// Takes no arcade id: the path is fixed and the server has only the session cookie to go on.
    /// </summary>
    public async Task<byte[]> cancelPreorder(CancellationToken ct)
    {
        return await callApi("/arcade/cancel", null, ct);
    }

    public async Task<byte[]> replay(int arcadeId)
    {
        var msg = new ReplayMessage {
                arcadeId = arcadeId
            };
        var pack = this.pack(msg);

        return await callApi("/replay/getInfo", pack);
    }

    public async Task<byte[]> getBonus()
    {
        return await callApi("/arcade/getBonusNew", null);
    }

    public async Task<byte[]> getSignIn()
    {
        return await callApi("/sign", null);
    }

    public async Task<byte[]> getMission(CancellationToken ct)
    {
        return await callApi("/mission", null, ct);
    }

    /// <summary>
    /// chestIdx is sent unchanged under the chestBox key, and the request can be cancelled through
    /// ct.
    /// </summary>
    public async Task<byte[]> getChest(int chestIdx, CancellationToken ct)
    {
        var msg = new ChestMessage {
                chestBox = chestIdx
            };
        var pack = this.pack(msg);

        return await callApi("/mission/getChest", pack, ct);
    }

    /// <summary>
    /// Both strings are passed through as given. Nothing is computed or checked here before
    /// sending.
    /// </summary>
    public async Task<byte[]> aliyunJaq(string rawData, string sign)
    {
        var msg = new AliyunApiMessage {
                rawData = rawData,
                sign = sign
            };
        var pack = this.pack(msg);

        return await callApi("/aliyun/jaq", pack);
    }

    public async Task<byte[]> refreshDayCardData()
    {
        return await callApi("/player/refreshPurchase", null);
    }

    public async Task<byte[]> getCardMoney(int type)
    {
        var msg = new CardMoneyMessage {
                type = type
            };

        var pack = this.pack(msg);

        return await callApi("/player/getCardMoney", pack);
    }

    public async Task<byte[]> getGiftPurchase()
    {
        return await callApi("/purchase/getGiftPurchase", null);
    }

    public async Task<byte[]> getCardPointList()
    {
        return await callApi("/card/", null);
    }

    /// <summary>
    /// The password string is packed as given into the body of a request to the https base URL.
    /// </summary>
    public async Task<byte[]> cardCharge(string password)
    {
        var msg = new CardMessage {
                password = password
            };

        var pack = this.pack(msg);

        return await callApi("/card/getCardPoint", pack);
    }

	/// <summary>
	/// Copies all nine flags from NoMoneyLogInfo into the message.
	/// </summary>
	public async Task<byte[]> noMoneyLog(NoMoneyLogInfo noMoneyLogInfo)
    {
        var msg = new NoMoneyLogMessage {
                recommendGift = noMoneyLogInfo.recommendGift,
                recommendGiftClick = noMoneyLogInfo.recommendGiftClick,
                giftOK = noMoneyLogInfo.giftOK,

                recommendCharge = noMoneyLogInfo.recommendCharge,
                recommendChargeClick = noMoneyLogInfo.recommendChargeClick,
                chargeOK = noMoneyLogInfo.chargeOK,

                recommendInvite = noMoneyLogInfo.recommendInvite,
                recommendInviteClick = noMoneyLogInfo.recommendInviteClick,
                inviteOK = noMoneyLogInfo.inviteOK
            };

        var pack = this.pack(msg);

        return await callApi("/frontlog/nomoneylog", pack);
    }
    #endregion
}
