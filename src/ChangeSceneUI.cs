/*
 * Gives lazy global access to a ChangeSceneUI: the first read of Instance creates a new GameObject
 * carrying the component.
 */
using UnityEngine;

public class ChangeSceneUI : MonoBehaviour {
    private static ChangeSceneUI instance = null;
    public static ChangeSceneUI Instance {
        get { 
            if (null == instance) {
                GameObject obj = new GameObject("ChangeSceneUI");
                instance = obj.AddComponent<ChangeSceneUI>();
            }
            return instance;
        }
    }
    public void updateProgress(float val) {
    }
}
