/*
 * Schedules one Android local notification about three to four days ahead, with a randomly chosen
 * title and text, and then destroys its own game object.
 */
using UnityEngine;

public class InitLocalNotify : MonoBehaviour
{
    AndroidJavaObject localNotify;

    void Start()
    {
        localNotify = new AndroidJavaObject("com.finger.wwg.LocalNotification");
        if (localNotify != null) {
            setLocalNotify();
        }
    }

    private void setLocalNotify() {
        // The integer Range excludes its upper bound, so roll is 1 to 100. Values 1–40 pick the
        // first pair (40%), 41–70 the second (30%) and 71–100 the third (30%).
        int roll = UnityEngine.Random.Range(1, 101);
        string title;
        string text;
        if (roll <= 40)
        {
            title = LanguageService.Instance.getFromFile("NOTIFY_THREE_DAY_OUT_TITLE_ONE", "孤单猫咪的思念");
            text = LanguageService.Instance.getFromFile("NOTIFY_THREE_DAY_OUT_CONTENT_ONE", "宝宝想念主人，但是宝宝不说(☍﹏⁰。)");
        }
        else if (roll > 40 && roll <= 70)
        {
            title = LanguageService.Instance.getFromFile("NOTIFY_THREE_DAY_OUT_TITLE_TWO", "关于挑战这回事");
            text = LanguageService.Instance.getFromFile("NOTIFY_THREE_DAY_OUT_CONTENT_TWO", "不去尝试，谁能知晓下回有没可能？");
        }
        else
        {
            title = LanguageService.Instance.getFromFile("NOTIFY_THREE_DAY_OUT_TITLE_THREE", "所谓夹娃娃这回事");
            text = LanguageService.Instance.getFromFile("NOTIFY_THREE_DAY_OUT_CONTENT_THREE", "如果投一次币不能解决，那就投两次！");
        }
        
        int time;
        // The target time is 10:00 plus the base UTC offset hours. Once that hour has been reached
        // today, four days are added instead of three. With offset 0 at 11:00, the target is 10:00
        // four days later, 342000 seconds away.
        if (System.DateTime.Now.Hour >= 10 +  System.TimeZoneInfo.Local.BaseUtcOffset.Hours)
        {
            System.DateTime d = System.DateTime.Now.AddDays(4);
            d = d.Date.AddHours(10 + System.TimeZoneInfo.Local.BaseUtcOffset.Hours);
            time = (int)(d - System.DateTime.Now).TotalSeconds;
        }
        else {
            System.DateTime d = System.DateTime.Now.AddDays(3);
            d = d.Date.AddHours(10 + System.TimeZoneInfo.Local.BaseUtcOffset.Hours);
            time = (int)(d - System.DateTime.Now).TotalSeconds;
        }
        localNotify.Call("Add", time, title, text, 100);
        Destroy(gameObject);
    }
}
