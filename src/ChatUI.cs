/*
 * Sends chat from an input field to the player's current arcade when editing ends, with text
 * trimmed and sensitive words replaced, and blocks further sends for two seconds after each one.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChatUI : MonoBehaviour {
	public static ChatUI Instance;

    //input
    public InputField inputFieldPlayerChatMsg;
	bool messageSend = false;
    float messageCoolDownTime = 0f;
    private void Awake()
    {
	Instance = this;
    }

	void Start ()
    {
        inputFieldPlayerChatMsg.onEndEdit.AddListener(delegate { LockInput(inputFieldPlayerChatMsg); });
    }
	
	void LockInput(InputField input)
    {
        if (input.text.Length > 0)
        {
            sendChatMsg();
        }
        else if (input.text.Length == 0)
        {
            Debug.Log("Main Input Empty");
        }
    }

    public void sendChatMsg()
    {
        // During cooldown the call returns at once and the typed text stays in the field.
        if (messageSend)
        {
            return;
        }

		string chatMessage = inputFieldPlayerChatMsg.text.Trim();
		chatMessage = SensitiveManager.Instance.replaceInvalidWord(chatMessage);
		// Text that is empty after trimming and filtering is not sent and starts no cooldown.
		if (chatMessage.Length > 0)
		{
            messageCoolDownTime = 0;
			ServerProxy.chat(DataStore.player.currentArcadeId, chatMessage);
			messageSend = true;
			inputFieldPlayerChatMsg.text = string.Empty;
		}
	}

	void Update () 
	{
		if(messageSend){
			messageCoolDownTime += Time.deltaTime;
		}
		if(messageCoolDownTime >= 2){
			messageSend = false;
			messageCoolDownTime = 0;
		}
	}

}
