/*
 * Holds the shared plumbing and the login calls of ServerProxy. It has the provider field that
 * every method calls, the response envelope whose res every caller checks, and decode, which turns
 * any unreadable reply into ERR_UNKNOWN instead of throwing. A successful login runs onLogin,
 * which fills the session, the player and the server settings in DataStore. bind and logout then
 * adjust that same state.
 */
using System;
using System.Threading.Tasks;
using MessagePack;
using UnityEngine;

/// <summary>
/// The client's side of the game server's API: each method calls ServerProvider, decodes the
/// msgpack answer and keeps what it carries in DataStore or Preferences.
/// </summary>
public static partial class ServerProxy
{
    /// <summary>
    /// Must be assigned before any ServerProxy method runs, because every call goes through it.
    /// </summary>
    public static ServerProvider provider;

    #region responses
    [MessagePackObject(true)]
    public class ServerResponse
    {
        public Result res;
    }

    [MessagePackObject(true)]
    public class RegisterResponse : ServerResponse
    {
        public string token;
    }

    [MessagePackObject(true)]
    public class LoginResponse : ServerResponse
    {
        public string sid;
        public byte[] player;   // the player in MsgPack.Cli's array form
        public bool newKey;
        public long serverTime;
        public long nowTick;
        public ServerSetting serverSetting;
        public string cdn;
        public string streamHost;
        public string webPage;
    }
    #endregion

    /// <summary>
    /// Decodes an answer; one that cannot be read counts as ERR_UNKNOWN.
    /// </summary>
    static T decode<T>(byte[] bytes) where T : ServerResponse, new()
    {
        try
        {
            return MessagePackSerializer.Deserialize<T>(bytes);
        }
        catch (Exception err)
        {
            Debug.Log(err);
            // Any failure, whether bad bytes or a type mismatch, is logged and turned into a fresh
            // T whose other fields keep their defaults, so callers only need to check res.
            return new T { res = Result.ERR_UNKNOWN };
        }
    }

    #region login
    public static async Task<Result> register(LoginType type, string deviceToken, string unionId = null)
    {
        var response = decode<RegisterResponse>(await provider.register(type, deviceToken, unionId));
        if (response.res == Result.SUCCESS)
        {
            Preferences.token = response.token;
        }
        return response.res;
    }

    public static async Task<Tuple<Result, bool>> loginNew(LoginType type, string token, string name, string[] playerInfo, string unionId)
    {
        var response = decode<LoginResponse>(await provider.loginNew(type, token, name, playerInfo, unionId));
        if (response.res == Result.SUCCESS)
        {
            onLogin(response);
        }
        // newKey is returned even on failure; a reply that could not be decoded gives false.
        return Tuple.Create(response.res, response.newKey);
    }

    public static async Task<Result> login(LoginType type, string token, string bindId, string name, string[] playerInfo = null)
    {
        var response = decode<LoginResponse>(await provider.login(type, token, bindId, name, playerInfo));
        if (response.res == Result.SUCCESS)
        {
            onLogin(response);
        }
        return response.res;
    }

    static void onLogin(LoginResponse response)
    {
        DataStore.session.sid = response.sid;
        // The player comes as its own array-form blob and is unpacked with MsgPack.Cli, not
        // MessagePack-CSharp. It must be set before its bindId is copied below.
        DataStore.player = MsgPack.Serialization.MessagePackSerializer.Get<PlayerInfo>().UnpackSingleObject(response.player);
        DataStore.nowTick = response.nowTick;
        DataStore.serverSetting = response.serverSetting;
        DataStore.cdn = response.cdn;
        DataStore.streamHost = response.streamHost;
        DataStore.webPage = response.webPage;
        Preferences.twBindId = DataStore.player.bindId;
    }

    public static async Task<Result> bind(LoginType type, string token, string unionId, string name, string[] playerInfo)
    {
        var response = decode<ServerResponse>(await provider.bind(type, token, unionId, name, playerInfo));
        if (response.res == Result.SUCCESS)
        {
            // The bind id is recorded only after the server accepts it, both on the player and in
            // Preferences.
            DataStore.player.bindId = unionId;
            Preferences.twBindId = unionId;
        }
        return response.res;
    }

    public static async Task<Result> aliyunJaq(string rawdata, string sign)
    {
        return decode<ServerResponse>(await provider.aliyunJaq(rawdata, sign)).res;
    }

    public static void logout()
    {
        DataStore.session.sid = null;
        // Drops the sid and replaces the player with an empty PlayerInfo. The cdn, the server
        // settings and the stored token are left as they are.
        DataStore.player = new PlayerInfo();
    }
    #endregion
}
