/*
 * Shows a number under a title in a panel whose text fades in and then out. The panel is built
 * from a prefab under the "topBar" object the first time Instance is read, and the reference is
 * cleared on destroy so the next read builds it again. show sets the value and starts a fade that
 * is not awaited, taking about one second each way.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;
using System;

public class MissionPointHint : MonoBehaviour {
	static MissionPointHint instance = null;		// singleton instance
	public static MissionPointHint Instance {
		get {
			if (null == instance) {
				GameObject prefab = Resources.Load ("NewUIPrefabs/Mission/MissionPointHint") as GameObject;
				Transform parent = GameObject.Find ("topBar").transform;
				GameObject gobj = Util.createGameObjWithPrefab (prefab, parent);
				instance = gobj.GetComponent<MissionPointHint> ();
			}
			return instance;
		}
	}
	void OnDestroy() {
		instance = null;
	}
	public Text textMissionPointTitle;
	public Text textMissionPointValue;

	Color originColor;
	float fadeSeconds = 1f;
	/// <summary>
	/// Each call starts its own fade; calls are not queued behind a running one.
	/// </summary>
	public void show(int value) {
		textMissionPointValue.text = value.ToString ();
		doPerform ();
	}

	void Awake() {
		originColor = textMissionPointTitle.color;
	}

	async void doPerform() {
		setTextAlpha (0f);

		await alphaFadeIn ();
		await alphaFadeOut ();
        
	}

	void setTextAlpha(float alpha) {
		textMissionPointTitle.color = new Color (originColor.r, originColor.g, originColor.b, alpha);
		textMissionPointValue.color = new Color (originColor.r, originColor.g, originColor.b, alpha);
	}
	async Task alphaFadeIn() {
		float now = 0;
		while (now < fadeSeconds) {
			// Alpha is the elapsed time itself, so it reaches 1 only because fadeSeconds is 1;
			// after 15 steps now is about 0.495.
			setTextAlpha (Mathf.Min(1f, now));
			await Task.Delay (TimeSpan.FromSeconds (0.033f));
			now += 0.033f;
		}
	}
		
	async Task alphaFadeOut() {
		float now = 0;
		while (now < fadeSeconds) {
			setTextAlpha (Mathf.Max(0, 1f - now));
			await Task.Delay (TimeSpan.FromSeconds (0.033f));
			now += 0.033f;
		}
	}

}
