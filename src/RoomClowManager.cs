/*
 * Drives the lobby room list. It fetches rooms and tags from ServerProxy into static lists that
 * outlive this component, and feeds a looping scroll view through callbacks. roominfo keeps the
 * last full list, while filteredRoom is what the cells show: setRoomButtonInfo indexes it, so
 * totalCount is reset from it after every change. Reaching the top reloads the list, reaching the
 * tail pages in more rooms, and a drag-down release or a new filter tag refetches by roomTag.
 * Instance is cleared on destroy so that a late response can tell the screen is gone.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Threading.Tasks;

public class RoomClowManager : MonoBehaviour
{
	public static List<RoomInfo> roominfo = new List<RoomInfo>();
	public static List<RoomInfo> filteredRoom = new List<RoomInfo>();
	/// <summary>
	/// Read by computeCachedUiRoomIdx to scroll back near a room; Awake resets it to 0.
	/// </summary>
	public static int lastRoomUiIdx = 0;

	private static RoomClowManager instance = null;
	public static RoomClowManager Instance
	{
		get {
			return instance;
		}
	}

	CancellationTokenSource mainCts;
	public FilterBar filterBar;
	public List<TagInfo> tagList = new List<TagInfo>();
	int roomTag = 0;

	public LoopVerticalScrollRect scrollRect;

	void Awake()
	{
		instance = this;
		lastRoomUiIdx = 0;
	}

	void OnDestroy()
	{
		instance = null;
	}

	// Use this for initialization
	void Start ()
	{
		if (null == scrollRect) {
			Debug.Log("Could not found scrollRect");
			return;
		}

		mainCts = new CancellationTokenSource();
		TaskExtensions.forget(requestTagList());

		scrollRect.setNewItemData = setRoomButtonInfo;
		scrollRect.onReachTopThreshold = refreshRoomList;
		scrollRect.reachTailNotify = requestMoreRoom;

		// When static roominfo survived an earlier visit, cells are refilled from the cached
		// filteredRoom instead of making a new request.
		if (roominfo.Count == 0) {
			TaskExtensions.forget(requestRoomList());
			scrollRect.reachTailNotify = requestMoreRoom;
		} else {
			StartCoroutine(refillCells());
		}

		scrollRect.parentScrollRect.onDragDownRelease = delegate { 
			TaskExtensions.forget(requestFilterRoom());
		};
	}

	void OnEnable()
	{
		AudioManager.Instance.playBGM(AudioManager.Instance.BGM_Lobby);
	}
	private void setFilter()
	{
		Dictionary<int, string> option = new Dictionary<int, string>();
		// Key 0 is the "all" option and tags are keyed by priority. Dictionary.Add throws on a
		// repeated key, so tag priorities have to be distinct and non-zero.
		option.Add(0, LanguageService.Instance.getFromFile("FILTER_ALL", "全部"));
		if (!AppManager.isSimplify) {
			for (int i = 0; i < tagList.Count; i++) {
				option.Add(tagList[i].priority, tagList[i].name);
			}
		}
		filterBar.dataset = option;
		filterBar.optionChangedCallBack = delegate (int tag) {
			roomTag = tag;
			TaskExtensions.forget(requestFilterRoom());
		};
		filterBar.setFilter();
	}

	private IEnumerator refillCells()
	{
		yield return null;
		yield return new WaitForEndOfFrame();	//為何StartCoroutine還要等一幀啊，害我結果出不來
		scrollRect.totalCount = filteredRoom.Count;
		scrollRect.RefillCells(computeCachedUiRoomIdx());
	}

	/// <summary>
	/// Steps back to the start of the row before the one holding lastRoomUiIdx. With 3 per row,
	/// index 7 gives 7/3*3 - 3 = 3, and index 1 gives 0 - 3, clamped to 0.
	/// </summary>
	private int computeCachedUiRoomIdx()
	{
		int roundPerRow = scrollRect.content.GetComponent<GridLayoutGroup>().constraintCount;

		return Math.Max(lastRoomUiIdx / roundPerRow * roundPerRow - roundPerRow, 0);
	}

	private void goToLastPosCallback()
	{

	}

	public void refreshRoomList()
	{
		TaskExtensions.forget(requestRoomList());
	}

	public void requestMoreRoom()
	{
		TaskExtensions.forget(moreRoomList());
	}

	/// <summary>
	/// Uses the count already shown as the offset with the current tag and skips ids already
	/// present. Only totalCount changes here; the cells are not refilled.
	/// </summary>
	private async Task moreRoomList()
	{
		var roomList = await ServerProxy.requestMoreArcadeRoom(filteredRoom.Count, roomTag);
		if (roomList.Length > 0) {
			for (int i = 0; i < roomList.Length; i++) {
				if (filteredRoom.Exists(room => room._id == roomList[i]._id)) {
					continue;
				}
				filteredRoom.Add(roomList[i]);
			}
			scrollRect.totalCount = filteredRoom.Count;

		}
	}

	/// <summary>
	/// Any failure only logs a warning, and the filter bar is built only after tags arrive.
	/// </summary>
	public async Task requestTagList()
	{
		try{
			var arcadeTagList = await ServerProxy.getTagList();

			if (arcadeTagList != null) {
				tagList = new List<TagInfo>();
				tagList.Clear();
				for (int i = 0; i < arcadeTagList.Length; i++) {
					tagList.Add(arcadeTagList[i]);
				}
				setFilter();
			}
		} catch {
			Debug.LogWarning("no tagList Get");
		}
	}

	public async Task requestFilterRoom()
	{
		try {
			var roomList = await ServerProxy.getTagRoomList(roomTag, mainCts.Token);
			if (roomList != null) {
				// Estimates which item the old scroll position pointed at. With position 0.5 over
				// 40 rooms this gives 20; if the new list has only 10 rooms, the view resets to 0
				// instead of restoring.
				int previousIndex = (int)(scrollRect.verticalNormalizedPosition * filteredRoom.Count);
				filteredRoom = new List<RoomInfo>();
				filteredRoom.Clear();
				for (int i = 0; i < roomList.Length; i++) {
					filteredRoom.Add(roomList[i]);
				}

				// Read before RefillCells and written back after it when the old index still fits.
				float previousPosition = scrollRect.verticalNormalizedPosition;
				scrollRect.totalCount = filteredRoom.Count;
				scrollRect.RefillCells();

				if (previousIndex < filteredRoom.Count) {
					scrollRect.verticalNormalizedPosition = previousPosition;
				} else {
					scrollRect.verticalNormalizedPosition = 0;
				}
			}
		} catch {
			Debug.LogWarning("Cant get filter room list");
		}
	}

	private async Task requestRoomList()
	{
		var roomList = await ServerProxy.getRoomList();
		// The component may have been destroyed while awaiting, so the response is dropped.
		if (null == instance) {
			Debug.Log("more room response after destroyed");
			return;
		}
		if (roomList != null) {
			roominfo = new List<RoomInfo>();
			roominfo.Clear();
			filteredRoom = new List<RoomInfo>();
			filteredRoom.Clear();
			for (int i = 0; i < roomList.Length; i++) {
				roominfo.Add(roomList[i]);
				filteredRoom.Add(roomList[i]);
			}
			scrollRect.totalCount = filteredRoom.Count;
			scrollRect.RefillCells();
		} else {
			Debug.Log("no room list");
		}
	}

	/// <summary>
	/// Called by the scroll view for each cell it shows; idx indexes filteredRoom.
	/// </summary>
	void setRoomButtonInfo(GameObject obj, int idx)
	{
		RoomButton btn = obj.GetComponent<RoomButton>();
		btn.SetButtonInfo(filteredRoom[idx], idx);
	}

	// The older screens' ways to the store, bag, exchange, mail and menu: each opens the current place.
	public void onStoreClick() { SelectPaymentUI.CheckToOpen(); }
	public void onShopClick() { PageManager.Instance.nextPage(PageName.bag).forget(); }
	public void onSwopClick() { PageManager.Instance.nextPage(PageName.exchange).forget(); }
	public void onMailClick() { PageManager.Instance.nextPage(PageName.mail).forget(); }
	public void onUserSettingClick() { PageManager.Instance.nextPage(PageName.menu).forget(); }
}
