/*
 * Runs the three-plane bonus spin. A button press spins the first plane, each finished spin starts
 * the next through its callback, and the last spin hides this object. OnEnable moves the planes
 * back to their start positions and rebinds the button for the next round.
 */
using UnityEngine;

public class BonusGameUI : MonoBehaviour {
	public GameObject firstPlane;
	public GameObject secondPlane;
	public GameObject thirdPlane;
	public ButtonBase BonusGameButton;
	void OnEnable ()
	{
		firstPlane.GetComponent<RectTransform>().localPosition = Vector3.zero;
		secondPlane.GetComponent<RectTransform>().localPosition = Vector3.zero;
		thirdPlane.GetComponent<RectTransform>().localPosition = Vector3.zero;
		BonusGameButton.clickHandler = bonusGameStart;
	}

	void bonusGameStart(){
		int bonusInt = 0;
		float bonusDegree = 0f;

		bonusInt = BonusGameLogic.bonusValueGet(bonusInt);
		bonusDegree = BonusGameLogic.bonusDegreeGet(bonusInt);
		StartCoroutine(BonusGameLogic.rotatePlane(firstPlane, bonusDegree,secondPlaneRotate));
		// Cleared so that further presses do nothing until OnEnable rebinds it.
		BonusGameButton.clickHandler = null;
	}

	void secondPlaneRotate() {

		int bonusInt = 0;
		float bonusDegree = 0f;

		bonusInt = BonusGameLogic.bonusValueGet(bonusInt);
		bonusDegree = BonusGameLogic.bonusDegreeGet(bonusInt);
		StartCoroutine(BonusGameLogic.rotatePlane(secondPlane, bonusDegree,thirdPlaneRotate));
	}

	void thirdPlaneRotate() {
		int bonusInt = 0;
		float bonusDegree = 0f;

		bonusInt = BonusGameLogic.bonusValueGet(bonusInt);
		bonusDegree = BonusGameLogic.bonusDegreeGet(bonusInt);
		StartCoroutine(BonusGameLogic.rotatePlane(thirdPlane, bonusDegree,()=>{
			// Hiding the object means the next OnEnable resets the positions and the button.
			this.gameObject.SetActive(false);
		})); 
	}
}
