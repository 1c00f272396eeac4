/*
 * Runs page navigation as a stack. nextPage builds a page from a prefab, slides it in while the
 * current page slides out, then pushes the old page, inactive, onto pageStack. previousPage pops a
 * page and slides it back in, destroying the page it leaves. While a transition runs, underChange
 * makes other calls return at once. layerIdx tracks depth for the top bar and is reset to 0 when
 * entering or leaving main. Start opens the lobby with no animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Collections;

public class PageManager : MonoBehaviour {

	static PageManager instance = null;
	public static PageManager Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// Instance stays null until this Awake has run.
		instance = this;
		cachedPrefabs = new Dictionary<string, GameObject> ();
	}
		
	public bool isInPage(string name) {
		// Matches by substring, so any part of the current name counts.
		return currentPageName.Contains (name);
	}
	private string currentPageName = string.Empty;		//當前page的名稱
	private const int Direction = 1;					//+1向右 -1向左
	private const float PerformTime = 0.3f;				//翻頁動畫時長(秒)
	private float boundWidth; 	//to localPosition
	private Dictionary<string, GameObject> cachedPrefabs;

	private Page currentPage;							//target to leave
	private Stack<Page> pageStack = new Stack<Page>();	//儲存主頁之前走過的頁面
	public RectTransform uiRootRecttrans;
	public Transform pageRootTrans;
	public Transform topBarTrans;
	void Start() {
		boundWidth = uiRootRecttrans.rect.width;

		TaskExtensions.forget (nextPage (PageName.lobby));
	}

	void OnEnable() {
	}

	//from pages to home, -1
	int layerIdx = 0;
	public async Task home() {
		
		// Keeps only the bottom page to return to. layerIdx is set to 1 so that the decrement in
		// previousPage lands on 0.
		while (pageStack.Count > 1) {
			Page destroyPage = pageStack.Pop ();
			Destroy (destroyPage.gameObject);
		}
		layerIdx = 1;
		await previousPage (); 
	}

	Page createPage(string prefabName) {
		GameObject prefab = null;

		// Prefabs are cached by name after the first load; a missing resource returns null and is
		// not cached.
		if (!cachedPrefabs.TryGetValue (prefabName, out prefab)) {
			prefab = Resources.Load ("NewUIPrefabs/Page/" + prefabName) as GameObject;
			if (null == prefab)
				return null;
			cachedPrefabs.Add (prefabName, prefab);
		}

		GameObject pageObject = Util.createGameObjWithPrefab(prefab, pageRootTrans);
		RectTransform pageRectTrans = pageObject.GetComponent<RectTransform> ();
		// New pages start one UI width to the right.
		pageRectTrans.localPosition = new Vector3 (boundWidth, 0, 0);
		return pageObject.GetComponent<Page> ();
	}

	bool underChange = false;
	public async Task previousPage() {
		
		if (underChange) {
			return;
		}

		if (pageStack.Count <= 0) 
		{
			return;
		}

		Page currentOutViewPage = currentPage;
		Page targetInViewPage = pageStack.Pop ();
		targetInViewPage.gameObject.SetActive (true);
		TopBarManager.Instance.performChange (false);
		// A positive direction sends the current page to the right, and turnPage then destroys it.
		await turnPage (currentPage, targetInViewPage, Direction);

		if (targetInViewPage.name.Contains (PageName.main)) {
			specialToMain ();
		} else if (currentOutViewPage.name.Contains (PageName.main)) {
			TaskExtensions.forget (ServerProxy.leaveArcade (DataStore.player.currentArcadeId));
			specialLeaveMain ();
		} else {
			layerIdx--;
			TopBarManager.Instance.changeLayer (layerIdx);
		}
		TopBarManager.Instance.performChange (true);
	}

	public async Task nextPage(string prefabName) {
		if (underChange) {
			return;
		}

		Page targetInViewPage = createPage (prefabName);
		if (null == targetInViewPage) {
			Debug.LogError ("nextPage failed on createPage");
			return;
		}

		// The first page is placed directly, with no slide and no top bar change.
		if (null == currentPage) {	//初始開啟
			targetInViewPage.correction ();
			currentPage = targetInViewPage;
			currentPageName = targetInViewPage.name;
			layerIdx = 0;
			return;
		}
		TopBarManager.Instance.performChange (false);
		await turnPage(currentPage, targetInViewPage, -Direction);

		layerIdx++;
		// These checks test whether the page constant contains prefabName, the reverse of the
		// checks in previousPage.
		if (PageName.main.Contains (prefabName)) {
			specialToMain ();
		} else if (PageName.replay.Contains (prefabName)) {
			toEmpty ();
		} else {
			TopBarManager.Instance.changeLayer (layerIdx);
		}
		TopBarManager.Instance.performChange (true);
	}

	/// <summary>
	/// Here inViewPage is the page leaving, sent to direction times boundWidth. outViewPage is the
	/// page arriving, sent to 0.
	/// </summary>
	async Task turnPage(Page inViewPage, Page outViewPage, int direction) {
		underChange = true;
		outViewPage.setupMovement (0, PerformTime);
		inViewPage.setupMovement (direction * boundWidth, PerformTime);
		float overTime = Time.time + PerformTime;
		// Both pages step about every 10 ms until PerformTime has passed in game time, and
		// correction is then called on each.
		while (overTime >= Time.time) {
			inViewPage.moveStep ();
			outViewPage.moveStep ();
			await Task.Delay (TimeSpan.FromSeconds (0.01f));
		}
		outViewPage.correction ();
		inViewPage.correction ();
		currentPage = outViewPage;
		currentPageName = outViewPage.name;

		// Going back destroys the departing page; going forward keeps it, deactivated, on the
		// stack for a later previousPage.
		if (direction > 0) { //left
			Destroy (inViewPage.gameObject);
		} else {
			pageStack.Push (inViewPage);
			inViewPage.gameObject.SetActive(false);
		}
		underChange = false;
	}

	void specialToMain() {
		layerIdx = 0;
		TopBarManager.Instance.changeToGameLayer ();
	}

	void specialLeaveMain() {
		layerIdx = 0;
		TopBarManager.Instance.setMask (false);
		TopBarManager.Instance.changeLayer (layerIdx);
	}
	void toEmpty() {
		TopBarManager.Instance.changeToEmptyLayer ();
	}
}
