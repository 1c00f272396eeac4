/// <summary>
/// A mail's status: new (unread, reward not taken) or read (reward taken).
/// </summary>
public enum MAIL_STATUS
{
    MAIL_NEW = 0,
    MAIL_READ = 1,
}
