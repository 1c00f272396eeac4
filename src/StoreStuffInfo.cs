using MessagePack;

[MessagePackObject(true)]
public class StoreStuffInfo
{
    public string _id;                              // Set by DB

    // Common Avaliable
    public string name ;                            // 商品名稱
    public string id ;                              // 商品編號
    public string icon ;                           // 商品代表的圖座標, 4~5轉蛋  6月卡
    public int limit ;                              // 購買個數上限
    public int amount ;                             // 商品的數量

    // Item Avaliable
    public int bonusCoinAmount ;                    // 商品額外紅利
    public int bonusTicketAmount ;                  // 商品額外紅利
    public int bonusFirstAmount ;                   // 第一次額外紅利
    public double price ;                             // 商品實際價格

    // Act Avaliable
    public double startTime ;                       // 道具的效果開始時間
    public double expireTime ;                      // 道具的效果到期時間

    public double giftExpireTime ;                  // 贈禮了, 什麼鬼

    public STORE_STUFF_TYPE type;   //==========================方便管理之用途
    public string msg;

    public int ribbon;
    public int dailyGet;
    public int continueTime;
    public string showImg;
    public bool common;
    public bool hasCoinBonus, hasTicketBonus, hasFirstBonus, firstMaxPay;
    public int maxPayAmount;
}
