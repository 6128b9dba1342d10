/*
 * Counts a set number of seconds down frame by frame once started, keeps zero-padded minute and
 * second strings for display, and fires a one-shot callback when time runs out or StopTimer is
 * called. Call SetTimer before StartTimer, because StartTimer only arms the countdown and stores
 * the callback.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class CCountDownTimer : MonoBehaviour
{
    string minsDisplay;
    string secsDisplay;
    /// <summary>
    /// Used as the countdown length in seconds if SetTimer is never called.
    /// </summary>
    float timer = 50f;
    bool isFinished = true;
    UnityAction _callbackTimeUp;
    bool isStartTimerCalled;

    TimeSpan interval = new TimeSpan();

    public string GetRemainingTime()
    {
        return minsDisplay + " : " + secsDisplay;
    }

    public void SetTimer(float a_time)
    {
        timer = a_time;
    }

    public void StartTimer(UnityAction a_callbackCompletion)
    {
        isFinished = false;
        _callbackTimeUp = a_callbackCompletion;
    }

    void CallCallback()
    {
        if (_callbackTimeUp != null)
        {
            _callbackTimeUp();
            // Cleared after the call, so the callback fires at most once per StartTimer even if
            // StopTimer follows expiry.
            _callbackTimeUp = null;
        }
    }

    public void StopTimer()
    {
        timer = 0;
        isFinished = true;
        CallCallback();
    }

    void Update()
    {
        if (isFinished)
            return;

        if (!isStartTimerCalled)
        {
            isStartTimerCalled = true;
        }
        timer -= Time.deltaTime;

        if (timer > 0)
        {
            // With 75.4 seconds left, TimeSpan gives 1 minute and 15 seconds, so GetRemainingTime
            // returns "01 : 15".
            interval = TimeSpan.FromSeconds(timer);
            minsDisplay = interval.Minutes.ToString("00");
            secsDisplay = interval.Seconds.ToString("00");
        }
        else
        {
            isFinished = true;
            CallCallback();
            minsDisplay = "00";
            secsDisplay = "00";
        }
    }
}
