/*
 * Slides a function bar open when the button on this object is clicked, and slides it shut when
 * the player clicks elsewhere. Start wires the click to the show handler. The show and hide
 * handlers pick vertical-bar or foot-bar animation states by the object's name and keep
 * MainFunctionShow in step. Update reads that flag to decide whether a mouse press should close
 * the bar. OnEnable closes the bar again when the object is re-enabled after the animator has been
 * turned on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MainFunctionSlide : MonoBehaviour
{
    public Animator animator;
    /// <summary>
    /// True from a show click until the next hide; Update skips its raycast while this is false.
    /// </summary>
    private bool MainFunctionShow;

    void OnEnable()
    {
        // Only the show handler enables the animator, so a bar that was never opened is not driven
        // into its close state here.
        if (animator.enabled)
        {
            onMainFunctionHideClick();
        }
    }

    void Start()
    {
        ButtonBase button = GetComponent<ButtonBase>();
        button.clickHandler = onMainFunctionShowClick;
        button.isSpecial = true;
    }

    private void onMainFunctionShowClick()
    {
        AudioManager.Instance.playOnce(AudioManager.Instance.TurnPage);
        animator.enabled = true;
        MainFunctionShow = true;
        // One script serves two bars: the name "MainFunctionShowButton" selects the vertical-bar
        // states, and any other name selects the foot-bar states.
        if (gameObject.name == "MainFunctionShowButton")
        {
            animator.Play("VerticalBar_open");
        }
        else
        {
            animator.Play("FootBar_open");
        }
    }

    private void onMainFunctionHideClick()
    {
        MainFunctionShow = false;
        if (gameObject.name == "MainFunctionShowButton")
        {
            animator.Play("VerticalBar_close");
        }
        else
        {
            animator.Play("FootBar_close");
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && MainFunctionShow)
        {
            // Stays true unless some hit under the pointer has a ButtonBase or a FilterButton or
            // is tagged "Covor", so clicks on such controls leave the bar open.
            bool shouldHide = true;
            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerData, results);
            // A press that hits no UI at all leaves the bar open; only a press hitting UI that has
            // none of those kinds hides it.
            if (results.Count > 0)
            {
                foreach (RaycastResult result in results)
                {
                    if (result.gameObject.GetComponent<ButtonBase>() != null || result.gameObject.GetComponent<FilterButton>() != null || result.gameObject.tag == "Covor")
                    {
                        shouldHide = false;
                    }
                }
                if (shouldHide)
                {
                    onMainFunctionHideClick();
                }
            }
        }
    }
}
