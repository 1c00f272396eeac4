using System;
using System.Threading;
using System.Threading.Tasks;
using MessagePack;

/// <summary>
/// The lobby notices: daily sign-in, the level check, missions and their chests.
/// </summary>
public static partial class ServerProxy
{
    #region notice responses
    [MessagePackObject(true)]
    public class SignInResponse : ServerResponse
    {
        public int signinDay;
        public DailySpinItemData[] items;
        public int coin;
        public int integral;
    }

    [MessagePackObject(true)]
    public class LevelResponse : ServerResponse
    {
        public int level;
        public int currentExperience;
        public int nextExperience;
        public int unlock;
        public int coin;
    }

    [MessagePackObject(true)]
    public class MissionResponse : ServerResponse
    {
        public int missionPoint;
        public TaskHintData[] missions;
        public TaskChestData[] chests;
    }

    [MessagePackObject(true)]
    public class ChestResponse : ServerResponse
    {
        public ChestData[] items;
        public int coin;
        public int integral;
    }
    #endregion

    #region notices
    /// <summary>
    /// Signs in for today: the days signed in a row, the seven days of the board and the player's
    /// coins and points after today's reward; null when today is signed already or the call fails.
    /// </summary>
    public static async Task<Tuple<int, DailySpinItemData[], int, int>> getDailySignIn()
    {
        var response = decode<SignInResponse>(await provider.getSignIn());
        if (response.res != Result.SUCCESS)
        {
            return null;
        }
        return Tuple.Create(response.signinDay, response.items, response.coin, response.integral);
    }

    /// <summary>
    /// Asks the server to level the player up from the experience gained; a new level shows
    /// LevelUpHintUI (which moves the notices on when it closes), else the notices move on here.
    /// </summary>
    public static async Task syncLevel()
    {
        var response = decode<LevelResponse>(await provider.checkLevel());
        int previousLv = DataStore.player.level;
        int originCoin = DataStore.player.coin;
        if (response.res == Result.SUCCESS)
        {
            DataStore.player.level = response.level;
            DataStore.player.currentExperience = response.currentExperience;
            DataStore.player.nextExperience = response.nextExperience;
            DataStore.player.unlock = response.unlock;
            DataStore.player.coin = response.coin;
        }
        if (response.res == Result.SUCCESS && response.level > previousLv)
        {
            LevelUpHintUI.Instance.showUI(previousLv, response.level, originCoin, response.unlock);
        }
        else
        {
            LobbyMessage.nextMessage();
        }
    }

    /// <summary>
    /// Today's mission points, missions and chests; null when the call fails.
    /// </summary>
    public static async Task<Tuple<int, TaskHintData[], TaskChestData[]>> getMission(CancellationToken ct)
    {
        var response = decode<MissionResponse>(await provider.getMission(ct));
        if (response.res != Result.SUCCESS)
        {
            return null;
        }
        return Tuple.Create(response.missionPoint, response.missions, response.chests);
    }

    /// <summary>
    /// Opens a chest the points cover: what it gave (the coins and points are the player's new
    /// amounts); null when it cannot be opened.
    /// </summary>
    public static async Task<ChestData[]> getChest(int chestIdx, CancellationToken ct)
    {
        var response = decode<ChestResponse>(await provider.getChest(chestIdx, ct));
        if (response.res != Result.SUCCESS)
        {
            return null;
        }
        DataStore.player.coin = response.coin;
        DataStore.player.integral = response.integral;
        return response.items;
    }
    #endregion
}
