/*
 * Plays the game through the StartTests helpers on its 16 by 16 board: cells are clicked, time
 * runs through EngineLoop, and the tests check cell numbers, piece counts, the message text, sound
 * output and which buttons are interactable after hits, misses, a clear, an abort, the help pages
 * and quitting.
 */
using UnityEngine;
using Xunit;
using static StartTests;

public class PlayTests {
    [Fact]
    public void HitShowsTheHitSpriteAndThenRemovesThePieceFromItsNeighboursCounts() {
        var theScene = Start();
        var theSound = Listen();
        var (theColumn, theRow) = Find(theScene, true);
        // Records the shown number of the 3 by 3 block around the cell at [x + 1, y + 1]; the
        // bounds check skips neighbours off the board, so for cell (0, 0) only four entries are
        // filled.
        var theBefore = new int[3, 3];
        for(var theY = -1; theY <= 1; ++theY) {
            for(var theX = -1; theX <= 1; ++theX) {
                if(0 <= theColumn + theX && theColumn + theX < 16 && 0 <= theRow + theY && theRow + theY < 16) {
                    theBefore[theX + 1, theY + 1] = Shown(theScene, theColumn + theX, theRow + theY);
                }
            }
        }
        theScene.Click(theColumn, theRow);
        // Straight after the click the cell shows 12 and the message stays empty; the piece is
        // gone only after a second, leaving 71 of the 72 pieces the default difficulty starts
        // with.
        Assert.Equal(12, Shown(theScene, theColumn, theRow));
        Assert.Contains("play HitSound", theSound.ToString());
        Assert.Equal("", theScene.itsMessageText.text);
        EngineLoop.RunSeconds(1);
        Assert.False(theScene.Cell(theColumn, theRow).RefExist());
        Assert.Equal(71, Pieces(theScene));
        for(var theY = -1; theY <= 1; ++theY) {
            for(var theX = -1; theX <= 1; ++theX) {
                if(0 <= theColumn + theX && theColumn + theX < 16 && 0 <= theRow + theY && theRow + theY < 16) {
                    // Every filled entry drops by exactly one, the clicked cell's own entry
                    // included.
                    Assert.Equal(theBefore[theX + 1, theY + 1] - 1, Shown(theScene, theColumn + theX, theRow + theY));
                }
            }
        }
    }

    [Fact]
    public void MissCountsEachMissAndLeavesTheBoard() {
        var theScene = Start();
        var (theColumn, theRow) = Find(theScene, false);
        var theBefore = Shown(theScene, theColumn, theRow);
        theScene.Click(theColumn, theRow);
        Assert.Equal("失敗 1回", theScene.itsMessageText.text);
        EngineLoop.RunSeconds(0.5f);
        theScene.Click(theColumn, theRow);
        Assert.Equal("失敗 2回", theScene.itsMessageText.text);
        EngineLoop.RunSeconds(0.5f);
        // Neither miss removes a piece or changes the cell's number.
        Assert.Equal(72, Pieces(theScene));
        Assert.Equal(theBefore, Shown(theScene, theColumn, theRow));
    }

    [Fact]
    public void ClearWithNoMissShowsThePerfectClearAndTheResultThenStandsBy() {
        // Starts at difficulty 2, which SettingTests ties to 48 pieces.
        var theScene = Start(2);
        ClearBoard(theScene);
        EngineLoop.RunSeconds(0.5f);
        Assert.Equal("完全クリア", theScene.itsMessageText.text);
        Assert.True(theScene.itsResultCanvas.activeSelf);
        // Two seconds after the clear the result canvas is hidden and the game stands by: restart
        // and difficulty are unlocked, abort is locked.
        EngineLoop.RunSeconds(2);
        Assert.False(theScene.itsResultCanvas.activeSelf);
        Assert.True(theScene.itsRestartButton.interactable);
        Assert.True(theScene.itsDifficultyDropdown.interactable);
        Assert.False(theScene.itsAbortButton.interactable);
    }

    [Fact]
    public void HoverCursorFollowsTheMouseOnTheBoard() {
        var theScene = Start();
        theScene.MoveMouse(3, 4);
        EngineLoop.RunFrames(1);
        var theCursor = theScene.Cell(3, 4).transform.Find("CellCursor").GetComponent<SpriteRenderer>();
        Assert.True(theCursor.enabled);
        Assert.False(theScene.Cell(4, 4).transform.Find("CellCursor").GetComponent<SpriteRenderer>().enabled);
        theScene.MoveMouseOff();
        EngineLoop.RunFrames(1);
        Assert.False(theCursor.enabled);
    }

    [Fact]
    public void RestartAfterAClearUsesTheDifficultyChosenInStandbyAndResetsTheMisses() {
        var theScene = Start(2);
        var (theColumn, theRow) = Find(theScene, false);
        theScene.Click(theColumn, theRow);
        EngineLoop.RunSeconds(0.5f);
        ClearBoard(theScene);
        EngineLoop.RunSeconds(2.5f);
        Assert.Equal("失敗 1回", theScene.itsMessageText.text);
        // Pick succeeds in standby, where the dropdown is interactable; difficulty 0 then starts
        // 96 pieces.
        Assert.True(theScene.Pick(theScene.itsDifficultyDropdown, 0));
        Assert.True(theScene.Press(theScene.itsRestartButton));
        EngineLoop.RunSeconds(1);
        Assert.Equal(96, Pieces(theScene));
        Assert.Equal("", theScene.itsMessageText.text);
        Assert.True(theScene.itsAbortButton.interactable);
        Assert.False(theScene.itsRestartButton.interactable);
        (theColumn, theRow) = Find(theScene, false);
        theScene.Click(theColumn, theRow);
        // The restart cleared the earlier miss, so this first new miss reads 1 again.
        Assert.Equal("失敗 1回", theScene.itsMessageText.text);
    }

    [Fact]
    public void AbortEmptiesTheBoardAndIgnoresClicksUntilRestart() {
        var theScene = Start();
        Assert.True(theScene.Press(theScene.itsAbortButton));
        EngineLoop.RunSeconds(0.5f);
        Assert.Equal(0, Pieces(theScene));
        // Once the board is empty cell (5, 5) shows 0, and clicking it brings up the prompt text
        // instead of a miss count.
        Assert.Equal(0, Shown(theScene, 5, 5));
        theScene.Click(5, 5);
        EngineLoop.RunSeconds(0.5f);
        Assert.Equal("駒のあるマスをクリック", theScene.itsMessageText.text);
        Assert.True(theScene.itsRestartButton.interactable);
        Assert.False(theScene.itsAbortButton.interactable);
    }

    [Fact]
    public void HelpOpensOnPage0MovesBetweenPagesAndClosingRestoresTheControls() {
        var theScene = Start();
        var theHelp = theScene.itsGameMaster.itsHelpManager;
        Assert.True(theScene.Press(theScene.itsHelpButton));
        Assert.True(theScene.itsHelpCanvas.activeSelf);
        Assert.Equal(theHelp.itsTextAsset[0].text, theScene.itsHelpText.text);
        Assert.False(theScene.itsAbortButton.interactable);
        Assert.True(theScene.Press(theScene.itsPageButtons[2]));
        Assert.Equal(theHelp.itsTextAsset[2].text, theScene.itsHelpText.text);
        // Page 2 moves the marker to x = -20, locks its own page button and unlocks page 0's.
        Assert.Equal(-20, theScene.itsHelpMarker.transform.localPosition.x);
        Assert.False(theScene.itsPageButtons[2].interactable);
        Assert.True(theScene.itsPageButtons[0].interactable);
        Assert.True(theScene.Press(theScene.itsCloseButton));
        // By 1.5 seconds after closing the canvas is hidden and abort and help are back, while
        // restart stays locked as it was before the help opened.
        EngineLoop.RunSeconds(1.5f);
        Assert.False(theScene.itsHelpCanvas.activeSelf);
        Assert.True(theScene.itsAbortButton.interactable && theScene.itsHelpButton.interactable);
        Assert.False(theScene.itsRestartButton.interactable);
    }

    [Fact]
    public void QuitEmptiesTheBoardAndQuits() {
        var theScene = Start();
        Assert.True(theScene.Press(theScene.itsQuitButton));
        // The quit message shows at once; the board empties and Application.isQuit is set within a
        // second.
        Assert.Equal("終了", theScene.itsMessageText.text);
        EngineLoop.RunSeconds(1);
        Assert.Equal(0, Pieces(theScene));
        Assert.True(Application.isQuit);
    }
}
