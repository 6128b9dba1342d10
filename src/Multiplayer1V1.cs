/*
 * Handles the local player reaching the level end by reporting the finish, and ends the race once
 * fewer than two players remain in it.
 */
using UnityEngine;

public class Multiplayer1V1 : MonoBehaviour {

    void Start()
    {

    }
	// Update is called once per frame
	void Update () {
				
	}

    public void OnLevelEndReached(Collider other)
    {
        FlyingJattMultiplayer.GetInstance.OnMyPlayerFinishedRace();

        int iPlayersInGame = FlyingJattMultiplayer.GetInstance.GetPlayersCountInRace();

        if (iPlayersInGame < 2)
        {
            FlyingJattMultiplayer.GetInstance.OnRaceFinished();
        }
    }
}
