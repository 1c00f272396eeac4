/*
 * Edit popup for delivery details. Instance loads the prefab from Resources on first use and
 * parents it under the "UIBound" object. showUI fills the inputs and the province dropdowns from
 * an optional SendInfo. The finish button builds a new SendInfo from the current inputs and, if
 * formatCheck passes, sends it to the server, invokes onFinishClickCallback and destroys the
 * popup. OnDestroy clears the static instance, so the next access to Instance builds a fresh
 * popup.
 */
using RalrerioProj.POSA2.Protocol;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class EditSendInfoUI : MonoBehaviour
{
    [Header("Input Texts")]
    public InputField inputName;                //お名前の入れ物
    public InputField inputPhone;               //電話番号の入れ物
    public InputField inputMail;                //メールの入れ物
    public InputField inputAddress;             //住所の入れ物
    [Header("City DropDown")]
    public ProvinceDropdown[] dropDownCity;     //都道府県ドロップダウン
    [Header("Button")]
    public ButtonBase buttonFinish;             //決定ボタン
    public ButtonBase buttonCancel;             //キャンセルボタン
    [HideInInspector]
    public Action<SendInfo> onFinishClickCallback;

    private GameObject uiObj;
    private SendInfo sendInfo;
    private static EditSendInfoUI instance = null;
    public static EditSendInfoUI Instance
    {
        get
        {
            // The popup is created lazily; after it is destroyed, instance is null again and a new
            // one is built.
            if (null == instance)
            {
                var prefab = Resources.Load("NewUIPrefabs/pop_EditSendInfo") as GameObject;
                var globalUI = GameObject.Find("UIBound").transform;
                var uiObj = Util.createGameObjWithPrefab(prefab, globalUI);
                instance = uiObj.GetComponent<EditSendInfoUI>();
                // Stores the created root so that closeUI destroys the whole popup, not just this
                // component.
                instance.uiObj = uiObj;
            }
            return instance;
        }
    }

    /// <summary>
    /// 表示する
    /// </summary>
    public void showUI(SendInfo sendInfo = null)
    {
        // With null the text fields keep their prefab values, and the sendInfo field stays unset.
        if (sendInfo != null)
        {
            inputName.text = sendInfo.name;
            inputPhone.text = sendInfo.phone;
            inputMail.text = sendInfo.email;
            inputAddress.text = sendInfo.address;
            this.sendInfo = sendInfo;
        }
        // Runs even when sendInfo is null, so the first dropdown always gets its options.
        setDropdownData(sendInfo);
    }

    private void setDropdownData(SendInfo sendInfo)
    {
        //リストの作成
        if (ProvinceManager.provinceList.Count == 0) ProvinceManager.read();
        List<Province> provinces = ProvinceManager.getAllHeadProvince();
        // Only the first dropdown gets its options here; the other three are set only by matching
        // their text values.
        dropDownCity[0].addProvinceOptions(provinces);
        if (null == sendInfo)
        {
            return;
        }

        //合わせて設定
        var provinceDropdown = dropDownCity[0];
        // The stored city id is turned back into a name and matched against the option texts; if
        // nothing matches, no selection is forced.
        string oldCityName = SendInfo.getCityNameById(sendInfo.city);
        for (int j = 0; j < provinceDropdown.options.Count; j++)
        {
            if (provinceDropdown.options[j].text.Equals(oldCityName))
            {
                provinceDropdown.setForceChange(j);
                break;
            }
        }
        // Because of the short-circuit &&, dropdown 2 is tried only if 1 matched, and dropdown 3
        // only if both 1 and 2 matched.
        if (dropDownCity[1].setOptionByTextValue(sendInfo.cityName_1)
            && dropDownCity[2].setOptionByTextValue(sendInfo.cityName_2))
        {
            dropDownCity[3].setOptionByTextValue(sendInfo.cityName_3);
        }
    }

    private void Awake()
    {
        // The handlers are wired in Awake, before the popup can receive any click.
        buttonFinish.clickHandler = onFinishClick;
        buttonCancel.clickHandler = closeUI;
        buttonCancel.isCancel = true;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    private void onFinishClick()
    {
        // A new object is always built, so the SendInfo passed to showUI is never modified.
        SendInfo sendInfo = new SendInfo();

        sendInfo.name = inputName.text;
        sendInfo.phone = inputPhone.text;
        sendInfo.email = inputMail.text;
        sendInfo.address = inputAddress.text;
        // The caption text, which is what the dropdown currently displays, is used both as the
        // name and as the key for the city id.
        string cityTextDpValue = getProvinceDropdownTextValue(0);
        sendInfo.city = SendInfo.getCityIdByName(cityTextDpValue);
        sendInfo.cityName_0 = cityTextDpValue;
        sendInfo.cityName_1 = getProvinceDropdownTextValue(1);
        sendInfo.cityName_2 = getProvinceDropdownTextValue(2);
        sendInfo.cityName_3 = getProvinceDropdownTextValue(3);
        // If the check fails, nothing is sent and the popup stays open.
        if (sendInfo.formatCheck())
        {
            // The request is not awaited, so the callback and the close happen right away,
            // whatever the server later answers.
            ServerProxy.renewSend(sendInfo).forget();
            Util.trigger(onFinishClickCallback, sendInfo);
            closeUI();
        }
    }

    private string getProvinceDropdownTextValue(int idx)
    {
        return dropDownCity[idx].captionText.text;
    }

    /// <summary>
    /// UIを閉じる
    /// </summary>
    private void closeUI()
    {
        Destroy(uiObj);
    }
}
