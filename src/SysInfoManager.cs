/*
 * The system boxes shared by every scene: message box, connecting box, scene loading box, resources
 * loading box and the connection warning. Lives in the "AppStarter" scene and survives scene loads.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class SysInfoManager : MonoBehaviour
{
    public MsgBoxUI msgBox;
    public GameObject connectingBox;
    public GameObject loadingBox;
    public GameObject resourcesLoadingBox;
    public Image imgLoadingProgress;
    public Text textLoadingMsg;
    public Text textLoadingPrecent;
    public ConnectionWarningUI connectionWarning;

    private static SysInfoManager instance = null;
    public static SysInfoManager Instance
    {
        get { return instance; }
    }

    // Completes when the last message box asked for has closed.
    private Task msgBoxTurn = Task.FromResult(true);

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Shows a message box and completes true on OK, false on cancel or when the countdown ends.
    /// MsgBoxUI holds one pending result, so a call waits until the boxes asked for before it have
    /// closed.
    /// </summary>
    public async Task<bool> showMsgBox(string msg, float time = -1, string okText = null, Action onOk = null, Action onCancel = null)
    {
        var turn = new TaskCompletionSource<bool>();
        Task previous = msgBoxTurn;
        msgBoxTurn = turn.Task;
        try
        {
            await previous;
            // Shown from the frame loop, never inside the click that is closing the box before,
            // whose own handler has still to run.
            await Task.Yield();
            Debug.Log("MsgBox: " + msg);
            return await msgBox.show(msg, time, okText, onOk, onCancel);
        }
        finally
        {
            turn.SetResult(true);
        }
    }

    public void showSystemNotAvailable()
    {
        showMsgBox(LanguageService.Instance.getFromFile("SYSINFO_SYSTEM_NOT_AVAILABLE", "此功能暂未开放")).forget();
    }

    public void showConnectingBox(bool show)
    {
        connectingBox.SetActive(show);
    }

    public Task loadingStart()
    {
        loadingBox.SetActive(true);
        return Task.FromResult(true);
    }

    public Task loadingEnd()
    {
        loadingBox.SetActive(false);
        return Task.FromResult(true);
    }

    public void showResourcesLoadingBox(bool show)
    {
        if (show != resourcesLoadingBox.activeInHierarchy)
        {
            resourcesLoadingBox.SetActive(show);
            if (show)
            {
                setResourcesLoadingProgress(0, string.Empty);
            }
        }
    }

    public void setResourcesLoadingProgress(int percent, string hint = "")
    {
        imgLoadingProgress.fillAmount = (float)percent / 100;
        textLoadingPrecent.text = String.Format("{0}%", percent);
        textLoadingMsg.text = LanguageService.Instance.getFromFile("RESOURCES_DOWNLOADING", "猫儿加载资源中...") + hint;
    }

    public void showConnectionWarning(bool show)
    {
        connectionWarning.gameObject.SetActive(show);
    }

    public void setConnectionWarningMsg(string msg)
    {
        connectionWarning.setWarningMsg(msg);
    }
}
