using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests {
    /// <summary>Loads the scene with cleared prefs and runs 2 s, as the example starts.</summary>
    internal static Scene Start() {
        PlayerPrefs.DeleteAll();
        var theScene = Scene.Load();
        EngineLoop.RunSeconds(2);
        return theScene;
    }

    /// <summary>The sprite index a tile shows.</summary>
    internal static int Shown(Scene theScene, int theColumn, int theRow) {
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

    [Fact]
    public void RoundStartsWith72PiecesAndEveryTileCountsItselfAndItsNeighbours() {
        var theScene = Start();
        Assert.Equal(72, Pieces(theScene));
        for(var theRow = 0; theRow < 16; ++theRow) {
            for(var theColumn = 0; theColumn < 16; ++theColumn) {
                var theCount = 0;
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
    }
}
