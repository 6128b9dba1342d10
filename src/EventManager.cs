using System;
using System.Collections.Generic;

/// <summary>
/// Game-wide events: handlers register per event and receive the arguments given to TriggerEvent.
/// </summary>
public class EventManager : SingleTon<EventManager>
{
    public enum eGameEvents
    {
        GamePaused,
        GameUnPaused,
        CollectCoin,
        PlayerDied,
        InputTapHoldStart,
        InputTapHoldRelease,
        InputTapHold,
        InputSwipeUp,
        InputSwipeDown,
        Run,
        Idle,
        ObstacleHit,
        PlayerCollided
    }

    private Dictionary<eGameEvents, List<Action<object[]>>> handlers = new Dictionary<eGameEvents, List<Action<object[]>>>();

    public void RegisterEvent(eGameEvents gameEvent, Action<object[]> callback)
    {
        List<Action<object[]>> list;
        if (!handlers.TryGetValue(gameEvent, out list))
        {
            list = new List<Action<object[]>>();
            handlers[gameEvent] = list;
        }
        list.Add(callback);
    }

    public void DeRegisterEvent(eGameEvents gameEvent, Action<object[]> callback)
    {
        List<Action<object[]>> list;
        if (handlers.TryGetValue(gameEvent, out list))
        {
            list.Remove(callback);
        }
    }

    public void TriggerEvent(eGameEvents gameEvent, params object[] args)
    {
        List<Action<object[]>> list;
        if (handlers.TryGetValue(gameEvent, out list))
        {
            // A copy, so handlers may register or deregister while this dispatches.
            foreach (Action<object[]> callback in list.ToArray())
            {
                callback(args);
            }
        }
    }
}
