/*
 * Confirmation popup showing a product image, built lazily from a prefab under UIBound by
 * Instance. showUI stores the callback and loads the image; the buy button runs the callback, if
 * any, then destroys the popup, and the close button destroys it without calling it. OnDestroy
 * clears the instance so the next access builds a new popup.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

using enums;

public class PaymentUICardDetail : MonoBehaviour {
    public ButtonBase buyBt;
    public ButtonBase closeBt;
    public UrlImage productImage;

    private System.Action okCallBack;

    static PaymentUICardDetail instance = null;
    public static PaymentUICardDetail Instance {
        get {
            if (null == instance) {
                GameObject prefab = Resources.Load("NewUIPrefabs/Charge/pop_monthlymsg")as GameObject;
                Transform parent = GameObject.Find("UIBound").transform;
                GameObject uiObject = Util.createGameObjWithPrefab(prefab,parent);
                instance = uiObject.GetComponent<PaymentUICardDetail>();
            }
            return instance;
        }
    }

    // Use this for initialization
    void Start () {
        buyBt.clickHandler = okUI;
        closeBt.clickHandler = closeUI;
    }

    void OnDestroy() {
        instance = null;
    }

    /// <summary>
    /// A second call before closing replaces the earlier callback.
    /// </summary>
    public void showUI(string imageUrl, System.Action okCallBack) {
        this.okCallBack = okCallBack;
        TaskExtensions.forget(productImage.setUrl(imageUrl, true));
    }

    void okUI(){
        if (okCallBack != null) {
            okCallBack();
        }
        closeUI();
    }
    
    void closeUI() {
        Destroy(gameObject);
    }
}
