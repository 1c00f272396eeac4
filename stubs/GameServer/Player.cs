// Stand-in for the game's player server (rename, invites, the share reward, the rank lists), the WeChat sign-in
// API (api.weixin.qq.com, reached through the client's host map) and the download host of the APK update.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public partial class Player
{
    public Player()
    {
        inviteShareGet = Players.shareReward;
        shareCoinGet = Players.shareReward;
    }
}

public static class Players
{
    public const int shareReward = 20;       // the first share of a day
    const int inviteReward = 100;            // to both sides of an accepted invite code
    static readonly string[] bannedNames = { "抓樂", "抓乐" };

    // A few players of other days, so the rank lists are not empty at start.
    static readonly List<Player> ranked = new List<Player> {
        seed("Lucky Cat", 0, 2), seed("Claw Queen", 1, 5), seed("Mochi", 3, 1), seed("Panda Pro", 10, 8),
    };

    static Player seed(string name, int daysAgo, int catches)
    {
        var p = new Player { name = name, accountId = "S" + name.GetHashCode().ToString("X8"), vip = catches / 3 };
        for (int i = 0; i < catches; i++) p.catchTimes.Add(Server.nowTick - daysAgo * 24 * 3600 * 1000L - i * 60000L);
        return p;
    }

    public static void map(WebApplication app)
    {
        app.api("/player/rename", rename);
        app.api("/player/invite", invite);
        app.api("/player/refreshInvite", c => inviteInfo(c.player));
        app.api("/player/notifyShare", notifyShare);
        app.api("/", rankList);   // ServerProvider.rankList posts to the empty path
        WeiXin.map(app);
        Download.start();
    }

    // The client's own rules: 1 to 7 letters or digits, no banned name.
    static Dictionary<string, object> rename(Call c)
    {
        var name = c.str("name") ?? "";
        if (name.Length < 1 || name.Length > 7 || Regex.IsMatch(name, @"[\W_]+") || bannedNames.Any(name.Contains))
        {
            c.note = "rename " + name + " refused";
            return Server.fail(Result.ERR_INVALID_REQUEST);
        }
        c.note = "rename account " + c.player.accountId + " " + c.player.name + " -> " + name;
        c.player.name = name;
        var answer = Server.ok();
        answer["name"] = name;
        return answer;
    }

    // One code per player: one's own code ERR_INVALID_RECEIPT, an owner at the limit ERR_INVALID_REQUEST,
    // an unknown code or a second code ERR_HANDLED. Both sides get the reward by mail.
    static Dictionary<string, object> invite(Call c)
    {
        var p = c.player;
        var code = c.str("inviteCode") ?? "";
        var owner = Accounts.players.Values.FirstOrDefault(x => string.Equals(x.invite, code, StringComparison.OrdinalIgnoreCase));
        Result res = owner == p ? Result.ERR_INVALID_RECEIPT
            : owner == null || p.hasInvite ? Result.ERR_HANDLED
            : owner.inviteNum >= owner.inviteLimit ? Result.ERR_INVALID_REQUEST
            : Result.SUCCESS;
        c.note = "invite account " + p.accountId + " code " + code + (res == Result.SUCCESS ? " accepted" : "");
        if (res != Result.SUCCESS) return Server.fail(res);
        p.hasInvite = true;
        owner.inviteNum++;
        owner.inviteCanGetCoin = true;
        Mail.send(p, rewardMail("Invite reward", "You entered " + owner.name + "'s invite code."));
        Mail.send(owner, rewardMail("Invite reward", p.name + " entered your invite code."));
        return Server.ok();
    }

    static MailItem rewardMail(string title, string content)
    {
        return new MailItem { type = 1, title = title, content = content,
            rewards = { new MailReward { productId = "0", name = "coin", quantity = inviteReward } } };
    }

    static Dictionary<string, object> inviteInfo(Player p)
    {
        var answer = Server.ok();
        answer["inviteNum"] = p.inviteNum;
        answer["inviteLimit"] = p.inviteLimit;
        answer["inviteCanGetCoin"] = p.inviteCanGetCoin;
        return answer;
    }

    // A share; the first of the day pays the share reward.
    static Dictionary<string, object> notifyShare(Call c)
    {
        var p = c.player;
        bool first = DateTimeOffset.FromUnixTimeMilliseconds(p.lastShareTime).LocalDateTime.Date != DateTime.Today;
        if (first) p.coin += p.inviteShareGet;
        p.lastShareTime = Server.nowTick;
        Notice.shared(p);
        c.note = "notifyShare " + c.str("platform") + " " + c.str("type") + " account " + p.accountId + (first ? " paid " + p.inviteShareGet : "") + " -> coin " + p.coin;
        var answer = Server.ok();
        answer["coin"] = p.coin;
        answer["lastShareTime"] = p.lastShareTime;
        return answer;
    }

    // Catches of the day (0), the last seven days (1) or all time (2), best first; players without any are left out.
    static Dictionary<string, object> rankList(Call c)
    {
        int rank = c.num("rank");
        long from = rank == 0 ? new DateTimeOffset(DateTime.Today).ToUnixTimeMilliseconds()
            : rank == 1 ? Server.nowTick - 7 * 24 * 3600 * 1000L : 0;
        var rows = Accounts.players.Values.Concat(ranked)
            .Select(p => new { p, score = p.catchTimes.Count(t => t >= from) })
            .Where(r => r.score > 0)
            .OrderByDescending(r => r.score)
            .Take(20)
            .Select(r => new Dictionary<string, object> { { "accountId", r.p.accountId }, { "name", r.p.name }, { "vip", r.p.vip }, { "score", r.score } })
            .ToArray();
        c.note = "rank " + rank + ": " + rows.Length + " rows";
        var answer = Server.ok();
        answer["list"] = rows;
        return answer;
    }
}

// The WeChat sign-in API: the phone's code (code<n>-<device>) gives a WeChat user of that device;
// access tokens last two hours, refresh tokens thirty days. Answers are JSON, errors with errcode.
public static class WeiXin
{
    class User { public string openid, unionid, nickname; public int sex; }
    class Token { public User user; public long expires; }

    static readonly Dictionary<string, User> users = new Dictionary<string, User>();      // by device
    static readonly Dictionary<string, Token> access = new Dictionary<string, Token>();
    static readonly Dictionary<string, Token> refresh = new Dictionary<string, Token>();
    static readonly HashSet<string> usedCodes = new HashSet<string>();

    public static void map(WebApplication app)
    {
        app.MapGet("/sns/oauth2/access_token", (HttpContext h) => answer(h, () => {
            string code = h.Request.Query["code"];
            int dash = code == null ? -1 : code.IndexOf('-');
            if (dash < 0 || !code.StartsWith("code") || !usedCodes.Add(code)) return error(40029, "invalid code");
            string device = code.Substring(dash + 1);
            User u;
            if (!users.TryGetValue(device, out u))
            {
                var n = users.Count + 1;
                u = users[device] = new User { openid = "oWX" + n.ToString("D6"), unionid = "uWX" + Guid.NewGuid().ToString("N").Substring(0, 12), nickname = "WeChat" + n, sex = 1 };
            }
            return tokens(u);
        }));
        app.MapGet("/sns/oauth2/refresh_token", (HttpContext h) => answer(h, () => {
            Token t;
            if (!refresh.TryGetValue(h.Request.Query["refresh_token"].ToString(), out t) || t.expires < Server.nowTick) return error(40030, "invalid refresh_token");
            return tokens(t.user);
        }));
        app.MapGet("/sns/auth", (HttpContext h) => answer(h, () => {
            var t = valid(h);
            return t ?? new Dictionary<string, object> { { "errcode", 0 }, { "errmsg", "ok" } };
        }));
        app.MapGet("/sns/userinfo", (HttpContext h) => answer(h, () => {
            var t = valid(h);
            if (t != null) return t;
            var u = access[h.Request.Query["access_token"].ToString()].user;
            return new Dictionary<string, object> {
                { "openid", u.openid }, { "nickname", u.nickname }, { "sex", u.sex }, { "province", "Shanghai" }, { "city", "Shanghai" },
                { "country", "CN" }, { "headimgurl", "https://" + h.Request.Host + "/sns/head/" + u.openid + ".png" }, { "privilege", new string[0] }, { "unionid", u.unionid },
            };
        }));
        // The head pictures: one 1x1 PNG.
        app.MapGet("/sns/head/{name}", () => Results.Bytes(Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="), "image/png"));
    }

    static IResult answer(HttpContext h, Func<Dictionary<string, object>> make)
    {
        Dictionary<string, object> json;
        lock (Server.gate) json = make();
        Server.log("weixin " + h.Request.Path + (json.ContainsKey("errcode") && (int)json["errcode"] != 0 ? " -> errcode " + json["errcode"] : ""));
        return Results.Json(json);
    }

    static Dictionary<string, object> error(int code, string msg)
    {
        return new Dictionary<string, object> { { "errcode", code }, { "errmsg", msg } };
    }

    static Dictionary<string, object> tokens(User u)
    {
        string a = Guid.NewGuid().ToString("N"), r = Guid.NewGuid().ToString("N");
        access[a] = new Token { user = u, expires = Server.nowTick + 7200 * 1000L };
        refresh[r] = new Token { user = u, expires = Server.nowTick + 30L * 24 * 3600 * 1000 };
        return new Dictionary<string, object> {
            { "access_token", a }, { "expires_in", 7200 }, { "refresh_token", r }, { "openid", u.openid }, { "scope", "snsapi_userinfo" }, { "unionid", u.unionid },
        };
    }

    // null when the access token is good for the openid, else the error answer.
    static Dictionary<string, object> valid(HttpContext h)
    {
        Token t;
        if (!access.TryGetValue(h.Request.Query["access_token"].ToString(), out t) || t.user.openid != h.Request.Query["openid"]) return error(40001, "invalid credential");
        if (t.expires < Server.nowTick) return error(42001, "access_token expired");
        return null;
    }
}

// The download host of the APK update: plain HTTP (the client's downloader accepts no self-signed
// certificate) on GAME_DOWNLOAD_PORT or a free port, logged at start; /apk/wwg.apk, any other path is not found.
// With the query ?chunked the file comes in chunks, without a length.
public static class Download
{
    public static readonly byte[] apk = System.Text.Encoding.ASCII.GetBytes("PK\u0003\u0004 update package stand-in " + new string('x', 64 * 1024));

    public static void start()
    {
        var env = Environment.GetEnvironmentVariable("GAME_DOWNLOAD_PORT");
        var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = env != null ? int.Parse(env) : ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Server.log("download host http://127.0.0.1:" + port + "/apk/wwg.apk");
        var thread = new Thread(() => {
            while (true)
            {
                var ctx = listener.GetContext();
                bool found = ctx.Request.Url.AbsolutePath == "/apk/wwg.apk";
                Server.log("download " + ctx.Request.Url.AbsolutePath + (found ? "" : " -> 404"));
                ctx.Response.StatusCode = found ? 200 : 404;
                if (found)
                {
                    if (ctx.Request.Url.Query != "?chunked") ctx.Response.ContentLength64 = apk.Length;
                    ctx.Response.OutputStream.Write(apk, 0, apk.Length);
                }
                ctx.Response.Close();
            }
        });
        thread.IsBackground = true;
        thread.Start();
    }
}
