using System.Collections.Generic;
using MessagePack;

/// <summary>
/// A mail's content: the text, its rewards (productId "0" coins, "1" points, else a prize) and, for
/// a card mail, the card's serial number and password.
/// </summary>
[MessagePackObject(true)]
public class MailInfo
{
    public string mailId;
    public string mailTitle;
    public string mailContent;
    public List<MailContentInfo> mailContentInfo = new List<MailContentInfo>();
    public string serialNumber;
    public string password;
}

[MessagePackObject(true)]
public class MailContentInfo
{
    public string productId;
    public string icon;
    public int quantity;
}
