/*
 * Drives a volume slider: each slider change sets a target position, and a coroutine moves the
 * applied volume toward it while a looping test sound plays. The coroutine keeps running while the
 * left mouse button is held or the target is not yet reached. It then saves the position and fades
 * the test sound out. SettingManager switches input on and off through SetOperationAvail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioVolumeSettingSd:MonoBehaviour {
    public Slider itsAudioVolumeSlider;
    public Text itsAudioVolumeDisplay;
    public bool isSelfAvail;
    private AudioVolumeManager itsAudioVolumeManager;
    private LoopAudio itsLoopAudio;
    private float itsTargetPosition;
    private float itsCurrentPosition;
    private bool isOperationAvail;
    private bool isAudioTestOn;

    private void Awake() {
        itsAudioVolumeManager=GetComponent<AudioVolumeManager>();
        itsLoopAudio=GetComponent<LoopAudio>();
    }

    private void Start() {
        // Reads the position the manager loaded in its Awake, and sets the slider without
        // notifying, so ChangeAudioVolume does not fire here.
        itsTargetPosition=itsAudioVolumeManager.RefVolumePosition();
        itsCurrentPosition=itsTargetPosition;
        itsAudioVolumeSlider.SetValueWithoutNotify(itsCurrentPosition);
        if(itsAudioVolumeDisplay) {
            itsAudioVolumeDisplay.text=(itsCurrentPosition/10f).ToString("N0");
        }
        SetOperationAvail(isSelfAvail);
    }

    public void SetOperationAvail(bool theValue) {
        isOperationAvail=theValue;
        itsAudioVolumeSlider.interactable=theValue;
    }

    public void ChangeAudioVolume(float theValue) {
        if(isOperationAvail) {
            // Only the first change of a drag starts the test tone and the coroutine; later
            // changes during the drag only move the target.
            if(!isAudioTestOn) {
                itsLoopAudio.PlayAudio(0.25f);
                isAudioTestOn=true;
                StartCoroutine("AudioTestSequence");
            }
            itsTargetPosition=theValue;
            if(itsAudioVolumeDisplay) {
                itsAudioVolumeDisplay.text=Mathf.RoundToInt(theValue/10f).ToString();
            }
        }
    }

    private IEnumerator AudioTestSequence() {
        while(Input.GetMouseButton(0)||itsTargetPosition!=itsCurrentPosition) {
            if(itsTargetPosition!=itsCurrentPosition) {
                if(itsTargetPosition<itsCurrentPosition) {
                    // At 4000 per second a full 0–1000 sweep takes 0.25 s, and any overshoot past
                    // the target is clamped back to it.
                    itsCurrentPosition-=4000*Time.deltaTime;
                    if(itsCurrentPosition<itsTargetPosition) {
                        itsCurrentPosition=itsTargetPosition;
                    }
                } else {
                    itsCurrentPosition+=4000*Time.deltaTime;
                    if(itsTargetPosition<itsCurrentPosition) {
                        itsCurrentPosition=itsTargetPosition;
                    }
                }
                itsAudioVolumeManager.SetVolumePosition(Mathf.RoundToInt(itsCurrentPosition));
            }
            yield return null;
        }
        // Prefs are written once per drag, after the button is released and the target has been
        // reached.
        yield return new WaitForSeconds(0.1f);
        itsAudioVolumeManager.SavePrefs();

        isAudioTestOn=false;
        itsLoopAudio.StopAudio(0.5f);
    }
}
