using UnityEngine;
using System.Collections.Generic;

/// <summary> Handles player inputs, defines what happend on swipes,taps, hold actions </summary>
public class PlayerControls : MonoBehaviour
{
    /// <summary> Screen events in the game world. e.g. called when player swipes to UP direction </summary>
    public delegate void ScreenControlEvents(params object[] args);

    /// <summary> Registered screen control Events related to game objects </summary>
    Dictionary<Swipe, ScreenControlEvents> controlEventDict;

    /// <summary> Minimum required touch distance to trigger swipe gesture </summary>
    [SerializeField]
    float minSwipeLength = 20f;

    /// <summary> Counter for long tap begins </summary>
    private float longTapCounter;

    /// <summary> Value to determine what is long tap, in seconds </summary>
    [SerializeField]
    float longTapDuration = 0.2f;

    /// <summary> Save first postion of finger </summary>
    private Vector2 firstPressPos;

    /// <summary> Save second postion of finger </summary>
    private Vector2 secondPressPos;

    /// <summary> Swipe direction </summary>
    private Vector2 currentSwipe;

    /// <summary> Stores swipe as enum </summary>
    private Swipe swipeDirection;

    /// <summary> Flag to show if long tap event has triggered and be active </summary>
    private bool longtouchActive = false;

    /// <summary> Possible supported gestures </summary>
    public enum Swipe
    {
        None,           // No input
        Up,
        Down,
        Left,
        Right,
        LongTapStart,   // After 0.2 sec for single tap
        TapHold,        // Finger keeps holding the screen
        LongTapRelease  // End of the long tap
    };

    /// <summary> Called when awoken </summary>
    private void Awake()
    {
        // A listener awake before this one may already have made the dictionary in RegisterEvent.
        if (controlEventDict == null)
            controlEventDict = new Dictionary<Swipe, ScreenControlEvents>();
    }

    /// <summary> Called every frame </summary>
    void Update()
    {
        DetectSwipe();
    }

    /// <summary> Handles inputs </summary>
    /// <param name="direction"> Enum type of swipe gesture </param>
    private void SwipeAction(Swipe direction)
    {
        switch (direction)
        {
            case Swipe.Up:
                TriggerEvent(Swipe.Up);
                break;
            case Swipe.Down:
                TriggerEvent(Swipe.Down);
                break;
            case Swipe.Left:
                TriggerEvent(Swipe.Left);
                break;
            case Swipe.Right:
                TriggerEvent(Swipe.Right);
                break;
            case Swipe.None:
                TriggerEvent(Swipe.None);
                break;
            default:
                break;
        }
    }

    /// <summary> Registers the event </summary>
    /// <param name="events"> Key for the related event </param>
    /// <param name="listener"> new eventhandler for key </param>
    public void RegisterEvent(Swipe events, ScreenControlEvents listener)
    {
        if (controlEventDict == null)
        {
            controlEventDict = new Dictionary<Swipe, ScreenControlEvents>();
        }

        // Check if key is not added
        if (!controlEventDict.ContainsKey(events))
        {
            controlEventDict.Add(events, listener);
        }
        // If key added remove and add again to update event handlers
        else
        {
            // Removing before adding stops the same listener from being added twice when it
            // registers again.
            controlEventDict[events] -= listener;
            controlEventDict[events] += listener;
        }
    }

    /// <summary> Stop registered event's call to handler </summary>
    /// <param name="events"> Key for details </param>
    /// <param name="listener"> Event handler </param>
    public void DeRegisterEvent(Swipe events, ScreenControlEvents listener)
    {
        if (!controlEventDict.ContainsKey(events))
        {
            return;
        }
        controlEventDict[events] -= listener;
    }

    /// <summary> Calls event handler methos for key </summary>
    /// <param name="events"> Key for details </param>
    /// <param name="args">  This parameter can be zero. This refers to arguments pass into required function </param>
    private void TriggerEvent(Swipe events, params object[] args)
    {
        string eventName = events.ToString();

        foreach (var item in controlEventDict)
        {
        }

        ScreenControlEvents listeners;
        // A key whose listeners were all removed holds null, and this gives a warning instead of a
        // call.
        if (controlEventDict.TryGetValue(events, out listeners))
        {
            if (listeners != null)
                listeners(args);
            else
                DebugUtils.LogWarning("Could not trigger event: " + eventName);
        }
    }

    /// <summary> For mobiles. Detects swipe gesture(s) </summary>
    private void DetectSwipe()
    {
        // Only the first touch is read; more fingers are ignored.
        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                OnInputStart(t.position);
            }
            if (t.phase == TouchPhase.Ended)
            {
                OnInputEnd(t.position);
            }
            if (t.phase == TouchPhase.Stationary)
            {
                // A held finger adds to the long-tap time only in frames where it stays
                // Stationary; small moves pause it.
                OnInputHold(new Vector2());
            }
        }
        else
        {
            swipeDirection = Swipe.None;
        }
    }

    /// <summary> For testing purposes with editor is running on PC </summary>
    private void EditorSwipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 pos;
            pos = Input.mousePosition;
            OnInputStart(pos);
        }
        if (Input.GetMouseButtonUp(0))
        {
            Vector2 pos;
            pos = Input.mousePosition;
            OnInputEnd(pos);
        }
        if (Input.GetMouseButton(0))
        {
            OnInputHold(new Vector2());
        }
    }

    /// <summary> Called when user started input by pressing screen </summary>
    /// <param name="vecInput"> Input pos </param>
    void OnInputStart(Vector2 vecInput)
    {
        firstPressPos = new Vector2(vecInput.x, vecInput.y);
    }

    /// <summary> Called when user stopped input by releasing screen </summary>
    /// <param name="vecInput"> Input pos </param>
    void OnInputEnd(Vector2 vecInput)
    {
        longTapCounter = 0;
        // Ending a long tap sends only LongTapRelease, never a swipe, even if the finger moved.
        if (longtouchActive)
        {
            TriggerEvent(Swipe.LongTapRelease);
            longtouchActive = false;
            return;
        }

        secondPressPos = new Vector2(vecInput.x, vecInput.y);

        currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

        // Moves under minSwipeLength (20 px) count as taps and send no event.
        if (currentSwipe.magnitude < minSwipeLength)
        {
            swipeDirection = Swipe.None;
            return;
        }

        // The vector is normalized: a swipe within 60 degrees of vertical (|y| at least 0.5) is Up
        // or Down, a flatter one Left or Right.
        currentSwipe.Normalize();

        //Up Swipe
        if (currentSwipe.y >= 0.5f && currentSwipe.x > -1.0f && currentSwipe.x < 1.0f)
        {
            swipeDirection = Swipe.Up;
        }

        //Down Swipe
        else if (currentSwipe.y <= -0.5f && currentSwipe.x > -1.0f && currentSwipe.x < 1.0f)
        {
            swipeDirection = Swipe.Down;
        }

        //Left Swipe
        else if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
        {
            swipeDirection = Swipe.Left;
        }

        //Right Swipe
        else if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
        {
            swipeDirection = Swipe.Right;
        }

        TriggerEvent(swipeDirection);
    }

    /// <summary> Called when user holds screen </summary>
    /// <param name="vecInput"> Input pos </param>
    void OnInputHold(Vector2 vecInput)
    {
        // Time adds up until OnInputEnd resets it; after 0.2 s TapHold fires every held frame.
        longTapCounter += Time.deltaTime;

        if (longTapCounter > longTapDuration)
        {
            if (!longtouchActive)
            {
                TriggerEvent(Swipe.LongTapStart);
                longtouchActive = true;
            }

            TriggerEvent(Swipe.TapHold);
        }
    }
}
