// Stand-in for the game's notice servers: daily sign-in, the level check, missions and chests, and the lobby pushes
// (marquee, maintenance, invalid version, payment done), with the operator's commands that send them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

public partial class Player
{
    public DateTime signDate;      // the last day signed in
    public int signinDay;          // days signed in a row
    public DateTime today;         // the day the counts below are of
    public int playsToday, catchesToday, sharesToday;
    public List<int> chestsOpened = new List<int>();
    public List<long> catchTimes = new List<long>();  // ms, for the rank lists
    public string appVersion;
}

public static class Notice
{
    // The seven days of the sign-in board, in DailySpinItemData's field names; kind 0 coins, 3 points.
    static readonly Dictionary<string, object>[] days = new[] {
        day(0, "coin", 10), day(0, "coin", 20), day(3, "point", 10), day(0, "coin", 30),
        day(3, "point", 20), day(0, "coin", 50), day(0, "coin", 100),
    };
    const int signExperience = 100;   // a sign-in's experience
    const int playExperience = 10, catchExperience = 30;

    // Today's missions: sort, type, text, points, goal.
    static readonly object[][] missions = {
        new object[] { 1, 1, "Sign in today", 20, 1 },
        new object[] { 2, 2, "Play 3 rounds", 30, 3 },
        new object[] { 3, 3, "Catch a prize", 50, 1 },
        new object[] { 4, 4, "Share once", 20, 1 },
    };
    static readonly int[] chestPoints = { 20, 50, 100 };
    static readonly int[] chestCoins = { 10, 30, 60 };
    public static bool missionsOn = true;     // the command "missions off" empties the list
    public static bool missionsFail;          // the command "missions fail" makes the list's call fail
    public static string requiredVersion;     // the command "version X": older clients are told to update

    static Dictionary<string, object> day(int kind, string name, int quantity)
    {
        return new Dictionary<string, object> { { "kind", kind }, { "name", name }, { "quantity", quantity }, { "icon", "" } };
    }

    public static void map(WebApplication app)
    {
        app.api("/sign", sign);
        app.api("/player/checkLevel_new", checkLevel);
        app.api("/mission", c => { seen(c); return missionsFail ? Server.fail(Result.ERR_UNKNOWN) : missionList(c.player); });
        app.api("/mission/getChest", getChest);
        // The operator's commands, one a line: on the server's standard input or POSTed here.
        app.MapPost("/admin", async (HttpContext http) => {
            var line = await new StreamReader(http.Request.Body).ReadToEndAsync();
            lock (Server.gate) command(line);
        });
        var reader = new Thread(() => {
            string line;
            while ((line = Console.In.ReadLine()) != null) lock (Server.gate) command(line);
        });
        reader.IsBackground = true;
        reader.Start();
    }

    // maintenance TEXT | marquee TEXT | version X (none: no check) | missions on|off|fail | drop ACCOUNT | expire ACCOUNT
    // | service ROOM on|off (off: the room's machines out of service)
    public static void command(string line)
    {
        var parts = (line ?? "").Trim().Split(new[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "maintenance":
                LobbySocket.Broadcast((byte)SC2TYPE.MAINTENANCE, LobbySocket.str(arg));
                break;
            case "marquee":
                LobbySocket.Broadcast((byte)SC2TYPE.MARQUEE_MESSAGE, marquee(2, arg));
                break;
            case "version":
                requiredVersion = arg == "" ? null : arg;
                foreach (var p in Accounts.players.Values) checkVersion(p);
                break;
            case "expire":
                Cart.expire(arg);
                break;
            case "drop":
                LobbySocket.drop(arg);
                break;
            case "missions":
                missionsOn = arg != "off";
                missionsFail = arg == "fail";
                break;
            case "service":
                var words = arg.Split(' ');
                Lobby.rooms.First(r => r._id == words[0]).status = words.Length > 1 && words[1] == "off" ? 3 : 0;
                break;
            default:
                Server.log("unknown command: " + line);
                return;
        }
        Server.log("command " + line);
    }

    // The client's AppVersion of this call; an outdated one is told so on the lobby socket.
    static void seen(Call c)
    {
        var p = c.player;
        p.appVersion = c.http.Request.Headers["AppVersion"].ToString();
        checkVersion(p);
        newDay(p);
    }

    // A client that has called with another version than the required one is told to update.
    static void checkVersion(Player p)
    {
        if (requiredVersion != null && p.appVersion != null && p.appVersion != requiredVersion)
            LobbySocket.Push(p.accountId, (byte)SC2TYPE.INVALID_VERSION, new byte[0]);
    }

    // A marquee message: the kind (uint32) and its strings.
    public static byte[] marquee(uint kind, params string[] texts)
    {
        var mem = new MemoryStream();
        mem.Write(BitConverter.GetBytes(kind), 0, 4);
        foreach (var t in texts)
        {
            var b = LobbySocket.str(t);
            mem.Write(b, 0, b.Length);
        }
        return mem.ToArray();
    }

    // A payment the billing stand-in reports done: the player's socket hears of it (weixin, alipay, credit).
    public static void paymentDone(Player p, string payWay, string tId)
    {
        var type = payWay == "weixin" ? SC2TYPE.PURCHASE_DONE : payWay == "alipay" ? SC2TYPE.ALIPAY_DONE : SC2TYPE.CREDIT_DONE;
        var payload = LobbySocket.str(tId).Concat(BitConverter.GetBytes(0)).ToArray();
        LobbySocket.Push(p.accountId, (byte)type, payload);
    }

    // A round played in the claw room: experience, today's mission counts, and on a catch the rank
    // list's record and the kind-5 marquee to every lobby.
    public static void played(Player p, bool caught, string arcadeId, string productName)
    {
        newDay(p);
        p.playsToday++;
        p.currentExperience += playExperience;
        if (!caught) return;
        p.catchesToday++;
        p.currentExperience += catchExperience;
        p.catchTimes.Add(Server.nowTick);
        LobbySocket.Broadcast((byte)SC2TYPE.MARQUEE_MESSAGE, marquee(5, arcadeId, p.name, productName, "0"));
    }

    public static void shared(Player p)
    {
        newDay(p);
        p.sharesToday++;
    }

    static void newDay(Player p)
    {
        if (p.today == DateTime.Today) return;
        p.today = DateTime.Today;
        p.playsToday = p.catchesToday = p.sharesToday = 0;
        p.chestsOpened.Clear();
    }

    // Once a day: the next day of the board (a missed day starts again at day 1) pays its reward and experience.
    static Dictionary<string, object> sign(Call c)
    {
        seen(c);
        var p = c.player;
        if (p.signDate == DateTime.Today)
        {
            c.note = "sign account " + p.accountId + " already today";
            return Server.fail(Result.ERR_HANDLED);
        }
        p.signinDay = p.signDate == DateTime.Today.AddDays(-1) ? p.signinDay + 1 : 1;
        p.signDate = DateTime.Today;
        var reward = days[(p.signinDay - 1) % 7];
        if ((int)reward["kind"] == 0) p.coin += (int)reward["quantity"]; else p.integral += (int)reward["quantity"];
        p.currentExperience += signExperience;
        c.note = "sign account " + p.accountId + " day " + p.signinDay + " -> coin " + p.coin + " integral " + p.integral;
        var answer = Server.ok();
        answer["signinDay"] = p.signinDay;
        answer["items"] = days;
        answer["coin"] = p.coin;
        answer["integral"] = p.integral;
        return answer;
    }

    // Levels up while the experience covers the next level: each level pays 10 coins a level and
    // unlocks the rooms of 10 coins a level more.
    static Dictionary<string, object> checkLevel(Call c)
    {
        seen(c);
        var p = c.player;
        int before = p.level;
        while (p.currentExperience >= p.nextExperience)
        {
            p.currentExperience -= p.nextExperience;
            p.level++;
            p.nextExperience += 50;
            p.coin += 10 * p.level;
            p.unlock = 10 * p.level;
        }
        c.note = "checkLevel account " + p.accountId + " level " + before + (p.level > before ? " -> " + p.level + " coin " + p.coin : "");
        var answer = Server.ok();
        answer["level"] = p.level;
        answer["currentExperience"] = p.currentExperience;
        answer["nextExperience"] = p.nextExperience;
        answer["unlock"] = p.level > before ? p.unlock : 0;
        answer["coin"] = p.coin;
        return answer;
    }

    static int progress(Player p, int type)
    {
        switch (type)
        {
            case 1: return p.signDate == DateTime.Today ? 1 : 0;
            case 2: return p.playsToday;
            case 3: return p.catchesToday;
            default: return p.sharesToday;
        }
    }

    static int missionPoint(Player p)
    {
        return missionsOn ? missions.Where(m => progress(p, (int)m[1]) >= (int)m[4]).Sum(m => (int)m[3]) : 0;
    }

    static Dictionary<string, object> missionList(Player p)
    {
        var answer = Server.ok();
        answer["missionPoint"] = missionPoint(p);
        answer["missions"] = !missionsOn ? new object[0] : missions.Select(m => new Dictionary<string, object> {
            { "sort", m[0] }, { "type", m[1] }, { "mission", m[2] }, { "point", m[3] },
            { "progress", (double)Math.Min(progress(p, (int)m[1]), (int)m[4]) }, { "amount", (double)(int)m[4] },
        }).ToArray();
        answer["chests"] = !missionsOn ? new object[0] : chestPoints.Select((need, i) => new Dictionary<string, object> {
            { "chestIndex", i }, { "pointNeed", need }, { "open", p.chestsOpened.Contains(i) ? 1 : 0 },
        }).ToArray();
        return answer;
    }

    // Opens a chest once a day when today's points cover it; it pays coins.
    static Dictionary<string, object> getChest(Call c)
    {
        seen(c);
        var p = c.player;
        int i = c.num("chestBox");
        if (!missionsOn || i < 0 || i >= chestPoints.Length || p.chestsOpened.Contains(i) || missionPoint(p) < chestPoints[i])
        {
            c.note = "mission/getChest " + i + " refused";
            return Server.fail(Result.ERR_INVALID_REQUEST);
        }
        p.chestsOpened.Add(i);
        p.coin += chestCoins[i];
        c.note = "mission/getChest " + i + " account " + p.accountId + " -> coin " + p.coin;
        var answer = Server.ok();
        answer["items"] = new[] { new Dictionary<string, object> { { "name", "coin" }, { "quantity", chestCoins[i] }, { "icon", "" }, { "product", "0" } } };
        answer["coin"] = p.coin;
        answer["integral"] = p.integral;
        return answer;
    }
}
