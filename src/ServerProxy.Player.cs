using System.Threading.Tasks;
using MessagePack;

/// <summary>
/// The player's own calls: rename, invites, the share reward and the rank lists.
/// </summary>
public static partial class ServerProxy
{
    #region player responses
    [MessagePackObject(true)]
    public class RenameResponse : ServerResponse
    {
        public string name;
    }

    [MessagePackObject(true)]
    public class InviteInfoResponse : ServerResponse
    {
        public int inviteNum;
        public int inviteLimit;
        public bool inviteCanGetCoin;
    }

    [MessagePackObject(true)]
    public class ShareResponse : ServerResponse
    {
        public int coin;
        public long lastShareTime;
    }

    [MessagePackObject(true)]
    public class RankListResponse : ServerResponse
    {
        public RankInfo[] list;
    }
    #endregion

    #region player
    public static async Task<Result> ChangeName(string name)
    {
        var response = decode<RenameResponse>(await provider.ChangeName(name));
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.name = response.name;
        }
        return response.res;
    }

    /// <summary>
    /// Enters another player's invite code: ERR_INVALID_REQUEST when its owner is at the invite
    /// limit, ERR_INVALID_RECEIPT for one's own code, another error for a code nobody has.
    /// </summary>
    public static async Task<Result> sendInvite(string inviteCode)
    {
        return decode<ServerResponse>(await provider.sendInvite(inviteCode)).res;
    }

    public static async Task<Result> refreshPlayerInvite()
    {
        var response = decode<InviteInfoResponse>(await provider.refreshPlayerInvite());
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.inviteNum = response.inviteNum;
            DataStore.player.inviteLimit = response.inviteLimit;
            DataStore.player.inviteCanGetCoin = response.inviteCanGetCoin;
        }
        return response.res;
    }

    /// <summary>
    /// Reports a share; the first share of a day pays the share reward into the player's coins.
    /// </summary>
    public static async Task<Result> notifyShare(string agent, string platform, string type)
    {
        var response = decode<ShareResponse>(await provider.notifyShareInfo(agent, platform, type));
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.coin = response.coin;
            DataStore.player.lastShareTime = response.lastShareTime;
        }
        return response.res;
    }

    /// <summary>
    /// The rank list of the day (0), the week (1) or all time (2), best first; null when the call fails.
    /// </summary>
    public static async Task<RankInfo[]> getRankList(byte rank)
    {
        var response = decode<RankListResponse>(await provider.rankList(rank));
        return response.res == Result.SUCCESS ? response.list : null;
    }
    #endregion
}
