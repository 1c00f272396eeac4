using MessagePack;

[MessagePackObject(true)]
public class SpgatewayInfo
{
    /// <summary>
    /// 提交Spgateway服務接口路徑 test: https://ccore.spgateway.com/MPG/mpg_gateway
    /// </summary>
    public string url;
    /// <summary>
    /// 藍新系統核發之合作方代號
    /// </summary>
    public string merchantID;
    /// <summary>
    /// 交易資料
    /// </summary>
    public string tradeInfo;
    /// <summary>
    /// 交易資料 SHA256 加密後資料 Hash 字串，商家可利用 TradeInfo 及 HashKey、HashIV 加密後 比對與 TradeSha 是否相符
    /// </summary>
    public string tradeSha;
    /// <summary>
    /// 回傳格式
    /// </summary>
    public string respondType;
    /// <summary>
    /// 時間戳記
    /// </summary>
    public string timeStamp;
    /// <summary>
    /// 串接程式版本
    /// </summary>
    public string version;
    /// <summary>
    /// 商店訂單編號 英數混合，不可有 （ _  \ ）
    /// </summary>
    public string merchantOrderNo;
    /// <summary>
    /// 訂單金額
    /// </summary>
    public string amt;
    /// <summary>
    /// 商品資訊 限150字元
    /// </summary>
    public string itemDesc;
    /// <summary>
    /// 付款人電子信箱
    /// </summary>
    public string email;
    /// <summary>
    /// 是否為實名制交易 固定為 1
    /// </summary>
    public string loginType;
    /// <summary>
    /// 支付通知網址
    /// </summary>
    public string notifyURL;
}
