/*
 * Switches off the GameObject it is attached to when Unity wakes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class DevelopeObj : MonoBehaviour
{
    private void Awake()
    {
        // Deactivating here also hides its children and stops later Start and Update calls.
        gameObject.SetActive(false);
    }
}
