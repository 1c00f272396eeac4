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
        float update = effectEndTime - Time.time;
        if (update >= 0 && currentTime != 0)
        {
            if(update > 0.3f)
            {
                return;
            }
            if(update < 0.25f)
            {
                update = 0;
            }
            textCountTime.transform.localScale = new Vector3(1, update, 1);
        }
    }

    public void setTime(int time)
    {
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
