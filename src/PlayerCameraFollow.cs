/*
 * Moves a camera after a target object along x, with separate behaviour for single player,
 * multiplayer and spectating. Start calls Init, which reads the target's speed from PlayerMovement
 * or AIPlayer and records the camera's offsets from it, so target must be set before then. Update
 * does nothing until GameManager's start event sets isMoving; after that it picks a mode each
 * frame and finishes with ShakeCamera. Handlers registered in OnEnable feed in shakes, a stop,
 * powerup speed changes and a switch to spectating another player when the local one is knocked
 * out.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PlayerCameraFollow : MonoBehaviour
{
    [SerializeField]
    public GameObject target;

    /// <summary>
    /// Follow rate and run speed; it is taken from the target in Init and raised by
    /// IncreaseDifficulty.
    /// </summary>
    private float speed;
    /// <summary>
    /// Measured once in Init; xoffset is the lead the camera keeps from the target along x.
    /// </summary>
    private float yoffset;
    private float xoffset;
    private bool isSpectator;
    private bool isMoving;

    /// <summary>
    /// Velocity along x only, used by the forward run and doubled during invincibility.
    /// </summary>
    public Vector3 moveUnitsPerSecond;
    private Vector3 startPosition;
    private Vector3 newPosition;

    /// <summary>
    /// Remaining shake budget; it drops by deltaTime times decreaseFactor, so StartShaking(1) with
    /// factor 2 shakes for about 0.5 s.
    /// </summary>
    private float shake;
    /// <summary>
    /// The offset added last frame, which is taken back before the next one is applied.
    /// </summary>
    private Vector3 shakeOffset;
    /// <summary>
    /// MOVING_IN and MOVING_OUT advance to MOVED_IN and MOVED_OUT, which hand off to the matching
    /// return state, which ends in NORMAL.
    /// </summary>
    enum CAMERA_STATE
    {
        NORMAL, MOVING_IN, MOVING_OUT, MOVED_IN, MOVED_OUT, MOVE_INTO_NORMAL, MOVE_OUTTO_NORMAL
    };
    CAMERA_STATE state;
    Camera[] cameras;
    [SerializeField]
    float zoomInTravelDistance = 3;
    [SerializeField]
    float zoomOutTravelDistance = 4;
    [SerializeField]
    float zoomTravelSpeed = 2.5f;
    float shakeAmount = 0.7f;
    float decreaseFactor = 2;
    /// <summary>
    /// Baseline field of view, which Start replaces with the main camera's value; the zoom limits
    /// are measured from it.
    /// </summary>
    float fov = 45;
    [SerializeField]
    float fovDecreaseAmount = 4;
    [SerializeField]
    float fovIncreaseAmount = 8;
    [SerializeField]
    float fovChangeSpeed = 0.3f;
    [SerializeField]
    bool useFov = true;
    [SerializeField]
    float maxCameraVerticalLimit = 4.5f;

    Vector3 destination;

    //Variables to adjust the running forward
    float fChangeTargetSpeed = 3f;
    float newoffsetx;

    /// <summary>
    /// A value of 1 selects the forward-run mode in single player; any other value, including the 0
    /// PlayerPrefs returns for a missing key, selects lerp following.
    /// </summary>
    private int tutorialPlayed = 0;

    private float maxSpeed;
    private float initialSpeed;
    /// <summary>
    /// Seconds since the last difficulty step.
    /// </summary>
    float difficultyCounter = 0;

    private bool testing = false;

    void Start()
    {
        Init();

        fov = UnityEngine.Camera.main.fieldOfView;

        cameras = GetComponentsInChildren<UnityEngine.Camera>();

        ColorCorrectionCurves CCC = GetComponentInChildren<ColorCorrectionCurves>();
        // Character 1 enables colour correction at saturation 0.30; other characters only set 0.82
        // on the component and leave its enabled state as it was.
        if (GameVars.SelectedCharacter != 1)
        {
            if (CCC)
            {
                CCC.saturation = 0.82f;
            }
        }
        else
        {
            if (CCC)
            {
                CCC.enabled = true;
                CCC.saturation = 0.30f;
            }
        }

        tutorialPlayed = PlayerPrefs.GetInt("TutorialPlayed");
    }

    void Init()
    {
        // With neither component present speed stays 0, so every lerp factor built from it is 0
        // and the lerping modes hold the camera still.
        if (target.GetComponent<PlayerMovement>() != null)
        {
            speed = target.GetComponent<PlayerMovement>().speed;
        }
        else if (target.GetComponent<AIPlayer>() != null)
        {
            speed = target.GetComponent<AIPlayer>().speed;
        }

        moveUnitsPerSecond = new Vector3(speed, 0, 0);
        // Taken from scene placement: a camera at x 2 with the target at x 0 gives xoffset 2,
        // which lerp following then keeps.
        yoffset = transform.position.y - target.transform.position.y;
        xoffset = transform.position.x - target.transform.position.x;
        startPosition = this.transform.position;
        difficultyCounter = 0;
        maxSpeed = speed * 2;
        initialSpeed = speed;
    }

    void OnEnable()
    {
        // Added on each enable, as OnDisable removes them.
        if (SingleTon<EventManager>.Instance)
        {
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.InputSwipeUp, MoveCameraFar);
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.InputSwipeDown, MoveCameraClose);
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.PlayerDied, KillCameraMovement);
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.PlayerCollided, ShakeNow);
        }

        // Static events are added here and removed in OnDisable, so each enable leaves one
        // subscription and a disabled camera gets no calls.
        GameManager.OnStartGameEvent += OnGameStartEvent;
        PowerupsHUD.OnPowerUsing += OnPowerupStart;
        PowerupsHUD.OnPowerConsumed += OnPowerupEnd;

        FlyingJattMultiplayer.OnMyPlayerKnockedOut += OnPlayerKnockedOut;
    }

    void OnDisable()
    {
        if (SingleTon<EventManager>.Instance)
        {
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.InputSwipeUp, MoveCameraFar);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.InputSwipeDown, MoveCameraClose);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.PlayerDied, KillCameraMovement);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.PlayerCollided, ShakeNow);
        }

        GameManager.OnStartGameEvent -= OnGameStartEvent;
        PowerupsHUD.OnPowerUsing -= OnPowerupStart;
        PowerupsHUD.OnPowerConsumed -= OnPowerupEnd;

        FlyingJattMultiplayer.OnMyPlayerKnockedOut -= OnPlayerKnockedOut;
    }

    void OnGameStartEvent(int value)
    {
        // This is the only place isMoving turns on; KillCameraMovement turns it off.
        isMoving = true;
    }

    void Update()
    {
        if (testing)
        {
            SinglePlayerCamMovement();
        }

        if (!isMoving)
            return;

        // When neither branch applies, the camera does not move but still shakes.
        if (GameManager.I.IsMultiplayerMode() && FlyingJattMultiplayer.IsRaceStarted)
        {
            if (IsSpectatorCamEnabled())
            {
                SpectatorCamPosition(target.transform.position);
                // Spectating ends once the camera is within 0.1 of the target along x (it keeps
                // its height offset and depth), and normal following takes over.
                if (System.Math.Abs(transform.position.x - target.transform.position.x) < 0.1f)
                {
                    isSpectator = false;
                }
            }
            else
            {
                MultiPlayerCamMovement();
            }
        }
        else if (GameManager.I.IsSingleplayerMode())
        {
            SinglePlayerCamMovement();
        }

        // Runs after the movement step, so the offset it removes next frame is the one added on
        // top of this frame's position.
        ShakeCamera();
    }

    void SinglePlayerCamMovement()
    {
        // Smooth camera movement
        if (tutorialPlayed != 1)
        {
            destination = target.transform.position;
            // Only x tracks the target; y and z are copied from the camera, so height and depth
            // stay fixed.
            destination.z = transform.position.z;
            destination.y = transform.position.y;
            destination.x = target.transform.position.x + xoffset;
            // The factor is speed times frame time: speed 10 at 0.016 s closes 16% of the gap per
            // frame.
            transform.position = Vector3.Lerp(transform.position, destination, speed * Time.deltaTime);
        } 
        else
        {
            // Camera runs forward after certain x units
            newoffsetx = transform.position.x - target.transform.position.x;
            // Ahead of the recorded lead, the camera runs at a quarter of the speed so the target
            // can catch up; at or behind it, it runs at full speed. With speed 8 that is 2 versus
            // 8 units a second.
            if (newoffsetx > xoffset)
            {
                this.transform.Translate((moveUnitsPerSecond / 4) * Time.deltaTime);
            }
            else
            {
                this.transform.Translate(moveUnitsPerSecond * Time.deltaTime);
            }
        }

        difficultyCounter += Time.deltaTime;
        // Each time the counter reaches the gap, IncreaseDifficulty resets it and raises speed.
        if (difficultyCounter >= GameConst.PlayerDifficultyIncreaseGap)
        {
            IncreaseDifficulty();
        }
    }

    void MultiPlayerCamMovement()
    {
        destination = target.transform.position;
        destination.z = transform.position.z;
        destination.y = transform.position.y;
        // Since y starts as the camera's own height, this pulls a camera above the limit down to
        // it and leaves lower ones alone.
        if (destination.y > maxCameraVerticalLimit)
            destination.y = maxCameraVerticalLimit;
        destination.x = target.transform.position.x + xoffset;
        transform.position = Vector3.Lerp(transform.position, destination, speed * Time.deltaTime);
    }

    void ShakeCamera()
    {
        // The last frame's random offset is taken back first, so a shake leaves no drift behind.
        transform.position -= shakeOffset;
        shakeOffset = Vector3.zero;
        if (shake > 0)
        {
            // The offset is a random point inside a sphere of radius shakeAmount (0.7), so each
            // frame's jolt is at most 0.7 units.
            shakeOffset = Random.insideUnitSphere * shakeAmount;
            transform.position += shakeOffset;
            shake -= Time.deltaTime * decreaseFactor;
        }
        else
            shake = 0;
    }

    void CameraMovement()
    {
        switch (state)
        {
            case CAMERA_STATE.NORMAL:
                break;
            case CAMERA_STATE.MOVED_IN:
                state = CAMERA_STATE.MOVE_OUTTO_NORMAL;
                break;
            case CAMERA_STATE.MOVED_OUT:
                state = CAMERA_STATE.MOVE_INTO_NORMAL;
                break;
            case CAMERA_STATE.MOVING_IN:
                if (!useFov)
                {
                    // Steps z toward startPosition.z plus zoomInTravelDistance and switches state
                    // once that is reached.
                    if (transform.position.z < startPosition.z + zoomInTravelDistance)
                    {
                        float z = transform.position.z + zoomTravelSpeed;
                        transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, z), zoomTravelSpeed * Time.deltaTime);
                    }
                    else
                    {
                        state = CAMERA_STATE.MOVED_IN;
                    }
                }
                else
                {
                    for (int i = 0; i < cameras.Length; i++)
                    {
                        // Each camera narrows by fovChangeSpeed per call down to fov minus
                        // fovDecreaseAmount, so going from 45 to 41 at 0.3 takes 14 calls. The
                        // state switches once any camera reaches the limit.
                        if (cameras[i].fieldOfView > fov - fovDecreaseAmount)
                        {
                            cameras[i].fieldOfView -= fovChangeSpeed;
                        }
                        else
                        {
                            state = CAMERA_STATE.MOVED_IN;
                        }
                    }
                }
                break;
            case CAMERA_STATE.MOVING_OUT:
                if (!useFov)
                {
                    if (transform.position.z > startPosition.z - zoomOutTravelDistance)
                    {
                        float z = transform.position.z - zoomTravelSpeed;
                        transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, z), zoomTravelSpeed * Time.deltaTime);
                    }
                    else
                    {
                        state = CAMERA_STATE.MOVED_OUT;
                    }
                }
                else
                {
                    for (int i = 0; i < cameras.Length; i++)
                    {
                        // The widening limit is fov plus fovDecreaseAmount, so from 45 it stops at
                        // 49.
                        if (cameras[i].fieldOfView < fov + fovDecreaseAmount)
                        {
                            cameras[i].fieldOfView += fovChangeSpeed;
                        }
                        else
                        {
                            state = CAMERA_STATE.MOVED_OUT;
                        }
                    }
                }
                break;
            case CAMERA_STATE.MOVE_INTO_NORMAL:
                if (!useFov)
                {
                    if (transform.position.z <= startPosition.z)
                    {
                        float z = transform.position.z + zoomTravelSpeed;
                        transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, z), zoomTravelSpeed * Time.deltaTime);
                    }
                    else
                    {
                        state = CAMERA_STATE.NORMAL;
                    }
                }
                else
                {
                    for (int i = 0; i < cameras.Length; i++)
                    {
                        // The return states step the field of view back toward the stored fov, or
                        // z back toward startPosition.z, and then set NORMAL.
                        if (cameras[i].fieldOfView > fov)
                        {
                            cameras[i].fieldOfView -= fovChangeSpeed;
                        }
                        else
                        {
                            state = CAMERA_STATE.NORMAL;
                        }
                    }
                }
                break;
            case CAMERA_STATE.MOVE_OUTTO_NORMAL:
                if (!useFov)
                {
                    if (transform.position.z >= startPosition.z)
                    {
                        float z = transform.position.z - zoomTravelSpeed;
                        transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, z), zoomTravelSpeed * Time.deltaTime);
                    }
                    else
                    {
                        state = CAMERA_STATE.NORMAL;
                    }
                }
                else
                {
                    for (int i = 0; i < cameras.Length; i++)
                    {
                        if (cameras[i].fieldOfView < fov)
                        {
                            cameras[i].fieldOfView += fovChangeSpeed;
                        }
                        else
                        {
                            state = CAMERA_STATE.NORMAL;
                        }
                    }
                }
                break;
        }
    }

    public void SpectatorCamPosition(Vector3 position)
    {
        // Unlike normal following, x goes straight onto the target with no xoffset, and height
        // follows the target plus yoffset, at twice the usual rate.
        Vector3 destination = position;
        destination.z = transform.position.z;
        destination.y = position.y + yoffset;
        transform.position = Vector3.Lerp(transform.position, destination, speed * 2f * Time.deltaTime);
    }

    public void EnableSpectatorCam(bool value )
    {
        isSpectator = value;
    }

    public bool IsSpectatorCamEnabled()
    {
        return isSpectator;
    }

    void MoveCameraFar(params object[] args)
    {
        
    }

    void MoveCameraClose(params object[] args)
    {
        
    }
    public void StartShaking(float amount)
    {
        // Overwrites rather than adds, so a new shake restarts the budget.
        shake = amount;
    }

    public void KillCameraMovement(params object[] args)
    {
        // Clearing isMoving also stops ShakeCamera, since Update returns before reaching it.
        isMoving = false;
        // Zeroing the run vector also stops the forward run the camera makes once the tutorial is played.
        moveUnitsPerSecond = new Vector3();
    }

    void OnPowerupStart(HUD.EPowerUpHud power)
    {
        switch (power)
        {
            case HUD.EPowerUpHud.POWERUPMULTIPLIER:
                break;
            case HUD.EPowerUpHud.POWERUPJUMPSTART:
                break;
            case HUD.EPowerUpHud.POWERUPINVINCIBLE:
                // Doubles the run vector from the current speed, and the end handler resets it to
                // speed. MotionBlur is looked up in the children on each call.
                moveUnitsPerSecond = new Vector3(speed * 2, 0, 0);
                MotionBlur MB = GetComponentInChildren<MotionBlur>();
                MB.enabled = true;
                break;
            default:
                break;
        }
    }

    void OnPowerupEnd(HUD.EPowerUpHud power)
    {
        switch (power)
        {
            case HUD.EPowerUpHud.POWERUPMULTIPLIER:
                break;
            case HUD.EPowerUpHud.POWERUPJUMPSTART:
                break;
            case HUD.EPowerUpHud.POWERUPINVINCIBLE:
                moveUnitsPerSecond = new Vector3(speed, 0, 0);
                MotionBlur MB = GetComponentInChildren<MotionBlur>();
                MB.enabled = false;
                break;
            default:
                break;
        }
    }

    void ShakeNow(params object[] args)
    {
        StartShaking(1);
    }

    void IncreaseDifficulty()
    {
        difficultyCounter = 0;
        // Speed grows linearly by a sixth of the starting value per step, so 6 becomes 7, then 8,
        // then 9. The new value is passed to the target's PlayerMovement too.
        speed += initialSpeed / 6;
        moveUnitsPerSecond = new Vector3(speed, 0, 0);
        target.GetComponent<PlayerMovement>().UpdatePlayerSpeedDifficulty(speed);
        DebugUtils.Log("Difficulty increased to : " + speed, 14);
    }

    void OnPlayerKnockedOut(int playerCnt, GameObject firstPlayer)
    {
        if (firstPlayer != null)
        {
            // Switches the target and turns on spectating, so Update glides toward this player
            // until the camera is within 0.1 of it on x.
            target = firstPlayer;
            isSpectator = true;
        }
        else
        {
            DebugUtils.LogWarning("=> Object not available to spectate.");
        }
    }
}
