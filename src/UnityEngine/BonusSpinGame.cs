/*
 * Runs the prize wheel. setInit fills ten slots and starts a three-second countdown. Either the
 * countdown or a tap calls spin, which speeds the table up and holds top speed until it reaches
 * the angle from which a fixed braking curve ends exactly on the chosen slot. It then brakes along
 * that curve, flashes the slot and opens the result panel. Motion advances in fixed 0.015 s ticks
 * awaited with Task.Delay, and every phase shares the speed v through rollTable. Call setInit
 * after the object is active, since OnEnable hides the table.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Threading.Tasks;

namespace UnityEngine {
public class BonusSpinGame : MonoBehaviour {


    public GameObject bonusSpinTable;
    public Animator tableAnimator;
    public ButtonBase spinButton;
    public GameObject spinTable;
    public BonusSpinItem[] spinItems;

    private BonusSpinItemData[] spinGameData;
    private int targetItemIdx;
    private int targetAwardType;
    public  BonusSpinResult bonusResult;

    private float v;
    private float targetDegree;

    /// <summary>
    /// Braking time from full speed is 720 / 500 = 1.44 s.
    /// </summary>
    private float slowDownTime = maxSpeed / Mathf.Abs(deceleration);
    private const float loopInterval = 0.015f;
    private const float a = 1440;   // acceleration (deg/s^2)
    private const float deceleration = -500;   // deceleration (deg/s^2)          
    private const float maxSpeed = 720;  // max (deg/s)
    private const float speedUpTime = 0.5f;
    private const float rollTime = 0.5f;

    private Coroutine autoStartRoutine;
    private const float autoStartTime = 3.0f;

    /// item got remain time
    private const float getItemTime = 1.0f;
    private const float vanishAndShowDelay = 0.3f;

    private static BonusSpinGame instance;
    public static BonusSpinGame Instance
    {
        get { return instance; }
    }

    void Awake() {
        instance = this;

        spinButton.clickHandler = spin;

        // The braking distance here is 720 × 1.44 − 250 × 1.44² = 518.4°, and the landing math in
        // roll needs it to be positive.
        if (getDistance(deceleration, slowDownTime) <= 0) {
            Debug.LogError("Please check Spin SlowdownTime or deceleration");
        }
    }

    void OnEnable() {
        spinButton.enabled = true;
        bonusResult.gameObject.SetActive(false);
        bonusSpinTable.SetActive(false);

        spinTable.transform.localRotation = Quaternion.identity;

        AudioManager.Instance.playBGM(AudioManager.Instance.BGM_BonusGame);
    }

    void OnDestroy() {
        instance = null;
    }

    /// <summary>
    /// dailySpinItems needs at least ten entries or Array.Copy throws, and spinItems must not be
    /// longer than ten; passing null keeps the data and target from the previous call.
    /// </summary>
    public void setInit(BonusSpinItemData[] dailySpinItems, int targetIndex, int awardType) {
        bonusSpinTable.SetActive(true);
        autoStartCountDown();

        if (dailySpinItems != null) {
            targetItemIdx = targetIndex;
            targetAwardType = awardType;
            spinGameData = new BonusSpinItemData[10];
            Array.Copy(dailySpinItems, spinGameData, 10);
        }
        
        setItems();
    }

    void setItems() {
        for (int i = 0; i < spinItems.Length; i++) {
            spinItems[i].setSpinItemData(spinGameData[i]);
        }
    }

    void showResult() {
        bonusResult.gameObject.SetActive(true);
        bonusResult.setResultData(spinGameData[targetItemIdx], targetAwardType);
    }

    #region Auto Start Spin
    private void autoStartCountDown() {
        this.autoStartRoutine = StartCoroutine(autoStart());
    }

    IEnumerator autoStart() {
        yield return new WaitForSeconds(autoStartTime);
        spin();
    }
    #endregion

    /// <summary>
    /// Get user rolled item idx
    /// </summary>
    int getSpinTargetIdx() {
        return targetItemIdx;
    }

    /// <summary>
    /// Stopping the countdown keeps a tap from being followed by a second spin, and disabling the
    /// button drops taps while the wheel turns.
    /// </summary>
    async void spin() {
        // disable autoStart
        if (autoStartRoutine != null) {
            StopCoroutine(this.autoStartRoutine);
        }

        spinButton.enabled = false;
        tableAnimator.SetBool("isClick", true);
        // Slots are 36° apart, so slot 3 ends at z = −108°, which Unity reports as 252°.
        targetDegree = -(getSpinTargetIdx() * 36f);

        AudioManager.Instance.playLoop(AudioManager.Instance.TurntableMove);
        //rolling
        await speedUpRoll();
        await roll();

        AudioManager.Instance.stopLoop();
        AudioManager.Instance.playOnce(AudioManager.Instance.TurntableShine);

        // Got item.
        await performGet();
        showResult();
    }

    void rollTable() {
        // Rotating about Vector3.back lowers z by v × 0.015 each tick, at most 10.8°.
        spinTable.transform.Rotate(Vector3.back, v * loopInterval);
    }

    async Task speedUpRoll() {
        float time = 0;
        v = 0;
        while (time < speedUpTime) {
            // v gains 1440 × 0.015 = 21.6 per tick, so it caps at 720 on the 34th tick, about when
            // the 0.5 s run ends.
            v += a * loopInterval;
            v = Mathf.Min(v, maxSpeed);
            rollTable();
            time += loopInterval;
            await Task.Delay(14);
        }
        v = maxSpeed;
    }

    async Task roll() {
        float time = 0;

        while (time < rollTime) {
            rollTable();
            time += loopInterval;
            await Task.Delay(14);
        }

        Transform table = this.spinTable.transform;
        // Braking starts one braking distance past the target: for slot 3, −108 + 518.4 = 410.4°,
        // which is compared wrapped as 50.4°.
        float slowdownDegree = getSlowdownDegree(targetDegree);
        // The window is one top-speed tick rounded up, 11°, and steps of 10.8° cannot jump over a
        // ±11° window.
        float snapWindow = Mathf.Ceil(maxSpeed * loopInterval);

        while (getDegreeDistance(table.eulerAngles.z, slowdownDegree) > snapWindow) {
            rollTable();
            time += loopInterval;
            await Task.Delay(14);
        }

        // setDegree make sure table not to be wrong degree
        table.localRotation = Quaternion.Euler(0, 0, slowdownDegree);
        // The snap above puts the table on the exact start angle, so braking covers 518.4° and
        // ends on the target.
        await slowDownRoll(slowdownDegree);
    }

    /// <summary>
    /// Both angles are wrapped into [0, 360) and compared by plain difference, so 5° and 355° count
    /// as 350° apart.
    /// </summary>
    float getDegreeDistance(float from, float to) {
        from = Mathf.Repeat(from, 360f);
        to = Mathf.Repeat(to, 360f);

        float distance = Mathf.Abs(to - from);
        return distance;
    }

    /// <summary>
    /// Here a is the parameter, not the acceleration constant; the result is how far the table
    /// turns in time seconds starting from maxSpeed.
    /// </summary>
    float getDistance(float a, float time) {
        float distance = maxSpeed * time + 0.5f * a * time * time;
        return distance;
    }

    float getSlowdownDegree(float inDegree) {
        float distance = getDistance(deceleration, slowDownTime);
        float degree = inDegree + distance;
        return degree;
    }

    async Task slowDownRoll(float originalDegree) {
        Transform table = this.spinTable.transform;

        // initDegreeSlowDown
        float degree = originalDegree;
        float time = 0;

        while (time < slowDownTime) {
            // degree falls along the braking curve and would reach start − 518.4 = targetDegree at
            // 1.44 s; the loop leaves once within 1°, and the line after it snaps exactly onto the
            // slot.
            degree = originalDegree - getDistance(deceleration, time);
            if (Mathf.Abs(targetDegree - degree) < 1f) {
                break;
            }
            table.localRotation = Quaternion.Euler(0, 0, degree);
            time += loopInterval;
            await Task.Delay(14);
        }

        degree = targetDegree;
        table.localRotation = Quaternion.Euler(0, 0, degree);
    }

    /// <summary>
    /// Runs the slot's animator for 1 s, stops it, then waits 0.3 s before spin opens the result.
    /// </summary>
    async Task performGet() {
        BonusSpinItem gotItem = spinItems[getSpinTargetIdx()];
        gotItem.showGotEffect(true);

        await Task.Delay(TimeSpan.FromSeconds(getItemTime));

        //stop animate
        gotItem.showGotEffect(false);

        await Task.Delay(TimeSpan.FromSeconds(vanishAndShowDelay));

    }
}
}
