// Stand-in for the game's mail server: each player's mailbox, reading, taking rewards, deleting.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;

// One reward of a mail: productId "0" coins, "1" points, else a prize for the bag.
public class MailReward
{
    public string productId;
    public string name;
    public string icon;
    public int quantity;
}

// One mail; type 0 general, 1 reward (special), 2 card; status 0 new, 1 read (reward taken).
public class MailItem
{
    public string mailId = Guid.NewGuid().ToString("N").Substring(0, 12);
    public int type;
    public int status;
    public string title;
    public string content;
    public double expireTime = Server.nowTick + 7 * 24 * 3600 * 1000L;
    public List<MailReward> rewards = new List<MailReward>();
    public string serialNumber;
    public string password;
}

public partial class Player
{
    public List<MailItem> mails = Mail.seed();
}

public static class Mail
{
    // A new player's mailbox: a few of each type, with rewards.
    public static List<MailItem> seed()
    {
        return new List<MailItem> {
            new MailItem { type = 1, title = "Welcome gift", content = "Thank you for joining. Here are 200 coins.",
                rewards = { new MailReward { productId = "0", name = "coin", quantity = 200 } } },
            new MailItem { type = 1, title = "Weekly reward", content = "Points and a prize for your week.",
                rewards = { new MailReward { productId = "1", name = "point", quantity = 50 },
                            new MailReward { productId = "P000003", name = "Blue Bear", icon = "prize/P000003.png", quantity = 1 } } },
            new MailItem { type = 0, title = "Maintenance notice", content = "The machines rest on Tuesday 02:00-04:00." },
            new MailItem { type = 0, title = "New machines", content = "Three new machines opened in the lobby." },
            new MailItem { type = 2, title = "Phone card", content = "A phone card for you.", serialNumber = "SN20261218001", password = "PW7315" },
        };
    }

    // Puts a mail into the player's box; other jobs send their rewards this way.
    public static MailItem send(Player p, MailItem mail)
    {
        p.mails.Add(mail);
        return mail;
    }

    public static void map(WebApplication app)
    {
        app.api("/mail/list", list);
        app.api("/mail/mailContent", content);
        app.api("/mail/getMailItem", take);
        app.api("/mail/del", delete);
    }

    static void dropExpired(Player p)
    {
        p.mails.RemoveAll(m => m.expireTime <= Server.nowTick);
    }

    static Dictionary<string, object> list(Call c)
    {
        dropExpired(c.player);
        var answer = Server.ok();
        answer["list"] = c.player.mails.Select(m => new Dictionary<string, object> {
            { "mailId", m.mailId }, { "type", m.type }, { "status", m.status }, { "title", m.title },
            { "expireTime", m.expireTime }, { "contentCount", m.rewards.Count },
        }).ToArray();
        return answer;
    }

    // A mail's content; reading a mail without rewards marks it read.
    static Dictionary<string, object> content(Call c)
    {
        dropExpired(c.player);
        var m = c.player.mails.FirstOrDefault(x => x.mailId == c.str("mailId"));
        if (m == null) return Server.fail(Result.ERR_INVALID_REQUEST);
        if (m.rewards.Count == 0) m.status = 1;
        var answer = Server.ok();
        answer["mail"] = new Dictionary<string, object> {
            { "mailId", m.mailId }, { "mailTitle", m.title }, { "mailContent", m.content },
            { "mailContentInfo", m.rewards.Select(r => new Dictionary<string, object> {
                { "productId", r.productId }, { "icon", r.icon ?? "" }, { "quantity", r.quantity } }).ToArray() },
            { "serialNumber", m.serialNumber ?? "" }, { "password", m.password ?? "" },
        };
        return answer;
    }

    // Takes the rewards of the given mails: all are checked first, then paid. An expired or unknown
    // mail answers ERR_INVALID_REQUEST; a reward already taken ERR_HANDLED.
    static Dictionary<string, object> take(Call c)
    {
        var p = c.player;
        dropExpired(p);
        var ids = c.strs("mailId");
        var mails = ids.Select(id => p.mails.FirstOrDefault(m => m.mailId == id)).ToList();
        if (mails.Count == 0 || mails.Any(m => m == null)) return Server.fail(Result.ERR_INVALID_REQUEST);
        if (mails.Any(m => m.status != 0)) return Server.fail(Result.ERR_HANDLED);
        foreach (var m in mails)
        {
            foreach (var r in m.rewards)
            {
                if (r.productId == "0") p.coin += r.quantity;
                else if (r.productId == "1") p.integral += r.quantity;
                else for (int i = 0; i < r.quantity; i++) Cart.give(p, r.productId, r.name, r.icon);
            }
            m.status = 1;
        }
        c.note = "mail take " + string.Join(",", ids) + " -> coin " + p.coin + " integral " + p.integral;
        return Cart.currency(p);
    }

    // Deletes the given mails; a new mail (unread or its reward not taken) is refused and nothing is deleted.
    static Dictionary<string, object> delete(Call c)
    {
        var p = c.player;
        var ids = c.strs("mailId");
        var mails = p.mails.Where(m => ids.Contains(m.mailId)).ToList();
        if (mails.Count != ids.Length || mails.Any(m => m.status == 0)) return Server.fail(Result.ERR_INVALID_REQUEST);
        p.mails.RemoveAll(m => mails.Contains(m));
        c.note = "mail del " + string.Join(",", ids);
        return Server.ok();
    }
}
