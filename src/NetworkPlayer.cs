using System.Collections;
using UnityEngine;

public class NetworkPlayer : MonoBehaviour
{
    [SerializeField]
    private string networkID = string.Empty;

    private Vector3 newPosition = Vector3.zero;
    private int animationId = -1;

    private float moveSpeed = 8;
    private float snapDistance = 5;

    private const float waitTime = 0.05f;
    AnimationController animationControllerRef;

    public float MoveSpeed
    {
        get { return moveSpeed; }
        set { moveSpeed = value; }
    }

    public string NetworkID
    {
        get { return networkID; }
        set { networkID = value; }
    }

    public Vector3 NewPosition
    {
        get { return newPosition; }
        set { newPosition = value; }
    }

    public int AnimationId
    {
        get { return animationId; }
        set { animationId = value; }
    }

    void OnEnable ()
    {
        // Starting the target at the current spot keeps FixedUpdate from pulling the object toward
        // the zero vector before the first update arrives.
        NewPosition = transform.position;
    }

    void Start()
    {
        animationControllerRef = GetComponentInChildren<AnimationController>();
        StartCoroutine(UpdatePlayerPositions());
        StartCoroutine(UpdatePlayerAnimations());
    }

    void FixedUpdate()
    {
        if (!FlyingJattMultiplayer.IsRaceStarted)
            return;

        if (Vector3.Distance(transform.position, NewPosition) > 0.01f)
        {
            // Moves a fixed share of the gap per physics step: with a 0.02 s step and moveSpeed 8
            // the factor is 0.16, so 16% of the remaining distance.
            transform.position = Vector3.Lerp(transform.position, NewPosition, Time.deltaTime * moveSpeed);
        }
        // Checked after the lerp, so a gap still over snapDistance (5 units) is closed at once
        // rather than eased.
        if (Vector3.Distance(transform.position, NewPosition) > snapDistance)
        {
            transform.position = NewPosition;
        }
    }

    IEnumerator UpdatePlayerPositions()
    {
        while (true)
        {
            while (!FlyingJattMultiplayer.IsRaceStarted)
            {
                yield return null;
            }

            if (FlyingJattMultiplayer.GetInstance.networkPlayerData[networkID].playerState == EPlayerGameState.PLAYING)
            {
                NewPosition = FlyingJattMultiplayer.GetInstance.networkPlayerData[networkID].playerPosition;
            }
            else
            {
                // Leaving the loop ends this coroutine, and the last NewPosition stays as the lerp
                // target.
                break;
            }

            yield return new WaitForSeconds(waitTime);
        }
    }

    IEnumerator UpdatePlayerAnimations()
    {
        while (true)
        {
            while (!FlyingJattMultiplayer.IsRaceStarted)
            {
                yield return null;
            }

            if (FlyingJattMultiplayer.GetInstance.networkPlayerData[networkID].playerState != EPlayerGameState.DROPPED)
            {
                AnimationId = FlyingJattMultiplayer.GetInstance.networkPlayerData[networkID].animationId;
                if (animationControllerRef)
                {
                    // The raw int is cast straight to the enum, so ids must line up with
                    // AnimationController.E_ANIMATIONS values.
                    animationControllerRef.CurrentAnimation = (AnimationController.E_ANIMATIONS)AnimationId;
                }
                else
                {
                    Debug.LogWarning("=> AnimationController ref not found on network player prefab.");
                }
            }
            else
            {
                break;
            }
            yield return new WaitForSeconds(0.4f); // wait for refresh player animation latest call
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Turns off contact between this collider and the other Player-tagged one, so later
            // touches pass through.
            Physics.IgnoreCollision(collision.collider, GetComponent<Collider>());
        }
    }
}

[System.Serializable]
public class NetworkPlayerData
{
    public EPlayerGameState playerState;
    public bool isMe;
    public Vector3 playerPosition = Vector3.zero;
    public int animationId = -1;
    public int selectedCharacter = -1;
    public string playerName = string.Empty;
    public GameObject participantsObject;
    public int reward;
    public EPlayerStandings playerWinningPosition = EPlayerStandings.NONE;
}
