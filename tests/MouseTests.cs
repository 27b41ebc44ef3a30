/*
 * Drives MouseClickReceiver through Input and the engine loop: a Probe object with a box collider
 * sits under the mouse, buttons are pressed and released frame by frame, and each test checks
 * which click, hold and enter calls come out, as messages to the Probe or as delegate calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static StartTests;

/// <summary>The game's dispatcher and a receiver of the test's own, beside the board.</summary>
public class MouseTests {
    public class Probe : MonoBehaviour {
        public List<string> itsMessages = new List<string>();

        private void MouseClick(int theButton) {
            itsMessages.Add("click " + theButton);
        }

        private void MouseHold(int theButton) {
            itsMessages.Add("hold " + theButton);
        }
    }

    private static MouseClickReceiver MakeReceiver(Scene theScene, out Probe theProbe) {
        var theObject = new GameObject("Probe");
        theObject.transform.localPosition = new Vector3(12, 0, 0);
        theObject.AddComponent<BoxCollider2D>();
        theProbe = theObject.AddComponent<Probe>();
        // Puts the mouse on the object's screen point, so the point test in Physics2D.Raycast
        // lands inside its 1 by 1 box.
        Input.mousePosition = theScene.itsMainCamera.WorldToScreenPoint(theObject.transform.position);
        return theObject.AddComponent<MouseClickReceiver>();
    }

    /// <summary>
    /// Holds the button for theFrames frames, then runs one frame with it released.
    /// </summary>
    private static void Press(int theButton, int theFrames) {
        Input.SetMouseButton(theButton, true);
        EngineLoop.RunFrames(theFrames);
        Input.SetMouseButton(theButton, false);
        EngineLoop.RunFrames(1);
    }

    [Fact]
    public void DoubleClicksRightClicksAndHoldsReachTheReceiverAsItAllows() {
        var theScene = Start();
        var theReceiver = MakeReceiver(theScene, out var theProbe);
        Press(0, 1);
        Press(0, 1);
        EngineLoop.RunSeconds(1);
        Press(1, 1);
        // The second quick press arrives as click 10, the button plus ten, and the right press
        // adds nothing while isRightClickEnable is off.
        Assert.Equal(new[] { "click 0", "click 10" }, theProbe.itsMessages);
        theReceiver.isRightClickEnable = true;
        EngineLoop.RunSeconds(1);
        Press(1, 1);
        Assert.Equal("click 1", theProbe.itsMessages[2]);
        theProbe.itsMessages.Clear();
        // With both the dispatcher's and the receiver's hold flags set, a 4-frame press yields one
        // click and then three holds.
        theScene.itsDispatcher.isHoldMessageEnable = true;
        theReceiver.isHoldMessageEnable = true;
        EngineLoop.RunSeconds(1);
        Press(0, 4);
        EngineLoop.RunFrames(2);
        Assert.Equal(new[] { "click 0", "hold 0", "hold 0", "hold 0" }, theProbe.itsMessages);
    }

    [Fact]
    public void SetDelegateSendsToTheDelegatesInsteadOfMessages() {
        var theScene = Start();
        var theReceiver = MakeReceiver(theScene, out var theProbe);
        var theCalls = new List<string>();
        theReceiver.isEnterMessageEnable = true;
        theReceiver.SetDelegate(theButton => theCalls.Add("click " + theButton), null, isIn => theCalls.Add("enter " + isIn), null);
        Press(0, 1);
        theScene.MoveMouseOff();
        EngineLoop.RunFrames(1);
        Assert.Equal(new[] { "enter True", "click 0", "enter False" }, theCalls);
        Assert.Empty(theProbe.itsMessages);
    }
}
