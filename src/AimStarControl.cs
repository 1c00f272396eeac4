/*
 * Polls GameButton.onTheMove each frame and plays the intro or end animation once per change.
 */
using UnityEngine;

public class AimStarControl : MonoBehaviour {

	private Animator animator;
	/// <summary>
	/// Starts false, so the first still frame plays the intro.
	/// </summary>
	private bool showup = false;
	
	void Awake () {
		animator = GetComponent<Animator>();	
	}

	void Update () {
		if(GameButton.onTheMove) { //play end
			if (showup) {
				animator.Play("aimstar_idle_end");
				showup = false;
			}
		}
		else {
			if(!showup)
			{
				animator.Play("aimstar_idle_into");
				showup = true;
			}
		}
	}
}
