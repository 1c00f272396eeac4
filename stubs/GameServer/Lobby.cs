// Stand-in for the game's lobby server: tags, rooms and their machines, choosing a room, entering and leaving a machine, the activities.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

// A room (a kind of machine with its prize), in RoomInfo's field names, and its machines.
public class Room
{
    public string _id;
    public string name;
    public string icon = "";
    public int coinCost;
    public int discountCost;
    public int level = 1;
    public int[] tag;
    public int status;          // ROOM_STATUS: 3 is out of service
    public bool bonus;          // a catch here also spins the bonus wheel
    public string productId;    // the prize a catch puts in the cart
    public int price;
    public int integral;
    public List<Machine> machines = new List<Machine>();

    public int cost { get { return discountCost > 0 ? discountCost : coinCost; } }

    public Dictionary<string, object> info()
    {
        return new Dictionary<string, object> {
            { "_id", _id }, { "name", name }, { "icon", icon }, { "models", machines.Count }, { "coinCost", coinCost },
            { "discountCost", discountCost }, { "ticketCost", 0 }, { "level", level }, { "tag", tag }, { "kind", 0 },
            { "levelConstrain", level }, { "limit", false }, { "expired", 0.0 }, { "status", status }, { "continued", false },
            { "reserved", machines.Any(m => m.queue.Count > 0) }, { "preorder", machines.SelectMany(m => m.queue).Select(p => p.accountId).ToArray() },
            { "viewerCount", machines.Sum(m => m.viewers.Count) }, { "player", machines.Select(m => m.player == null ? null : m.player.name).FirstOrDefault(n => n != null) ?? "" },
        };
    }
}

public static class Lobby
{
    const int pageSize = 8;

    // Tags by priority (the number the client filters by); tag 3 has no room yet.
    static readonly Dictionary<string, object>[] tags = {
        tag(1, "Plush"), tag(2, "Figures"), tag(3, "New"),
    };

    public static readonly List<Room> rooms = seedRooms();

    // Activities: activityType 1 a lobby banner, 0 a pop-up notice; goTo is ACTIVITY_TYPE, address a room id or a URL.
    static readonly Dictionary<string, object>[] activities = {
        activity("A001", 1, 1, "", "banner/store.png"),
        activity("A002", 1, 5, "R01", "banner/room.png"),
        activity("A003", 1, 6, "/event", "banner/event.png"),
        activity("A004", 0, 2, "", "notice/bag.png"),
        activity("A005", 1, 2, "", "banner/bag.png"),
        activity("A006", 1, 3, "", "banner/exchange.png"),
        activity("A007", 1, 7, "", "banner/invite.png"),
    };

    static Dictionary<string, object> tag(int priority, string name)
    {
        return new Dictionary<string, object> { { "_id", "T" + priority }, { "priority", priority }, { "name", name } };
    }

    static Dictionary<string, object> activity(string id, int activityType, int goTo, string address, string img)
    {
        return new Dictionary<string, object> { { "_id", id }, { "activityType", activityType }, { "goTo", goTo }, { "address", address }, { "img", img } };
    }

    // Twelve plush rooms (more than one page), two figure rooms, one room out of service; two machines each.
    static List<Room> seedRooms()
    {
        string[] plush = { "Blue Bear", "Pink Rabbit", "Lazy Cat", "Sea Otter", "Red Fox", "Panda", "Penguin", "Koala", "Hamster", "Shiba", "Duckling", "Owl" };
        var list = new List<Room>();
        for (int i = 0; i < plush.Length; i++)
        {
            list.Add(new Room { _id = "R" + (i + 1).ToString("D2"), name = plush[i], coinCost = 10 + i % 3 * 5, discountCost = i == 1 ? 8 : 0,
                tag = new[] { 1 }, bonus = i == 0, productId = "P" + (101 + i).ToString("D6"), price = 30, integral = 20 });
        }
        list.Add(new Room { _id = "R13", name = "Robot Figure", coinCost = 30, level = 3, tag = new[] { 2 }, productId = "P000201", price = 90, integral = 60 });
        list.Add(new Room { _id = "R14", name = "Hero Figure", coinCost = 25, tag = new[] { 2 }, productId = "P000202", price = 80, integral = 50 });
        list.Add(new Room { _id = "R15", name = "Old Machine", coinCost = 10, tag = new[] { 2 }, status = 3, productId = "P000203", price = 10, integral = 5 });
        int id = 101;
        foreach (var r in list)
        {
            for (int m = 0; m < 2; m++)
            {
                r.machines.Add(new Machine { id = id, room = r, prizeX = 2 + id % 3, prizeY = 1 + id % 2 });
                id++;
            }
        }
        return list;
    }

    public static Machine machine(int id)
    {
        return rooms.SelectMany(r => r.machines).FirstOrDefault(m => m.id == id);
    }

    static IEnumerable<Room> byTag(int tag)
    {
        return rooms.Where(r => tag == 0 || r.tag.Contains(tag));
    }

    static Dictionary<string, object> page(Call c, IEnumerable<Room> list, int skip, string what)
    {
        var rows = list.Skip(skip).Take(pageSize).Select(r => r.info()).ToArray();
        c.note = what + ": " + rows.Length + " rooms";
        var answer = Server.ok();
        answer["list"] = rows;
        return answer;
    }

    public static void map(WebApplication app)
    {
        app.api("/lobby/tagList", c => {
            var answer = Server.ok();
            answer["list"] = tags;
            return answer;
        });
        app.api("/lobby/list", c => page(c, rooms, 0, "lobby list"));
        app.api("/lobby/listByTag/{tag}", c => page(c, byTag(int.Parse(c.route("tag"))), 0, "lobby list tag " + c.route("tag")));
        app.api("/lobby/requestMoreArcadeRoomByTag", c => page(c, byTag(c.num("tag")), c.num("skipCount"), "lobby more tag " + c.num("tag") + " after " + c.num("skipCount")));
        app.api("/lobby/select", select);
        app.api("/lobby/list/{type}", machineList);
        app.api("/arcade/enter/{id}", enter);
        app.api("/arcade/leave/{id}", leave);
        // The pictures of rooms, prizes and banners under the cdn address: one 1x1 PNG.
        app.MapGet("/cdn/{**path}", () => Microsoft.AspNetCore.Http.Results.Bytes(Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="), "image/png"));
        app.api("/announce/new", c => {
            var answer = Server.ok();
            answer["list"] = activities;
            return answer;
        });
    }

    // Chooses a room: the machine to enter is the one the player booked there, else a free one, else the least booked.
    static Dictionary<string, object> select(Call c)
    {
        var id = c.str("category");
        var room = rooms.FirstOrDefault(r => r._id == id);
        if (room == null || room.status == 3)
        {
            c.note = "select room " + id + " refused";
            return Server.fail(Result.ERR_INVALID_REQUEST);
        }
        var m = room.machines.FirstOrDefault(x => x.queue.Contains(c.player))
            ?? room.machines.FirstOrDefault(x => x.player == null && x.queue.Count == 0)
            ?? room.machines.OrderBy(x => x.queue.Count).First();
        c.player.currentRoomId = room._id;
        c.player.currentArcadeId = m.id;
        c.note = "select room " + id + " account " + c.player.accountId + " -> machine " + m.id;
        var answer = Server.ok();
        answer["currentRoomId"] = room._id;
        answer["currentArcadeId"] = m.id;
        return answer;
    }

    // A page of a room's machines after the id given (0: from the first), with their count.
    static Dictionary<string, object> machineList(Call c)
    {
        var room = rooms.FirstOrDefault(r => r._id == c.route("type"));
        if (room == null) return Server.fail(Result.ERR_INVALID_REQUEST);
        int after = c.num("arcadeId");
        var rows = room.machines.Where(m => m.id > after).Take(10).Select(m => new Dictionary<string, object> {
            { "id", m.id }, { "preorderCount", m.queue.Count }, { "status", m.status },
        }).ToArray();
        c.note = "machines of room " + room._id + " after " + after + ": " + rows.Length;
        var answer = Server.ok();
        answer["list"] = rows;
        answer["total"] = room.machines.Count;
        return answer;
    }

    static Dictionary<string, object> enter(Call c)
    {
        var m = machine(int.Parse(c.route("id")));
        if (m == null || m.room.status == 3)
        {
            c.note = "enter arcade " + c.route("id") + " refused";
            return Server.fail(Result.ERR_INVALID_ARCADE);
        }
        stopWatching(c.player);
        m.viewers.Add(c.player);
        c.player.currentArcadeId = m.id;
        c.player.currentRoomId = m.room._id;
        c.note = "enter arcade " + m.id + " account " + c.player.accountId;
        var answer = Server.ok();
        answer["currentArcadeId"] = m.id;
        answer["preorderArcadeId"] = Arcade.booked(c.player) == null ? -1 : Arcade.booked(c.player).id;
        return answer;
    }

    // A player watches one machine at most: entering another, or closing the phone, ends the watch.
    public static void stopWatching(Player p)
    {
        foreach (var m in rooms.SelectMany(r => r.machines)) m.viewers.Remove(p);
    }

    // Leaving a machine's room also gives up a booking of it.
    static Dictionary<string, object> leave(Call c)
    {
        var m = machine(int.Parse(c.route("id")));
        if (m == null) return Server.fail(Result.ERR_INVALID_ARCADE);
        m.viewers.Remove(c.player);
        Arcade.unbook(c.player);
        c.note = "leave arcade " + m.id + " account " + c.player.accountId;
        return Server.ok();
    }
}
