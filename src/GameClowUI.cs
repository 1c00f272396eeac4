/*
 * Shows a waiting count in a text label as its decimal string.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameClowUI : MonoBehaviour {

	public Text textWaitingCount;

	public void setPlaying() {
	}
	public void setWaiting(int waitingCount) {
		this.textWaitingCount.text = "" + waitingCount;
	}
}
