// The game's scene, built in code as the Unity scene would hold it (objects, components, inspector
// values and the UI's wiring), and the host's mouse and UI input. Art and sound are blank
// placeholders: named Sprites and AudioClips with nothing in them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds every object the host reads or drives; Load builds and starts one, and the input methods
/// below act on it between runs of frames.
/// </summary>
public class Scene {
    /// <summary>
    /// The same two-letter codes form the face dropdown's entries and the prefixes of the sprite
    /// names made by Sprites, which Program.Print reads back.
    /// </summary>
    public static readonly string[] itsFaceNames = { "DC", "NC", "DG", "NG" };
    public GameMasterController itsGameMaster;
    public MouseClickDispatcher itsDispatcher;
    public Camera itsMainCamera;
    public Camera itsBackCamera;
    public Text itsVersionText;
    public Text itsMessageText;
    public Text itsVolumeText;
    public Text itsHelpText;
    public Text itsResultText;
    public Button itsRestartButton;
    public Button itsAbortButton;
    public Button itsHelpButton;
    public Button itsQuitButton;
    public Button itsFitButton;
    public Button itsResetButton;
    public Button itsCloseButton;
    public Button[] itsPageButtons = new Button[4];
    public Dropdown itsDifficultyDropdown;
    public Dropdown itsFaceDropdown;
    public Dropdown itsSizeDropdown;
    public Slider itsVolumeSlider;
    public Image itsHelpMarker;
    public GameObject itsHelpCanvas;
    public GameObject itsResultCanvas;

    /// <summary>Unloads the last scene, builds this one with the monitor at 1920x1080 and the window at 1280x720, and begins play.</summary>
    public static Scene Load() {
        // Unload comes first, so behaviours of an earlier scene get OnDestroy and are dropped, and
        // the clock, input and screen start afresh before anything new is made.
        EngineLoop.Unload();
        // Monitor and window sizes are set before Play, so behaviours see 1920x1080 and 1280x720
        // from their first Awake and OnEnable.
        Screen.currentResolution = new Resolution { width = 1920, height = 1080 };
        Screen.SetResolution(1280, 720, false);
        var theScene = new Scene();
        theScene.Build();
        // Play comes last because Awake and OnEnable run inside it and read the fields and
        // listeners that Build sets.
        EngineLoop.Play();
        return theScene;
    }

    private void Build() {
        var theMainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        theMainCamera.transform.localPosition = new Vector3(0, 0, -10);
        itsMainCamera = theMainCamera.AddComponent<Camera>();
        // An orthographic size of 9 shows 18 world units from bottom to top, room for 16 rows one
        // unit apart running from -7.5 to 7.5.
        itsMainCamera.orthographicSize = 9;
        theMainCamera.AddComponent<ScreenManagerCamera>();
        var theBackCamera = new GameObject("Back Camera");
        itsBackCamera = theBackCamera.AddComponent<Camera>();
        // The back camera carries the ScreenManager, whose standard size matches the 1280x720
        // window Load sets.
        theBackCamera.AddComponent<ScreenManager>().itsStandardSize = new Vector2Int(1280, 720);

        itsVersionText = Ui<Text>("VersionText", null);
        itsMessageText = Ui<Text>("MessageText", null);
        itsMessageText.text = "駒のあるマスをクリック";
        itsRestartButton = Ui<Button>("RestartButton", null);
        itsAbortButton = Ui<Button>("AbortButton", null);
        itsHelpButton = Ui<Button>("HelpButton", null);
        itsQuitButton = Ui<Button>("QuitButton", null);
        itsDifficultyDropdown = Ui<Dropdown>("DifficultyDropdown", null);
        itsDifficultyDropdown.AddOptions(new List<string> { "96個", "72個", "48個" });
        itsFaceDropdown = Ui<Dropdown>("FaceDropdown", null);
        itsFaceDropdown.AddOptions(new List<string>(itsFaceNames));
        itsSizeDropdown = Ui<Dropdown>("WindowSizeDropdown", null);
        // Four entries; the last stands for full screen rather than a window size.
        itsSizeDropdown.AddOptions(new List<string> { "1280x720", "1600x900", "1920x1080", "フルスクリーン" });
        itsFitButton = Ui<Button>("FitButton", null);
        itsResetButton = Ui<Button>("ResetButton", null);
        itsVolumeSlider = Ui<Slider>("VolumeSlider", null);
        // Matches the 0-1000 range of the volume command; the minimum is not set here.
        itsVolumeSlider.maxValue = 1000;
        itsVolumeText = Ui<Text>("VolumeText", null);

        // The settings components share one object, each given the controls it reads; their
        // listeners are added at the end of Build.
        var theSetting = new GameObject("Setting");
        var theSettingManager = theSetting.AddComponent<SettingManager>();
        theSettingManager.itsDifficultyDropdown = itsDifficultyDropdown;
        theSettingManager.itsFaceDropdown = itsFaceDropdown;
        var theSizeSelector = theSetting.AddComponent<ScreenSizeSelectorDd>();
        theSizeSelector.itsWindowSizeDropdown = itsSizeDropdown;
        theSizeSelector.itsFitWindowButton = itsFitButton;
        theSizeSelector.itsFitScale = 1;
        var theVolumeSetting = theSetting.AddComponent<AudioVolumeSettingSd>();
        theVolumeSetting.itsAudioVolumeSlider = itsVolumeSlider;
        theVolumeSetting.itsAudioVolumeDisplay = itsVolumeText;
        var theVolumeManager = theSetting.AddComponent<AudioVolumeManager>();
        theVolumeManager.itsPrefsKey = "UserPrefs_AudioVolume";
        theVolumeManager.itsDefaultPosition = 800;
        theSetting.AddComponent<LoopAudio>();
        // A looping source with a blank clip, serving as the scene's test sound.
        var theTestAudio = theSetting.AddComponent<AudioSource>();
        theTestAudio.clip = new AudioClip { name = "TestSound" };
        theTestAudio.loop = true;

        itsHelpCanvas = new GameObject("HelpCanvas");
        var theHelp = new GameObject("HelpPanel");
        theHelp.transform.parent = itsHelpCanvas.transform;
        var theHelpManager = theHelp.AddComponent<HelpManager>();
        itsHelpMarker = Ui<Image>("HelpMarker", theHelp);
        theHelpManager.itsHelpMarker = itsHelpMarker;
        for(var i = 0; i < 4; ++i) {
            // Copied on each pass because the lambda below would otherwise capture the single loop
            // variable i and see 4 whenever a page button is clicked.
            var thePage = i;
            itsPageButtons[i] = Ui<Button>("PageButton" + i, theHelp);
            itsPageButtons[i].onClick.AddListener(() => theHelpManager.MovePage(thePage));
            theHelpManager.itsPageButton[i] = itsPageButtons[i];
            // Help pages come from Resources/Help0.txt to Help3.txt beside the executable; a
            // missing file throws while the scene is built.
            theHelpManager.itsTextAsset[i] = new TextAsset(Resource("Help" + i + ".txt")) { name = "Help" + i };
        }
        itsHelpText = Ui<Text>("HelpText", theHelp);
        theHelpManager.itsHelpText = itsHelpText;
        itsCloseButton = Ui<Button>("CloseButton", theHelp);
        itsCloseButton.onClick.AddListener(theHelpManager.ClosePage);
        // Hidden after its children are made, so Play leaves its behaviours unawoken and Press
        // refuses the page and close buttons until the help canvas is shown.
        itsHelpCanvas.SetActive(false);

        itsResultCanvas = new GameObject("ResultCanvas");
        itsResultCanvas.AddComponent<ResultCanvasAction>();
        itsResultText = Ui<Text>("ResultText", itsResultCanvas);
        itsResultText.text = "クリア";
        // Hidden like the help canvas; Program prints the result only while it is active.
        itsResultCanvas.SetActive(false);

        var theMaster = new GameObject("GameMaster");
        // With the master at (-7.5, -7.5), tile (c, r) sits at master + (c, r) as MoveMouse
        // assumes, so the board runs from -7.5 to 7.5 about the origin.
        theMaster.transform.localPosition = new Vector3(-7.5f, -7.5f, 0);
        // Only one GameCell, with its CellCursor child, is built here; Cell and Print look tiles
        // up under the master by names GameCell_000 to GameCell_255.
        var theCell = new GameObject("GameCell");
        theCell.transform.parent = theMaster.transform;
        theCell.AddComponent<SpriteRenderer>();
        theCell.AddComponent<BoxCollider2D>();
        theCell.AddComponent<MouseClickReceiver>().isEnterMessageEnable = true;
        theCell.AddComponent<GameCellController>();
        var theCursor = new GameObject("CellCursor");
        theCursor.transform.parent = theCell.transform;
        theCursor.AddComponent<SpriteRenderer>();
        itsGameMaster = theMaster.AddComponent<GameMasterController>();
        theMaster.AddComponent<AudioSource>();
        itsDispatcher = theMaster.AddComponent<MouseClickDispatcher>();
        itsGameMaster.itsVersionText = new TextAsset(Resource("Version.txt")) { name = "Version" };
        itsGameMaster.itsVersionDisplay = itsVersionText;
        itsGameMaster.itsMessageDisplay = itsMessageText;
        itsGameMaster.itsRestartButton = itsRestartButton;
        itsGameMaster.itsAbortButton = itsAbortButton;
        itsGameMaster.itsHelpButton = itsHelpButton;
        itsGameMaster.itsQuitButton = itsQuitButton;
        itsGameMaster.itsHitSoundClip = new AudioClip { name = "HitSound" };
        itsGameMaster.itsHitSoundVolume = 1;
        itsGameMaster.itsFailSoundClip = new AudioClip { name = "FailSound" };
        itsGameMaster.itsFailSoundVolume = 1;
        itsGameMaster.itsClearSoundClip = new AudioClip { name = "ClearSound" };
        itsGameMaster.itsClearSoundVolume = 1;
        itsGameMaster.itsSettingManager = theSettingManager;
        itsGameMaster.itsHelpManager = theHelpManager;
        itsGameMaster.itsResultCanvas = itsResultCanvas;
        // One array of 16 sprites for each face code.
        itsGameMaster.itsCellSpriteDC = Sprites("DC");
        itsGameMaster.itsCellSpriteNC = Sprites("NC");
        itsGameMaster.itsCellSpriteDG = Sprites("DG");
        itsGameMaster.itsCellSpriteNG = Sprites("NG");

        // Listeners are added last, once both the controls and their handlers exist, as the
        // inspector's OnClick and OnValueChanged lists would hold them.
        itsRestartButton.onClick.AddListener(itsGameMaster.CommandRestart);
        itsAbortButton.onClick.AddListener(itsGameMaster.CommandAbort);
        itsHelpButton.onClick.AddListener(itsGameMaster.CommandHelp);
        itsQuitButton.onClick.AddListener(itsGameMaster.CommandQuit);
        itsDifficultyDropdown.onValueChanged.AddListener(theSettingManager.ChangeDifficulty);
        itsFaceDropdown.onValueChanged.AddListener(theSettingManager.ChangeFace);
        itsSizeDropdown.onValueChanged.AddListener(theSizeSelector.ResizeWindow);
        itsFitButton.onClick.AddListener(theSizeSelector.FitWindow);
        itsResetButton.onClick.AddListener(theSizeSelector.ResetWindow);
        itsVolumeSlider.onValueChanged.AddListener(theVolumeSetting.ChangeAudioVolume);
    }

    /// <summary>
    /// Every UI object gets a RectTransform before its own component; a null parent leaves it a
    /// root object, which Play activates directly.
    /// </summary>
    private static T Ui<T>(string theName, GameObject theParent) where T : Component, new() {
        var theObject = new GameObject(theName);
        theObject.AddComponent<RectTransform>();
        if(theParent) {
            theObject.transform.parent = theParent.transform;
        }
        return theObject.AddComponent<T>();
    }

    private static Sprite[] Sprites(string theFace) {
        var theSprites = new Sprite[16];
        for(var i = 0; i < 16; ++i) {
            // Names run DC_00 to DC_15; the two-digit index keeps the prefix at three characters,
            // so Print's Substring(3) yields the index and Substring(0, 2) the face.
            theSprites[i] = new Sprite { name = theFace + "_" + i.ToString("D2") };
        }
        return theSprites;
    }

    private static string Resource(string theFile) {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", theFile)).TrimEnd();
    }

    //■以下ホストの入力
    /// <summary>The tile at column 0-15 (left to right) and row 0-15 (bottom to top).</summary>
    public GameCellController Cell(int theColumn, int theRow) {
        // The child index is row * 16 + column in three digits: column 3, row 2 gives
        // GameCell_035.
        return itsGameMaster.transform.Find("GameCell_" + (theRow * 16 + theColumn).ToString("D3")).GetComponent<GameCellController>();
    }

    public void MoveMouse(int theColumn, int theRow) {
        // Tile (0, 0) lies at the master's position (-7.5, -7.5, 0); the main camera turns that
        // world point into a screen point.
        Input.mousePosition = itsMainCamera.WorldToScreenPoint(itsGameMaster.transform.position + new Vector3(theColumn, theRow, 0));
    }

    /// <summary>Moves the mouse to the window's corner, off the board.</summary>
    public void MoveMouseOff() {
        Input.mousePosition = new Vector3(0, 0, 0);
    }

    /// <summary>Moves the mouse over the tile, presses the left button for one frame and releases it.</summary>
    public void Click(int theColumn, int theRow) {
        MoveMouse(theColumn, theRow);
        // The button is held across exactly one frame: that frame sees GetMouseButtonDown true,
        // and the release is seen by the next frame the caller runs.
        Input.SetMouseButton(0, true);
        EngineLoop.RunFrames(1);
        Input.SetMouseButton(0, false);
    }

    /// <summary>False, doing nothing, when the control is not interactable or not shown.</summary>
    public bool Press(Button theButton) {
        // The pointer goes to the corner first, so it does not rest over a tile while a control is
        // used.
        MoveMouseOff();
        if(!theButton.interactable || !theButton.gameObject.activeInHierarchy) {
            return false;
        }
        // Listeners run at once, outside any frame; the caller's later run of frames lets the game
        // react.
        theButton.onClick.Invoke();
        return true;
    }

    public bool Pick(Dropdown theDropdown, int theIndex) {
        MoveMouseOff();
        // Only interactable is checked here; unlike Press, a dropdown on a hidden object can still
        // be picked.
        if(!theDropdown.interactable) {
            return false;
        }
        theDropdown.value = theIndex;
        return true;
    }

    /// <summary>Drags the slider to theValue with the left button held, then lets go.</summary>
    public bool Drag(Slider theSlider, float theValue) {
        MoveMouseOff();
        if(!theSlider.interactable) {
            return false;
        }
        // The button is held for one frame before the value changes and for 0.25 s, 15 frames,
        // after it, so the slider is seen as held while its value moves.
        Input.SetMouseButton(0, true);
        EngineLoop.RunFrames(1);
        theSlider.value = theValue;
        EngineLoop.RunSeconds(0.25f);
        Input.SetMouseButton(0, false);
        return true;
    }
}
