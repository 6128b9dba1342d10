/*
 * Runs a one-on-one race countdown on this object and exposes its remaining time as text, or 00:00
 * once the timer is gone.
 */
using UnityEngine;

public class Multiplayer1v1_Time : MonoBehaviour {

    private CCountDownTimer timer;
	void Start () {
        timer = gameObject.AddComponent<CCountDownTimer>();
        timer.SetTimer(GameConst.Settings.MultiplayerTime_1V1);
        timer.StartTimer(timercompleted);

	}

    private void timercompleted()
    {
        Destroy(timer);
    }
	
    public string RemainingTime
    {
        get
        {
            // A destroyed Unity component tests false here, so this also covers the timer removed
            // when it completes.
            if (timer)
            {
                return timer.GetRemainingTime();
            }

            return "00:00";
        }
    }
}
