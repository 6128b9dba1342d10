/*
 * Drives the tutorial's on-screen text and routes player input to the checkpoints. Start shows the
 * first message and subscribes five handlers to PlayerControls. It also collects the
 * TutorialCheckpoints under this object. Each handler calls the matching method on all of them,
 * and each checkpoint decides whether it is waiting for that input. Checkpoints call
 * NextInstruction when the runner reaches them, and each call steps one entry through the fixed
 * message list. The text shown therefore depends on how many checkpoints have advanced it, not on
 * which ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour {

    [SerializeField]
    Text                instructionLabel    = null;

    /// <summary>
    /// Start shows index 0. Each NextInstruction call moves one entry on, so checkpoints that call
    /// it must be reached in this order for the text to fit.
    /// </summary>
    readonly string[]   messages            = new string[] {"Let's play!!\nYour objective is to run as far as possible. Compete on leaderboard for the distance covered.",
                                                            "Slide to avoid high obstacles. You can also slide to avoid obstacles which are too high to jump.\nSwipe down to slide.",
                                                            "Jump to avoid falling into the ditch.\nSwipe up to jump.",
                                                            "You can double jump to avoid higher obstacles or get more collectables.\nSwipe up twice to double jump.",
                                                            "Avoid hazardous elements like fire which can kill you instantly.\nSwipe up to continue.",
                                                            "Long press to fly\nBut you can fly only for limited time. Keep watch on the flight bar.", 
                                                            "Congratulations! You can now play the game from the main menu."};

    [SerializeField]
    PlayerControls      playerInputController = null;

    TutorialCheckpoint[]    checkpoints     = null;

    int instructionCounter = 0;

	void Start ()
    {
        UpdateLabel(0);

        // Without a PlayerControls reference, no input reaches the checkpoints, so SWIPE and
        // LONGTOUCH checkpoints stay waiting with movement disabled.
        if (playerInputController == null) {
            Debug.LogWarning("PlayerControls script is not attched to the moving component");
        } else {
            playerInputController.RegisterEvent(PlayerControls.Swipe.Up,                new PlayerControls.ScreenControlEvents(OnSwipeUp));
            playerInputController.RegisterEvent(PlayerControls.Swipe.Down,              new PlayerControls.ScreenControlEvents(OnSwipeDown));
            playerInputController.RegisterEvent(PlayerControls.Swipe.TapHold,           new PlayerControls.ScreenControlEvents(OnTouchHold));
            playerInputController.RegisterEvent(PlayerControls.Swipe.LongTapRelease,    new PlayerControls.ScreenControlEvents(OnLongTouchRelease));
            playerInputController.RegisterEvent(PlayerControls.Swipe.LongTapStart,      new PlayerControls.ScreenControlEvents(OnLongTouchStart));
        }



        // Passing no includeInactive argument leaves out inactive checkpoints, so they never
        // receive input.
        checkpoints = GetComponentsInChildren<TutorialCheckpoint>();
    }


    /// <summary>
    /// Shows nothing when no label is set. position is not range-checked, so it must be a valid
    /// index into messages.
    /// </summary>
    void UpdateLabel(int position) {
        if (instructionLabel == null)
            return;

        instructionLabel.text = messages[position];

    }

    public void NextInstruction() {

        if (instructionLabel == null)
            return;

        // The counter only advances while a label exists. For example, with seven messages the
        // sixth call shows index 6, and a seventh call logs a warning while the counter keeps
        // growing.
        instructionCounter++;
        if (instructionCounter > 0 && instructionCounter < messages.Length)
            instructionLabel.text = messages[instructionCounter];
        else
            Debug.LogWarning("=> TutorialManager :: NextInstruction :: Invalid instruction index");

    }

    /// <summary>
    /// The args from PlayerControls are ignored; every checkpoint receives every input and filters
    /// it itself.
    /// </summary>
    void OnSwipeUp(params object[] args) {
        for(int i = 0; i < checkpoints.Length; i++)
            checkpoints[i].OnSwipeUp();
    }
    void OnSwipeDown(params object[] args) {
        for(int i = 0; i < checkpoints.Length; i++)
            checkpoints[i].OnSwipeDown();
    }

    void OnTouchHold(params object[] args) {
        for(int i = 0; i < checkpoints.Length; i++)
            checkpoints[i].OnTouchHold();
    }

    void OnLongTouchRelease(params object[] args) {
        for(int i = 0; i < checkpoints.Length; i++)
            checkpoints[i].OnLongTouchRelease();
    }

    void OnLongTouchStart(params object[] args) {
        for(int i = 0; i < checkpoints.Length; i++)
            checkpoints[i].OnLongTouchStart();
    }
}
