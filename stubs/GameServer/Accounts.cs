// Stand-in for the game's account server: players, register, login, bind and the aliyun report.
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using MessagePack;
using Microsoft.AspNetCore.Builder;

// A player: the fields of the client's PlayerInfo (sent in its order) and what the server keeps beside.
public partial class Player
{
    public string _id;
    public string accountId;
    public string bindId = "";
    public int coin;
    public int diamond;
    public int integral;
    public string weiXinHeadUrl = "";
    public int gender;
    public int level = 1;
    public int currentExperience;
    public int nextExperience = 100;
    public int unlock;
    public string name;
    public int ticket;
    public int preorderArcadeId;
    public int currentArcadeId;
    public string currentRoomId = "";
    public int vip;
    public int alms;
    public string invite;
    public int inviteNum;
    public int inviteLimit = 10;
    public bool hasInvite;
    public bool inviteCanGetCoin;
    public bool firstRecharge;
    public long lastLoginTime;
    public long lastShareTime;
    public int shareCoinGet;
    public int inviteShareGet;
    public double weekCardExpire;
    public double monthCardExpire;
    public int weekGet;
    public int monthGet;
    public int playerChargeToLevelUp;
    public int chargeToUpdateLevel;
    public bool redPointHint;
    public int waitingCount;
    public string headUrl = "";
    public int TotalCharge;

    public string device;
    public string token;
    public bool loggedIn;

    // The player in MsgPack.Cli's array form: the 39 members in the order of their indexes.
    public byte[] toCli()
    {
        var buffer = new ArrayBufferWriter<byte>();
        var w = new MessagePackWriter(buffer);
        w.WriteArrayHeader(39);
        w.Write(_id); w.Write(accountId); w.Write(bindId); w.Write(coin); w.Write(diamond); w.Write(integral);
        w.Write(weiXinHeadUrl); w.Write(gender); w.Write(level); w.Write(currentExperience); w.Write(nextExperience);
        w.Write(unlock); w.Write(name); w.Write(ticket); w.Write(preorderArcadeId); w.Write(currentArcadeId);
        w.Write(currentRoomId); w.Write(vip); w.Write(alms); w.Write(invite); w.Write(inviteNum); w.Write(inviteLimit);
        w.Write(hasInvite); w.Write(inviteCanGetCoin); w.Write(firstRecharge); w.Write(lastLoginTime); w.Write(lastShareTime);
        w.Write(shareCoinGet); w.Write(inviteShareGet); w.Write(weekCardExpire); w.Write(monthCardExpire); w.Write(weekGet);
        w.Write(monthGet); w.Write(playerChargeToLevelUp); w.Write(chargeToUpdateLevel); w.Write(redPointHint);
        w.Write(waitingCount); w.Write(headUrl); w.Write(TotalCharge);
        w.Flush();
        return buffer.WrittenSpan.ToArray();
    }
}

public static class Accounts
{
    public static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();  // by accountId
    static readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();  // by sid
    static int nextAccount = 1001;

    public static Player bySession(string sid)
    {
        Player p;
        return sid != null && sessions.TryGetValue(sid, out p) ? p : null;
    }

    static Player find(Func<Player, bool> match)
    {
        return players.Values.FirstOrDefault(match);
    }

    static Player create(string device, string bindId)
    {
        var id = (nextAccount++).ToString();
        var p = new Player {
            _id = Guid.NewGuid().ToString("N").Substring(0, 24),
            accountId = id,
            bindId = bindId ?? "",
            coin = 100,
            name = "Guest" + id,
            invite = "IV" + id,
            device = device,
            token = Guid.NewGuid().ToString("N"),
        };
        players[id] = p;
        return p;
    }

    public static void map(WebApplication app)
    {
        app.api("/register/{type}", register, false);
        app.api("/login/new/{type}", login, false);
        app.api("/login/{type}", login, false);
        app.api("/bind/{type}", bind, false);
        app.api("/aliyun/jaq", c => {
            c.note = "aliyun jaq rawData=" + c.str("rawData") + " sign=" + c.str("sign");
            return Server.ok();
        }, false);
    }

    // Fast: the device string is the account key; WeiXin/Facebook: the bindId is.
    static Dictionary<string, object> register(Call c)
    {
        string type = c.route("type"), device = c.str("device"), bindId = c.str("bindId");
        bool fast = type == "Fast";
        if (string.IsNullOrEmpty(fast ? device : bindId)) return Server.fail(Result.ERR_INVALID_REQUEST);
        var p = fast ? find(x => x.device == device) : find(x => x.bindId == bindId);
        c.note = "register " + type + " " + (fast ? "device=" + device : "bindId=" + bindId) + " -> " + (p == null ? "account " : "existing account ");
        if (p == null) p = create(device, fast ? null : bindId);
        c.note += p.accountId;
        var answer = Server.ok();
        answer["token"] = p.token;
        return answer;
    }

    // /login/new/{type} and the old /login/{type}: the token's account, or for a bindId the account bound to it.
    static Dictionary<string, object> login(Call c)
    {
        string type = c.route("type"), token = c.str("token"), bindId = c.str("bindId"), name = c.str("name");
        Player p = null;
        if (type != "Fast" && !string.IsNullOrEmpty(bindId)) p = find(x => x.bindId == bindId);
        if (p == null && !string.IsNullOrEmpty(token)) p = find(x => x.token == token);
        if (p == null)
        {
            c.note = "login " + type + " unknown token";
            return Server.fail(Result.ERR_INVALID_REQUEST);
        }
        if (!string.IsNullOrEmpty(name)) p.name = name;
        headFrom(c, p);
        Store.refreshCardDay(p);
        bool newKey = !p.loggedIn;
        p.loggedIn = true;
        p.lastLoginTime = Server.nowTick;
        var sid = Guid.NewGuid().ToString("N");
        sessions[sid] = p;
        c.note = "login " + type + " account " + p.accountId;
        var host = "https://" + c.host;
        var answer = Server.ok();
        answer["sid"] = sid;
        answer["player"] = p.toCli();
        answer["newKey"] = newKey;
        answer["serverTime"] = Server.nowTick / 1000;
        answer["nowTick"] = Server.nowTick;
        answer["serverSetting"] = new Dictionary<string, object> {
            { "cartExpireTime", 30 },
            { "inviteImageUrl", "" },
            { "gachaImageUrl", "" },
            { "replay", true },
            { "replayUrl", host + "/replay/" },
            { "noMoneyChargeUrl", "" },
            { "noMoneyInviteUrl", "" },
        };
        answer["cdn"] = host + "/cdn/";
        answer["streamHost"] = host + "/stream";
        answer["webPage"] = host + "/web";
        return answer;
    }

    // playerInfo is the WeChat user's [sex, city, country, province, headimgurl].
    static void headFrom(Call c, Player p)
    {
        var info = c.strs("playerInfo");
        if (info.Length > 4) p.weiXinHeadUrl = p.headUrl = info[4];
    }

    static Dictionary<string, object> bind(Call c)
    {
        string type = c.route("type"), token = c.str("token"), bindId = c.str("bindId");
        var p = find(x => x.token == token);
        var other = string.IsNullOrEmpty(bindId) ? null : find(x => x.bindId == bindId);
        if (p == null || string.IsNullOrEmpty(bindId) || (other != null && other != p))
        {
            c.note = "bind " + type + " bindId=" + bindId + " refused";
            return Server.fail(Result.ERR_INVALID_REQUEST);
        }
        p.bindId = bindId;
        headFrom(c, p);
        c.note = "bind " + type + " account " + p.accountId + " bindId=" + bindId;
        return Server.ok();
    }
}
