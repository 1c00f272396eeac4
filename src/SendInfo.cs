/*
 * Holds a shipping record, serialized by MessagePack with member names as keys. It checks the
 * record before use and builds a one-line address. formatCheck stops at the first failed check,
 * shows a localized message for it and returns false.
 */
using MessagePack;
using System.Text.RegularExpressions;

[MessagePackObject(true)]
public class SendInfo
{
    public string _id = string.Empty;
    public string name = string.Empty;
    public string phone = string.Empty;
    public string email = string.Empty;
    public int how = 0;                 // 怎麼運送 GameDefine.DALIVERY_METHOD
    public int city = 0;                // 運送地址
    public string cityName_0 = string.Empty;
    public string cityName_1 = string.Empty;
    public string cityName_2 = string.Empty;
    public string cityName_3 = string.Empty;
    public string address = string.Empty;
    public string accountId = string.Empty; // 所屬玩家

    public bool formatCheck()
    {
        if(name == string.Empty || phone == string.Empty || email == string.Empty || address == string.Empty)
        {
            string notDoneMsg = LanguageService.Instance.getFromFile("SHOP_NOTDONE_INFO", "您的寄送资讯「有缺漏未填写」\n资料未完整可能无法正确寄达呦!\n请再次检查");
            SysInfoManager.Instance.showMsgBox(notDoneMsg).forget();
            return false;
        }

        //手機號碼正規式
        Regex phoneRegex = new Regex("^((13[0-9])|(15[^4])|(18[0-9])|(17[0-8])|(147))+\\d{8}$");

        // The pattern needs one or more allowed prefixes followed by exactly 8 digits, for example
        // 13812345678 as 138 plus 12345678. Allowed prefixes are 13x, 15 followed by anything but
        // 4, 18x, 170 to 178, and 147.
        if (!phoneRegex.IsMatch(this.phone))
        {
            string phoneErrorMsg = LanguageService.Instance.getFromFile("SHOP_SEND_WRONG_PHONE", "手机号格式错误");
            SysInfoManager.Instance.showMsgBox(phoneErrorMsg).forget();
            return false;
        }

        //Email正規式
        Regex emailRegex = new Regex(@"^(?(\"")(\"".+?\""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");

        if (!emailRegex.IsMatch(this.email))
        {
            string emailErrorMsg = LanguageService.Instance.getFromFile("SHOP_SEND_WRONG_EMAIL", "邮箱格式错误");
            SysInfoManager.Instance.showMsgBox(emailErrorMsg).forget();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Joins the parts without separators; when cityName_0 is empty, the name looked up from city
    /// takes its place.
    /// </summary>
    public string getFillAddress()
    {
        var name0 = string.IsNullOrEmpty(cityName_0) ? getCityNameById(city) : cityName_0;
        return name0 + cityName_1 + cityName_2 + cityName_3 + address;
    }

    /// <summary>
    /// Returns an empty string for an unknown id.
    /// </summary>
    public static string getCityNameById(int id)
    {
        var p = ProvinceManager.getProvinceDataById(id);
        if (p == null)
        {
            return string.Empty;
        }
        return p.name;
    }

    /// <summary>
    /// Falls back to id 1 when the name is unknown.
    /// </summary>
    public static int getCityIdByName(string name)
    {
        var p = ProvinceManager.getProvinceDataByName(name);
        if (p == null)
        {
            return 1;
        }
        return p.id;
    }
    
}
