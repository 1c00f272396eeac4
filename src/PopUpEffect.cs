/*
 * Pop-in effect for a dialog: each time the object is enabled it dims its own background image and
 * scales its first child from zero up to full size. closeUI either hides the object, so enabling
 * it again replays the pop, or destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using enums;
using System.Collections;

public class PopUpEffect : MonoBehaviour
{
    #region Public Fields

    public Animator animator;

    #endregion

    #region Non-Public Fields

    private Image bgImage;
    private Transform uiBody;

    #endregion

    #region Private Functions

    void Awake()
    {
        bgImage = this.gameObject.GetComponent<Image>();
        uiBody = this.gameObject.transform.GetChild(0);
    }

    void OnEnable()
    { 
        bgImage.color = new Color(0.196f, 0.196f, 0.196f, 0.706f);
        uiBody.localScale = Vector3.zero;
        StartCoroutine(popUpObject());
    }

    IEnumerator popUpObject()
    {
        // From zero this takes two steps, 0.5 then 1, and MoveTowards lands exactly on the target,
        // so the exact comparison ends the loop.
        while (uiBody.localScale != Vector3.one)
        {
            uiBody.localScale = Vector3.MoveTowards(uiBody.localScale, Vector3.one, 0.5f);
            yield return new WaitForEndOfFrame();
        }
    }

    #endregion

    #region Public Functions

    public void closeUI(bool destoryObj = false)
    {
        if (destoryObj)
        {
            Destroy(this.gameObject);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    #endregion
}
