/*
 * Fills a reward detail panel with a memo text and an image loaded from a URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArcadeRewardDetailUI : MonoBehaviour
{

    public UrlImage imageReward;
    public Text textDetail;


    public void setData(ArcadeRewardData data)
    {
        // An empty memo keeps the label's existing text.
        textDetail.text = string.IsNullOrEmpty(data.memo) ? textDetail.text : data.memo;
        // Without an image URL the image object is hidden.
        if (string.IsNullOrEmpty(data.showImg))
        {
            imageReward.gameObject.SetActive(false);
        }
        else
        {
            imageReward.gameObject.SetActive(true);
            imageReward.setUrl(data.showImg,true).forget();
        }
    }

}
