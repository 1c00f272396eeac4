/*
 * Shows a share popup for the player's invite-code image and reports successful shares to the
 * server for a coin reward. showShareInvitePop requires a bound account, then deletes any old
 * capture, has CaptureImg write a new image and reveals the share screen. The WeChat buttons and
 * nativeShare each share the file at CaptureImg.Instance.dataPath only if it exists. shareSuccess
 * compares the player's coins before and after the server notification and shows any gain.
 */
using System.Threading.Tasks;
using UnityEngine;
using System.IO;

public class InvitePopUI : MonoBehaviour
{
    /// <summary>
    /// Cleared in OnDestroy, so the next Instance access builds a fresh popup after closeUI
    /// destroys this one.
    /// </summary>
    private static InvitePopUI instance = null;

    public ButtonBase shareToFriendButton;
    public ButtonBase shareToMyAreaButton;
    public ButtonBase cancelShareButton;
    public GameObject shareScreen;

    public static InvitePopUI Instance
    {
        get
        {
            if (null == instance)
            {
                // The popup is created lazily from a Resources prefab and parented under the
                // UIBound object, which must exist in the scene.
                GameObject prefab = Resources.Load("NewUIPrefabs/Invitation/pop_invite") as GameObject;
                var parent = GameObject.Find("UIBound").transform;
                GameObject uiObj = Util.createGameObjWithPrefab(prefab, parent);
                instance = uiObj.GetComponent<InvitePopUI>();
            }            
            return instance;
        }
    }

    void Start()
    {
        shareToFriendButton.clickHandler = shareWeiXinFriend;
        shareToMyAreaButton.clickHandler = shareWeiXinGroup;
        cancelShareButton.clickHandler = closeUI;
        cancelShareButton.isCancel = true;
    }

    void OnDestroy()
    {
        instance = null;
    }

    void closeUI()
    {
        Destroy(gameObject);
    }

    void shareWeiXinFriend()
    {
        if (File.Exists(CaptureImg.Instance.dataPath))
        {
            // The popup closes right away, and the reward check runs only when the SDK invokes the
            // callback.
            WeiXinSDK.Instance.share(0, CaptureImg.Instance.dataPath, () => { shareSuccess(); });
            closeUI();
        }         
    }

    public void shareWeiXinGroup()
    { 
        if (File.Exists(CaptureImg.Instance.dataPath))
        {
            WeiXinSDK.Instance.share(1, CaptureImg.Instance.dataPath, () => { shareSuccess(); });
            closeUI();
        }
        else
        {
        }

    }

    async public void showShareInvitePop()
    {
        // Unbound accounts get the bind prompt instead, and no image is generated.
        if (!DataStore.player.binded)
        {
            GameObject topBound = GameObject.Find("UIBound");
            string bindSaveWarningMsg = LanguageService.Instance.getFromFile("USER_MENU_NEED_TO_BIND", "您的帐号未绑定\n生成邀请码需要绑定帐号");
            var box = BindBoxUI.GetInstance(topBound.transform);
            box.setMsg(bindSaveWarningMsg);
            return;
        }
        await showMyInviteScreen();
        share();
    }

    async private Task showMyInviteScreen()
    {
        if (File.Exists(CaptureImg.Instance.dataPath))
        {
            // The old capture is deleted first, so the File.Exists checks in the share methods
            // pass only once a new image has been written.
            File.Delete(CaptureImg.Instance.dataPath);
        }

        await CaptureImg.Instance.getInviteCodeImg();
    }

    void share()
    {
        shareScreen.gameObject.SetActive(true);
    }

    public void nativeShare()
    {
        string text = string.Empty;
        if (File.Exists(CaptureImg.Instance.dataPath))
        {
            NativeShare.Share(text, CaptureImg.Instance.dataPath, string.Empty,string.Empty, "image/png", true, string.Empty);
            // Unlike the WeChat path, the reward check runs right after the share call rather than
            // from a callback.
            shareSuccess();
        }
    }

    async private void shareSuccess()
    {
        int coinBefore = DataStore.player.coin;
        int coinDif = 0;

        Result result = await ServerProxy.notifyShare(AgentConfig.Instance.AgentId, "wx", "INVITE");
        if (result == Result.OK)
        {
            // The gain is read from DataStore.player.coin after the await; for example, 100 before
            // and 150 after gives 50 for GetItemUI, while no change shows nothing.
            coinDif = DataStore.player.coin - coinBefore;
            if (coinDif > 0)
            {
                if (NoMoneyUI.noMoneyLogInfo != null)
                {
                    NoMoneyUI.noMoneyLogInfo.inviteOK = true;
                    // Sent without awaiting, so the reward popup does not wait for this log
                    // request.
                    ServerProxy.noMoneyLogRequest().forget();
                }

                GetItemUI.Instance.showUI(null, coinDif, null, "0", TopBarManager.Instance.updateCurrency, true, coinBefore);
            }
        }

    }
}
