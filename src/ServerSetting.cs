/*
 * Server-sent settings, serialized by MessagePack with member names as keys, including replay and
 * charge links.
 */
using MessagePack;

[MessagePackObject(true)]
public class ServerSetting
{
    public int cartExpireTime;
    public string inviteImageUrl;
    public string gachaImageUrl;
    public bool replay;
    public string replayUrl;
    public string noMoneyChargeUrl;
    public string noMoneyInviteUrl;
}
