/*
 * Fills the banner's name, id, level, experience texts and experience bar from DataStore.player,
 * and loads the head image when a URL exists. This runs only once, in Start, so later changes to
 * the player are not shown.
 */
using RalrerioProj.POSA2.Protocol;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バナー画像_王者のユーザーインフォUI
/// </summary>
public class UserInfoBannerUI : MonoBehaviour
{
    [Header("UIImage")]
    public UrlImage imagePlayerHead;                    //プレイヤーのHeadURL画像
    [Header("UIText")]
    public Text textPlayerName;                         //プレイヤー名
    public Text textPlayerLevel;                        //プレイヤーのレベル
    public Text textPlayerAccount;                      //プレイヤーのアカウント
    public Text textPlayerExperiencePercent;            //プレイヤーの経験値（％）
    public Text textPlayerExperienceValue;              //プレイヤーの経験値（/）
    [Header("UIImage")]
    public Image experienceValue;                       //プレイヤーの経験値

    void Start()
    {
        setUIInfo();
    }

    /// <summary>
    /// UIの情報を設定する
    /// </summary>
    private void setUIInfo()
    {
        textPlayerName.text = DataStore.player.name;
        textPlayerAccount.text = "ID." + DataStore.player.accountId;
        textPlayerLevel.text = DataStore.player.level.ToString();
        // Example: 0.4567 is shown as "45.7%" after scaling by 100 and rounding to one decimal.
        textPlayerExperiencePercent.text = System.Math.Round(DataStore.player.experiencePercent * 100, 1) + "%";
        // Shows current over next experience, for example "120/300".
        textPlayerExperienceValue.text = string.Format("{0}/{1}", DataStore.player.currentExperience, DataStore.player.nextExperience);
        experienceValue.fillAmount = DataStore.player.experiencePercent;

        //プレイヤーのHeadURL画像を反映する
        if (!string.IsNullOrEmpty(DataStore.player.headUrl))
        {
            // The image load is not awaited and finishes in the background.
            imagePlayerHead.setUrl(DataStore.player.headUrl, false).forget();
        }
    }
}
