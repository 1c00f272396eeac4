/*
 * Runs a three-stage spinning-wheel bonus game. Enabling the object resets the wheel and copies
 * the three target slot indices and the 3×10 slot data from GameClowLogic. It then fills the table
 * for stage 0 and starts a 3-second countdown that spins by itself unless the button is clicked
 * first. Each spin speeds the table up, turns at full speed until it lines up with a precomputed
 * start angle, then slows to land exactly on the target slot, plays the win effects and fills that
 * stage's reward panel. currentSpinIdx is shared by these steps and advances only after a stage
 * ends; the third stage closes the wheel and opens the result prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading.Tasks;

namespace UnityEngine
{
/// <summary>
/// Slot positions are taken as 36 degrees apart, so ten slots fill the circle; Awake publishes the
/// component as Instance and OnDestroy clears it.
/// </summary>
public class SpinGame : MonoBehaviour
{
	public GameObject bonusResult;

	public Sprite spriteCoin;
	public Sprite spriteTicket;
	public Sprite spriteGift;
	public Sprite spriteGiftGradeGood;
	public Sprite spriteGiftGradeGreat;

	public SpinArrow spinArrow;
	public ButtonBase spinButton;
	public GameObject spinTable;
	public SpinItem[] spinItems;
	public SpinReward[] spinRewards;

	private Dictionary<int, SpinItemData[]> spinGameData;
	/// <summary>
	/// Slot index (0–9) that each of the three stages must land on, read through currentSpinIdx.
	/// </summary>
	private int[] targetItemIdx = new int[3];
	/// <summary>
	/// Stage counter 0–2 read by spin, setTable, setReward and performGet; it reaches 3 after the
	/// last stage.
	/// </summary>
	private int currentSpinIdx = 0;
	
	public static SpinGame Instance { get { return instance; }}
	private static SpinGame instance;

	/// <summary>
	/// Used both as the await delay and as the motion time step, so each tick turns the table by
	/// velocity × 0.015 degrees however long the delay really took.
	/// </summary>
	const float loopInterval = 15 * 1.0f / 1000; // 15 ms
	
	const float acceleration = 1440f; // accelerate
	const float deceleration = -500f;
	/// <summary>
	/// Time for the deceleration to bring maxSpeed to zero: 720 / 500 = 1.44 s.
	/// </summary>
	float slowDownTime = maxSpeed / Mathf.Abs(deceleration);
	/// <summary>
	/// At 1440 deg/s² the speed-up reaches 720 deg/s after exactly 0.5 s, matching speedUpTime.
	/// </summary>
	const float maxSpeed = 720f;
	const float speedUpTime = 0.5f;
	const float rollTime = 0.5f;
	
	const float autoStartTime = 3;

	const float setTableDelay = 0.2f;

	const float getItemTime = 1;

	const float vanishAndShowDelay = 0.3f;

	float velocity;

	/// <summary>
	/// Final table angle for the current stage: slot index × −36, so slot 3 gives −108.
	/// </summary>
	float targetDegree;
	
	const float gotRewardTime = 1;
	const float autoSpinNextDelay = 0.5f;

	Coroutine autoStartRoutine;
	
	public void close()
	{
		gameObject.SetActive(false);
	}

	void Awake()
	{
		instance = this;
		
		spinButton.clickHandler = spin;

		// The slowdown arc must be positive; with these constants it is 720 × 1.44 − 250 × 1.44² =
		// 518.4 degrees.
		if (getDistance(deceleration, slowDownTime) <= 0) {
			Debug.LogError("Please check Spin SlowdownTime or deceleration");
		}
	}
	
	void OnEnable()
	{
		// reset zeroes the stage counter and syncData fills spinGameData before setTable reads
		// both.
		reset();
		
		syncData();
		setTable().forget();
		
		autoStartCountDown();
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Integer Random.Range excludes the upper bound, so this yields 1–3000.
	/// </summary>
	private int fakeAmount()
	{
		return Random.Range(1, 3001);
	}
	
	private int fakeGrade()
	{
		return Random.Range(0, 2);
	}
	
	private int fakeBets()
	{
		return Random.Range(1, 11);
	}

	private string fakeItemName()
	{
		return "iPhone " + Random.Range(1,11);
	}

	private void syncData()
	{
		// bonusSelected needs three indices in 0–9 and bonusConditions three lists of at least ten
		// items, or the indexing below throws.
		var bonusSelected = GameClowLogic.Instance.bonusSelected;

		targetItemIdx[0] = bonusSelected[0];
		targetItemIdx[1] = bonusSelected[1];
		targetItemIdx[2] = bonusSelected[2];

		spinGameData = new Dictionary<int, SpinItemData[]>();

		// data for 3 wheel
		for (int i = 0; i < 3; i++) {
			
			spinGameData[i] = new SpinItemData[10];

			SpinItemData[] eachWheelData = spinGameData[i];
			var bonusItems = GameClowLogic.Instance.bonusConditions[i];
			
			// data for each item
			for (int j = 0; j < 10; j++) {
				eachWheelData[j] = new SpinItemData();
				eachWheelData[j].kind = (SPIN_ITEM_KIND)bonusItems[j].kind;
				eachWheelData[j].iValue = bonusItems[j].iValue;
				eachWheelData[j].strValue = bonusItems[j].strValue;
				eachWheelData[j].name = bonusItems[j].name;
			}
		}

		var res1 = spinGameData[0][targetItemIdx[0]].kind;
		var res2 = spinGameData[1][targetItemIdx[1]].iValue;
		var res3 = spinGameData[2][targetItemIdx[2]].iValue;
		var res4 = spinGameData[2][targetItemIdx[2]].strValue;
		Debug.Log($"syncData res: {res1}, {res2}, {res3}, {res4}");
	}

	/// <summary>
	/// Builds random stage data: all slots of wheels 1 and 2 and the target slot of wheel 0 share
	/// one random kind; gift slots get a grade and a name, others an amount, or a fakeBets value on
	/// the third wheel.
	/// </summary>
	private void fakeData()
	{
		targetItemIdx[0] = Random.Range(0,10);
		targetItemIdx[1] = Random.Range(0,10);
		targetItemIdx[2] = Random.Range(0,10);

		var targetKind = (SPIN_ITEM_KIND)Random.Range(0,3);

		spinGameData = new Dictionary<int, SpinItemData[]>();

		// data for 3 wheel
		for (int i = 0; i < 3; i++) {
			
			spinGameData[i] = new SpinItemData[10];

			SpinItemData[] eachWheelData = spinGameData[i];
			
			// data for each item
			for (int j = 0; j < 10; j++) {
				var kind = targetKind;
				if (i == 0 && j != targetItemIdx[0]) {
					kind = (SPIN_ITEM_KIND)Random.Range(0,3);
				}

				eachWheelData[j] = new SpinItemData();
				eachWheelData[j].kind = kind;
				if (kind != SPIN_ITEM_KIND.GIFT) {
					if (i != 2) {
						eachWheelData[j].iValue = fakeAmount();
					}
					else {
						eachWheelData[j].iValue = fakeBets();
					}
				}
				else {	
					eachWheelData[j].iValue = fakeGrade();
					eachWheelData[j].strValue = fakeItemName();
				}
			}
		}

		var res1 = spinGameData[0][targetItemIdx[0]].kind;
		var res2 = spinGameData[1][targetItemIdx[1]].iValue;
		var res3 = spinGameData[2][targetItemIdx[2]].iValue;
		var res4 = spinGameData[2][targetItemIdx[2]].strValue;
		Debug.Log($"fakeData res: {res1}, {res2}, {res3}, {res4}");
	}

	private int getSpinTargetIdx()
	{
		return targetItemIdx[currentSpinIdx];
	}
	
	/// <summary>
	/// Returns the view to stage 0 and an unrotated table without touching spinGameData.
	/// </summary>
	private void reset()
	{
		currentSpinIdx = 0;

		spinButton.enabled = true;
		
		// reset spin items
		for (int idx = 0; idx < spinItems.Length; ++idx) {
			SpinItem spinItem = spinItems[idx];
			spinItem.reset();
		}
		
		// reset result
		for (int idx = 0; idx < spinRewards.Length; ++idx) {
			SpinReward spinReward = spinRewards[idx];
			spinReward.Reset();
		}

		spinTable.transform.localRotation = Quaternion.identity;
	}

	private void setFirstSpinTable()
	{
		// Items read gameData by position, so spinItems must not be longer than the ten entries
		// per wheel.
		SpinItemData[] gameData = spinGameData[0];
		
		for (int idx = 0; idx < spinItems.Length; ++idx) {
			
			SpinItem spinItem = spinItems[idx];
			spinItem.setAsFirstSpinKind(gameData[idx].kind);
		}
	}

	private void setSecondSpinTable()
	{
		SpinItemData[] gameData = spinGameData[1];
		
		for (int idx = 0; idx < spinItems.Length; ++idx) {
			
			SpinItem spinItem = spinItems[idx];

			var each = gameData[idx];
			spinItem.setAsSecondSpinKind(each.kind, each.iValue);
		}
	}

	private void setThirdSpinTable()
	{
		SpinItemData[] gameData = spinGameData[2];
		
		for (int idx = 0; idx < spinItems.Length; ++idx) {
			SpinItem spinItem = spinItems[idx];

			var each = gameData[idx];
			// The third stage passes name, not strValue, to the items.
			spinItem.setAsThirdSpinKind(each.kind, each.iValue, each.name);
		}
	}

	private void autoStartCountDown()
	{
		autoStartRoutine = StartCoroutine(autoStart());
	}

	IEnumerator autoStart()
	{
		float beginTime = Time.time;
		// Counts scaled Time.time, so a zero time scale also holds the countdown.
		while (Time.time - beginTime < autoStartTime) {
			yield return null;
		}

		Debug.LogWarning("autoin");
		spin();
		yield return null;
	}

	async void spin()
	{
		// Cancels the countdown so a click does not get a second automatic spin; on the automatic
		// path this runs from inside that coroutine.
		StopCoroutine(autoStartRoutine);

		spinArrow.setForce(0.6f);
		spinArrow.apply();
		
		spinButton.enabled = false;

		// Negative because rollTable turns about Vector3.back, so the z angle falls as the table
		// spins.
		targetDegree = - (getSpinTargetIdx() * 36f);

		// reward data
		var spinReward = spinRewards[currentSpinIdx];
		spinReward.setAsRolling();
		
		await speedUpRoll();
		
		spinArrow.setForce(1.5f);
		await roll();
		
		spinReward.setAsReward();
		
		await performGet();

		if (currentSpinIdx == 2) { // in fact, this is the final spin
			showResult();
		}
		
		// next
		currentSpinIdx++;
		
		// The increment has to follow performGet and showResult, which read the finished stage.
		// Later stages refill the table and start the next spin without awaiting it.
		if (currentSpinIdx < 3) {
			await setTable();
			
			await Task.Delay(TimeSpan.FromSeconds(autoSpinNextDelay));
			spin();
		}
	}

	private void rollTable()
	{
		// At 720 deg/s one tick turns the table 10.8 degrees.
		spinTable.transform.Rotate(Vector3.back, velocity * loopInterval);
	}
	
	async Task speedUpRoll()
	{
		float dura = 0f;
		velocity = 0f;
		// About 34 ticks of +21.6 deg/s; the cap and the final assignment start the full-speed
		// phase at exactly 720.
		while (dura < speedUpTime) {
			velocity += acceleration * loopInterval;
			velocity = Mathf.Min(velocity, maxSpeed);
			
			rollTable();
			dura += loopInterval;
			
			await Task.Delay((int)(loopInterval * 1000));
		}
		velocity = maxSpeed;
	}

	async Task roll()
	{
		float dura = 0f;
		
		// pure circle
		while (dura < rollTime) {
			rollTable();
			dura += loopInterval;

			await Task.Delay((int)(loopInterval * 1000));
		}
		
		spinArrow.setForce(0.7f);

		Transform table = spinTable.transform;
		// Angle from which the 518.4-degree slowdown ends on targetDegree: for −108 it is 410.4,
		// which is 50.4 on the wheel.
		float originalDegree = getSlowdownDegree(targetDegree);
		// One tick moves 10.8 degrees, so the 11-degree window is hit while turning at full speed
		// rather than stepped over.
		float projectToZero = Mathf.Ceil(maxSpeed * loopInterval);
		while (getDegreeDistance(table.eulerAngles.z, originalDegree) > projectToZero) {
			rollTable();
			dura += loopInterval;
			
			await Task.Delay((int)(loopInterval * 1000));
		}

		// Snapping to the unwrapped angle lets slowDownRoll compute later angles from it directly.
		table.localRotation = Quaternion.Euler(0, 0, originalDegree);
		
		// decelerate
		await slowDownRoll(originalDegree);
	}

	private float getDegreeDistance(float from, float to)
	{
		// Both angles are wrapped into [0, 360) and their plain absolute difference is returned.
		from = Mathf.Repeat(from, 360);
		to = Mathf.Repeat(to, 360);
		float dist = Mathf.Abs(to - from);
		return dist;
	}

	private float getDistance(float accel, float time)
	{
		// Distance from an initial speed of maxSpeed under constant acceleration: v0·t + a·t²/2.
		float dist = maxSpeed * time + 0.5f * accel * time * time;
		return dist;
	}

	private float getSlowdownDegree(float inDegree)
	{
		float dist = inDegree + getDistance(deceleration, slowDownTime);
		return dist;
	}

	async Task slowDownRoll(float originalDegree)
	{
		spinArrow.setForce(0.5f);

		Transform table = spinTable.transform;
		float degree = originalDegree;
		
		float dura = 0f;
		float timeToZero = Mathf.Ceil(Mathf.Abs(deceleration) * loopInterval);
		
		while (dura < slowDownTime) {
			// Follows the getDistance curve, so at dura = 1.44 s the angle equals targetDegree,
			// e.g. 410.4 − 518.4 = −108.
			degree = originalDegree - getDistance(deceleration, dura);
			
			if (Math.Abs(targetDegree - degree) < 360) {
				spinArrow.setForce(0.2f);
			}

			// Stops within one degree; the snap after the loop lands exactly on target either way.
			if (Mathf.Abs(targetDegree - degree) < 1) break;
			
			table.localRotation = Quaternion.Euler(0, 0, degree);
			
			dura += loopInterval;
			await Task.Delay((int)(loopInterval * 1000));
		}

		degree = targetDegree;
		table.localRotation = Quaternion.Euler(0, 0, degree);

		spinArrow.setForce(0);
	}

	async Task performGet()
	{
		// Item index equals slot index, so the highlighted item is the one the table stopped at.
		SpinItem target = spinItems[getSpinTargetIdx()];
		target.showGotEffect(true);
		spinButton.transform.parent.GetComponent<Animator>().Play("LED_BG_got");
		
		await Task.Delay(TimeSpan.FromSeconds(getItemTime));
		
		// vanish
		target.showGotEffect(false);
		spinButton.transform.parent.GetComponent<Animator>().Play("LED_BG_idle");
		target.showVanishEffect(true);
		
		await Task.Delay(TimeSpan.FromSeconds(vanishAndShowDelay));
		
		// show item
		await setReward();

		target.showVanishEffect(false);
	}

	async Task setTable()
	{
		Animator anim = spinTable.GetComponent<Animator>();
		// Waits 0.2 s after starting the close animation before swapping slot contents; stages
		// outside 0–2 change nothing.
		anim.Play("tb_close");
		
		await Task.Delay(TimeSpan.FromSeconds(setTableDelay));
		
		switch (currentSpinIdx) {
			case 0:
				setFirstSpinTable();
				break;
			case 1:
				setSecondSpinTable();
				break;
			case 2:
				setThirdSpinTable();
				break;
		}
	}
	
	async Task setReward()
	{
		// Runs before spin increments currentSpinIdx, so panel and data belong to the stage just
		// finished.
		var curReward = spinRewards[currentSpinIdx];
		var curRewardData = spinGameData[currentSpinIdx][getSpinTargetIdx()];
		
		switch (currentSpinIdx) {
			case 0:
				curReward.setAsFirstReward(curRewardData.kind);
				break;
			case 1:
				curReward.setAsSecondReward(curRewardData.kind, curRewardData.iValue);
				break;
			case 2:
				curReward.setAsThirdReward(curRewardData.kind, curRewardData.iValue, curRewardData.name);
				break;
		}

		await Task.Delay(TimeSpan.FromSeconds(gotRewardTime));
		
		curReward.showEffectLight(false);
	}

	private void showResult()
	{
		// Deactivating means the next enable runs OnEnable, which resets and reloads everything.
		close();

		GameObject resultObj = Util.createGameObjWithPrefab(bonusResult, transform.parent);
		SpinResult spinResult = resultObj.GetComponent<SpinResult>();
		// The shown result comes from GameClowLogic.bonusReward, not from the landed slots in
		// spinGameData.
		var reward = GameClowLogic.Instance.bonusReward;
		var rewardKind = (SPIN_ITEM_KIND)reward.rewardKind;
		var amount = reward.rewardValue;
		var rewardName = reward.rewardName;
		Debug.Log($"SpinGame showResult kind: {rewardKind} amount: {amount} name: {rewardName} icon: {reward.icon}");
		spinResult.setResultImage(rewardKind, amount, rewardName);
	}
}
}
