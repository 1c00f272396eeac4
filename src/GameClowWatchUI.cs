/*
 * On start, sets this object's GridLayoutGroup cell size from the screen's height-to-width ratio,
 * using 120 by 71 between 1.34 and 1.7 and 130 by 21 between 0.57 and 1.34.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameClowWatchUI : MonoBehaviour {

	float ScreenSize ; 

	// Use this for initialization
	void Start () {
		float x = Screen.width;
		float y = Screen.height;
		ScreenSize = y / x ;
		// Both bounds are exclusive, so a ratio of exactly 1.34, or one outside both ranges, keeps
		// the existing cell size.
		if (ScreenSize < 1.7 && ScreenSize > 1.34) {
			 this.gameObject.GetComponent<GridLayoutGroup> ().cellSize = new Vector2 (120, 71);
		}
		if (ScreenSize < 1.34 && ScreenSize > 0.57) {
			this.gameObject.GetComponent<GridLayoutGroup> ().cellSize = new Vector2 (130, 21);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
