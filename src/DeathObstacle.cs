using UnityEngine;

public class DeathObstacle : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        //When is multiplayer mode dsiable the death obstacle
        if (GameManager.I.IsMultiplayerMode())
        {
            gameObject.SetActive(false);
            enabled = false;
        }
    }
}
