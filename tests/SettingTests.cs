/*
 * Checks that the difficulty, face and volume settings take effect, are written to PlayerPrefs and
 * come back after Scene.Load, and that the looping audio fades in, out and back up without
 * restarting.
 */
using System;
using UnityEngine;
using Xunit;
using static StartTests;

public class SettingTests {
    [Fact]
    public void DifficultyIsLockedInPlayAndTheSavedChoiceIsUsedAtTheNextStart() {
        var theScene = Start();
        // The difficulty dropdown refuses a pick during play and accepts one after an abort.
        Assert.False(theScene.Pick(theScene.itsDifficultyDropdown, 2));
        theScene.Press(theScene.itsAbortButton);
        EngineLoop.RunSeconds(0.5f);
        Assert.True(theScene.Pick(theScene.itsDifficultyDropdown, 2));
        Assert.Equal(2, PlayerPrefs.GetInt("UserPrefs_Difficulty", -1));
        theScene = Scene.Load();
        EngineLoop.RunSeconds(2);
        Assert.Equal(2, theScene.itsDifficultyDropdown.value);
        // The reloaded scene starts with the saved difficulty 2, which gives 48 pieces.
        Assert.Equal(48, Pieces(theScene));
    }

    [Fact]
    public void FacePutsItsSpritesOnEveryTileAtOnceAndIsSaved() {
        var theScene = Start();
        Assert.True(theScene.Pick(theScene.itsFaceDropdown, 1));
        // Walks all 256 cells, column i % 16 and row i / 16.
        for(var i = 0; i < 256; ++i) {
            var theCell = theScene.Cell(i % 16, i / 16);
            Assert.StartsWith("NC_", theCell.GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("NC_15", theCell.transform.Find("CellCursor").GetComponent<SpriteRenderer>().sprite.name);
        }
        Assert.Equal(1, PlayerPrefs.GetInt("UserPrefs_FaceType", -1));
    }

    [Fact]
    public void VolumeFollowsTheSliderPlaysTheTestSoundAndIsSavedOnlyWhenLetGo() {
        var theScene = Start();
        var theTestSound = theScene.itsGameMaster.itsSettingManager.GetComponent<AudioSource>();
        // The mouse button is held, so the slider change counts as a drag still in progress.
        Input.SetMouseButton(0, true);
        EngineLoop.RunFrames(1);
        theScene.itsVolumeSlider.value = 500;
        EngineLoop.RunSeconds(1);
        Assert.Equal((Math.Sqrt(101) - 1) / 100, AudioListener.volume, 4);
        Assert.Equal("50", theScene.itsVolumeText.text);
        Assert.True(theTestSound.isPlaying);
        // While the button is down the volume is applied and the test sound plays, but nothing is
        // saved yet (-1 is the missing-key default).
        Assert.Equal(-1, PlayerPrefs.GetInt("UserPrefs_AudioVolume", -1));
        Input.SetMouseButton(0, false);
        EngineLoop.RunSeconds(1);
        Assert.False(theTestSound.isPlaying);
        Assert.Equal(500, PlayerPrefs.GetInt("UserPrefs_AudioVolume", -1));
        // Resetting AudioListener.volume before the reload shows that the restored value comes
        // from the saved setting.
        AudioListener.volume = 1;
        theScene = Scene.Load();
        EngineLoop.RunSeconds(2);
        Assert.Equal((Math.Sqrt(101) - 1) / 100, AudioListener.volume, 4);
        Assert.Equal("50", theScene.itsVolumeText.text);
    }

    [Fact]
    public void LoopAudioFadesOutAndClimbsBackFromMidFadeWithoutRestarting() {
        var theScene = Start();
        var theLoop = theScene.itsGameMaster.itsSettingManager.GetComponent<LoopAudio>();
        var theSource = theLoop.GetComponent<AudioSource>();
        var theSound = Listen();
        theLoop.PlayAudio(0.25f);
        EngineLoop.RunSeconds(0.5f);
        Assert.Equal(1, theSource.volume);
        theLoop.StopAudio(0.5f);
        EngineLoop.RunSeconds(0.25f);
        var theMidFade = theSource.volume;
        // A quarter second into a half-second fade, the volume sits near half.
        Assert.InRange(theMidFade, 0.4f, 0.6f);
        theLoop.PlayAudio(0.25f);
        // PlayAudio during a fade starts from the current volume instead of jumping.
        Assert.Equal(theMidFade, theSource.volume);
        EngineLoop.RunSeconds(0.25f);
        Assert.Equal(1, theSource.volume);
        Assert.True(theSource.isPlaying);
        // Two parts after the split means "play TestSound" was printed exactly once, so the source
        // was not restarted.
        Assert.Equal(2, theSound.ToString().Split("play TestSound").Length);
        theLoop.StopAudio(0);
        EngineLoop.RunFrames(1);
        Assert.False(theSource.isPlaying);
    }

    [Fact]
    public void LinearToPositionInvertsTheVolumeCurve() {
        var theScene = Start();
        var theManager = theScene.itsGameMaster.itsSettingManager.GetComponent<AudioVolumeManager>();
        // Includes both ends, 0 and 1000, and the values next to them; each position must come
        // back unchanged.
        foreach(var thePosition in new[] { 0, 1, 250, 520, 999, 1000 }) {
            theManager.SetVolumePosition(thePosition);
            Assert.Equal(thePosition, theManager.LinearToPosition(AudioListener.volume));
        }
    }
}
