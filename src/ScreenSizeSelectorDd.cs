/*
 * Drives a window-size dropdown whose options are sizes written as "W×H" or "WxH", followed by one
 * final entry for full screen. It redraws the selection whenever ScreenManager reports a settled
 * resize, adding a temporary starred entry for a size not in the list, and turns choices and the
 * fit and reset buttons into ScreenManager calls, which only print in the editor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ウィンドウのサイズを複数の中から選んで変更する
/// </summary>
public class ScreenSizeSelectorDd : MonoBehaviour {
    public Dropdown itsWindowSizeDropdown;
    public Button itsFitWindowButton;
    public int itsFitScale = 1;
    public bool isSelfAvail = false;

    private int itsDropdownValue = -1;
    private int itsDropdownSize;
    private Vector2Int[] itsWindowSizeTable;
    private System.Collections.Generic.List<string> itsWindowSizeText;
    private bool isUnknownSize = false;

    private bool isOperationAvail;

    //================================================================================
    //■初期化
    //================================================================================
    void Awake() {
        var theSeparators = new char[]{'×','x'};
        var theOptions = itsWindowSizeDropdown.options;
        itsDropdownSize = theOptions.Count;
        // Every option but the last must parse as two integers around × or x, since int.Parse
        // throws on other text; the dropdown needs at least one option.
        itsWindowSizeTable = new Vector2Int[itsDropdownSize - 1];
        itsWindowSizeText = new System.Collections.Generic.List<string>(itsDropdownSize);
        for(var i=0; i<itsDropdownSize -1; ++i) {
            var theBuffer = theOptions[i].text;
            var theSizeText = theBuffer.Split(theSeparators);
            var theWidth = int.Parse(theSizeText[0]);
            var theHeight = int.Parse(theSizeText[1]);
            itsWindowSizeTable[i] = new Vector2Int(theWidth, theHeight);
            itsWindowSizeText.Add(theBuffer);
        }
        // The last option is kept only as text; its index stands for full screen.
        itsWindowSizeText.Add(theOptions[itsDropdownSize - 1].text);
        SetOperationAvail(isSelfAvail);
    }

    //================================================================================
    //■メイン処理
    //================================================================================
    IEnumerator Start() {
        // Starts below any count ScreenManager can report, so the dropdown is set on the first
        // frame.
        var theCheckCount = -1;
        while(true) {
            var theValue = ScreenManager.RefCheckCount();
            if(theCheckCount < theValue) {
                SetDropdown();
                theCheckCount = theValue;
            }
            yield return null;
        }
    }

    /// <summary>操作可能か変更する</summary>
    public void SetOperationAvail(bool theValue) {
        isOperationAvail = theValue;
        itsWindowSizeDropdown.interactable = theValue;
        if(itsFitWindowButton) {
            itsFitWindowButton.interactable = theValue;
        }
    }
    //================================================================================
    //■以下内部利用
    //================================================================================
    /// <summary>比率をチェックしてプルダウンメニューの表示と選択肢を設定する</summary>
    private void SetDropdown() {
        var theCurrentSize = ScreenManager.GetCurrentSize();
        int theIndex;
        if(ScreenManager.RefFullScreen()) {
            theIndex = itsDropdownSize - 1;
        } else {
            // An index one past the last option marks a size not in the table; the else branch
            // below appends the starred entry so this index exists.
            theIndex = itsDropdownSize;
            for(var i=0; i<itsDropdownSize -1; ++i) {
                if(itsWindowSizeTable[i] == theCurrentSize) {
                    theIndex = i;
                    break;
                }
            }
        }
        if(theIndex < itsDropdownSize) {
            // Rebuilds the list only when a starred entry was added before, which removes it once
            // a listed size is back.
            if(isUnknownSize) {
                itsWindowSizeDropdown.ClearOptions();
                itsWindowSizeDropdown.AddOptions(itsWindowSizeText);
                isUnknownSize = false;
            }
            if(itsFitWindowButton) {
                itsFitWindowButton.interactable = false;
            }
        } else {
            itsWindowSizeDropdown.ClearOptions();
            itsWindowSizeDropdown.AddOptions(itsWindowSizeText);
            itsWindowSizeDropdown.AddOptions(new System.Collections.Generic.List<string>() {
                theCurrentSize[0].ToString() + "×" + theCurrentSize[1].ToString() + "*"
            });
            isUnknownSize = true;
            if(itsFitWindowButton) {
                // For an unlisted size, the fit button is enabled unless ScreenManager already
                // reports the window as fitted.
                itsFitWindowButton.interactable = !ScreenManager.GetFitState(itsFitScale);
            }
        }
        // Setting without notify keeps this update from raising the dropdown's value-changed
        // event.
        itsWindowSizeDropdown.SetValueWithoutNotify(theIndex);
        itsDropdownValue = theIndex;
    }

    //================================================================================
    //■以下外部参照
    //================================================================================
    /// <summary>選択したサイズでウィンドウ表示する</summary>
    public void ResizeWindow(int theIndex) {
        if(isOperationAvail) {
            if(theIndex != itsDropdownValue) {
                // The shown selection goes back to the current size; it moves to the new one only
                // after the resize settles and SetDropdown runs.
                itsWindowSizeDropdown.SetValueWithoutNotify(itsDropdownValue);
                if(Application.isEditor) {
                    print("Resize Window " + theIndex.ToString());
                } else {
                    // Choosing the starred entry does nothing, and the full-screen entry passes
                    // the fit scale, so with the default of 1 the size is a whole multiple of the
                    // unit ratio.
                    if(theIndex < itsDropdownSize-1) {
                        ScreenManager.ResizeWindow(itsWindowSizeTable[theIndex]);
                    } else if(theIndex == itsDropdownSize-1) {
                        ScreenManager.FullScreenWindow(itsFitScale);
                    }
                }
            }
        }
    }

    /// <summary>フルスクリーンになるサイズでウィンドウ表示する</summary>
    public void FitWindow() {
        if(isOperationAvail) {
            if(Application.isEditor) {
                print("FitWindow");
            } else {
                ScreenManager.FitWindow(itsFitScale);
            }
        }
    }
    
    /// <summary>ウィンドウサイズを最初の状態に戻す</summary>
    public void ResetWindow() {
        if(isOperationAvail) {
            if(Application.isEditor) {
                print("ResetWindow");
            } else {
                ScreenManager.ResetWindow();
            }
        }
    }
}
