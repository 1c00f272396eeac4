// Stand-in for the game's arcade servers: a machine's room (viewers, bookings, chat, replays, the bonus wheel) and
// the claw machine's TCP port, which runs the rounds, moves the claw from the commands, decides a catch by its own
// rule and streams frame packets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;

// One claw machine. The claw starts a round at (0, 0) on a 7 x 7 floor and moves one step per direction command
// (FORWARD y+1, REAR y-1, LEFT x-1, RIGHT x+1); CATCH catches when the claw is right above the prize, which lies at
// (2 + id % 3, 1 + id % 2).
public class Machine
{
    public int id;
    public Room room;
    public int prizeX, prizeY;
    public int clawX, clawY;
    public bool roundOn;
    public Player player;            // the one the machine is given to (playing, or called and not yet connected)
    public Arcade.Session session;   // the player's TCP link
    public long grantedAt;
    public readonly List<Player> viewers = new List<Player>();
    public readonly List<Player> queue = new List<Player>();
    public readonly List<Dictionary<string, object>> replays = new List<Dictionary<string, object>>();

    // ROOM_STATUS: 0 free, 1 played, 2 given to a booked player or booked, 3 out of service.
    public int status
    {
        get { return room.status == 3 ? 3 : session != null && roundOn ? 1 : player != null || queue.Count > 0 ? 2 : 0; }
    }
}

public partial class Player
{
    public bool bonusWon;   // a catch in a bonus room: the next getBonusNew spins the wheel
}

public static class Arcade
{
    public static int tcpPort;
    const int grantTimeout = 20000;   // ms for a called player to connect
    static int nextMsgId = 1;

    // The bonus wheel's ten slots, in BonusSpinItemData's field names: kind 0 coins, 1 a prize, 3 points.
    static readonly Dictionary<string, object>[] wheel = {
        slot(0, "coin", 10, ""), slot(3, "point", 10, ""), slot(0, "coin", 20, ""), slot(1, "Mini Bear", 1, "prize/P000301.png"),
        slot(0, "coin", 50, ""), slot(3, "point", 30, ""), slot(0, "coin", 5, ""), slot(3, "point", 5, ""),
        slot(0, "coin", 15, ""), slot(3, "point", 20, ""),
    };
    static readonly Random random = new Random();

    static Dictionary<string, object> slot(int kind, string name, int quantity, string icon)
    {
        return new Dictionary<string, object> { { "kind", kind }, { "name", name }, { "quantity", quantity }, { "icon", icon } };
    }

    public static void map(WebApplication app)
    {
        app.api("/arcade/refresh/{id}", refresh);
        app.api("/arcade/preorder/{id}", preorder);
        app.api("/arcade/cancel", c => {
            var m = booked(c.player);
            c.note = "cancel preorder account " + c.player.accountId + (m == null ? " none" : " machine " + m.id);
            if (m == null) return Server.fail(Result.ERR_HANDLED);
            unbook(c.player);
            return Server.ok();
        });
        app.api("/arcade/chat/{id}", chat);
        app.api("/arcade/getBonusNew", bonus);
        app.api("/replay/getInfo", c => {
            var m = Lobby.machine(c.num("arcadeId"));
            if (m == null) return Server.fail(Result.ERR_INVALID_ARCADE);
            c.note = "replays of machine " + m.id + ": " + m.replays.Count;
            var answer = Server.ok();
            answer["list"] = m.replays.AsEnumerable().Reverse().ToArray();
            return answer;
        });
        app.api("/player/shareget", shareGet);
        app.api("/frontlog/nomoneylog", c => {
            c.note = "nomoneylog account " + c.player.accountId + " " + string.Join(",", c.body.Where(kv => Convert.ToBoolean(kv.Value)).Select(kv => kv.Key));
            return Server.ok();
        });
        foreach (var m in Lobby.rooms.SelectMany(r => r.machines))
        {
            m.replays.Add(replay(m, "Lucky Cat", 3, true, Server.nowTick - 3600 * 1000L));
        }
        startTcp();
    }

    public static Machine booked(Player p)
    {
        return Lobby.rooms.SelectMany(r => r.machines).FirstOrDefault(m => m.queue.Contains(p));
    }

    public static void unbook(Player p)
    {
        foreach (var m in Lobby.rooms.SelectMany(r => r.machines)) m.queue.Remove(p);
        p.preorderArcadeId = -1;
    }

    static Dictionary<string, object> viewer(Player p)
    {
        return new Dictionary<string, object> { { "name", p.name }, { "headUrl", p.headUrl ?? "" } };
    }

    static Dictionary<string, object> refresh(Call c)
    {
        var m = Lobby.machine(int.Parse(c.route("id")));
        if (m == null) return Server.fail(Result.ERR_INVALID_ARCADE);
        c.note = "refresh arcade " + m.id;
        var answer = Server.ok();
        answer["viewerCount"] = m.viewers.Count;
        answer["preorderCount"] = m.queue.Count;
        answer["waitingCount"] = m.queue.IndexOf(c.player);
        answer["reward"] = new Dictionary<string, object> { { "memo", m.room.name + ": catch it and it is yours" }, { "showImg", "prize/" + m.room.productId + ".png" } };
        answer["player"] = m.session != null ? viewer(m.player) : null;
        answer["viewers"] = m.viewers.Select(viewer).ToArray();
        return answer;
    }

    // Books the machine: refused when it is out of service, above the player's level, dearer than the player's
    // coins, or when the player has a booking already. A free machine is given at once.
    static Dictionary<string, object> preorder(Call c)
    {
        var p = c.player;
        var m = Lobby.machine(int.Parse(c.route("id")));
        Result res = m == null ? Result.ERR_INVALID_ARCADE
            : m.room.status == 3 ? Result.ERR_UNKNOWN
            : p.level < m.room.level ? Result.ERR_INVALID_LEVEL
            : p.coin < m.room.cost || booked(p) != null || m.player == p ? Result.ERR_HANDLED
            : Result.SUCCESS;
        c.note = "preorder arcade " + c.route("id") + " account " + p.accountId + (res == Result.SUCCESS ? " place " + m.queue.Count : " refused");
        if (res != Result.SUCCESS) return Server.fail(res);
        m.queue.Add(p);
        p.preorderArcadeId = m.id;
        var answer = Server.ok();
        answer["preorderArcadeId"] = m.id;
        answer["waitingCount"] = m.queue.Count - 1;
        later(300, () => grantNext(m));   // after the answer has gone
        return answer;
    }

    static void later(int ms, Action action)
    {
        Task.Delay(ms).ContinueWith(_ => { lock (Server.gate) action(); });
    }

    // When the machine is free, the first booked player is called by the lobby socket (ARCADE_INFO: host, TCP port).
    static void grantNext(Machine m)
    {
        if (m.player != null || m.queue.Count == 0) return;
        var p = m.queue[0];
        m.queue.RemoveAt(0);
        p.preorderArcadeId = -1;
        m.player = p;
        var granted = m.grantedAt = Server.nowTick;
        var host = Encoding.ASCII.GetBytes("127.0.0.1");
        var payload = new byte[] { (byte)host.Length }.Concat(host).Concat(BitConverter.GetBytes(tcpPort)).ToArray();
        bool sent = LobbySocket.Push(p.accountId, (byte)SC2TYPE.ARCADE_INFO, payload);
        Server.log("arcade " + m.id + " free: calling account " + p.accountId + (sent ? "" : " (no socket)"));
        later(grantTimeout, () => {
            if (m.player == p && m.session == null && m.grantedAt == granted)
            {
                Server.log("arcade " + m.id + ": account " + p.accountId + " did not come");
                release(m);
            }
        });
    }

    static void release(Machine m)
    {
        m.player = null;
        m.session = null;
        m.roundOn = false;
        grantNext(m);
    }

    // CHAT_MESSAGE to everyone in the machine's room: msgId, the account (length byte, bytes), nickname, message.
    static Dictionary<string, object> chat(Call c)
    {
        var m = Lobby.machine(int.Parse(c.route("id")));
        var msg = c.str("msg") ?? "";
        if (m == null || msg.Length == 0) return Server.fail(Result.ERR_INVALID_REQUEST);
        var account = Encoding.UTF8.GetBytes(c.player.accountId);
        var payload = BitConverter.GetBytes((uint)nextMsgId++).Concat(new[] { (byte)account.Length }).Concat(account)
            .Concat(LobbySocket.str(c.player.name)).Concat(LobbySocket.str(msg)).ToArray();
        foreach (var v in m.viewers) LobbySocket.Push(v.accountId, (byte)SC2TYPE.CHAT_MESSAGE, payload);
        c.note = "chat arcade " + m.id + " " + c.player.name + ": " + msg;
        return Server.ok();
    }

    // The bonus wheel of a catch in a bonus room: the server picks the slot and pays it (a prize goes to the cart).
    static Dictionary<string, object> bonus(Call c)
    {
        var p = c.player;
        if (!p.bonusWon)
        {
            c.note = "bonus account " + p.accountId + " none won";
            return Server.fail(Result.ERR_HANDLED);
        }
        p.bonusWon = false;
        int target = random.Next(wheel.Length);
        var s = wheel[target];
        int kind = (int)s["kind"], quantity = (int)s["quantity"];
        if (kind == 0) p.coin += quantity;
        else if (kind == 3) p.integral += quantity;
        else p.cart.Add(new CartItem { productId = "P000301", name = (string)s["name"], icon = (string)s["icon"], price = 20, integral = 10, coinCost = 20 });
        c.note = "bonus account " + p.accountId + " slot " + target + ": " + s["name"] + " x " + quantity + " -> coin " + p.coin + " integral " + p.integral;
        var answer = Server.ok();
        answer["items"] = wheel;
        answer["targetIndex"] = target;
        answer["awardType"] = 0;
        answer["coin"] = p.coin;
        answer["integral"] = p.integral;
        return answer;
    }

    // The first share of a day: the share reward goes to the mailbox.
    static Dictionary<string, object> shareGet(Call c)
    {
        var p = c.player;
        if (DateTimeOffset.FromUnixTimeMilliseconds(p.lastShareTime).LocalDateTime.Date == DateTime.Today)
        {
            c.note = "shareget account " + p.accountId + " already today";
            return Server.fail(Result.ERR_HANDLED);
        }
        p.lastShareTime = Server.nowTick;
        Mail.send(p, new MailItem { type = 1, title = "Share reward", content = "Thank you for sharing your catch.",
            rewards = { new MailReward { productId = "0", name = "coin", quantity = Players.shareReward } } });
        c.note = "shareget account " + p.accountId + " mailed " + Players.shareReward;
        return Server.ok();
    }

    static Dictionary<string, object> replay(Machine m, string name, int level, bool caught, long at)
    {
        return new Dictionary<string, object> {
            { "playerName", name }, { "playerUrl", "" }, { "playerLV", level }, { "createdAt", at }, { "playTime", at },
            { "productName", m.room.name }, { "imgUrl", "prize/" + m.room.productId + ".png" }, { "replayUrl", m.id + "_" + at + ".flv" }, { "isCatch", caught },
        };
    }

    // ---------------- the claw machine's TCP port ----------------
    // Packets both ways: int32 size, then size bytes: a protocol byte and its data.
    // In: 0 identify (the account id, as BinaryWriter writes a string), 1 command (a DIRECTION byte),
    //     2 continue (0 play, 1 player cancel, 2 timeout).
    // Out: 0 identify finish (bool), 1 frame (channel byte, int32 packet id, int32 length, the frame),
    //      2 round result (bool win, bool bonus), 3 continue result (result byte, int32 ticket, int32 coin;
    //      result 0 success, 2 timeout, 3 not available, 4 no money).
    public class Session
    {
        public TcpClient client;
        public Machine machine;
        public Player player;
        public bool closed;

        public void send(byte protocol, byte[] data)
        {
            var packet = BitConverter.GetBytes(data.Length + 1).Concat(new[] { protocol }).Concat(data).ToArray();
            lock (this)
            {
                if (closed) return;
                try { client.GetStream().Write(packet, 0, packet.Length); }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) { closed = true; }
            }
        }
    }

    static void startTcp()
    {
        tcpPort = Server.port + 2;
        var env = Environment.GetEnvironmentVariable("GAME_ARCADE_PORT");
        if (env != null) tcpPort = int.Parse(env);
        var listener = new TcpListener(IPAddress.Loopback, tcpPort);
        listener.Start();
        var thread = new Thread(() => {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                var t = new Thread(() => serve(client)) { IsBackground = true };
                t.Start();
            }
        }) { IsBackground = true };
        thread.Start();
    }

    static byte[] readExactly(Stream s, int n)
    {
        var b = new byte[n];
        int got = 0;
        while (got < n)
        {
            int r = s.Read(b, got, n - got);
            if (r <= 0) return null;
            got += r;
        }
        return b;
    }

    static void serve(TcpClient client)
    {
        var session = new Session { client = client };
        try
        {
            var stream = client.GetStream();
            while (true)
            {
                var head = readExactly(stream, 4);
                if (head == null) break;
                int size = BitConverter.ToInt32(head, 0);
                if (size < 1 || size > 4096) break;
                var body = readExactly(stream, size);
                if (body == null) break;
                lock (Server.gate) handle(session, body);
                if (session.closed) break;
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
        {
        }
        lock (Server.gate)
        {
            if (session.machine != null && session.machine.session == session)
            {
                Server.log("arcade " + session.machine.id + ": account " + session.player.accountId + " left the machine");
                release(session.machine);
            }
        }
        session.closed = true;
        client.Close();
    }

    static void handle(Session s, byte[] body)
    {
        byte protocol = body[0];
        if (protocol == 0)
        {
            var id = new BinaryReader(new MemoryStream(body, 1, body.Length - 1), Encoding.UTF8).ReadString();
            var m = Lobby.rooms.SelectMany(r => r.machines).FirstOrDefault(x => x.player != null && x.player.accountId == id && x.session == null);
            Server.log("arcade identify account " + id + (m == null ? " refused" : " machine " + m.id));
            if (m == null)
            {
                s.send(0, BitConverter.GetBytes(false));
                s.closed = true;
                return;
            }
            s.machine = m;
            s.player = m.player;
            m.session = s;
            s.send(0, BitConverter.GetBytes(true));
            stream(s);
            return;
        }
        if (s.machine == null) return;
        var mc = s.machine;
        var p = s.player;
        if (protocol == 1 && mc.roundOn)
        {
            byte dir = body.Length > 1 ? body[1] : (byte)4;
            switch (dir)
            {
                case 0: mc.clawY = Math.Min(6, mc.clawY + 1); break;
                case 1: mc.clawY = Math.Max(0, mc.clawY - 1); break;
                case 2: mc.clawX = Math.Max(0, mc.clawX - 1); break;
                case 3: mc.clawX = Math.Min(6, mc.clawX + 1); break;
                case 5: roundEnd(s); return;
            }
            if (dir <= 3) Server.log("arcade " + mc.id + " claw (" + mc.clawX + "," + mc.clawY + ")");
        }
        else if (protocol == 2)
        {
            byte req = body.Length > 1 ? body[1] : (byte)0;
            if (req == 0) play(s);
            else
            {
                Server.log("arcade " + mc.id + ": account " + p.accountId + (req == 1 ? " cancels" : " timed out"));
                if (req == 2) s.send(3, continueResult(2, p));
                mc.session = null;
                s.closed = true;
                release(mc);
            }
        }
    }

    static byte[] continueResult(byte res, Player p)
    {
        return new[] { res }.Concat(BitConverter.GetBytes(p.ticket)).Concat(BitConverter.GetBytes(p.coin)).ToArray();
    }

    // A play: it costs the room's coins; the claw goes back to its corner.
    static void play(Session s)
    {
        var m = s.machine;
        var p = s.player;
        if (m.roundOn) return;
        byte res = m.room.status == 3 ? (byte)3 : p.coin < m.room.cost ? (byte)4 : (byte)0;
        if (res != 0)
        {
            Server.log("arcade " + m.id + ": account " + p.accountId + (res == 4 ? " has not enough coins (" + p.coin + ")" : " machine not available"));
            s.send(3, continueResult(res, p));
            m.session = null;
            s.closed = true;
            release(m);
            return;
        }
        p.coin -= m.room.cost;
        m.clawX = m.clawY = 0;
        m.roundOn = true;
        Server.log("arcade " + m.id + " round: account " + p.accountId + " paid " + m.room.cost + " -> coin " + p.coin + "; claw (0,0), prize at (" + m.prizeX + "," + m.prizeY + ")");
        s.send(3, continueResult(0, p));
        var playing = LobbySocket.str(p.accountId).Concat(LobbySocket.str(p.name)).ToArray();
        foreach (var v in m.viewers) LobbySocket.Push(v.accountId, (byte)SC2TYPE.PLAYING, playing);
    }

    // CATCH: a catch when the claw is right above the prize; a catch puts the prize in the cart.
    static void roundEnd(Session s)
    {
        var m = s.machine;
        var p = s.player;
        m.roundOn = false;
        bool win = m.clawX == m.prizeX && m.clawY == m.prizeY;
        bool bonus = win && m.room.bonus;
        if (win)
        {
            p.cart.Add(new CartItem { productId = m.room.productId, name = m.room.name, icon = "prize/" + m.room.productId + ".png",
                price = m.room.price, integral = m.room.integral, coinCost = m.room.cost });
            p.bonusWon = bonus;
        }
        m.replays.Add(replay(m, p.name, p.level, win, Server.nowTick));
        Notice.played(p, win, m.room._id, m.room.name);
        Server.log("arcade " + m.id + " catch at (" + m.clawX + "," + m.clawY + "): " + (win ? "won " + m.room.name + (bonus ? " and the bonus wheel" : "") : "missed"));
        s.send(2, new[] { win ? (byte)1 : (byte)0, bonus ? (byte)1 : (byte)0 });
    }

    // The machine's two cameras while the player is on it: ten frames a second on each channel, as H.264
    // Annex-B units (a key frame each second), whose payload reads the claw's place.
    static void stream(Session s)
    {
        var t = new Thread(() => {
            int n = 0;
            while (!s.closed && s.machine != null && s.machine.session == s)
            {
                for (byte ch = 0; ch < 2; ch++)
                {
                    var text = Encoding.ASCII.GetBytes("cam" + ch + " claw " + s.machine.clawX + "," + s.machine.clawY);
                    var frame = new byte[] { 0, 0, 0, 1, (byte)(n % 10 == 0 ? 0x65 : 0x41) }.Concat(text).ToArray();
                    s.send(1, new[] { ch }.Concat(BitConverter.GetBytes(n)).Concat(BitConverter.GetBytes(frame.Length)).Concat(frame).ToArray());
                }
                n++;
                Thread.Sleep(100);
            }
        }) { IsBackground = true };
        t.Start();
    }
}
