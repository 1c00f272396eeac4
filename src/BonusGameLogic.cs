/*
 * Supplies the logic for the bonus wheel. bonusValueGet draws a weighted result index,
 * bonusDegreeGet turns that index into a stopping angle, and rotatePlane spins a plane to that
 * angle, slides it down and then calls the next step. BonusGameUI chains these calls, one plane
 * after another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class BonusGameLogic : MonoBehaviour {

	public static int bonusValueGet(int finalChoose) {

		int[] bonusValueType = new int[]{ 1, 2, 3, 4 };
		// Each band's weight is type times percent: 4, 12, 24 and 60, which sum to 100, so a roll
		// of 1 to 100 always lands in a band. Example: a roll of 20 passes the bands of 4 and 12
		// and falls in 17 to 40, giving index 2. finalChoose comes back unchanged only if no band
		// matched.
		int[] bonusValueTypePercent = new int[]{ 4, 6, 8, 15 };

		int rand = UnityEngine.Random.Range(1, 101);

		int lowerBound = 0;

		for (int i = 0; i < bonusValueType.Length; i++)
		{
			if (rand > lowerBound && rand <= lowerBound + (bonusValueType[i] * bonusValueTypePercent[i]))
			{
				finalChoose = i;
				break;
			}
			else
			{
				lowerBound += bonusValueType[i] * bonusValueTypePercent[i];
			}
		}

		return finalChoose;
	}

	public static float bonusDegreeGet(int type) {

		float finalDegree = 0f;

		// Index 0 always stops at 270; the other indexes pick a random angle from their own list.
		// Any other value yields 0.
		if (type == 0)
		{
			finalDegree = 270f;
		}
		else if (type == 1)
		{
			float[] bonusValueDegree = { 54f, 306f };
			finalDegree = bonusValueDegree[UnityEngine.Random.Range(0, bonusValueDegree.Length)];
		}
		else if (type == 2)
		{
			float[] bonusValueDegree = { 18f, 162f, 234f };
			finalDegree = bonusValueDegree[UnityEngine.Random.Range(0, bonusValueDegree.Length)];
		}
		else if (type == 3)
		{
			float[] bonusValueDegree = { 90f, 126f, 198f, 342f };
			finalDegree = bonusValueDegree[UnityEngine.Random.Range(0, bonusValueDegree.Length)];
		}
		Debug.Log(finalDegree);
		return finalDegree;
	}
	
	public static IEnumerator rotatePlane(GameObject targetPlane, float degree,Action nextFunc)
	{
		float speed = 540f;
		float anchorSpeed = 270f;

		// In the first phase, speed falls from 540 to 270 degrees per second at 40 per second,
		// which takes about 6.75 seconds. Rotating about Vector3.back makes the z angle decrease.
		while (speed > anchorSpeed)
		{
			targetPlane.transform.Rotate(Vector3.back * speed * Time.deltaTime);
			speed -= 40f * Time.deltaTime;
			yield return null;
		}

		float totalDistance = 0f;
		while (Mathf.Abs(targetPlane.transform.eulerAngles.z - degree) > 1f)
		{
			// The remaining distance is measured in the direction of rotation and wraps past 0: z
			// 30 to a target of 54 gives 336. Speed scales with distance/360, so z 100 to 54 gives
			// about 34.5 degrees per second. The loop ends once the plane is within 1 degree of
			// the target.
			if (targetPlane.transform.eulerAngles.z > degree)
			{
				totalDistance = targetPlane.transform.eulerAngles.z - degree;
			}
			else
			{
				totalDistance = (360f + targetPlane.transform.eulerAngles.z) - degree;
			}
			totalDistance = Mathf.Clamp01(totalDistance / 360f);
			speed = Mathf.Lerp(0f, anchorSpeed, totalDistance);
			targetPlane.transform.Rotate(Vector3.back * speed * Time.deltaTime);

			yield return null;
		}
		Debug.Log(targetPlane.transform.eulerAngles);

		Vector3 targetPos = new Vector3(0, targetPlane.transform.localPosition.y - 150f, 0);

		// MoveTowards lands exactly on the target, so this equality test ends the 150-unit
		// downward slide, which moves at most 3 units per frame.
		while (targetPlane.transform.localPosition != targetPos)
		{
			targetPlane.transform.localPosition = Vector3.MoveTowards(targetPlane.transform.localPosition, targetPos, 3f);
			yield return null;
		}
		if (nextFunc != null)
			nextFunc();
	}

}
