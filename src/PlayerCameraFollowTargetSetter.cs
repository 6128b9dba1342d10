/*
 * Picks the object the follow camera tracks at start: the single-player one when no GameManager
 * exists or in single-player mode, otherwise the multiplayer one, with the single-player object
 * deactivated.
 */
using UnityEngine;

public class PlayerCameraFollowTargetSetter : MonoBehaviour
{
    [SerializeField]
    GameObject m_SinglePlayerGO;            // Player cam in single player mode
    [SerializeField]
    GameObject m_MultiPlayerGO;

    [SerializeField]
    PlayerCameraFollow pcf;

    void Start()
    {
        if (GameManager.I == null)
        {
            pcf.target = m_SinglePlayerGO;
        }
        else
        {
            if (GameManager.I.IsSingleplayerMode())
            {
                pcf.target = m_SinglePlayerGO;
            }
            else
            {
                pcf.target = m_MultiPlayerGO;
                m_SinglePlayerGO.SetActive(false);
            }
        }
    }
}
