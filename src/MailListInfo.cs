using MessagePack;

/// <summary>
/// A row of the mail list. status is a MAIL_STATUS; expireTime is in milliseconds; contentCount is
/// the number of rewards; isRead is the older callers' name for a read status.
/// </summary>
[MessagePackObject(true)]
public class MailListInfo
{
    public string mailId;
    public MAIL_TYPE type;
    public int status;
    public string title;
    public double expireTime;
    public int contentCount;

    [IgnoreMember]
    public bool isRead { get { return status == (int)MAIL_STATUS.MAIL_READ; } }
}
