/*
 * Holds the difficulty and face dropdowns, restored from PlayerPrefs, and passes its enable state
 * to the screen-size and volume settings on the same object. The difficulty dropdown is
 * interactable only while both operation and difficulty changes are allowed, which
 * GameMasterController grants between games. A face change is applied at once through the host. A
 * difficulty change is only stored, and GetDifficulty reads it when the next game starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingManager:MonoBehaviour {
    public Dropdown itsDifficultyDropdown;
    public Dropdown itsFaceDropdown;
    private GameMasterController itsHost;
    private ScreenSizeSelectorDd itsScreenSizeSelector;
    private AudioVolumeSettingSd itsAudioVolumeSetting;
    private bool isControllAvail;
    private bool isOperationAvail;
    private bool isDifficultyAvail;

    private void Awake() {
        itsScreenSizeSelector=GetComponent<ScreenSizeSelectorDd>();
        itsAudioVolumeSetting=GetComponent<AudioVolumeSettingSd>();

        // ボタン無効化
        itsDifficultyDropdown.interactable=false;
        itsFaceDropdown.interactable=false;

        // getter
        itsDifficultyDropdown.value=PlayerPrefs.GetInt("UserPrefs_Difficulty",1);
        itsFaceDropdown.value=PlayerPrefs.GetInt("UserPrefs_FaceType",0);
    }

    private IEnumerator Start() {
        isControllAvail=true;
        yield return null;
    }

    public void SetDifficultyAvail(bool theValue) {
        isDifficultyAvail=theValue;
        // Both flags must be true, so a game in play or an open help page keeps difficulty locked.
        itsDifficultyDropdown.interactable=(isDifficultyAvail&&isOperationAvail);
    }

    public void SetOperationAvail(bool theValue) {
        isOperationAvail=theValue;
        itsDifficultyDropdown.interactable=(isDifficultyAvail&&isOperationAvail);
        itsFaceDropdown.interactable=isOperationAvail;
        itsScreenSizeSelector.SetOperationAvail(isOperationAvail);
        itsAudioVolumeSetting.SetOperationAvail(isOperationAvail);
    }

    public void ChangeDifficulty(int theValue) {
        if(isControllAvail) {
            // Stored only; GameMasterController reads it at the next start or restart.
            PlayerPrefs.SetInt("UserPrefs_Difficulty",theValue);
        }
    }

    public void ChangeFace(int theValue) {
        if(isControllAvail) {
            itsHost.ChangeSpriteType(theValue);
            PlayerPrefs.SetInt("UserPrefs_FaceType",theValue);
        }
    }

    public void SetHost(GameMasterController theHost) {
        itsHost=theHost;
    }

    public int GetDifficulty() {
        return itsDifficultyDropdown.value;
    }

    public int GetFaceType() {
        return itsFaceDropdown.value;
    }
}
