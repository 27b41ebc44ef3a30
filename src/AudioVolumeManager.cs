/*
 * Holds a volume position from 0 to 1000, read from PlayerPrefs in Awake when a key is set, and
 * applies it to AudioListener.volume on an exponential curve. SetVolumePosition changes the
 * position at once, but PlayerPrefs is written only when SavePrefs is called.
 */
using UnityEngine;

public class AudioVolumeManager:MonoBehaviour {
    public string itsPrefsKey;
    public int itsDefaultPosition;
    private int itsCurrentPosition;

    private void Awake() {
        if(0<itsPrefsKey.Length) {
            itsCurrentPosition=Mathf.Clamp(PlayerPrefs.GetInt(itsPrefsKey,itsDefaultPosition),0,1000);
        } else {
            itsCurrentPosition=Mathf.Clamp(itsDefaultPosition,0,1000);
        }
        SetAudioVolume(itsCurrentPosition);
    }

    public void SetVolumePosition(int thePosition) {
        itsCurrentPosition=Mathf.Clamp(thePosition,0,1000);
        SetAudioVolume(itsCurrentPosition);
    }

    public int LinearToPosition(float theLinearPosition) {
        return Mathf.RoundToInt(Mathf.Log(theLinearPosition*100+1,101)*1000);
    }

    public int RefVolumePosition() {
        return itsCurrentPosition;
    }

    public void SavePrefs() {
        if(0<itsPrefsKey.Length) {
            PlayerPrefs.SetInt(itsPrefsKey,itsCurrentPosition);
        }
    }

    private void SetAudioVolume(int thePosition) {
        // Position 500 gives (101^0.5 − 1)/100 ≈ 0.09 and position 1000 gives 1; LinearToPosition
        // computes the inverse mapping.
        AudioListener.volume=Mathf.Clamp01((Mathf.Pow(101,thePosition*0.001f)-1)/100);
    }
}
