/*
 * Countdown timer that its owner advances by hand. The owner calls StartTimer, then Update once
 * per frame. Update subtracts Time.deltaTime while the timer is Running and switches it to
 * Finished at zero or below. Pausing skips the subtraction, and StopTimer zeroes the time and
 * marks the timer Stopped. An optional Unity object can be attached for the owner's own use.
 */
using UnityEngine;
using System;

public class SimpleTimer
{
    public enum TimerState
    {
        Running,
        Paused,
        Finished,
        Stopped
    }

    /// <summary>
    /// Starts as Stopped, so a new timer reports 0 time left until StartTimer is called.
    /// </summary>
    TimerState _timerState = TimerState.Stopped;
    float _timeToWait;
    UnityEngine.Object _assosiatedObj;

    public UnityEngine.Object AssosiatedObj { get { return _assosiatedObj; } }

    public SimpleTimer(float secs)
    {
        _timeToWait = secs;
    }

    public SimpleTimer(float secs, UnityEngine.Object obj)
    {
        _timeToWait = secs;
        _assosiatedObj = obj;
    }

    /// <summary>
    /// Does not reset the remaining time, so a timer restarted after StopTimer finishes on its next
    /// Update.
    /// </summary>
    public void StartTimer()
    {
        _timerState = TimerState.Running;
    }

    public void Update()
    {
        if (_timerState == TimerState.Running)
        {
            // The remaining time can drop below zero by part of a frame; GetTimeLeft returns 0
            // once the timer is Finished.
            _timeToWait -= Time.deltaTime;
            if (_timeToWait <= 0)
            {
                _timerState = TimerState.Finished;
            }
        }
    }

    public void StopTimer()
    {
        _timeToWait = 0;
        _timerState = TimerState.Stopped;
    }

    public void PauseTimer(bool val)
    {
        // Passing false sets Running from any state, including Stopped or Finished.
        _timerState = (val) ? TimerState.Paused : TimerState.Running;
    }

    public float GetTimeLeft()
    {
        if (_timerState != TimerState.Stopped && _timerState != TimerState.Finished)
        {
            return _timeToWait;
        }
        return 0;
    }

    public TimerState GetTimerState()
    {
        return _timerState;
    }

    public bool IsFinished()
    {
        return _timerState == TimerState.Finished;
    }

    public bool IsStopped()
    {
        return _timerState == TimerState.Stopped;
    }
}
