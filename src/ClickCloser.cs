/*
 * Makes a click on the required ButtonBase destroy this whole GameObject, replacing whatever click
 * handler was set before.
 */
using UnityEngine;

[RequireComponent(typeof(ButtonBase))]
public class ClickCloser : MonoBehaviour
{
    private void Awake()
    {
        var closeButton = this.gameObject.GetComponent<ButtonBase>();
        closeButton.clickHandler = onClickAreaClick;
    }

    private void onClickAreaClick()
    {
        GameObject.Destroy(this.gameObject);
    }
}
