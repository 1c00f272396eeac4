/*
 * Shows the delivery rules popup; Instance creates it on demand and showUI wires both close
 * controls to destroy it.
 */
using UnityEngine;

public class DeliverRuleUI : MonoBehaviour {
	private static DeliverRuleUI instance = null;

	public ButtonBase closeDeliverRuleButton;
	public ButtonBase closeDeliverRuleScreen;

	public static DeliverRuleUI Instance {
		get {
			// Unity's overloaded null check is true once the popup is destroyed, so a later access
			// builds a new one.
			if (null == instance) {
				GameObject uiObj = Resources.Load ("NewUIPrefabs/Bag/pop_deliver_rules") as GameObject;
				Transform parent = GameObject.Find ("UIBound").transform;
				GameObject obj = Util.createGameObjWithPrefab (uiObj, parent);
				instance = obj.GetComponent<DeliverRuleUI> ();
			}
			return instance;
		}
	}

	public void showUI(){
		closeDeliverRuleButton.clickHandler = closeDeliverRuleUI;
		closeDeliverRuleScreen.clickHandler = closeDeliverRuleUI;
	}

	void closeDeliverRuleUI () {
		Destroy (gameObject);
	}
}
