/*
 * Sets window sizes through the size dropdown, the fit and reset buttons and Screen directly, runs
 * the engine loop so the game reacts, and checks the resulting Screen values, dropdown entries and
 * main camera rectangle; ScreenManager's full-screen and fit checks are called directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static StartTests;

public class ScreenTests {
    [Fact]
    public void WindowSizeFollowsTheListTheUserFitAndReset() {
        var theScene = Start();
        Assert.True(theScene.Pick(theScene.itsSizeDropdown, 1));
        EngineLoop.RunSeconds(1);
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        Assert.Equal(1, theScene.itsSizeDropdown.value);
        Screen.SetResolution(1000, 600, false);
        EngineLoop.RunSeconds(1);
        // A window size that matches none of the entries is shown with an asterisk after it.
        Assert.Equal("1000×600*", theScene.itsSizeDropdown.options[theScene.itsSizeDropdown.value].text);
        Assert.True(theScene.Press(theScene.itsFitButton));
        EngineLoop.RunSeconds(1);
        // Fit shrinks 1000×600 to the largest 16:9 multiple inside it: 1000 / 16 = 62.5 and 600 /
        // 9 = 66.7, so 62 × (16, 9) = 992 × 558.
        Assert.Equal((992, 558), (Screen.width, Screen.height));
        Assert.True(theScene.Pick(theScene.itsSizeDropdown, 3));
        EngineLoop.RunSeconds(1);
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(3, theScene.itsSizeDropdown.value);
        // Entry 3 is full screen at 1920 × 1080, and the list then holds four entries.
        Assert.Equal(4, theScene.itsSizeDropdown.options.Count);
        Assert.True(theScene.Press(theScene.itsResetButton));
        EngineLoop.RunSeconds(1);
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void LetterboxNarrowsOrFlattensTheMainCameraOffSixteenToNine() {
        for(var i = 0; i < 10; ++i) {
            Scene.Load();
        }
        var theScene = Start();
        Screen.SetResolution(1920, 720, false);
        EngineLoop.RunSeconds(0.5f);
        // 1920 × 720 is wider than 16:9: the 16:9 width for 720 is 1280, and 1280 / 1920 = 2/3 of
        // the window, centred with 1/6 on either side.
        AssertRect(theScene.itsMainCamera.rect, 1 / 6f, 0, 2 / 3f, 1);
        Assert.True(theScene.itsBackCamera.enabled);
        Screen.SetResolution(1280, 1024, false);
        EngineLoop.RunSeconds(0.5f);
        // 1280 × 1024 is taller: 1280 × 9 / 16 = 720 and 720 / 1024 = 0.703125, centred
        // vertically.
        AssertRect(theScene.itsMainCamera.rect, 0, (1 - 0.703125f) / 2, 1, 0.703125f);
        Assert.True(theScene.itsBackCamera.enabled);
        Screen.SetResolution(1280, 720, false);
        EngineLoop.RunSeconds(0.5f);
        Assert.True(theScene.itsMainCamera.rect == new Rect(0, 0, 1, 1));
        Assert.False(theScene.itsBackCamera.enabled);
    }

    [Fact]
    public void FullScreenWindowTakesTheMonitorTheBaseOrTheLargestFittingMultiple() {
        Start();
        Screen.currentResolution = new Resolution { width = 2560, height = 1080 };
        ScreenManager.FullScreenWindow(-1);
        Assert.Equal((2560, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        ScreenManager.FullScreenWindow(0);
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        ScreenManager.FullScreenWindow(7);
        Assert.Equal((1904, 1071), (Screen.width, Screen.height));
        Screen.currentResolution = new Resolution { width = 1920, height = 1200 };
        ScreenManager.FullScreenWindow(1);
        Assert.Equal((1920, 1080), (Screen.width, Screen.height));
    }

    [Fact]
    public void FitStateNeedsTheExactAspectAndSidesThatAreMultiplesOfTheScale() {
        Start();
        // At 1280 × 720, scale 80 gives 16 × 9, while 9 leaves 1280 / 9 and 32 leaves 720 / 32 =
        // 22.5 unwhole; 1000 × 600 is not 16:9 (1000 × 9 ≠ 600 × 16), so even scale 1 fails.
        Assert.True(ScreenManager.GetFitState(1));
        Assert.True(ScreenManager.GetFitState(80));
        Assert.False(ScreenManager.GetFitState(9));
        Assert.False(ScreenManager.GetFitState(32));
        Screen.SetResolution(1000, 600, false);
        EngineLoop.RunSeconds(0.5f);
        Assert.False(ScreenManager.GetFitState(1));
    }

    [Fact]
    public void SizeSelectorReadsSizesWrittenWithXOrTimes() {
        Start();
        var theObject = new GameObject("SizeSelector");
        // The object stays inactive while the dropdown and selector are wired, so the selector is
        // enabled only on activation, with its fields already set.
        theObject.SetActive(false);
        var theDropdown = theObject.AddComponent<Dropdown>();
        theDropdown.AddOptions(new List<string> { "1600×900", "1280x720", "Full" });
        var theSelector = theObject.AddComponent<ScreenSizeSelectorDd>();
        theSelector.itsWindowSizeDropdown = theDropdown;
        theSelector.isSelfAvail = true;
        theDropdown.onValueChanged.AddListener(theSelector.ResizeWindow);
        theObject.SetActive(true);
        EngineLoop.RunFrames(1);
        // The selector picked entry 1, "1280x720" written with a plain x, and picking entry 0,
        // written with ×, resizes to 1600 × 900.
        Assert.Equal(1, theDropdown.value);
        theDropdown.value = 0;
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
    }

    /// <summary>
    /// Each side is compared to four decimal places, so float rounding in fractions such as 1/6
    /// still passes.
    /// </summary>
    private static void AssertRect(Rect theRect, float theX, float theY, float theWidth, float theHeight) {
        Assert.Equal(theX, theRect.x, 4);
        Assert.Equal(theY, theRect.y, 4);
        Assert.Equal(theWidth, theRect.width, 4);
        Assert.Equal(theHeight, theRect.height, 4);
    }
}
