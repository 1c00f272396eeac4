/*
 * Account binding popup kept as a single static instance. GetInstance either reactivates the
 * existing popup and reopens its binding menu, or instantiates the prefab. Start wires the close
 * and WeChat buttons. BindToWeiXin runs only for unbound players, checks that WeChat is installed,
 * starts a login whose callback goes to bindSuccess, and hides the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BindBoxUI : MonoBehaviour {

    static BindBoxUI instance = null;
    public Text msgText;
    AndroidJavaObject weixin;


    public RectTransform menuAccountBinding;
    public ButtonBase closeMenuAccountBindingButton;
    public ButtonBase weiXinBindButton;


    public static BindBoxUI GetInstance(Transform parent = null)
    {
        if (instance != null)
        {
            instance.gameObject.SetActive(true);
            // Reopening matters because CloseAccountBinding may have hidden the menu during the
            // previous use.
            instance.OpenAccountBinding();
            return instance;
        }

        GameObject go = Instantiate(Resources.Load("NewUIPrefabs/pop_linked"), Vector3.zero, Quaternion.identity) as GameObject;
        instance = go.GetComponent<BindBoxUI>();
        GameObject UIBound = GameObject.Find("UIBound");
        if (UIBound != null)
            go.transform.SetParent(UIBound.transform, false);
        // A given parent replaces UIBound, since the second SetParent wins.
        if (parent != null)
            go.transform.SetParent(parent, false);
        return instance;
    }

    public void Start()
    {
        weiXinBindButton.clickHandler = BindToWeiXin;

        closeMenuAccountBindingButton.clickHandler = CloseAccountBinding;
        closeMenuAccountBindingButton.isCancel = true;

        weixin = new AndroidJavaObject("com.finger.wwg.wxapi.WeiXinController");
    }


    /// <summary>
    /// Hides the whole popup but keeps the instance, so GetInstance reuses it.
    /// </summary>
    public void CloseUI()
    {
        instance.gameObject.SetActive(false);
    }

    public void CloseAccountBinding()
    {
        menuAccountBinding.gameObject.SetActive(false);
    }

    public void OpenAccountBinding()
    {
        menuAccountBinding.gameObject.SetActive(true);
    }

    public void BindToWeiXin()
    {
        if (!DataStore.player.binded)
        {
            if (!WeiXinSDK.Instance.isInstalled)
            {
                SysInfoManager.Instance.showMsgBox("亲，您还没有安装微信").forget();
                return;
            }

            WeiXinSDK.Instance.login( (type, name, userInfo, unionId) =>
            {
                bindSuccess(type, name, userInfo, unionId);
            });

            // The menu closes right after the login request, without waiting for the callback.
            CloseAccountBinding();
        }
    }

    public void setMsg(string str)
    {
        // A null string is ignored and the previous text stays.
        if (str != null)
        {
            msgText.text = str;
        }
    }

    public void bindSuccess(LoginType type, string name, List<string> userInfo, string unionId)
    {

    }
}
