/*
 * Shows a member's VIP level and defines shared option enums. SetVIPPowerInfo copies a
 * VIPPowerInfo record into the UI: it writes the level into LVText, builds the VIPLev title from a
 * localized label plus that same text, and keeps the record's id. VIPPowerInfo holds an id, a
 * level and text, and raises onChanged when notifyChanged is called. The enums cover regions,
 * language, shipping, sorting, swap filters, spin rewards, arcade and item filters, and text
 * colour styles.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VIPPower : MonoBehaviour
{

    public Text LVText;
    public Text VIPLev;
    public Text VIPPowerText;

    /// <summary>
    /// Holds the _id of the last info passed to SetVIPPowerInfo, and is zero before the first call.
    /// </summary>
    private int VIPPowerID; //為了還原狀態？

    #region set info
    public void SetVIPPowerInfo(VIPPowerInfo info)
    {
        this.LVText.text = info.LV.ToString();
        // Reads LVText back after the previous line sets it, so the two labels always agree. The
        // title and level are joined with no space, so LV 3 gives the localized title followed
        // directly by 3.
        this.VIPLev.text = LanguageService.Instance.getFromFile("STORE_VIPPOWER_TITLE", "VIP 等級") + this.LVText.text;
        this.VIPPowerID = info._id;
    }
    #endregion
}

public class VIPPowerInfo
{
    /// <summary>
    /// The private setter lets other classes read _id but not assign it.
    /// </summary>
    public int _id { private set; get; } //要對應server端
    public int LV { set; get; } //每個VIP等級的達成要求
    public string VIPPowerText { set; get; } //文字

    #region change notify
    public event Action onChanged;

    /// <summary>
    /// Calls every subscribed handler. The null check skips the call when nothing is subscribed,
    /// because invoking a null event would throw.
    /// </summary>
    public void notifyChanged()
    {
        if (this.onChanged != null)
            this.onChanged();
    }
    #endregion
}

/// <summary>
/// Values are explicit and do not follow listing order, so entries can be moved safely, but
/// renumbering one changes what stored ints mean. GUANGDONG, not the first entry, is zero and so is
/// the default.
/// </summary>
public enum CHINA_CITY_NAME : int
{
    //middle
    HEBEI = 11, //河北
    SHANXI = 1, //山西
    LIAONING = 25, //辽宁
    JILIN = 26, //吉林
    HEILONGJIANG = 27, //黑龙江
    JIANGSU = 2, //江苏
    ZHEJIANG = 3, //浙江
    ANHUI = 4, //安徽
    FUJIAN = 5, //福建
    JIANGXI = 6, //江西
    SHANDONG = 7, //山东
    HENAN = 8, //河南
    HUBEI = 9, //湖北
    HUNAN = 10, //湖南
    GUANGDONG = 0, //广东
                   //south
    HAINAN = 12, //海南
    SICHUAN = 13, //四川
    GUIZHU = 14, //贵州
    YUNNAN = 15, //云南
    SHANNXI = 16, //陕西
    GANSU = 30, //甘肃
    QINGHAI = 31, //青海
    NEIMONGGOL = 32, //内蒙古
    GUANGXI = 17, //广西
    XIZANG = 28, //西藏
    NINGXIA = 29, //宁夏
    XINJIANG = 18, //新疆
    //north
    BEIJING = 19, //北京
    TIANJIN = 20, //天津
    //east
    SHANGHAI = 21, //上海
    //west
    CHONGQING = 22, //重庆
    HONGKONG = 23, //香港
    MACAO = 24 //澳门
}

/// <summary>
/// Values run from 0 to 28 in listing order, so KEELUNG_CITY is the zero default.
/// </summary>
public enum TAIWAN_CITY_NAME : int
{
    //north
    KEELUNG_CITY = 0, //基隆市
    NEW_TAIPEI_CITY = 1, //新北市
    TAIPEI_CITY = 2, //台北市
    MIAOLI_COUNTRY = 3, //苗栗縣 
    MIAOLI_CITY = 4, //苗栗市
    HSINCHU_COUNTRY = 5, //新竹(竹北)縣
    HSINCHU_CITY = 6, //新竹市
    TAOYUAN_CITY = 7, //桃園市
                      //middle
    NANTOU_COUNTRY = 8, //南投縣
    NANTOU_CITY = 9, //南投市
    CHANGHUA_COUNTRY = 10, //彰化縣
    CHANGHUA_CITY = 11, //彰化市
    TAICHUNG_CITY = 12, //台中市
    YUNLIN_COUNTRY = 13, //雲林
    CHIAYI_COUNTRY = 14, //嘉義縣
    CHIAYI_CITY = 15, //嘉義市 

    TAINAN_CITY = 16, //台南市
                      //south
    KAOHSIUNG_CITY = 17, //高雄市
    PINGTUNG_COUNTRY = 18, //屏東縣
    PINGTUNG_CITY = 19, //屏東市
                        //east
    YILAN_CITY = 20, //宜蘭市
    YILAN_COUNTRY = 21, //宜蘭縣
    HUALIEN_COUNTRY = 22, //花蓮縣  
    HUALIEN_CITY = 23, //花蓮市  
    TAITUNG_COUNTRY = 24, //台東縣  
    TAITUNG_CITY = 25, //台東市
    PENGHU_COUNTRY = 26, //澎湖縣

    LIENCHIANG_COUNTRY = 27, //连江
    KINMEN_COUNTRY = 28 //金门
}

/// <summary>
/// TRANDITIONAL_CHINESE is zero, so an unset LANGUAGE_TYPE field reads as it.
/// </summary>
public enum LANGUAGE_TYPE : int
{
    //繁體中文
    TRANDITIONAL_CHINESE = 0,
    //簡體中文
    SIMPLIFIED_CHINESE = 1,
    //英語
    ENGLISH = 2
}

public enum SEND_TYPE
{
    HOME_DELIVERY,
    PACKAGE_MAIL,
    SEVEN_SEND,
    FAMILYMART_SEND,
    HILIFE_SEND
}
public enum SORT_TYPE
{
    TIME_SORT,
    SAME_AREA,
    PRICE_LOW_TO_HIGH,
    PRICE_HIGH_TO_LOW
}
public enum SWOP_TYPE
{
    ALL,
    DOLL,
    PHONE_CARD,
    GIFT_CARD
}

/// <summary>
/// Values are implicit: ALL is 0, THREEHUNDRED is 1, and so on, so the numbers are not the amounts
/// the names describe.
/// </summary>
public enum SWOP_VALUE
{
    ALL,
    THREEHUNDRED,
    FIVEHUNDRED,
    ONETHOUSAND
}
public enum FILTER_ARCADE_MODEL{
		ALL,
		WWG,
		SISSOR,
		PUSHER
	}
	public enum FILTER_ITEM_KIND{
		ALL,
		FIGURE,
		DEVICE,
		DAILY
	}
