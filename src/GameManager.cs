/*
 * Declares an empty component with no state or behavior.
 */
using UnityEngine;



public class GameManager : MonoBehaviour {
}
