/*
 * Tests for a 16 by 16 board scene, where each tile shows how many pieces lie in the 3 by 3 block
 * around it, counting itself. Each test loads the scene through Start with cleared prefs and reads
 * tiles through the helpers. The helpers walk all 256 tiles with an index i, taking column i % 16
 * and row i / 16, so i = 17 gives (1, 1).
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests {
    /// <summary>Loads the scene with cleared prefs (and a saved difficulty, if given) and runs 2 s, as the example starts.</summary>
    internal static Scene Start(int theDifficulty = -1) {
        // Clearing first keeps prefs from an earlier test out of this run; a negative difficulty
        // stores none.
        PlayerPrefs.DeleteAll();
        if(0 <= theDifficulty) {
            PlayerPrefs.SetInt("UserPrefs_Difficulty", theDifficulty);
        }
        var theScene = Scene.Load();
        EngineLoop.RunSeconds(2);
        return theScene;
    }

    /// <summary>The sprite index a tile shows.</summary>
    internal static int Shown(Scene theScene, int theColumn, int theRow) {
        // The sprite name is read as digits from its fourth character on; int.Parse throws if they
        // are not a number.
        return int.Parse(theScene.Cell(theColumn, theRow).GetComponent<SpriteRenderer>().sprite.name.Substring(3));
    }

    internal static int Pieces(Scene theScene) {
        var theCount = 0;
        for(var i = 0; i < 256; ++i) {
            if(theScene.Cell(i % 16, i / 16).RefExist()) {
                ++theCount;
            }
        }
        return theCount;
    }

    /// <summary>The first tile, from the bottom left, that holds a piece (or not).</summary>
    internal static (int, int) Find(Scene theScene, bool isExist) {
        var i = 0;
        // Scans row by row from (0, 0) and stops at the first match.
        while(theScene.Cell(i % 16, i / 16).RefExist() != isExist) {
            ++i;
        }
        return (i % 16, i / 16);
    }

    /// <summary>Hits every piece, waiting out each hit's sequence.</summary>
    internal static void ClearBoard(Scene theScene) {
        for(var i = 0; i < 256; ++i) {
            // Each tile is checked when the loop reaches it, so pieces removed by earlier hits are
            // skipped.
            if(theScene.Cell(i % 16, i / 16).RefExist()) {
                theScene.Click(i % 16, i / 16);
                EngineLoop.RunSeconds(0.9f);
            }
        }
    }

    /// <summary>What the stand-in's audio prints from here on.</summary>
    internal static StringWriter Listen() {
        var theWriter = new StringWriter();
        // Console.Out stays redirected after this returns.
        Console.SetOut(theWriter);
        return theWriter;
    }

    [Fact]
    public void RoundStartsWith72PiecesAndEveryTileCountsItselfAndItsNeighbours() {
        var theScene = Start();
        Assert.Equal(72, Pieces(theScene));
        for(var theRow = 0; theRow < 16; ++theRow) {
            for(var theColumn = 0; theColumn < 16; ++theColumn) {
                var theCount = 0;
                // The window is clipped to the board, so a corner tile counts only a 2 by 2 block.
                for(var theY = theRow - 1; theY <= theRow + 1; ++theY) {
                    for(var theX = theColumn - 1; theX <= theColumn + 1; ++theX) {
                        if(0 <= theX && theX < 16 && 0 <= theY && theY < 16 && theScene.Cell(theX, theY).RefExist()) {
                            ++theCount;
                        }
                    }
                }
                Assert.Equal(theCount, Shown(theScene, theColumn, theRow));
            }
        }
        Assert.Equal("ver. 1.0", theScene.itsVersionText.text);
        Assert.True(theScene.itsAbortButton.interactable && theScene.itsHelpButton.interactable && theScene.itsQuitButton.interactable);
        Assert.False(theScene.itsRestartButton.interactable);
    }

    [Fact]
    public void BorderTilesCountOnlyTheNeighboursOnTheBoard() {
        var theScene = Start();
        for(var i = 0; i < 256; ++i) {
            theScene.Cell(i % 16, i / 16).SetExist(true);
        }
        // Refresh runs only after every tile is set, so each count sees the full board.
        for(var i = 0; i < 256; ++i) {
            theScene.Cell(i % 16, i / 16).Refresh();
        }
        // A full board gives 4 at corners (2 by 2), 6 on edges (2 by 3) and 9 inside.
        Assert.Equal(4, Shown(theScene, 0, 0));
        Assert.Equal(4, Shown(theScene, 15, 15));
        Assert.Equal(4, Shown(theScene, 15, 0));
        Assert.Equal(4, Shown(theScene, 0, 15));
        Assert.Equal(6, Shown(theScene, 0, 7));
        Assert.Equal(6, Shown(theScene, 15, 7));
        Assert.Equal(6, Shown(theScene, 7, 0));
        Assert.Equal(6, Shown(theScene, 7, 15));
        Assert.Equal(9, Shown(theScene, 7, 7));
    }
}
