/*
 * A modal message dialog whose show call returns a Task. The Task completes true on confirm, and
 * false on cancel or when the countdown expires. The matching callback runs after the result is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgBoxUI : MonoBehaviour
{
    public Text msgText;
    public ButtonBase okButton;
    public Text okText;
    public ButtonBase cancelButton;
    public Text msgTimeStr;

    public float msgTime;

	private void Awake()
	{
        okButton.clickHandler = OnOkClick;
        cancelButton.clickHandler = OnCancelClick;
        cancelButton.isCancel = true;
	}

    private System.Action confirmHandler, cancelHandler;

    private bool msgshow = false;
    private System.Threading.Tasks.TaskCompletionSource<bool> taskCompletionSource;

    public System.Threading.Tasks.Task<bool> show(string msg, float time, string okMsg = null, System.Action onConfirm = null, System.Action onCancel = null)
    {
        msgshow = true;
        msgText.text = msg;
        msgTime = time;
        // A time of zero or less hides the countdown label and Update never ticks it, so the
        // dialog waits for a click.
        msgTimeStr.gameObject.SetActive(time > 0);
        if (null == okMsg)
        {
            okText.text = LanguageService.Instance.getFromFile("CONFIRM", "確定");
        }
        else
        {
            okText.text = okMsg;
        }

        confirmHandler = onConfirm;
        cancelHandler = onCancel;

        // The cancel button appears only when an onCancel callback is passed, though an expiring
        // countdown still cancels without it.
        cancelButton.gameObject.SetActive(null != onCancel);
        gameObject.SetActive(true);

        taskCompletionSource = new System.Threading.Tasks.TaskCompletionSource<bool>();

        return taskCompletionSource.Task;
    }

    private void OnOkClick()
    {
        // Closing first deactivates the dialog, which also stops Update and the countdown, before
        // the awaiting code resumes or the handler runs.
        close();
        if (null != taskCompletionSource)
        {
            taskCompletionSource.SetResult(true);
        }

        if (null != confirmHandler)
        {
            confirmHandler();
        }
    }

    private void OnCancelClick()
    {
        close();
        if (null != taskCompletionSource)
        {
            taskCompletionSource.SetResult(false);
        }

        if (null != cancelHandler)
        {
            cancelHandler();
        }
    }

    public void close()
    {
        gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update ()
    {
		if(msgshow == true && msgTime > 0)
        {
            msgTimeCountDown();
        }
	}

    void msgTimeCountDown()
    {
        msgTime -= Time.deltaTime;
        // Shows the remaining seconds truncated, so 2.7 displays as 2. Reaching zero behaves
        // exactly like pressing cancel.
        msgTimeStr.text = ((int)msgTime).ToString();

        if(msgTime <= 0)
        {
            OnCancelClick();
        }
    }
}
