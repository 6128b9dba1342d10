/*
 * Marks a point on the tutorial track where the runner is held until the matching input arrives.
 * When a PlayerMovement enters a SWIPE or LONGTOUCH checkpoint, the TutorialManager's text
 * advances, that movement is disabled and the checkpoint starts waiting. A TIME checkpoint only
 * advances the text. END stores a PlayerPrefs flag and returns to the main menu. TutorialManager
 * forwards every input to every checkpoint, and only a waiting one whose swipetodo matches reacts:
 * it re-enables movement and turns off its collider. Except for the long-touch start, it also
 * re-raises the input through EventManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TutorialCheckpoint : MonoBehaviour {

    [SerializeField]
    PlayerControls.Swipe swipetodo;
    /// <summary>
    /// True from a SWIPE or LONGTOUCH entry until the matching input arrives. Every input handler
    /// checks it first.
    /// </summary>
    bool waiting  = false;


    TutorialManager     manager = null;
    PlayerMovement      movement = null;

    enum CHECKPOINT_TYPE {SWIPE, TIME, END, NONE, LONGTOUCH};
    [SerializeField]
    CHECKPOINT_TYPE type = CHECKPOINT_TYPE.NONE;

    void Start ()
    {
        // TutorialManager must sit on the root of this checkpoint's hierarchy, since entries call
        // NextInstruction on it.
        manager = transform.root.GetComponent<TutorialManager>();
    }

    /// <summary>
    /// The stored PlayerMovement is what the input handlers later re-enable, so it comes from the
    /// runner's entry; another collider entering leaves it as it is.
    /// </summary>
    void OnTriggerEnter(Collider collider) {

        PlayerMovement entered = collider.gameObject.GetComponent<PlayerMovement>();

        if (entered) {
            movement = entered;
            switch(type) {
                case CHECKPOINT_TYPE.SWIPE:
                    manager.NextInstruction();
                    movement.enabled = false;
                    waiting = true;
                    break;
                case CHECKPOINT_TYPE.TIME:
                    manager.NextInstruction();
                    break;
                case CHECKPOINT_TYPE.END:
                    PlayerPrefs.SetInt("TutorialPlayed", 1);
                    GameManager.I.OnLoadMainMenuFromGame();
                    break;
                case CHECKPOINT_TYPE.LONGTOUCH:
                    manager.NextInstruction();
                    movement.enabled = false;
                    waiting = true;
                    break;
            }
        }
    }

    public void OnSwipeUp() {
        if (waiting && swipetodo == PlayerControls.Swipe.Up) {
            waiting = false;
            movement.enabled = true;

            DisableCheckpoint();

            SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputSwipeUp);
        }
    }

    public void OnSwipeDown() {
        if (waiting && swipetodo == PlayerControls.Swipe.Down) {
            waiting = false;
            movement.enabled = true;

            DisableCheckpoint();

            SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputSwipeDown);
        }
    }

    public void OnTouchHold() {
        if (waiting && swipetodo == PlayerControls.Swipe.TapHold) {
            waiting = false;
            movement.enabled = true;

            DisableCheckpoint();

            SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputTapHold);
        }
    }

    public void OnLongTouchRelease() {
        if (waiting && swipetodo == PlayerControls.Swipe.LongTapRelease) {
        }
    }

    public void OnLongTouchStart() {
        if (waiting && swipetodo == PlayerControls.Swipe.LongTapStart) {
            waiting = false;
            movement.enabled = true;

            // Unlike the other handlers, this one raises no EventManager event.
            DisableCheckpoint();
        }
    }

    void DisableCheckpoint() {
        // With the collider off, a checkpoint that has been passed does not trigger again.
        GetComponent<Collider>().enabled = false;
    }
}
