// The enums of namespace enums: what NoMoneyUI recommends to a player short of coins.
namespace enums
{
    public enum RECOMMEND_TYPE
    {
        GIFT,
        CHARGE,
        INVITE
    }
}
