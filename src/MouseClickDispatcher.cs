/*
 * Each frame while active, finds the MouseClickReceiver under the pointer with a 2D raycast and
 * drives it: MouseOut and MouseIn when the pointer moves between receivers, MouseOver while it
 * stays, MouseButton on a left or right press, and MouseButtonHold while that press stays down
 * over the same receiver. Hover, click and hold state persists across frames, and the hover, stay
 * and hold parts are reset when the pointer is over no receiver.
 */
using UnityEngine;

/// <summary>マウスクリックを受け取るオブジェクトを検知し、コンポーネント（MouseClickReceiver）が付いていたら呼び出す。</summary>
public class MouseClickDispatcher : MonoBehaviour {
    public bool isStayMessageEnable = false;
    public bool isHoldMessageEnable = false;

    /// <summary>
    /// Viewport coordinates run from 0 to 1, so this rect checks that the pointer is inside the
    /// camera's view before raycasting.
    /// </summary>
    private readonly Rect itsUnitRect = new Rect(0, 0, 1, 1);
    private readonly Vector2 itsZeroVector = Vector2.zero;

    private Camera itsCamera = null;
    private MouseClickReceiver itsCurrentReceiver;

    private Vector3 itsMousePosition = new Vector3(-1, -1, 0);
    private float itsMouseTime = 0;
    // -1:なし, 0以上:押しているボタンの番号（10以上はダブルクリック）
    private int itsHoldButton = -1;
    private MouseClickReceiver itsHoldReceiver = null;

    /// <summary>
    /// Set by a click and cleared when the hovered receiver changes or is lost, so both presses of
    /// a double click must land on one receiver.
    /// </summary>
    private bool itsStayFlag = false;
    private bool isActive = false;

    //■初期設定
    void Start() {
        itsCamera = Camera.main;
    }

    //■メイン処理
    void Update() {
        if(isActive) {
            MouseClickReceiver theReceiver;
            if(itsUnitRect.Contains(itsCamera.ScreenToViewportPoint(Input.mousePosition))) {
                // A zero direction makes the raycast a point test for the collider under the
                // pointer's world position.
                var theHit2d = Physics2D.Raycast((Vector2)itsCamera.ScreenToWorldPoint(Input.mousePosition), itsZeroVector);
                if(theHit2d.collider) {
                    theReceiver = theHit2d.collider.GetComponent<MouseClickReceiver>();
                } else {
                    theReceiver = null;
                }
            } else {
                theReceiver = null;
            }
            if(theReceiver) {
                if(itsCurrentReceiver) {
                    if(theReceiver != itsCurrentReceiver) {
                        itsCurrentReceiver.MouseOut();
                        itsCurrentReceiver = theReceiver;
                        itsCurrentReceiver.MouseIn();
                        itsStayFlag = false;
                    } else if(isStayMessageEnable) {
                        itsCurrentReceiver.MouseOver();
                    }
                } else {
                    itsCurrentReceiver = theReceiver;
                    itsCurrentReceiver.MouseIn();
                    itsStayFlag = false;
                }
                //ボタンをクリックしたならメッセージ送信
                int theButton;
                if(Input.GetMouseButtonDown(0)) {
                    theButton = 0;
                } else if(Input.GetMouseButtonDown(1)) {
                    theButton = 1;
                } else {
                    theButton = -1;
                }
                if(0 <= theButton) {
                    var theCurrentTime = Time.time;
                    // E.g. left clicks at 2.0 s and 2.3 s that are 2 pixels apart give code 10; a
                    // move of 3 pixels or more, or a gap of 0.5 s or more, keeps code 0.
                    if(theCurrentTime < itsMouseTime + 0.5f && itsStayFlag) {
                        if((Input.mousePosition - itsMousePosition).magnitude < 3) {
                            theButton += 10;
                        }
                    }
                    itsCurrentReceiver.MouseButton(theButton);

                    itsMousePosition = Input.mousePosition;
                    itsMouseTime = theCurrentTime;
                    itsStayFlag = true;
                    itsHoldButton = theButton;
                    itsHoldReceiver = itsCurrentReceiver;
                    // Returning here skips the hold check in the press frame, so hold messages
                    // begin on the next frame.
                    return;
                }
                //リリース判定
                if(0 <= itsHoldButton) {
                    // The modulo turns a double-click code back into its button, e.g. 11 to 1; the
                    // hold message still gets the coded value.
                    if(Input.GetMouseButton(itsHoldButton % 10)) {
                        if(itsHoldReceiver == itsCurrentReceiver) {
                            if(isHoldMessageEnable) {
                                itsCurrentReceiver.MouseButtonHold(itsHoldButton);
                            }
                        } else {
                            // Leaving the pressed receiver ends the hold, and returning to it does
                            // not resume it.
                            itsHoldButton = -1;
                            itsHoldReceiver = null;
                        }
                    } else {
                        itsHoldButton = -1;
                        itsHoldReceiver = null;
                    }
                }
               
            } else if(itsCurrentReceiver) {
                itsCurrentReceiver.MouseOut();
                itsCurrentReceiver = null;
                itsStayFlag = false;
                itsHoldButton = -1;
                itsHoldReceiver = null;
            }
        }
    }

    //■以下外部参照用
    /// <summary>活性・不活性を設定する</summary>
    public void SetActive(bool theValue) {
        // Sends MouseOut before the switch, so the old receiver is not left hovered and a later
        // activation starts with no current receiver.
        if(itsCurrentReceiver) {
            itsCurrentReceiver.MouseOut();
            itsCurrentReceiver = null;
        }
        isActive = theValue;
    }
}
