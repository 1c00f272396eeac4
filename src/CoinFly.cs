/*
 * Animates a burst of coin sprites flying across the UI from fromObj to toObj and counts up the
 * top bar's coin text as each one lands. Emit builds one FlyObj per coin with a randomized speed,
 * launch angle and staggered start time; Update then moves them, first slowing down, then speeding
 * up while turning toward the target. Each landing fires onOneFinish and advances the total set by
 * setBufCoin; the last one fires onAllFinish, refreshes the top bar currency and destroys the
 * whole object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CoinFly : MonoBehaviour
{
	/// <summary>
	/// Built on first use from a Resources prefab under the object named UIRoot; OnDestroy clears
	/// the field so the next access builds a fresh one.
	/// </summary>
	public static CoinFly Instance {
		get {
			if (null == instance) {
				GameObject prefab = Resources.Load ("NewUIPrefabs/eff_bonus_fly_gold") as GameObject;
				Transform uiRootTransform = GameObject.Find ("UIRoot").transform;
				GameObject newObj = Util.createGameObjWithPrefab (prefab, uiRootTransform);
				instance = newObj.GetComponent<CoinFly> ();
			}
			return instance;
		}
	}

	private static CoinFly instance = null;
	public RectTransform fromObj;
	public RectTransform toObj;
	public GameObject toEff;
	public RectTransform flyObj;
	public int amount = 20;
	public float speed = 15.0f;
	public int speedOffset = 20;
	public float rotateSpeed = 0.7f;
	public int spreadAngle = 50;
	public float timeInteval = 0.04f;
	public int timeOffset = 10;
	public float decelerator = 0.9f;
	public float speedThreashold = 8.0f;
	public float accelerator = 1.0f;

	private List<FlyObj> flyList;
	private System.Random random;
	private bool run = false;
	public float duration = 0;

	public Action<CoinFly> onAllFinish;
	public Action<CoinFly, int> onOneFinish;

	public int finishCount;
	public int ignoreDist = 0;

	/// <summary>
	/// Vector3.one marks no waypoint; any other value launches the coins toward it instead of the
	/// target.
	/// </summary>
	public Vector3 midPos = Vector3.one;

	//bonus
	private float coinCount = 0;
	private float coinBuf = 0;

	void Start()
	{
		toEff.SetActive (false);
		if (flyObj != null) {
			flyObj.gameObject.SetActive (false);
		}
	}

	void Reset()
	{
		run = false;
		if (flyList != null) {
			for (int i = 0; i < flyList.Count; ++i)
			{
				FlyObj flyObj = flyList[i];
				if(flyObj != null){
					Destroy(flyObj.go);
				}
			}
			flyList.Clear ();
		}
		finishCount = 0;
	}

	void OnDestroy () {
		instance = null;
	}

	public void Emit()
	{
		// Reset comes first, so a second Emit discards coins still in flight.
		Reset ();
		AudioManager.Instance.playOnce (AudioManager.Instance.CoinFly);
		random = new System.Random();
		flyList = new List<FlyObj>();
		if (flyObj != null) {
			flyObj.gameObject.SetActive (false);
		}

		if (flyObj != null && fromObj != null && toObj != null)
		{
			float startTime = 0;
			float endTime = 0;
			for(int i = 0; i < amount; ++i)
			{
				FlyObj flyObj = new FlyObj();
				flyObj.fromPos = fromObj.anchoredPosition3D;
				flyObj.targetPos = toObj.anchoredPosition3D;

				flyObj.maxDistance = Vector3.Distance(flyObj.fromPos, flyObj.targetPos);
				flyObj.pos = flyObj.fromPos;

				// With speedOffset 20, r1 falls in -10..9, so a base speed of 15 becomes between
				// 13.5 and 16.35.
				int r1 = random.Next(speedOffset) - speedOffset / 2;
				flyObj.speed = speed + speed * r1 / 100;

				int r2 = random.Next(spreadAngle);
				Vector3 stdSpeed = (flyObj.targetPos - flyObj.fromPos).normalized * flyObj.speed;
				if(midPos != Vector3.one){
					
					stdSpeed = (midPos - flyObj.fromPos).normalized * flyObj.speed;
				}
				// Tilts the launch direction about the screen axis; spreadAngle 50 gives -25 to 24
				// degrees.
				flyObj.vectorSpeed = Quaternion.AngleAxis((r2 - spreadAngle / 2), Vector3.forward) * stdSpeed ;

				// With timeInteval 0.04 and timeOffset 10, each coin's gap is 0.04 to 0.0436
				// seconds, times its index.
				float offsetTime = timeInteval + timeInteval * random.Next(timeOffset) / 100;
				flyObj.startTime = Time.time + offsetTime * i; 
				if(i == 0)
				{
					startTime = flyObj.startTime;
				}
				if(i == amount - 1)
				{
					endTime = flyObj.startTime;
				}

				flyObj.phase = 1;
				flyList.Add(flyObj);
			}

			duration = endTime - startTime;
			run = true;
		}
	}

    /// <summary>
    /// 设置飞币的起始位置和终点位置
    /// </summary>
    public void setPos(Vector3 fromPos, Vector3 toPos)
    {
        if(fromObj != null) { fromObj.position = fromPos; }
        if(toObj != null) { toObj.position = toPos; }
    }

	/// <summary>
	/// coin is the value shown before any landing and coinRange is split evenly across coins: coin
	/// 1000, coinRange 200 and amount 20 add 10 per landing, ending at 1200.
	/// </summary>
	public void setBufCoin(int coin, int coinRange)
	{
		coinBuf = coin;
		coinCount = coinRange * 1.0f / amount;
	}

	class FlyObj
	{
		public Vector3 fromPos;
		public Vector3 targetPos;
		public Vector3 pos;
		public GameObject go;
		public RectTransform goRT;
		public Vector3 vectorSpeed;
		public float speed;
		public float maxDistance;
		public float startTime;
		public int phase;
	}

	void Update () {
		if (run && finishCount < amount) {
			for (int i = 0; i < amount; ++i) 
			{
				FlyObj flyObj = flyList [i];
				// A coin counts as landed once it is maxDistance minus ignoreDist away from its
				// start, measured from the start rather than the target.
				if (Vector3.Distance (flyObj.pos, flyObj.fromPos) < flyObj.maxDistance - ignoreDist) {
					if (Time.time >= flyObj.startTime) {
						if (flyObj.go == null) {
							GameObject go = GameObject.Instantiate (this.flyObj.gameObject, fromObj.gameObject.transform.position, Quaternion.identity);
							go.transform.SetParent (gameObject.transform);
							go.transform.localScale = this.flyObj.transform.localScale;
							flyObj.go = go;
							flyObj.goRT = go.GetComponent<RectTransform> ();
							flyObj.go.SetActive (true);
						}

						if (flyObj.phase == 1) {
							// Loses a decelerator fraction of speed per second until below
							// speedThreashold, then grows by an accelerator fraction per second.
							flyObj.vectorSpeed -= flyObj.vectorSpeed * decelerator * Time.deltaTime;
							if (flyObj.vectorSpeed.magnitude < speedThreashold) {
								flyObj.phase = 2;
							}
						} else if (flyObj.phase == 2) {
							flyObj.vectorSpeed += flyObj.vectorSpeed * accelerator * Time.deltaTime; 
						}

						flyObj.pos += flyObj.vectorSpeed * Time.deltaTime;
						flyObj.goRT.anchoredPosition3D = flyObj.pos;
						// Turns the velocity toward the target by at most rotateSpeed radians per
						// second without changing its length.
						flyObj.vectorSpeed = Vector3.RotateTowards (flyObj.vectorSpeed, flyObj.targetPos - flyObj.pos, rotateSpeed * Time.deltaTime, 0);
					}
				} else if (flyObj.phase != 3) {
					flyObj.phase = 3;
					flyObj.go.SetActive (false);
					if (onOneFinish != null) {
						// Receives the count before it is incremented, so 0 for the first landing.
						onOneFinish (this, finishCount);
					}

					if (finishCount == 0) {
						toEff.SetActive (false);
						// Switching off then on restarts the arrival effect.
						toEff.SetActive (true);
					}

					//count
					coinBuf += coinCount;
					int shownCoin =(Int32)coinBuf;
					// Totals of zero or below show 0, since the #,# format writes nothing for
					// zero.
					string coinText = (shownCoin > 0) ? shownCoin.ToString("#,#", CultureInfo.InvariantCulture) : "0";
					TopBarManager.Instance.subLayBars [TopBarManager.Instance.currentLayerIndex].coin.text = coinText;

					finishCount++;
					if (finishCount == amount) {
						if (onAllFinish != null) {
							onAllFinish(this);
						}
						TopBarManager.Instance.updateCurrency ();
						run = false;
						Reset();
						Destroy (gameObject);
						return;
					}
				}
			}
		}
	}
}
