/*
 * Shows a countdown number that pops on each new value and then flattens. setTime resets the text
 * and opens a one-second window, and Update squashes the text's y scale in the last 0.3 s of that
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimeCount : MonoBehaviour
{
    public Animator animator;
    public Text textCountTime;

    [HideInInspector]
    public float currentTime;
    float effectEndTime;

    private void Update()
    {
        float remaining = effectEndTime - Time.time;
        if (remaining >= 0 && currentTime != 0)
        {
            if(remaining > 0.3f)
            {
                return;
            }
            // Below 0.25 s the scale snaps to 0: 0.28 leaves y at 0.28, while 0.2 sets it to 0.
            // When currentTime is 0 nothing is squashed, so a final 0 stays readable.
            if(remaining < 0.25f)
            {
                remaining = 0;
            }
            textCountTime.transform.localScale = new Vector3(1, remaining, 1);
        }
    }

    public void setTime(int time)
    {
        // A repeated value is ignored, so the animation and sound fire once per value.
        if (currentTime == time)
        {
            return;
        }

        if(null != animator && animator.gameObject.activeInHierarchy) {
            animator.SetTrigger("play");
        }

        if(time > 0 && time <= 10) {
            AudioManager.Instance.playOnce(AudioManager.Instance.CountDown);
        }

        currentTime = time;
        textCountTime.text = time.ToString();
        textCountTime.transform.localScale = Vector3.one;
        effectEndTime = Time.time + 1;
    }
}
