// What NoMoneyUI recommended and what the player did with it, sent by ServerProxy.noMoneyLogRequest.
public class NoMoneyLogInfo
{
    public bool recommendGift;
    public bool recommendGiftClick;
    public bool giftOK;

    public bool recommendCharge;
    public bool recommendChargeClick;
    public bool chargeOK;

    public bool recommendInvite;
    public bool recommendInviteClick;
    public bool inviteOK;
}
