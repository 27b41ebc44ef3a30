/*
 * Fades a looping AudioSource in and out around its starting volume. PlayAudio and StopAudio only
 * set the phase, fade rate and speed. A single PlaySequence coroutine, started when playback
 * begins from OFF, applies the fade each frame and moves START to ON at full volume. In STOP, when
 * the rate reaches zero, it stops the source and returns to OFF. A play request during a fade-out
 * reverses the fade in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoopAudio:MonoBehaviour {
    private AudioSource itsAudioSource;
    private float itsBaseVolume;
    private float itsVolumeRate;
    private float itsVolumeSpeed;
    private enumLoopAudioPhase itsPhase;
    private bool isActive;

    private void Start() {
        itsAudioSource=GetComponent<AudioSource>();
        // Read once in Start; every fade scales this value, so it must be taken before any fade
        // changes the source's volume.
        itsBaseVolume=itsAudioSource.volume;
    }

    public void PlayAudio(float theDelay) {
        switch(itsPhase) {
            case enumLoopAudioPhase.OFF: {
                    itsPhase=enumLoopAudioPhase.START;
                    if(0<theDelay) {
                        itsVolumeRate=0;
                        // Fade speed is full scale per delay; for example, a 0.25 s delay gives 4
                        // per second.
                        itsVolumeSpeed=1/theDelay;
                    } else {
                        itsVolumeRate=1;
                        itsVolumeSpeed=1;
                    }
                    itsAudioSource.volume=itsBaseVolume*itsVolumeRate;
                    StartCoroutine("PlaySequence");
                    break;
                }
            // PlaySequence is still running here, so only the direction changes and the fade-in
            // resumes from the current rate.
            case enumLoopAudioPhase.STOP: {
                    itsPhase=enumLoopAudioPhase.START;
                    if(0<theDelay) {
                        itsVolumeSpeed=1/theDelay;
                    } else {
                        itsVolumeRate=1;
                        itsVolumeSpeed=1;
                    }
                    itsAudioSource.volume=itsBaseVolume*itsVolumeRate;
                    break;
                }
        }
    }

    public void StopAudio(float theDelay) {
        switch(itsPhase) {
            // In OFF or STOP this call does nothing.
            case enumLoopAudioPhase.START:
            case enumLoopAudioPhase.ON: {
                    itsPhase=enumLoopAudioPhase.STOP;
                    if(0<theDelay) {
                        itsVolumeSpeed=1/theDelay;
                    } else {
                        // A zero delay drops the rate to 0, so the coroutine's next step stops
                        // playback.
                        itsVolumeRate=0;
                        itsVolumeSpeed=1;
                    }
                    break;
                }
        }
    }

    private IEnumerator PlaySequence() {
        itsAudioSource.Play();
        isActive=true;
        while(isActive) {
            switch(itsPhase) {
                case enumLoopAudioPhase.START: {
                        itsVolumeRate+=itsVolumeSpeed*Time.deltaTime;
                        if(1<itsVolumeRate) {
                            itsVolumeRate=1;
                            itsPhase=enumLoopAudioPhase.ON;
                        }
                        itsAudioSource.volume=itsBaseVolume*itsVolumeRate;
                        break;
                    }
                case enumLoopAudioPhase.STOP: {
                        itsVolumeRate-=itsVolumeSpeed*Time.deltaTime;
                        if(itsVolumeRate<0) {
                            itsVolumeRate=0;
                            isActive=false;
                        }
                        itsAudioSource.volume=itsBaseVolume*itsVolumeRate;
                        break;
                    }
            }
            // The final step skips the yield, so the source stops in the same frame.
            if(isActive) {
                yield return null;
            }
        }
        itsAudioSource.Stop();
        // Returning to OFF lets the next PlayAudio start a new coroutine.
        itsPhase=enumLoopAudioPhase.OFF;
    }

    private enum enumLoopAudioPhase {
        OFF,
        START,
        ON,
        STOP
    }
}
