/*
 * Sets these values after base Awake, overriding inspector values: vertical-only clamped scrolling
 * with inertia, fast deceleration and a sensitivity of 5.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll rect component with preset vertical scrolling settings.
/// </summary>
public class EasyScrollRect : ScrollRect {
	protected override void Awake () {
		base.Awake();
		horizontal = false;
		vertical = true;
		movementType = MovementType.Clamped;
		inertia = true;
		decelerationRate = 0.05f;
		scrollSensitivity = 5f;
	}
}
