using System;
using System.Threading;
using System.Threading.Tasks;
using MessagePack;
using RalrerioProj.POSA2.Protocol;

/// <summary>
/// The claw room's calls: the machine's state, booking, the bonus wheel, chat, the machines of a
/// room, replays, the daily share reward and the no-money log.
/// </summary>
public static partial class ServerProxy
{
    #region arcade responses
    [MessagePackObject(true)]
    public class RefreshArcadeResponse : ServerResponse
    {
        public int viewerCount;
        public int preorderCount;
        public int waitingCount;
        public ArcadeRewardData reward;
        public ViewerPlayerInfo player;     // the one playing, or null
        public ViewerPlayerInfo[] viewers;
    }

    [MessagePackObject(true)]
    public class PreorderResponse : ServerResponse
    {
        public int preorderArcadeId;
        public int waitingCount;
    }

    [MessagePackObject(true)]
    public class BonusResponse : ServerResponse
    {
        public BonusSpinItemData[] items;
        public int targetIndex;
        public int awardType;
        public int coin;
        public int integral;
    }

    [MessagePackObject(true)]
    public class ArcadeListResponse : ServerResponse
    {
        public ArcadeInfo[] list;
        public int total;
    }

    [MessagePackObject(true)]
    public class ReplayListResponse : ServerResponse
    {
        public ReplayInfo[] list;
    }
    #endregion

    #region arcade
    /// <summary>
    /// The machine's viewers count, bookings, the player's place in the queue (-1: not booked), its
    /// prize, the one playing (null: nobody) and the viewers; null when the call fails.
    /// </summary>
    public static async Task<Tuple<int, int, int, ArcadeRewardData, ViewerPlayerInfo, ViewerPlayerInfo[]>> refreshArcade(int arcadeId, CancellationToken ct)
    {
        var response = decode<RefreshArcadeResponse>(await provider.refreshArcade(arcadeId, ct));
        if (response.res != Result.SUCCESS)
        {
            return null;
        }
        return Tuple.Create(response.viewerCount, response.preorderCount, response.waitingCount, response.reward, response.player, response.viewers);
    }

    public static async Task<Result> preorderArcade(int arcadeId, CancellationToken ct)
    {
        var response = decode<PreorderResponse>(await provider.preorderArcade(arcadeId, ct));
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.preorderArcadeId = response.preorderArcadeId;
            DataStore.player.waitingCount = response.waitingCount;
            DataStore.preorderedRoomInfo = DataStore.currentRoomInfo;
        }
        return response.res;
    }

    public static async Task<Result> cancelPreorder(CancellationToken ct)
    {
        var response = decode<ServerResponse>(await provider.cancelPreorder(ct));
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.preorderArcadeId = -1;
            DataStore.preorderedRoomInfo = null;
        }
        return response.res;
    }

    /// <summary>
    /// Spins the bonus wheel won with a catch: the server decides the slot and pays it, and the room
    /// shows the wheel turning to it.
    /// </summary>
    public static async Task<Result> getBonus()
    {
        var response = decode<BonusResponse>(await provider.getBonus());
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.coin = response.coin;
            DataStore.player.integral = response.integral;
            GameClowLogic.Instance.StartBonusGame(response.items, response.targetIndex, response.awardType);
        }
        return response.res;
    }

    public static async Task<Result> chat(int arcadeId, string msg)
    {
        return decode<ServerResponse>(await provider.chat(arcadeId, msg)).res;
    }

    /// <summary>
    /// A page of the machines of a room after the machine id given (0: from the first), with the
    /// room's machine count.
    /// </summary>
    public static async Task<Tuple<ArcadeInfo[], int>> selectMType(string type, int arcadeId, CancellationToken ct)
    {
        var response = decode<ArcadeListResponse>(await provider.selectMType(type, arcadeId, ct));
        if (response.res != Result.SUCCESS)
        {
            return Tuple.Create(new ArcadeInfo[0], 0);
        }
        return Tuple.Create(response.list, response.total);
    }

    /// <summary>
    /// The machine's recorded rounds, or null when the call fails.
    /// </summary>
    public static async Task<ReplayInfo[]> replayRequest(int arcadeId)
    {
        var response = decode<ReplayListResponse>(await provider.replay(arcadeId));
        return response.res == Result.SUCCESS ? response.list : null;
    }

    /// <summary>
    /// The first share of a day: its reward goes to the mailbox.
    /// </summary>
    public static async Task<Result> shareGet()
    {
        return decode<ServerResponse>(await provider.shareGet()).res;
    }

    /// <summary>
    /// Sends what the no-money popup offered and what the player did with it, once.
    /// </summary>
    public static async Task<Result> noMoneyLogRequest()
    {
        var info = NoMoneyUI.noMoneyLogInfo;
        if (info == null)
        {
            return Result.SUCCESS;
        }
        NoMoneyUI.noMoneyLogInfo = null;
        return decode<ServerResponse>(await provider.noMoneyLog(info)).res;
    }
    #endregion
}
