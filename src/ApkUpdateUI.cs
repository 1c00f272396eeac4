/*
 * Shows an app update prompt and, on Android, downloads a new package and hands it to an
 * installer. The caller stores the message, download URL and force flag with setUiInfo, then calls
 * createUI to instantiate the prefab under SysUIBound. Awake then registers the instance and fills
 * the title. The update button starts an asynchronous download whose callback drives the progress
 * bar and, on FINISHED, calls installApk. On iOS the URL is opened instead. OnApplicationPause
 * handles leaving and returning to the app, either asking again to install or rebuilding the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ApkUpdateUI : MonoBehaviour
{
    /// <summary>
    /// createUI only instantiates when this is null, so repeated calls keep a single panel;
    /// destroyUI clears it together with g_pUpdateUI.
    /// </summary>
    protected static GameObject g_pSelf = null;
    protected static ApkUpdateUI g_pUpdateUI = null;
    /// <summary>
    /// These are static because setUiInfo runs before the prefab exists: Awake reads tipMessage and
    /// showProgress reads forceUpdate.
    /// </summary>
    protected static string tipMessage = string.Empty;
    protected static string sourceUrl = string.Empty;
    protected static bool forceUpdate = false;

    protected string m_strUrl = string.Empty;
    protected string m_strFileName = string.Empty;
    /// <summary>
    /// Set only when the download reports FINISHED; OnApplicationPause uses it to choose between
    /// offering the install and restarting.
    /// </summary>
    protected bool m_bDownloadOk = false;

    public ButtonBase m_pBtnIgnore = null;
    public ButtonBase m_pBtnUpdate = null;
    public Slider progressBar = null;
    public Text m_pLabelProgress = null;
    public Text m_pLabelTitle = null;
    HttpDownloadHelper m_helper = null;

    public static void createUI()
    {
        if (g_pSelf == null)
        {
            GameObject pUIPrefab = Resources.Load("NewUIPrefabs/ApkUpdateUI") as GameObject;
            Transform pUIBoundTransform = GameObject.Find("SysUIBound").transform;
            g_pSelf = Util.createGameObjWithPrefab(pUIPrefab, pUIBoundTransform);
            g_pSelf.name = "ApkUpdateUI";
        }
    }

    public static void destroyUI()
    {
        if (g_pSelf != null)
        {
            GameObject.Destroy(g_pSelf);
            g_pSelf = null;
            g_pUpdateUI = null;
        }
    }

    public static ApkUpdateUI getInst()
    {
        return g_pUpdateUI;
    }

    void Awake()
    {
        // The static installApk reads m_strFileName through this reference, so it must be set
        // before any download finishes.
        g_pUpdateUI = this;

        m_pBtnIgnore.clickHandler = onBtnIgnore;
        m_pBtnUpdate.clickHandler = onBtnUpdate;

        m_pLabelTitle.text = tipMessage;

        // Starts in the choice state, with the update button visible and the progress widgets
        // hidden.
        showProgress(false);
    }

    public static void setUiInfo(string message, string url, bool force)
    {
        tipMessage = Util.toNewLine(message);
        sourceUrl = url;
        forceUpdate = force;
    }

    public void showProgress(bool bShow)
    {
        m_pBtnUpdate.gameObject.SetActive(!bShow);
        m_pLabelProgress.gameObject.SetActive(bShow);
        progressBar.gameObject.SetActive(bShow);
        // When the update is forced, the ignore button stays hidden in both states, so the panel
        // offers no way to dismiss it.
        if(forceUpdate)
        {
            m_pBtnIgnore.gameObject.SetActive(false);
        }
        else
        {
            m_pBtnIgnore.gameObject.SetActive(!bShow);
        }

        if(bShow)
        {
            m_pLabelTitle.text = LanguageService.Instance.getFromFile("RESOURCES_DOWNLOADING_APK", "猫儿下载新包中…");
        }
    }

    public void setProgress(float fProgress)
    {
        // For example, 0.456 becomes "45.6%" and the slider gets 0.456.
        m_pLabelProgress.text = (fProgress * 100).ToString("F1") + "%";
        progressBar.value = fProgress;
    }

    public void DownloadCallback(HttpDownloadHelper.DOWNLOAD_STATUS status, long lFileSize, long lDownSize, float fPro)
    {
        if (status == HttpDownloadHelper.DOWNLOAD_STATUS.DOWNLOADING)
        {
            setProgress(fPro);
        }
        else if (status == HttpDownloadHelper.DOWNLOAD_STATUS.ERROR)
        {
            if (m_helper != null)
            {
                m_helper.AbortDownload();
            }

            // The panel is torn down before the message box opens; its button calls onBtnFailed,
            // which builds a fresh panel in the choice state so the user can retry.
            ApkUpdateUI.destroyUI();
            SysInfoManager.Instance.showMsgBox("下载更新文件失败！",-1f,null, onBtnFailed).forget();
        }
        else if (status == HttpDownloadHelper.DOWNLOAD_STATUS.FINISHED)
        {
            // Forces a full bar, because the last DOWNLOADING report may be below 1.
            setProgress(1);
            m_bDownloadOk = true;
            installApk();
        }
    }

    void onBtnInstall()
    {
        UnityEngine.Debug.Log("onBtnInstall");
        installApk();
    }

    void onBtnCancel()
    {
        onBtnIgnore();
    }

    void OnApplicationPause(bool bPause)
    {
        if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            if(m_bDownloadOk && !bPause)
            {
                // When returning to the app with a finished package, the user is asked again:
                // onBtnInstall reruns installApk, and onBtnCancel closes the panel.
                SysInfoManager.Instance.showMsgBox("是否继续安装更新包？", -1f, null, onBtnInstall, onBtnCancel).forget();
            }
            else if(!m_bDownloadOk)
            {
                // Pausing mid-download aborts it. On resume the panel is rebuilt from scratch, and
                // the static message, URL and flag are kept for the new Awake.
                if(bPause)
                {
                    if(m_helper != null)
                    {
                        m_helper.AbortDownload();
                    }
                }
                else
                {
                    ApkUpdateUI.destroyUI();
                    ApkUpdateUI.createUI();
                }
            }
        }
    }

    void onBtnFailed()
    {
        ApkUpdateUI.createUI();
    }

    public void onBtnUpdate()
    {
        UnityEngine.Debug.Log("onBtnUpdate");
        if(UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            // Fixed path in the temporary cache; any older file is deleted so the download writes
            // a fresh one.
            m_strFileName = UnityEngine.Application.temporaryCachePath + "/wwg.apk";
            if (System.IO.File.Exists(m_strFileName))
            {
                UnityEngine.Debug.Log("remove old apk");
                System.IO.File.Delete(m_strFileName);
            }

            // The helper is reused when the same panel retries.
            if(m_helper == null)
            {
                m_helper = HttpDownloadHelper.createHelper();
            }
                
            UnityEngine.Debug.Log("download: " + m_strFileName);
            m_helper.setLocalFilePath(m_strFileName);
            m_helper.setCallback(DownloadCallback);
            m_helper.asyDownload(sourceUrl);
            // Hides the buttons and replaces the title with the downloading text; setProgress(0)
            // then resets the bar.
            showProgress(true);
            setProgress(0);
        }
        else if(UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UnityEngine.Application.OpenURL(sourceUrl);
        }
        else
        {
            UnityEngine.Debug.Log("not ios/android");
            onBtnIgnore();
        }
    }

    public static void installApk()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.finger.wwg.AndroidApi");
        // Passes the local package path to the Java-side static method InstallApp.
        jc.CallStatic("InstallApp", g_pUpdateUI.m_strFileName);
    }

    public void onBtnIgnore()
    {
        ApkUpdateUI.destroyUI();
    }
}
