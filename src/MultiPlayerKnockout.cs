using UnityEngine;

public class MultiplayerKnockout : MonoBehaviour
{
    CCountDownTimer timer;
    // Use this for initialization
    void Start()
    {
        CreateTimer();
    }

    /// <summary>
    /// A new timer component is added each round, because the previous one is destroyed when it
    /// completes.
    /// </summary>
    void CreateTimer()
    {
        timer = gameObject.AddComponent<CCountDownTimer>();
        SetTimer();

    }

    void SetTimer()
    {
        timer.SetTimer(GameConst.Settings.MultiplayerTime_Knockout);
    }

    /// <summary>
    /// Unlike the 1v1 mode, the countdown does not start on its own. Another component must call
    /// StartTimer.
    /// </summary>
    public void StartTimer()
    {
        timer.StartTimer(timercompleted);
    }

    public string RemainingTime
    {
        get
        {
            if (timer)
            {
                return timer.GetRemainingTime();
            }

            return "00:00";
        }
    }

    void timercompleted()
    {
        // Each time the timer runs out, the last racer is knocked out. A new round starts only
        // while at least two players remain; otherwise the race ends, unless knocking out the
        // local player has already ended it.
        Destroy(timer);
        FlyingJattMultiplayer.GetInstance.KnockLastPlayer();

        int iPlayersInGame = FlyingJattMultiplayer.GetInstance.GetPlayersCountInRace();
        if (iPlayersInGame >= 2)
        {
            CreateTimer();
            StartTimer();
        }
        else if (FlyingJattMultiplayer.IsRaceStarted)
        {
            FlyingJattMultiplayer.GetInstance.OnRaceFinished();
        }
    }
}
