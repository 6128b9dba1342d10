/*
 * Measures elapsed seconds by adding frame deltas while SetTimer(true) is in effect, and formats
 * the result as minutes:seconds. Reset sets both stored times to the current Time.time, which
 * restarts the elapsed time at zero.
 */
using UnityEngine;
using System;

public class CTimer : MonoBehaviour
{
    float _startTime = 0;
    float _curTime = 0;
    bool _bStartTimer;
    TimeSpan interval = new TimeSpan();
    public void SetTimer(bool a_StartTimer)
    {
        _bStartTimer = a_StartTimer;
    }

    // Use this for initialization
    void Start()
    {
        Reset();
    }

    // Update is called once per frame
    void Update()
    {
        if(_bStartTimer)
            _curTime += Time.deltaTime;
    }

    public float ElapsedTime
    {
        get
        {
            return _curTime - _startTime;
        }
    }
    public string TimeInString
    {
        get
        {
            interval = TimeSpan.FromSeconds(ElapsedTime);
            // Minutes wraps at each hour, so 3725 seconds are shown as "02:05".
            string time = interval.Minutes.ToString("00") + ":" + interval.Seconds.ToString("00");
            return time;
        }
    }

    public void Reset()
    {
        _startTime = Time.time;
        _curTime = _startTime;
    }
}
