// The host's part: loads the scene, runs 2 s and prints what the screen would show; then turns each
// typed command into mouse and UI input, runs 3 s and prints it again, until the input ends or the
// game quits.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
    /// <summary>
    /// Printed whenever Run rejects a command; the ranges given here are the ones Run checks before
    /// acting.
    /// </summary>
    private const string itsCommandList = "commands: click C R (column 0-15 left to right, row 0-15 bottom to top) | restart | abort | help | page N (0-3) | close | quit"
        + " | difficulty N (0-2) | face N (0-3) | size N (an entry of the size list) | fit | reset | volume N (0-1000) | window W H";

    public static void Main() {
        Console.OutputEncoding = Encoding.UTF8;
        var theScene = Scene.Load();
        EngineLoop.RunSeconds(2);
        Print(theScene);
        string theLine;
        // Application.isQuit is tested first, so once the quit command has set it no further line
        // is read; a null from ReadLine means the input has ended.
        while(!Application.isQuit && (theLine = Console.ReadLine()) != null) {
            // Runs of spaces give no empty words, so a line of blanks yields no words and is
            // skipped before it is echoed.
            var theWords = theLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if(theWords.Length == 0) {
                continue;
            }
            Console.WriteLine("> " + theLine.Trim());
            // Only an accepted command lets 3 s of game time pass and reprints the scene; a
            // rejected one leaves the game untouched and shows the list instead.
            if(Run(theScene, theWords)) {
                EngineLoop.RunSeconds(3);
                Print(theScene);
            } else {
                Console.WriteLine(itsCommandList);
            }
        }
    }

    /// <summary>False for an unknown command or a bad number.</summary>
    private static bool Run(Scene theScene, string[] theWords) {
        // Every word after the first must be a whole number, or the command is rejected before
        // anything runs.
        var theNumbers = new int[theWords.Length - 1];
        for(var i = 0; i < theNumbers.Length; ++i) {
            if(!int.TryParse(theWords[i + 1], out theNumbers[i])) {
                return false;
            }
        }
        var theValue = 0 < theNumbers.Length ? theNumbers[0] : 0;
        // The key joins the command word and the count of numbers, so 'click 3 4' gives 'click 2',
        // while 'click 3' gives 'click 1', matches no case and falls to the final false.
        switch(theWords[0] + " " + theNumbers.Length) {
            case "click 2":
                // Both column and row must lie in 0-15; Click runs one frame itself before the 3 s
                // that Main adds.
                if(!IsIn(theValue, 16) || !IsIn(theNumbers[1], 16)) {
                    return false;
                }
                theScene.Click(theValue, theNumbers[1]);
                return true;
            case "restart 0":
                // Say returns true even when the button is disabled, so the command still counts
                // as accepted: a note is printed, then time runs and the scene is printed.
                return Say(theScene.Press(theScene.itsRestartButton), "Restart");
            case "abort 0":
                return Say(theScene.Press(theScene.itsAbortButton), "Abort");
            case "help 0":
                return Say(theScene.Press(theScene.itsHelpButton), "Help");
            case "quit 0":
                return Say(theScene.Press(theScene.itsQuitButton), "Quit");
            case "fit 0":
                return Say(theScene.Press(theScene.itsFitButton), "Fit");
            case "reset 0":
                return Say(theScene.Press(theScene.itsResetButton), "Reset");
            case "close 0":
                return Say(theScene.Press(theScene.itsCloseButton), "Close");
            case "page 1":
                // IsIn comes first and && stops on false, so a page outside 0-3 is rejected before
                // it can index itsPageButtons.
                return IsIn(theValue, 4) && Say(theScene.Press(theScene.itsPageButtons[theValue]), "Page " + theValue);
            case "difficulty 1":
                return IsIn(theValue, theScene.itsDifficultyDropdown.options.Count) && Say(theScene.Pick(theScene.itsDifficultyDropdown, theValue), "Difficulty");
            case "face 1":
                return IsIn(theValue, theScene.itsFaceDropdown.options.Count) && Say(theScene.Pick(theScene.itsFaceDropdown, theValue), "Face");
            case "size 1":
                return IsIn(theValue, theScene.itsSizeDropdown.options.Count) && Say(theScene.Pick(theScene.itsSizeDropdown, theValue), "Size");
            case "volume 1":
                return IsIn(theValue, 1001) && Say(theScene.Drag(theScene.itsVolumeSlider, theValue), "Volume");
            case "window 2":
                // Both sizes must be positive; the window is set on Screen directly rather than
                // through a control, so this command is never reported as unavailable.
                if(theValue <= 0 || theNumbers[1] <= 0) {
                    return false;
                }
                Screen.SetResolution(theValue, theNumbers[1], false);
                return true;
        }
        return false;
    }

    private static bool IsIn(int theValue, int theCount) {
        return 0 <= theValue && theValue < theCount;
    }

    private static bool Say(bool isDone, string theControl) {
        if(!isDone) {
            Console.WriteLine(theControl + " is not available now: nothing happens.");
        }
        return true;
    }

    private static string State(Selectable theControl) {
        return theControl.interactable ? "[on]" : "[off]";
    }

    /// <summary>
    /// Each option follows a space and the selected one is wrapped in angle brackets: options A, B,
    /// C with value 1 give ' A &lt;B&gt; C', then ' [on]' or ' [off]'.
    /// </summary>
    private static string Entries(Dropdown theDropdown) {
        var theResult = new StringBuilder();
        for(var i = 0; i < theDropdown.options.Count; ++i) {
            var theText = theDropdown.options[i].text;
            theResult.Append(i == theDropdown.value ? " <" + theText + ">" : " " + theText);
        }
        return theResult + " " + State(theDropdown);
    }

    private static void Print(Scene theScene) {
        Console.WriteLine("== " + Time.time.ToString("0.00") + " s  version: " + theScene.itsVersionText.text + "  message: " + theScene.itsMessageText.text);
        Console.WriteLine("Restart " + State(theScene.itsRestartButton) + "  Abort " + State(theScene.itsAbortButton)
            + "  Help " + State(theScene.itsHelpButton) + "  Quit " + State(theScene.itsQuitButton));
        Console.WriteLine("difficulty:" + Entries(theScene.itsDifficultyDropdown) + "  face:" + Entries(theScene.itsFaceDropdown));
        Console.WriteLine("volume: " + theScene.itsVolumeText.text + " " + State(theScene.itsVolumeSlider));
        Console.WriteLine("window: " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : "")
            + "  size:" + Entries(theScene.itsSizeDropdown) + "  Fit " + State(theScene.itsFitButton) + "  Reset " + State(theScene.itsResetButton));
        // The face shown is the first two letters of the sprite name on tile (0, 0), as 'DC' from
        // 'DC_05'; with no sprite the result is null and prints as nothing.
        var theFace = theScene.Cell(0, 0).GetComponent<SpriteRenderer>().sprite?.name.Substring(0, 2);
        Console.WriteLine("board (" + theFace + "; * a hit, > the cursor):");
        for(var theRow = 15; 0 <= theRow; --theRow) {
            var theText = new StringBuilder(theRow.ToString().PadLeft(2) + " ");
            for(var theColumn = 0; theColumn < 16; ++theColumn) {
                var theCell = theScene.Cell(theColumn, theRow);
                var theSprite = theCell.GetComponent<SpriteRenderer>().sprite;
                // The number after the three-character prefix is the sprite's index, so 'NG_12'
                // gives 12, printed as '*'; a tile with no sprite gives -1, printed as '.'.
                var theIndex = theSprite ? int.Parse(theSprite.name.Substring(3)) : -1;
                // Each tile takes two characters: '>' when its CellCursor child's renderer is
                // enabled, else a blank, then the tile's mark.
                theText.Append(theCell.transform.Find("CellCursor").GetComponent<SpriteRenderer>().enabled ? ">" : " ");
                theText.Append(theIndex < 0 ? "." : theIndex == 12 ? "*" : theIndex.ToString());
            }
            Console.WriteLine(theText);
        }
        // Only the last digit of each column number is shown, so columns 10-15 read 0-5.
        Console.WriteLine("    0 1 2 3 4 5 6 7 8 9 0 1 2 3 4 5");
        if(theScene.itsHelpCanvas.activeSelf) {
            // The open page is taken as the first page button that is not interactable; if all are
            // interactable the index is -1.
            var thePage = Array.FindIndex(theScene.itsPageButtons, theButton => !theButton.interactable);
            Console.WriteLine("help: page " + thePage + "  Close " + State(theScene.itsCloseButton));
            Console.WriteLine(theScene.itsHelpText.text);
        }
        if(theScene.itsResultCanvas.activeSelf) {
            Console.WriteLine("result: " + theScene.itsResultText.text + " (alpha " + theScene.itsResultText.color.a.ToString("0.00") + ")");
        }
    }
}
