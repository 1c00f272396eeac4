using UnityEngine;
using UnityEngine.UI;

/* obsoleted  */
public class spinTable : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}
}
