/*
 * Base button that routes pointer events to assignable handlers. A click plays a sound and is
 * dropped if it comes within 0.2 s of the last accepted click on any ButtonBase. Otherwise it runs
 * blockingHandler if that is set, else clickHandler. Press and release drive the isClick flag of
 * an optional Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Threading.Tasks;
using System;

public class ButtonBase : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler {
    [HideInInspector]
    public bool isCancel;
    [HideInInspector]
    public bool isSpecial;

    public Func<Task> blockingHandler;
    public Action clickHandler;
    public Action pointerUpHandler;
    public Action pointerDownHandler;

    public Image[] ImageToChange;
    public Sprite[] spriteNormal;
    public Sprite[] spritePress;

    private RectTransform ButtonContain;
    private Animator clickAni;
    private float TextX;
    private float TextY;

    /// <summary>
    /// Shared by all instances, so the debounce spans every ButtonBase, not just this one.
    /// </summary>
    static float lastClickTime;

    void Awake() {
        clickAni = GetComponent<Animator>();
    }

    public void applySprite(bool normal = true) {
        Sprite[] s = normal ? spriteNormal : spritePress;
        // Only the normal set is applied, and s must hold at least as many sprites as
        // ImageToChange.
        if (normal && s != null) {
            for (int i = 0; i < this.ImageToChange.Length; i++) {
                this.ImageToChange[i].sprite = s[i];
            }
        }
    }

    /// <summary>
    /// Static: while one button's blockingHandler task runs, blocking clicks on every other button
    /// are ignored, while clickHandler buttons still work.
    /// </summary>
    private static bool mutualLock = false;


    public async void OnPointerClick(PointerEventData data) {

        // The sound plays before the debounce, so a dropped click is still heard.
        if (!isSpecial) {
            if (isCancel) {
                AudioManager.Instance.playOnce(AudioManager.Instance.Cancel);
            }
            else {
                AudioManager.Instance.playOnce(AudioManager.Instance.Click);
            }
        }

        if (this.isFastClick()) {
            return;
        }

        if (this.blockingHandler != null) {
            if (mutualLock) {
                Debug.LogWarning("return by mutualLock");
                return;
            }
            mutualLock = true;
            try {
                await this.blockingHandler();
            }
            finally {
                mutualLock = false;
            }
        }
        else if (this.clickHandler != null) {
            this.clickHandler();
        }
    }

    public void OnPointerUp(PointerEventData data) {
        if (this.pointerUpHandler != null) {
            this.pointerUpHandler();
        }

        if (null != clickAni) {
            clickAni.SetBool("isClick", false);
        }
    }

    public void OnPointerDown(PointerEventData data) {
        if (this.pointerDownHandler != null) {
            this.pointerDownHandler();
        }

        if (null != clickAni) {
            clickAni.SetBool("isClick", true);
            clickAni.Play("btnclick");
        }
    }

    private bool isFastClick() {
        bool isFast = true;
        float time = Time.time;

        // A click accepted at 1.00 s drops one at 1.15 s without moving lastClickTime, so one at
        // 1.21 s passes.
        if (time - lastClickTime >= 0.2f) {
            lastClickTime = time;
            isFast = false;
        }

        return isFast;
    }

}
