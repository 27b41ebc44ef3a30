/*
 * Runs one cell of the 16×16 grid. GameMasterController calls SetUp with the cell's eight
 * neighbours, then calls SetSprites, SetExist and Refresh. The sprite index is the number of
 * existing cells among the cell and its neighbours. Clicking an existing cell marks it hit and
 * reports to the host, which later calls GoAway to remove it.
 */
using UnityEngine;

public class GameCellController:MonoBehaviour {
    private SpriteRenderer itsRenderer;
    private SpriteRenderer itsCursorRenderer;
    private GameMasterController itsHost;
    private int itsCellIndex;
    private GameCellController[] itsNeighbors;
    private Sprite[] itsSprites;
    private int itsCount;
    private bool isExist;
    private bool isHit;

    private void Start() {
        itsRenderer=GetComponent<SpriteRenderer>();
        itsCursorRenderer=transform.Find("CellCursor").GetComponent<SpriteRenderer>();
        itsCursorRenderer.enabled=false;
    }

    private void ShowSprite() {
        // A hit cell shows sprite 12; otherwise the count, from 0 to 9, selects the sprite.
        itsRenderer.sprite=itsSprites[isHit?12:itsCount];
    }

    public void SetExist(bool theValue) {
        isExist=theValue;
    }

    public void Refresh() {
        // For example, an existing cell with three existing neighbours shows sprite 4; null
        // neighbours at the grid edge are skipped.
        itsCount=isExist?1:0;
        for(int tv1=0;tv1<8;tv1++) {
            if(itsNeighbors[tv1]!=null&&itsNeighbors[tv1].RefExist()) {
                itsCount++;
            }
        }
        ShowSprite();
    }

    public void MouseClick(int theButton) {
        if(isExist) {
            isHit=true;
            itsHost.CellHit(itsCellIndex);
            Refresh();
        } else {
            itsHost.CellFault(itsCellIndex);
        }
    }

    public void GoAway() {
        if(isExist&&isHit) {
            isExist=false;
            isHit=false;
            Refresh();
            // Each neighbour counted this cell, so each must recount now that it is gone.
            for(int tv1=0;tv1<8;tv1++) {
                if(itsNeighbors[tv1]!=null) {
                    itsNeighbors[tv1].Refresh();
                }
            }
        }
    }

    public void SetUp(GameMasterController theHost,int theIndex,GameCellController[] theNeighbors) {
        itsHost=theHost;
        itsCellIndex=theIndex;
        itsNeighbors=theNeighbors;
        name="GameCell_"+itsCellIndex.ToString("D3");
    }

    public void SetSprites(Sprite[] theSprites) {
        itsSprites=theSprites;
        ShowSprite();
        itsCursorRenderer.sprite=itsSprites[15];
    }

    public bool RefExist() {
        return isExist;
    }

    public void MouseEnter() {
        itsCursorRenderer.enabled=true;
    }

    public void MouseExit() {
        itsCursorRenderer.enabled=false;
    }
}
