/*
 * While the button is held, it sends a repeating cycle of direction commands to the server, and it
 * sends STOP when the pointer is released or leaves. Update calls Swing every frame during the
 * hold. Swing sends nothing while game commands are disabled, and otherwise sends at most one
 * command per delay interval, measured from the press or from the last command sent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwingButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	bool isDown = false;
	private float lastDownTime = 0.0f;
	/// <summary>
	/// This interval is in seconds, compared against Time.time.
	/// </summary>
	private float delay = 0.1f;

	private int i = 1;

	void Update () {
		if(isDown)
			Swing ();
	}
	
	public void OnPointerDown(PointerEventData data)
	{
		isDown = true;
		lastDownTime = Time.time;
	}

	public void OnPointerUp(PointerEventData data)
	{
		C2SPacketManager.Instance.sendGameCmd(DIRECTION.STOP);
		isDown = false;
	}

	public void OnPointerExit(PointerEventData data)
	{
		C2SPacketManager.Instance.sendGameCmd(DIRECTION.STOP);
		isDown = false;
	}
	
	public void Swing()
	{
		if(!GameClowLogic.Instance.enableCommand)
			return;

		if(Time.time - lastDownTime > delay)
		{
			// The modulo walks through REAR, RIGHT, FORWARD and LEFT. i starts at 1 and is never
			// reset, so a new press carries on from where the last one stopped. For example, i = 5
			// gives 5 % 4 = 1, which sends REAR.
			if(i%4 == 1)
				C2SPacketManager.Instance.sendGameCmd(DIRECTION.REAR);
			if(i%4 == 2)
				C2SPacketManager.Instance.sendGameCmd(DIRECTION.RIGHT);
			if(i%4 == 3)
				C2SPacketManager.Instance.sendGameCmd(DIRECTION.FORWARD);
			if(i%4 == 0)
				C2SPacketManager.Instance.sendGameCmd(DIRECTION.LEFT);

			lastDownTime = Time.time;

			i++;
		}
	}
}
