using System.Threading.Tasks;
using MessagePack;

/// <summary>
/// The mailbox: the list, a mail's content, taking rewards and deleting.
/// </summary>
public static partial class ServerProxy
{
    #region mail responses
    [MessagePackObject(true)]
    public class MailListResponse : ServerResponse
    {
        public MailListInfo[] list;
    }

    [MessagePackObject(true)]
    public class MailInfoResponse : ServerResponse
    {
        public MailInfo mail;
    }
    #endregion

    #region mail
    public static async Task<MailListInfo[]> getMailList()
    {
        var response = decode<MailListResponse>(await provider.mailListGet());
        return response.res == Result.SUCCESS ? response.list : null;
    }

    public static async Task<MailInfo> getMailInfo(string mailId)
    {
        var response = decode<MailInfoResponse>(await provider.mailInfoGet(mailId));
        return response.res == Result.SUCCESS ? response.mail : null;
    }

    /// <summary>
    /// status 0 takes the mails' rewards (coins and points reach the player, prizes the bag),
    /// 1 deletes them.
    /// </summary>
    public static async Task<Result> mailDeleteOrRecive(byte status, string[] mailId)
    {
        var response = decode<CurrencyResponse>(await provider.mailDeleteOrRecive(status, mailId));
        if (response.res == Result.SUCCESS && status == 0)
        {
            setCurrency(response.coin, response.integral);
        }
        return response.res;
    }
    #endregion
}
