/*
 * Holds the player's account, currency, level, invite, card and charge state, keyed for MsgPack by
 * the integer in each MessagePackMember attribute. None of the setters raise any event, so code
 * that changes values must call notifyChanged to reach onChanged listeners. The one exception is
 * redPointHint, which pushes to its own callback, and only when it is set to true.
 */
using System;

using MsgPack.Serialization;

public class PlayerInfo {
    public event Action onChanged;
    /// <summary>
    /// Calls every onChanged subscriber. When there are none, the null check makes this a no-op.
    /// </summary>
    public void notifyChanged() {
        if (this.onChanged != null) this.onChanged();
    }
    /// <summary>
    /// Each index fixes the member's place in the serialized data, so renumbering or reusing an
    /// index breaks reading data written with the old numbers.
    /// </summary>
    [MessagePackMember(0)]
    public string _id { get; set; }
    /// <summary>
    /// Has a private setter: other classes can read this value but cannot assign it.
    /// </summary>
    [MessagePackMember(1)]
    public string accountId { get; private set; }
    [MessagePackMember(2)]
    public string bindId { get; set; }
    /// <summary>
    /// True only when bindId is neither null nor empty.
    /// </summary>
    public bool binded { get { return !String.IsNullOrEmpty(this.bindId); } }
    [MessagePackMember(3)]
    public int coin { get; set; }
    [MessagePackMember(4)]
    public int diamond { get; set; }
    [MessagePackMember(5)]
    public int integral { get; set; }
    [MessagePackMember(6)]
    public string weiXinHeadUrl { get; set; }
    [MessagePackMember(7)]
    public eGenderKind gender { get; private set; }
    [MessagePackMember(8)]
    public int level { get; set; }
    [MessagePackMember(9)]
    public int currentExperience { get; set; }
    [MessagePackMember(10)]
    public int nextExperience { get; set; }
    /// <summary>
    /// Example: 50 / 200 gives 0.25. Float division does not throw, so a nextExperience of 0 yields
    /// Infinity, or NaN when both values are 0.
    /// </summary>
    public float experiencePercent { get { return (float)this.currentExperience / (float)this.nextExperience; } }
    [MessagePackMember(11)]
    public int unlock { get; set; }
    [MessagePackMember(12)]
    public string name { get; set; }
    [MessagePackMember(13)]
    public int ticket { get; set; }
    [MessagePackMember(14)]
    public int preorderArcadeId { get; set; }
    [MessagePackMember(15)]
    public int currentArcadeId { get; set; }
    [MessagePackMember(16)]
    public string currentRoomId { get; set; }
    [MessagePackMember(17)]
    public int vip { get; set; }
    [MessagePackMember(18)]
    public int alms { get; set; }
    [MessagePackMember(19)]
    public string invite { get; set; }
    [MessagePackMember(20)]
    public int inviteNum { get; set; }
    [MessagePackMember(21)]
    public int inviteLimit { get; set; }
    [MessagePackMember(22)]
    public bool hasInvite { get; set; }
    [MessagePackMember(23)]
    public bool inviteCanGetCoin { get; set; }
    [MessagePackMember(24)]
    public bool firstRecharge { get; set; }
    [MessagePackMember(25)]
    public long lastLoginTime { get; set; }
    [MessagePackMember(26)]
    public long lastShareTime { get; set; }
    [MessagePackMember(27)]
    public int shareCoinGet { get; set; }
    [MessagePackMember(28)]
    public int inviteShareGet { get; set; }
    [MessagePackMember(29)]
    public double weekCardExpire { get; set; }
    [MessagePackMember(30)]
    public double monthCardExpire { get; set; }
    [MessagePackMember(31)]
    public int weekGet { get; set; }
    [MessagePackMember(32)]
    public int monthGet { get; set; }
    [MessagePackMember(33)]
    public int playerChargeToLevelUp { get; set; }
    [MessagePackMember(34)]
    public int chargeToUpdateLevel { get; set; }
    /// <summary>
    /// Backing value for redPointHint. It can be false even while a red point was once reported,
    /// because a false value triggers no callback.
    /// </summary>
    private bool hasRedPointHint = false;
    public Action<bool> onRedPointChange;
    [MessagePackMember(35)]
    public bool redPointHint {
        get { return this.hasRedPointHint; }
        // Stores the value, then passes true to onRedPointChange through Util.trigger. Setting
        // false only updates the stored value and notifies nobody.
        set {
            this.hasRedPointHint = value;
            if(this.hasRedPointHint) {
                Util.trigger(this.onRedPointChange, true);
            }
        }
    }
    [MessagePackMember(36)]
    public int waitingCount { get; set; }
    /// <summary>
    /// A public field rather than a property, and it starts as an empty string instead of null on a
    /// new instance.
    /// </summary>
    [MessagePackMember(37)]
    public string headUrl = String.Empty;
    [MessagePackMember(38)]
    public int TotalCharge { get; set; }

    /// <summary>
    /// Carries no MessagePackMember index, unlike the members above.
    /// </summary>
    public int clientCachedMissionPoint;

    public int OccupiedItem = 1234;

     public int VIPLv {
        get{return 0;}
    }
    public SendInfo sendInfo { get; set; }
}
