/*
 * Scrolls the material texture horizontally at a constant rate over time.
 */
using UnityEngine;

public class BackGroundLoop : MonoBehaviour {

	float speed = .05f;
	
	void Update () {
		
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Time.time * speed, 0);
	}
}
