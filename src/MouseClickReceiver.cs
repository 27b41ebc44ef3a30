/*
 * Turns the dispatcher's calls into delegate calls once SetDelegate has run, or otherwise into
 * SendMessage calls named MouseClick, MouseStay, MouseEnter, MouseExit and MouseHold on this
 * GameObject. Each message type is gated by its public flag, and right-button codes are dropped
 * unless right clicks are enabled.
 */
using UnityEngine;

/// <summary>マウスクリックが行われた時の処理</summary>
public class MouseClickReceiver : MonoBehaviour {
    public bool isEnterMessageEnable = false;
    public bool isStayMessageEnable = false;
    public bool isRightClickEnable = false;
    public bool isHoldMessageEnable = false; // ボタンを押し続けている場合に、MouseHoldのメッセージを送る

    private System.Action<int> itsMouseClickSignal;
    private System.Action itsMouseStaySignal;
    private System.Action<bool> itsMouseEnterSignal;
    private System.Action<int> itsMouseHoldSignal;

    private bool isUseDelegate = false;

    /// <summary>クリックされた時に送るメッセージをデリゲートにする</summary>
    public void SetDelegate(System.Action<int> theMouseClickSignal,
        System.Action theMouseStaySignal, System.Action<bool> theMouseEnterSignal,
        System.Action<int> theMouseHoldSignal)
    {
        // A null click handler is replaced by an empty one so MouseButton can call it without a
        // check; the other null handlers instead switch off their flag, which stops the matching
        // method from calling them.
        if(theMouseClickSignal == null) {
            itsMouseClickSignal = DummyAction;
        } else {
            itsMouseClickSignal = theMouseClickSignal;
        }
        if(theMouseStaySignal == null) {
            isStayMessageEnable = false;
        } else {
            // A non-null handler leaves the flag as it was set, so the handler is only called if
            // that flag is already true.
            itsMouseStaySignal = theMouseStaySignal;
        }
        if(theMouseEnterSignal == null) {
            isEnterMessageEnable = false;
        } else {
            itsMouseEnterSignal = theMouseEnterSignal;
        }
        if(theMouseHoldSignal == null) {
            isHoldMessageEnable = false;
        } else {
            itsMouseHoldSignal = theMouseHoldSignal;
        }
        isUseDelegate = true;
    }
    //■メッセージ送信
    //<Dispatcher内から呼びかけられる>
    /// <summary>クリックされた</summary>
    public void MouseButton(int theButton) {
        // Codes 0 and 10 (left single and double click) always pass; 1, 11 and any other code are
        // dropped unless right clicks are enabled.
        switch(theButton)
        {
            case 0:
                break;
            case 10:
                break;
            default:
                if(!isRightClickEnable) { 
                    return; 
                }
                break;
        }
        if(isUseDelegate) {
            itsMouseClickSignal(theButton);
        } else {
            // DontRequireReceiver means no error is raised when no component on the GameObject has
            // a MouseClick method.
            SendMessage("MouseClick", theButton, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>マウスが重なっている</summary>
    public void MouseOver() {
        if(isStayMessageEnable) {
            if(isUseDelegate) {
                itsMouseStaySignal();
            } else {
                SendMessage("MouseStay", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>マウスが重なった</summary>
    public void MouseIn() {
        if(isEnterMessageEnable) {
            if(isUseDelegate) {
                itsMouseEnterSignal(true);
            } else {
                SendMessage("MouseEnter", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>マウスが離れた</summary>
    public void MouseOut() {
        // Entry and exit share one flag; with a delegate, leaving is reported as false to the same
        // handler that got true on entry.
        if(isEnterMessageEnable) {
            if(isUseDelegate) {
                itsMouseEnterSignal(false);
            } else {
                SendMessage("MouseExit", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>ボタンが押され続けている</summary>
    public void MouseButtonHold(int theButton) {
        if(isHoldMessageEnable) {
            if(isUseDelegate) {
                itsMouseHoldSignal(theButton);
            } else {
                SendMessage("MouseHold", theButton, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    //■内部処理
    private void DummyAction(int theValue)
    {
    }
}
