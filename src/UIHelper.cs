using System.Collections.Generic;
using UnityEngine;
using Privador.UI;

/// <summary>
/// Keeps the cooldown end time of each CoolDownButton, so a cooldown outlives its button being
/// hidden and shown again.
/// </summary>
public class UIHelper : SingleTon<UIHelper>
{
    private Dictionary<CoolDownButton, float> endTimes = new Dictionary<CoolDownButton, float>();

    public void StartTimer(float seconds, CoolDownButton button)
    {
        endTimes[button] = Time.time + seconds;
    }

    public float GetTimeLeft(CoolDownButton button)
    {
        float endTime;
        if (endTimes.TryGetValue(button, out endTime) && endTime > Time.time)
        {
            return endTime - Time.time;
        }
        return 0;
    }
}
