/*
 * Turns press and release on a UI element into claw commands: a press sends this button's command,
 * a release sends STOP, and a shared static flag marks that a move button is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameButton : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {
    [HideInInspector]
    public DIRECTION command;

    public static bool onTheMove = false;

    // 按下事件  
    public void OnPointerDown(PointerEventData data) {
        if (command == DIRECTION.SWING)
        {
            AudioManager.Instance.playOnce(AudioManager.Instance.SwingCatch);
        }
        // CATCH skips the enableCommand gate and leaves onTheMove unchanged. Every other command
        // is dropped while commands are disabled, though SWING has already played its sound.
        if (command != DIRECTION.CATCH)
        {
            //在上层游戏启用期间，可以进行控制。
            if (!GameClowLogic.Instance.enableCommand)
            {
                return;
            }
            onTheMove = true;
        }
        GameClowLogic.Instance.onControlCommand(command);
    }
    
    // 抬起事件  
    public void OnPointerUp(PointerEventData data) {
        if (command != DIRECTION.CATCH)
        {
            onTheMove = false;
        }
        // STOP is sent on every release, even after a CATCH press or a refused one.
        GameClowLogic.Instance.onControlCommand(DIRECTION.STOP);  
    }  
}
