/*
 * Forwards a Player-tagged collider entering this trigger to the Multiplayer1V1 component on the
 * object tagged MultiplayerManager; other colliders, or a missing manager or component, are
 * ignored.
 */
using UnityEngine;

public class MultiplayerLevelEndTrigger : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameObject multiPlayerManager = GameObject.FindGameObjectWithTag("MultiplayerManager");
            if (multiPlayerManager)
            {
                Multiplayer1V1 playerMgr = multiPlayerManager.GetComponent<Multiplayer1V1>();
                if (playerMgr)
                {
                    playerMgr.OnLevelEndReached(other);
                }
            }
        }
        
    }
}
