/*
 * Builds and runs the 256-cell board. MakeGameField clones one template cell into a 16×16 grid and
 * gives each cell its neighbours. A shuffled permutation then decides which cells exist at the
 * chosen difficulty. Cells report clicks through CellHit and CellFault. Clicks and the Restart,
 * Abort, Help and Quit commands each clear isOperationAvail and start a coroutine, and commands
 * are ignored until a sequence sets the flag again. Buttons, the click dispatcher and
 * SettingManager are switched to match whether a game is in play or finished or aborted
 * (isStandby).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameMasterController:MonoBehaviour {
    public TextAsset itsVersionText;
    public Text itsVersionDisplay;
    public Text itsMessageDisplay;
    public Button itsRestartButton;
    public Button itsAbortButton;
    public Button itsHelpButton;
    public Button itsQuitButton;
    public AudioClip itsHitSoundClip;
    public float itsHitSoundVolume;
    public AudioClip itsFailSoundClip;
    public float itsFailSoundVolume;
    public AudioClip itsClearSoundClip;
    public float itsClearSoundVolume;
    private AudioSource itsAudio;
    private MouseClickDispatcher itsMouseClickDispatcher;
    public SettingManager itsSettingManager;
    public HelpManager itsHelpManager;
    public GameObject itsResultCanvas;
    /// <summary>
    /// Four 16-sprite sets. LoadCellSprite maps face type 0 to DC, 1 to NC, 2 to DG and any other
    /// value to NG. Cells use index 0–9 for counts, 12 for a hit and 15 for the cursor.
    /// </summary>
    public Sprite[] itsCellSpriteDC=new Sprite[16];
    public Sprite[] itsCellSpriteDG=new Sprite[16];
    public Sprite[] itsCellSpriteNC=new Sprite[16];
    public Sprite[] itsCellSpriteNG=new Sprite[16];
    /// <summary>
    /// Cell i sits at column i%16 and row i/16; for example, cell 37 is at (5, 2).
    /// </summary>
    private GameCellController[] itsCellController=new GameCellController[256];
    /// <summary>
    /// Number of existing cells out of 256, indexed by the difficulty dropdown value; for example,
    /// value 1 gives 72 cells.
    /// </summary>
    private int[] itsDifficultyTable={ 96,72,48 };
    /// <summary>
    /// Stays a permutation of 0–255; it starts as the identity and is shuffled by swaps before each
    /// game.
    /// </summary>
    private int[] itsRandomTable=new int[256];
    private int itsSelectedCell=-1;
    private int itsDifficulty;
    private int itsSpriteType;
    private int itsFaultCount=0;
    /// <summary>
    /// True until the first hit or fault; while it is true, a restart keeps the message text.
    /// </summary>
    private bool isOpening=true;
    private bool isOperationAvail=false;
    /// <summary>
    /// True when no game is in play (cleared or aborted); the help sequence uses it to decide which
    /// buttons and clicks to restore.
    /// </summary>
    private bool isStandby=false;

    private void Awake() {
        itsAudio=GetComponent<AudioSource>();
        itsMouseClickDispatcher=GetComponent<MouseClickDispatcher>();

        // 乱数テーブル初期化
        for(int tv1=0;tv1<256;tv1++) {
            itsRandomTable[tv1]=tv1;
        }

        // ボタン無効化
        itsRestartButton.interactable=false;
        itsAbortButton.interactable=false;
        itsHelpButton.interactable=false;
        itsQuitButton.interactable=false;
    }

    private IEnumerator Start() {
        itsVersionDisplay.text=itsVersionText.text;
        MakeGameField();

        // Waits one frame so the cloned cells have run Start and found their renderers before
        // SetSprites uses them.
        yield return null;

        itsSettingManager.SetHost(this);
        itsSpriteType=itsSettingManager.GetFaceType();
        LoadCellSprite();

        yield return new WaitForSeconds(0.5f);

        NextRandomTable();
        itsDifficulty=itsSettingManager.GetDifficulty();
        for(int tv1=0;tv1<256;tv1++) {
            // Exactly as many cells as the threshold exist, because the table holds each value
            // once; a threshold of 72 gives 72 cells.
            itsCellController[tv1].SetExist(itsRandomTable[tv1]<itsDifficultyTable[itsDifficulty]);
        }
        // Refresh reads the neighbours' existence, so it runs only after every cell's SetExist.
        for(int tv1=0;tv1<256;tv1++) {
            itsCellController[tv1].Refresh();
        }

        isOperationAvail=true;

        itsMouseClickDispatcher.SetActive(true);
        itsSettingManager.SetOperationAvail(true);
        itsAbortButton.interactable=true;
        itsHelpButton.interactable=true;
        itsQuitButton.interactable=true;
    }

    private void LoadCellSprite() {
        Sprite[] tv1;

        switch(itsSpriteType) {
            case 0: {
                    tv1=itsCellSpriteDC;
                    break;
                }
            case 1: {
                    tv1=itsCellSpriteNC;
                    break;
                }
            case 2: {
                    tv1=itsCellSpriteDG;
                    break;
                }
            default: {
                    tv1=itsCellSpriteNG;
                    break;
                }
        }

        for(int tv2=0;tv2<256;tv2++) {
            itsCellController[tv2].SetSprites(tv1);
        }
    }

    private void MakeGameField() {
        Transform tv1=transform;
        GameObject tv2=tv1.Find("GameCell").gameObject;
        itsCellController[0]=tv2.GetComponent<GameCellController>();
        for(int tv3=1;tv3<256;tv3++) {
            int tv4=tv3%16;
            int tv5=tv3/16;
            // The template itself stays as cell 0. Clones are parented to this object and placed
            // by column and row.
            Transform tv6=Instantiate(tv2).transform;
            tv6.parent=tv1;
            tv6.localPosition=new Vector3(tv4,tv5,0);
            itsCellController[tv3]=tv6.GetComponent<GameCellController>();
        }

        // Game Fieldに隣接配列登録
        int[] tv7=new int[8];
        // Slots hold neighbour indices as offsets: 0 is +16, 1 is +17, 2 is +1, 3 is −15, 4 is
        // −16, 5 is −17, 6 is −1 and 7 is +15.
        for(int tv3=0;tv3<256;tv3++) {
            int tv4=tv3%16;
            int tv5=tv3/16;
            for(int tv8=0;tv8<8;tv8++) {
                tv7[tv8]=tv3;
            }
            if(0<tv4) {
                tv7[5]-=1;
                tv7[6]-=1;
                tv7[7]-=1;
            } else {
                // −9999 marks a slot off the grid; later ±1 or ±16 adjustments keep it negative,
                // so the check below stores null. For cell 0 only slots 0, 1 and 2 remain, as 16,
                // 17 and 1.
                tv7[5]=-9999;
                tv7[6]=-9999;
                tv7[7]=-9999;
            }
            if(tv4<15) {
                tv7[1]+=1;
                tv7[2]+=1;
                tv7[3]+=1;
            } else {
                tv7[1]=-9999;
                tv7[2]=-9999;
                tv7[3]=-9999;
            }
            if(0<tv5) {
                tv7[3]-=16;
                tv7[4]-=16;
                tv7[5]-=16;
            } else {
                tv7[3]=-9999;
                tv7[4]=-9999;
                tv7[5]=-9999;
            }
            if(tv5<15) {
                tv7[0]+=16;
                tv7[1]+=16;
                tv7[7]+=16;
            } else {
                tv7[0]=-9999;
                tv7[1]=-9999;
                tv7[7]=-9999;
            }
            GameCellController[] tv9=new GameCellController[8];
            for(int tv8=0;tv8<8;tv8++) {
                if(0<=tv7[tv8]) {
                    tv9[tv8]=itsCellController[tv7[tv8]];
                } else {
                    tv9[tv8]=null;
                }
            }
            itsCellController[tv3].SetUp(this,tv3,tv9);
        }
    }

    private void NextRandomTable() {
        for(int tv1=0;tv1<256;tv1++) {
            // Range(0,255) yields 0–254. Shifting draws at or above tv1 up by one gives any index
            // except tv1; for example, at tv1 = 10 a draw of 10 becomes 11 and a draw of 254
            // becomes 255.
            int tv2=Random.Range(0,255);
            if(tv1<=tv2) {
                tv2=tv2+1;
            }
            int tv3=itsRandomTable[tv2];
            itsRandomTable[tv2]=itsRandomTable[tv1];
            itsRandomTable[tv1]=tv3;
        }
    }

    public void CellHit(int theCellIndex) {
        // Clicks stay off until CellHitSequence ends, so a second hit cannot start while one is
        // pending.
        isOperationAvail=false;
        itsMouseClickDispatcher.SetActive(false);
        Cursor.visible=false;

        if(isOpening) {
            itsMessageDisplay.text="";
            isOpening=false;
        }

        itsAudio.PlayOneShot(itsHitSoundClip,itsHitSoundVolume);

        itsSelectedCell=theCellIndex;
        StartCoroutine("CellHitSequence");
    }

    private IEnumerator CellHitSequence() {
        int theExistCount=0;

        yield return new WaitForSeconds(0.5f);

        // GoAway removes the cell and refreshes its neighbours' counts.
        itsCellController[itsSelectedCell].GoAway();
        itsSelectedCell=-1;

        yield return new WaitForSeconds(0.3f);

        Cursor.visible=true;

        for(int tv1=0;tv1<256;tv1++) {
            if(itsCellController[tv1].RefExist()) {
                theExistCount++;
            }
        }
        // With no cell left the board is cleared: the dispatcher stays off, and after the result
        // only Restart is enabled.
        if(0<theExistCount) {
            itsMouseClickDispatcher.SetActive(true);
        } else {
            yield return new WaitForSeconds(0.5f);

            // The clear message is written only when there were no faults; otherwise the
            // fault-count message stays.
            if(itsFaultCount==0) {
                itsMessageDisplay.text="完全クリア";
            }

            itsAudio.PlayOneShot(itsClearSoundClip,itsClearSoundVolume);
            itsResultCanvas.SetActive(true);

            yield return new WaitForSeconds(1.5f);

            itsRestartButton.interactable=true;
            itsAbortButton.interactable=false;
            itsSettingManager.SetDifficultyAvail(true);
            isStandby=true;
        }
        // Set on both paths, so commands work again after either a hit or a clear.
        isOperationAvail=true;
    }

    public void CellFault(int theCellIndex) {
        isOperationAvail=false;
        itsMouseClickDispatcher.SetActive(false);

        isOpening=false;
        // Faults accumulate across a game and are reset only by a restart.
        itsFaultCount++;
        itsMessageDisplay.text="失敗 "+itsFaultCount.ToString()+"回";
        itsAudio.PlayOneShot(itsFailSoundClip,itsFailSoundVolume);
        StartCoroutine("CellFaultSequence");
    }

    private IEnumerator CellFaultSequence() {
        yield return new WaitForSeconds(0.25f);

        isOperationAvail=true;
        itsMouseClickDispatcher.SetActive(true);
    }

    public void CommandRestart() {
        if(isOperationAvail) {
            isOperationAvail=false;
            itsRestartButton.interactable=false;
            itsSettingManager.SetDifficultyAvail(false);
            StartCoroutine("GameRestartSequence");
        }
    }

    private IEnumerator GameRestartSequence() {
        // While the opening message still shows, no click has happened, so the fault count is
        // already zero and the message is kept.
        if(!isOpening) {
            itsFaultCount=0;
            itsMessageDisplay.text="";
        }

        yield return new WaitForSeconds(0.1f);

        NextRandomTable();
        // Read again here so a difficulty chosen between games takes effect.
        itsDifficulty=itsSettingManager.GetDifficulty();
        for(int tv1=0;tv1<256;tv1++) {
            itsCellController[tv1].SetExist(itsRandomTable[tv1]<itsDifficultyTable[itsDifficulty]);
        }
        for(int tv1=0;tv1<256;tv1++) {
            itsCellController[tv1].Refresh();
        }

        yield return new WaitForSeconds(0.1f);

        itsAbortButton.interactable=true;
        isStandby=false;
        isOperationAvail=true;
        itsMouseClickDispatcher.SetActive(true);
    }

    public void CommandAbort() {
        if(isOperationAvail) {
            isOperationAvail=false;
            itsAbortButton.interactable=false;
            StartCoroutine("GameAbortSequence");
        }
    }

    private IEnumerator GameAbortSequence() {
        yield return new WaitForSeconds(0.1f);

        for(int tv1=0;tv1<256;tv1++) {
            itsCellController[tv1].SetExist(false);
        }
        for(int tv1=0;tv1<256;tv1++) {
            itsCellController[tv1].Refresh();
        }

        yield return new WaitForSeconds(0.1f);

        itsSettingManager.SetDifficultyAvail(true);
        itsRestartButton.interactable=true;
        isStandby=true;

        isOperationAvail=true;
        // The board is empty after an abort, so clicks stay off until Restart.
        itsMouseClickDispatcher.SetActive(false);
    }

    public void CommandHelp() {
        if(isOperationAvail) {
            isOperationAvail=false;
            itsMouseClickDispatcher.SetActive(false);
            itsSettingManager.SetOperationAvail(false);
            itsRestartButton.interactable=false;
            itsAbortButton.interactable=false;
            itsHelpButton.interactable=false;
            itsQuitButton.interactable=false;
            StartCoroutine("GameHelpSequence");
        }
    }

    private IEnumerator GameHelpSequence() {
        itsHelpManager.OpenPage();

        yield return new WaitForSeconds(1.0f);

        // Polls every 0.1 s until HelpManager.ClosePage clears its flag.
        while(itsHelpManager.RefOpen()) {
            yield return new WaitForSeconds(0.1f);
        }

        itsSettingManager.SetOperationAvail(true);
        // Restores either Restart or Abort, and clicks, according to whether a game is in play.
        itsRestartButton.interactable=isStandby;
        itsAbortButton.interactable=!isStandby;
        itsHelpButton.interactable=true;
        itsQuitButton.interactable=true;
        isOperationAvail=true;
        itsMouseClickDispatcher.SetActive(!isStandby);
    }

    public void CommandQuit() {
        if(isOperationAvail) {
            isOperationAvail=false;
            itsMouseClickDispatcher.SetActive(false);
            itsSettingManager.SetOperationAvail(false);
            itsRestartButton.interactable=false;
            itsAbortButton.interactable=false;
            itsHelpButton.interactable=false;
            itsQuitButton.interactable=false;
            StartCoroutine("GameQuitSequence");
        }
    }

    private IEnumerator GameQuitSequence() {
        itsMessageDisplay.text="終了";

        yield return new WaitForSeconds(0.1f);

        for(int tv1=0;tv1<256;tv1++) {
            itsCellController[tv1].SetExist(false);
        }
        for(int tv1=0;tv1<256;tv1++) {
            itsCellController[tv1].Refresh();
        }

        yield return new WaitForSeconds(0.4f);

        // In the editor Application.Quit has no effect, so only a message is printed.
        // isOperationAvail is not set back, so later commands are ignored.
        if(Application.isEditor) {
            print("QUIT");
        } else {
            Application.Quit();
        }
    }

    /// <summary>
    /// SettingManager.ChangeFace calls this to swap every cell's sprite set at once.
    /// </summary>
    public void ChangeSpriteType(int theValue) {
        itsSpriteType=theValue;
        LoadCellSprite();
    }
}
