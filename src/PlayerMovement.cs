/*
 * Drives a runner character through a CharacterController. Once the race has started, each Update
 * pushes the player forward on x at movingSpeed, applies gravity unless invincible, moves the
 * controller, and then runs per-state logic in HandleStateChanged. Swipes, long touches,
 * collisions and game events only request states through ChangeState, which accepts a state only
 * from listed predecessors. HandleStateChanged then acts on the accepted state and often advances
 * it one step per frame. A flight energy pool (currentFlyTime out of flyTime) drains while flying
 * and refills while running. Distance, flight distance and coins go to GameManager, and in
 * multiplayer a coroutine streams position and animation to the network.
 */
using System.Collections;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Shared period and threshold in seconds: the HUD distance refresh interval, the multiplayer
    /// send interval, and the energy floor at or below which Flying ends the flight.
    /// </summary>
    private const float waitTime = 0.1f;
    #region data members
    [SerializeField]
    public float smooth = 1f;
    [SerializeField]
    public float speed = 6.0f;
    [SerializeField]
    public float jumpSpeed = 8.0f;
    [SerializeField]
    public float gravity = 20.0f;
    [SerializeField]
    private float slideDuration = 1.0f;
    [SerializeField]
    private float maxFlyHeight = 6.0f;

    /// <summary>
    /// Current state. It is changed through ChangeState, apart from the direct IdleStart to
    /// IdleStay step in HandleStateChanged.
    /// </summary>
    private PLAYERSTATE activeState;
    /// <summary>
    /// Set by ChangeState to the old state on each transition it accepts.
    /// </summary>
    private PLAYERSTATE previousState;

    /// <summary>
    /// Forward speed written into moveDirection.x every frame. The invincible power-up doubles and
    /// halves it, UpdatePlayerSpeedDifficulty replaces it, and DeadStart zeroes it.
    /// </summary>
    private float movingSpeed;
    /// <summary>
    /// Velocity in units per second; it is scaled by Time.deltaTime before Move. Its y carries jump
    /// and gravity from frame to frame.
    /// </summary>
    private Vector3 moveDirection = Vector3.zero;
    /// <summary>
    /// lookRight is the rotation at Start and lookLeft is that rotation turned 180 degrees about y;
    /// both are computed in Start.
    /// </summary>
    private Quaternion lookLeft;
    private Quaternion lookRight;
    /// <summary>
    /// Reference point for distance travelled, the respawn height after a fall and the invincible
    /// snap height.
    /// </summary>
    private Vector3 startPosition = Vector3.zero;
    /// <summary>
    /// Full controller height read in Start. Slide and flight halve it, and StandBackToNormal
    /// restores it.
    /// </summary>
    private float defaultHeight = 1f;
    /// <summary>
    /// Position when the tap-hold starts; OnCalculateFlyDistance measures the flight from here.
    /// </summary>
    private Vector3 flightStartPosition = Vector3.zero;

    private bool jumped;
    private bool doubleJump;
    private bool sliding;

    private CharacterController characterController;
    private PlayerControls playerInputController;
    private AnimationController playerAnimationControllerRef;
    /// <summary>
    /// Flags returned by the latest Move. CheckGround needs exactly CollidedBelow and Run needs
    /// exactly CollidedSides, so combined flags match neither.
    /// </summary>
    private CollisionFlags playerCollisionState;

    /// <summary>
    /// Straight-line distance from startPosition, recomputed rather than summed, so it includes any
    /// height difference.
    /// </summary>
    private float distanceTravelled = 0;
    /// <summary>
    /// Sum over every tap-hold of the straight line from its start to its release.
    /// </summary>
    private float flightDistance = 0;
    private int collectedCoins = 0;
    private float updatePositionTimer = waitTime;

    /// <summary>
    /// Accumulates deltaTime and resets to 0 at each distance refresh.
    /// </summary>
    private float currentTimer;

    private CTimer ctimerRef;
    /// <summary>
    /// Flight energy capacity in seconds of flight.
    /// </summary>
    private float flyTime = 5f;

    /// <summary>
    /// Between 0 and flyTime. It drains 1 per second while flying and refills 0.5 per second in
    /// Run, so with 5 an empty pool refills in 10 s.
    /// </summary>
    private float currentFlyTime;
    /// <summary>
    /// Ensures ctimerRef.SetTimer(true) is called only on the first active single-player frame.
    /// </summary>
    private bool isElapseTimerStarted = false;
    /// <summary>
    /// Single-player gate for Update. OnGameStartEvent(0) sets it and DeadStart clears it.
    /// </summary>
    private bool isStartRace = false;
    private bool invincible = false;

    /// <summary>
    /// PlayerPrefs value. Only 1 makes a fall below y = -1 fatal in single-player; any other value
    /// respawns the player.
    /// </summary>
    private int tutorialPlayed;
    private Vector3 pausePosition;
    #endregion

    /// <summary>
    /// Start states such as JumpStart, FlyStart, SlideStart, DeadStart and CollisionHit are each
    /// handled for one frame by HandleStateChanged, which then requests the matching ongoing state.
    /// </summary>
    public enum PLAYERSTATE
    {
        IdleStart,
        IdleStay,
        Run,
        SlideStart,
        Sliding,
        SlideEnd,
        JumpStart,
        Jumping,
        DoubleJump,
        DoubleJumping,
        FlyStart,
        Flying,
        LandOnGround,
        FreeFall,
        DeadStart,
        Dead,
        CollisionHit,
        CollisionStay
    }

    public float DistanceTravelled { get { return distanceTravelled; } }
    public float FlightDistance { get { return flightDistance; } }
    public int CollectedCoins { get { return collectedCoins; } }

    // Use this for initialization
    void Start()
    {
        // GameManager.I may be null here, so each use below is guarded.
        GameManager gameMgr = GameManager.I;
        this.startPosition = transform.position;
        this.activeState = PLAYERSTATE.IdleStay;
        Time.timeScale = 1f;
        currentFlyTime = flyTime;

        lookRight = transform.rotation;
        // Turns the starting facing 180 degrees about the y axis.
        lookLeft = lookRight * Quaternion.Euler(0, 180, 0);
        this.movingSpeed = speed;

        this.playerInputController = gameObject.GetComponent<PlayerControls>();
        if (playerInputController == null)
        {
            DebugUtils.LogWarning("PlayerControls script is not attched to the moving component");
        }
        else
        {
            playerInputController.RegisterEvent(PlayerControls.Swipe.Up, OnSwipeUp);
            playerInputController.RegisterEvent(PlayerControls.Swipe.Down, OnSwipeDown);
            playerInputController.RegisterEvent(PlayerControls.Swipe.TapHold, OnTouchHold);
            playerInputController.RegisterEvent(PlayerControls.Swipe.LongTapRelease, OnLongTouchRelease);
            playerInputController.RegisterEvent(PlayerControls.Swipe.LongTapStart, OnLongTouchStart);
        }

        characterController = GetComponent<CharacterController>();
        // Reading the height here needs a CharacterController on the same GameObject.
        defaultHeight = characterController.height;

        playerAnimationControllerRef = GetComponentInChildren<AnimationController>();

        // Multiplayer streams position over the network and never creates the timer, so ctimerRef
        // stays null; Update only uses it in single-player mode.
        if (gameMgr != null && gameMgr.IsMultiplayerMode())
        {
            StartCoroutine(SendPlayerOnScreenInfo());
        }
        else
        {
            ctimerRef = gameObject.AddComponent<CTimer>();
        }

        // IdleStart is accepted only from Run, LandOnGround or SlideEnd, so from IdleStay the
        // state stays IdleStay, but the Idle event is still raised.
        ChangeState(PLAYERSTATE.IdleStart);

        if (gameMgr != null)
        {
            // Energy starts full, so the meter shows 5 / 5 = 1.
            gameMgr.UpdateHudPowerMeter(currentFlyTime / flyTime);
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install counts as the
        // tutorial not yet played.
        tutorialPlayed = PlayerPrefs.GetInt("TutorialPlayed");

        // Assumes the player starts grounded until the first Move reports otherwise.
        playerCollisionState = CollisionFlags.CollidedBelow;
    }
    void OnEnable()
    {
        // Registration is done on every enable, so handlers removed by OnDisable return when the
        // component is enabled again.
        this.playerInputController = gameObject.GetComponent<PlayerControls>();
        if (playerInputController == null)
        {
            DebugUtils.LogWarning("PlayerControls script is not attched to the moving component");
        }
        else
        {
            playerInputController.RegisterEvent(PlayerControls.Swipe.Up, OnSwipeUp);
            playerInputController.RegisterEvent(PlayerControls.Swipe.Down, OnSwipeDown);
            playerInputController.RegisterEvent(PlayerControls.Swipe.TapHold, OnTouchHold);
            playerInputController.RegisterEvent(PlayerControls.Swipe.LongTapRelease, OnLongTouchRelease);
            playerInputController.RegisterEvent(PlayerControls.Swipe.LongTapStart, OnLongTouchStart);
        }

        if (SingleTon<EventManager>.Instance)
        {
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.CollectCoin, OnCoinsCollected);
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.PlayerDied, OnPlayerDied);
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.InputTapHoldStart, OnStartFlightCalculation);
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.InputTapHoldRelease, OnCalculateFlyDistance);
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.GamePaused, PausePlayer);
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.GameUnPaused, UnPausePlayer);
        }

        // These are static events, so they must be removed in OnDisable or they keep a reference
        // to this component.
        GameManager.OnStartGameEvent += OnGameStartEvent;
        PowerupsHUD.OnPowerUsing += OnPowerupStart;
        PowerupsHUD.OnPowerConsumed += OnPowerupEnd;

        FlyingJattMultiplayer.OnMyPlayerKnockedOut += OnPlayerKnockedOut;

        //Check for the characters in selectoin sceen to alter its ability
        if (null != AudioManager.Instance)
        {
            // Character 2 selects jump sound variant 1; every other character selects variant 0.
            if (GameVars.SelectedCharacter == 2)
            {
                AudioManager.Instance.ChangeJumpSound(1);
            }
            else
            {
                AudioManager.Instance.ChangeJumpSound(0);
            }
        }
    }

    void OnDisable()
    {
        // Mirrors OnEnable so that a disabled or deactivated player stops receiving input and game
        // events.
        if (this.playerInputController != null)
        {
            playerInputController.DeRegisterEvent(PlayerControls.Swipe.Up, OnSwipeUp);
            playerInputController.DeRegisterEvent(PlayerControls.Swipe.Down, OnSwipeDown);
            playerInputController.DeRegisterEvent(PlayerControls.Swipe.TapHold, OnTouchHold);
            playerInputController.DeRegisterEvent(PlayerControls.Swipe.LongTapRelease, OnLongTouchRelease);
            playerInputController.DeRegisterEvent(PlayerControls.Swipe.LongTapStart, OnLongTouchStart);
        }

        if (SingleTon<EventManager>.Instance)
        {
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.CollectCoin, OnCoinsCollected);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.PlayerDied, OnPlayerDied);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.InputTapHoldStart, OnStartFlightCalculation);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.InputTapHoldRelease, OnCalculateFlyDistance);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.GamePaused, PausePlayer);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.GameUnPaused, UnPausePlayer);
        }

        StopCoroutine("SendPlayerPosition");

        GameManager.OnStartGameEvent -= OnGameStartEvent;
        PowerupsHUD.OnPowerUsing -= OnPowerupStart;
        PowerupsHUD.OnPowerConsumed -= OnPowerupEnd;

        FlyingJattMultiplayer.OnMyPlayerKnockedOut -= OnPlayerKnockedOut;
    }

    void Update()
    {
        // Nothing moves until the race starts: in multiplayer the network flag gates it, and in
        // single-player the isStartRace flag does.
        if (GameManager.I != null)
        {
            if (GameManager.I.IsMultiplayerMode() && !FlyingJattMultiplayer.IsRaceStarted)
            {
                return;
            }
            else if (GameManager.I.IsSingleplayerMode() && !isStartRace)
            {
                return;
            }
        }

        if (!characterController)
        {
            DebugUtils.LogWarning("character controller not found :" + gameObject.name);
            return;
        }
        if (playerInputController == null)
        {
            this.playerInputController = gameObject.GetComponent<PlayerControls>();
            playerInputController.RegisterEvent(PlayerControls.Swipe.Up, OnSwipeUp);
            playerInputController.RegisterEvent(PlayerControls.Swipe.Down, OnSwipeDown);
            playerInputController.RegisterEvent(PlayerControls.Swipe.TapHold, OnTouchHold);
            playerInputController.RegisterEvent(PlayerControls.Swipe.LongTapRelease, OnLongTouchRelease);
            playerInputController.RegisterEvent(PlayerControls.Swipe.LongTapStart, OnLongTouchStart);
        }

        // Fell off the level. In multiplayer, and in single-player before the tutorial is marked
        // played, the player is put back at the start height and depth, keeps its x, and loses all
        // velocity.
        if (this.transform.position.y < -1)
        {
            if (GameManager.I.IsMultiplayerMode())
            {
                transform.position = new Vector3(this.transform.position.x, startPosition.y, startPosition.z);
                moveDirection = Vector3.zero;
            }
            else
            {
                if (this.tutorialPlayed == 1)
                {
                    ChangeState(PLAYERSTATE.DeadStart);
                }
                else
                {
                    transform.position = new Vector3(this.transform.position.x, startPosition.y, startPosition.z);
                    moveDirection = Vector3.zero;
                }
            }

        }

        // x is overwritten each frame, so the horizontal input axis that Run writes never
        // persists.
        this.moveDirection.x = this.movingSpeed;    // Always keep the forward motion

        if (!invincible)
        {
            // Gravity builds up in y while airborne; Run replaces y when grounded, and
            // invincibility freezes it.
            this.moveDirection.y -= this.gravity * Time.deltaTime;  // apply gravity
        }

        // Moving first lets the state logic see this frame's collision flags.
        this.playerCollisionState = characterController.Move(this.moveDirection * Time.deltaTime);
        HandleStateChanged();

        if (GameManager.I && GameManager.I.IsSingleplayerMode() && !isElapseTimerStarted)
        {
            ctimerRef.SetTimer(true);
            isElapseTimerStarted = true;
        }

        this.currentTimer += Time.deltaTime;
        // Every 0.1 s the straight-line distance is refreshed. For example, standing at (30, 0, 0)
        // with a start at the origin reports 30 to the HUD.
        if (currentTimer >= updatePositionTimer)
        {
            Vector3 diff = this.transform.position - startPosition;
            // Skips updates before the player has really moved from the start.
            if (diff.magnitude > 0.01f)
            {
                distanceTravelled = diff.magnitude;
                if (GameManager.I && GameManager.I.IsSingleplayerMode())
                {
                    GameManager.I.UpdateHudDistance(Mathf.FloorToInt(DistanceTravelled));
                    GameManager.I.SetTime(ctimerRef.TimeInString);
                }
            }
            this.currentTimer = 0;
        }
    }

    void OnGameStartEvent(int value)
    {
        // Only value 0 opens the single-player gate. Any value raises the Run event and requests
        // Run, which is accepted only from IdleStay, LandOnGround, SlideEnd or CollisionStay.
        if (value == 0)
        {
            isStartRace = true;
        }
        SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.Run);
        this.ChangeState(PLAYERSTATE.Run);
    }

    void OnSwipeUp(params object[] args)
    {
        this.ChangeState(PLAYERSTATE.JumpStart);
    }

    void OnSwipeDown(params object[] args)
    {
        this.ChangeState(PLAYERSTATE.SlideStart);
    }

    void OnSwipeLeft(params object[] args)
    {
    }

    void OnSwipeRight(params object[] args)
    {
    }

    void OnTap(params object[] args)
    {
    }

    void OnTouchHold(params object[] args)
    {
    }

    void OnLongTouchStart(params object[] args)
    {
        // Needs some energy left and no invincibility. The hold event is raised even if
        // ChangeState rejects FlyStart, so flightStartPosition is set on every such touch.
        if (currentFlyTime > 0 && !invincible)
        {
            ChangeState(PLAYERSTATE.FlyStart);
            SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputTapHoldStart);
        }
    }

    /// <summary>
    /// Release restores full height and lowers the player by half the default height only when it
    /// ends a flight, and ChangeState ignores DoubleJumping unless the state is DoubleJump or
    /// Flying.
    /// </summary>
    void OnLongTouchRelease(params object[] args)
    {
        bool wasFlying = activeState == PLAYERSTATE.Flying;
        ChangeState(PLAYERSTATE.DoubleJumping);
        // Through EventManager this reaches OnCalculateFlyDistance, which adds the distance
        // covered since the hold began.
        SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputTapHoldRelease);
        if (wasFlying)
            StandBackToNormal();
    }

    /// <summary>
    /// Waits for the race to start, then sends position and animation every 0.1 s while this
    /// player's network state is PLAYING, and ends the coroutine when it is not.
    /// </summary>
    IEnumerator SendPlayerOnScreenInfo()
    {
        while (true)
        {
            //wait for multiplayer race to begin, for all smoothness, initial position is already sent by simulator
            while (!FlyingJattMultiplayer.IsRaceStarted)
            {
                yield return null;
            }
            //stop sending positions if player crosses the finish line
            if (FlyingJattMultiplayer.GetInstance.networkPlayerData[FlyingJattMultiplayer.GetInstance.MyNetworkID].playerState == EPlayerGameState.PLAYING)
            {
                int animationId = 0;
                if (playerAnimationControllerRef)
                {
                    // Sends the animation enum as its integer value; 0 is sent when no
                    // AnimationController is found.
                    animationId = (int)playerAnimationControllerRef.CurrentAnimation;
                }
                else
                {
                    DebugUtils.LogWarning("=> AnimationController ref not found on local player prefab.");
                }

                FlyingJattMultiplayer.GetInstance.SendPlayerOnScreenInfo(this.transform.position, animationId);
            }
            else
            {
                break;
            }
            yield return new WaitForSeconds(waitTime);
        }
    }

    private bool IsFreeFalling()
    {
        RaycastHit hit;
        Ray ray = new Ray(this.transform.position, -Vector2.up);
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            return false;
        }

        return true;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Stops physics collisions with other network players after the first contact.
        if (collision.gameObject.tag == "NetworkPlayer")
        {
            Physics.IgnoreCollision(collision.collider, GetComponent<Collider>());
        }

        if (collision.gameObject.tag == "Obstacles")
        {
            // Only obstacles carrying a DeathObstacle component kill on contact; other obstacles
            // are left to OnControllerColliderHit.
            DeathObstacle deathObject = collision.gameObject.GetComponent<DeathObstacle>();

            if (deathObject != null)
            {
                ChangeState(PLAYERSTATE.DeadStart);
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Obstacles")
        {
            // Leaving an obstacle requests Run, which is accepted only from IdleStay,
            // LandOnGround, SlideEnd or CollisionStay.
            ChangeState(PLAYERSTATE.Run);
        }
    }

    private void CheckPlayerCollistionState(CollisionFlags flag)
    {
        if (flag != playerCollisionState)
        {
            DebugUtils.Log("Collision flag::=========================> " + flag.ToString(), 14, DebugCategory.ALL);

            playerCollisionState = flag;
            if (playerCollisionState == CollisionFlags.CollidedSides)
            {
                DebugUtils.Log("Collision flag::=========================> Collided to the side.", 14, DebugCategory.ALL);
            }
        }
    }

    private void Jump()
    {
        SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputSwipeUp);
        this.jumped = true;
        // Replaces the current vertical speed rather than adding to it, so a double jump restarts
        // the rise at full jumpSpeed even while falling.
        moveDirection.y = jumpSpeed;
        AudioManager.PlaySound(ESounds.JUMP);
    }

    private void Slide()
    {
        // Advancing to Sliding first stops HandleStateChanged from calling Slide again on the next
        // frame.
        this.ChangeState(PLAYERSTATE.Sliding);
        SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputSwipeDown);
        this.characterController.height = defaultHeight / 2;

        // Raises the player by half the default height; StandBackToNormal lowers it by the same
        // amount when the slide ends.
        transform.position = new Vector3(transform.position.x, transform.position.y + defaultHeight / 2, transform.position.z);

        StartCoroutine(SlideDuration());
    }

    private void Run()
    {
        if (this.characterController.isGrounded)        // moving controls and run
        {
            // Replaces the whole velocity when grounded. y becomes the vertical input axis, which
            // clears the built-up gravity, and Update overwrites x next frame.
            this.moveDirection = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);

            if (playerCollisionState == CollisionFlags.CollidedSides)
            {
                SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.PlayerCollided);
            }
        }

        // Refills energy at 0.5 per second. For example, going from 2 to 5 takes 6 s of running,
        // and the value is then clamped at flyTime.
        if (currentFlyTime < flyTime)
        {
            currentFlyTime += (0.5f) * Time.deltaTime;
            GameManager.I.UpdateHudPowerMeter(currentFlyTime / flyTime);
        }
        else
        {
            currentFlyTime = flyTime;
        }
    }

    private void Flying()
    {
        // Flying continues while energy is above 0.1. From a full 5 a flight lasts about 4.9 s
        // before it ends on its own.
        if (currentFlyTime > waitTime)
        {
            characterController.height = defaultHeight / 2;
            if (transform.position.y < maxFlyHeight)
            {
                // Climbs only below maxFlyHeight; otherwise y keeps whatever gravity has left it.
                moveDirection.y = jumpSpeed / 2f;
            }
            currentFlyTime -= Time.deltaTime;
            GameManager.I.UpdateHudPowerMeter(currentFlyTime / flyTime);
        }
        else
        {
            // Ending the flight here mirrors OnLongTouchRelease: it goes to DoubleJumping, records
            // the flight distance through the release event and restores height.
            currentFlyTime = 0f;
            ChangeState(PLAYERSTATE.DoubleJumping);
            SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputTapHoldRelease);
            StandBackToNormal();
        }
    }

    IEnumerator SlideDuration()
    {
        yield return new WaitForSeconds(slideDuration);
        this.ChangeState(PLAYERSTATE.SlideEnd);
        StandBackToNormal();
    }

    private void StandBackToNormal()
    {
        sliding = false;
        // Restores full height and lowers the player by half the default height, undoing the raise
        // done in Slide.
        this.characterController.height = defaultHeight;

        transform.position = new Vector3(transform.position.x, transform.position.y - defaultHeight / 2, transform.position.z);
    }

    private void CheckGround()
    {
        if (playerCollisionState == CollisionFlags.CollidedBelow)
        {
            // Notifies any component on this GameObject with a Resetted method; none is required.
            this.gameObject.SendMessage("Resetted", SendMessageOptions.DontRequireReceiver);
            this.ChangeState(PLAYERSTATE.LandOnGround);
        }
    }
    private void ChangeState(PLAYERSTATE newstate)
    {
        // A guard table. Each requested state is accepted only from the listed current states, and
        // a rejected request is silently ignored. DeadStart and Dead are accepted from any state.
        switch (newstate)
        {
            case PLAYERSTATE.Run:
                if (this.activeState == PLAYERSTATE.IdleStay ||
                    this.activeState == PLAYERSTATE.LandOnGround ||
                    this.activeState == PLAYERSTATE.SlideEnd || this.activeState == PLAYERSTATE.CollisionStay)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
            case PLAYERSTATE.IdleStart:
                // The Idle event is raised before the check, so it fires even when the transition
                // is rejected.
                SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.Idle);
                if (this.activeState == PLAYERSTATE.Run ||
                    this.activeState == PLAYERSTATE.LandOnGround ||
                    this.activeState == PLAYERSTATE.SlideEnd)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
            case PLAYERSTATE.IdleStay:
                if (this.activeState == PLAYERSTATE.IdleStart)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
            case PLAYERSTATE.JumpStart:
                if (this.activeState == PLAYERSTATE.Run || this.activeState == PLAYERSTATE.LandOnGround ||
                    this.activeState == PLAYERSTATE.Sliding || this.activeState == PLAYERSTATE.CollisionStay)
                {
                    if (!invincible)
                    {
                        this.previousState = activeState;
                        this.activeState = newstate;
                    }
                }
                else if (this.activeState == PLAYERSTATE.Jumping)
                {
                    this.ChangeState(PLAYERSTATE.DoubleJump);
                }
                break;
            case PLAYERSTATE.Jumping:
                if (this.activeState == PLAYERSTATE.JumpStart)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
            case PLAYERSTATE.DoubleJump:
                if (this.activeState == PLAYERSTATE.Jumping)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
            case PLAYERSTATE.DoubleJumping:
                if (this.activeState == PLAYERSTATE.DoubleJump || this.activeState == PLAYERSTATE.Flying)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;

            case PLAYERSTATE.SlideStart:
                if ((this.activeState == PLAYERSTATE.Run || this.activeState == PLAYERSTATE.LandOnGround || this.activeState == PLAYERSTATE.CollisionStay)
                    && !invincible)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                else if (characterController.isGrounded && !invincible && this.activeState != PLAYERSTATE.Dead && this.activeState != PLAYERSTATE.Sliding)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
            case PLAYERSTATE.Sliding:
                if (this.activeState == PLAYERSTATE.SlideStart)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
            case PLAYERSTATE.SlideEnd:
                if (this.activeState == PLAYERSTATE.Sliding)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
            case PLAYERSTATE.FlyStart:
                if (this.activeState == PLAYERSTATE.Run || this.activeState == PLAYERSTATE.Jumping
                    || this.activeState == PLAYERSTATE.DoubleJumping || this.activeState == PLAYERSTATE.CollisionStay)
                {
                    if (!invincible)
                    {
                        this.previousState = activeState;
                        this.activeState = newstate;
                    }
                }
                break;
            case PLAYERSTATE.Flying:
                if (this.activeState == PLAYERSTATE.FlyStart)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;

            case PLAYERSTATE.LandOnGround:
                if (this.activeState == PLAYERSTATE.Jumping || this.activeState == PLAYERSTATE.DoubleJumping || this.activeState == PLAYERSTATE.Flying)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
            case PLAYERSTATE.DeadStart:
                this.previousState = activeState;
                this.activeState = newstate;
                break;
            case PLAYERSTATE.Dead:
                this.previousState = activeState;
                this.activeState = newstate;
                break;
            case PLAYERSTATE.CollisionHit:
                if (this.activeState == PLAYERSTATE.Jumping || this.activeState == PLAYERSTATE.DoubleJumping ||
                    this.activeState == PLAYERSTATE.Flying || this.activeState == PLAYERSTATE.Run)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;

            case PLAYERSTATE.CollisionStay:
                if (this.activeState == PLAYERSTATE.CollisionHit)
                {
                    this.previousState = activeState;
                    this.activeState = newstate;
                }
                break;
        }
    }

    /// <summary>
    /// handle the states change
    /// </summary>
    private void HandleStateChanged()
    {
        // Runs once per frame after Move and performs the work for the current state. Start states
        // are advanced in the same frame they are handled.
        switch (this.activeState)
        {
            case PLAYERSTATE.IdleStart:
                this.activeState = PLAYERSTATE.IdleStay;
                break;
            case PLAYERSTATE.IdleStay:
                break;
            case PLAYERSTATE.Run:
                this.Run();
                break;
            case PLAYERSTATE.JumpStart:
                this.Jump();
                this.ChangeState(PLAYERSTATE.Jumping);
                break;
            case PLAYERSTATE.Jumping:
                this.CheckGround();
                break;
            case PLAYERSTATE.DoubleJump:
                this.Jump();
                this.ChangeState(PLAYERSTATE.DoubleJumping);
                break;
            case PLAYERSTATE.DoubleJumping:
                this.CheckGround();
                break;
            case PLAYERSTATE.FlyStart:
                // Lift-off halves the height and gives a small upward speed of a quarter of
                // jumpSpeed; Flying then takes over from the next frame.
                characterController.height = defaultHeight / 2;
                moveDirection.y = jumpSpeed / 4f;
                ChangeState(PLAYERSTATE.Flying);
                break;
            case PLAYERSTATE.Flying:
                // Invincibility cancels a flight by landing straight away.
                if (invincible)
                {
                    ChangeState(PLAYERSTATE.LandOnGround);
                }
                else
                {
                    this.Flying();
                    SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.InputTapHold);

                }
                break;
            case PLAYERSTATE.LandOnGround:
                this.ChangeState(PLAYERSTATE.Run);
                break;
            case PLAYERSTATE.SlideStart:
                this.Slide();
                break;
            case PLAYERSTATE.Sliding:
                break;
            case PLAYERSTATE.SlideEnd:
                this.ChangeState(PLAYERSTATE.Run);
                break;
            case PLAYERSTATE.FreeFall:
                break;

            case PLAYERSTATE.DeadStart:
                // PlayerDied reaches OnPlayerDied through EventManager. Clearing isStartRace makes
                // Update return early from the next frame in single-player.
                SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.PlayerDied);
                movingSpeed = 0f;
                ChangeState(PLAYERSTATE.Dead);
                isStartRace = false;
                break;

            case PLAYERSTATE.Dead:
                break;
            case PLAYERSTATE.CollisionHit:
                SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.ObstacleHit);
                ChangeState(PLAYERSTATE.CollisionStay);
                break;

            case PLAYERSTATE.CollisionStay:

                // Stays blocked against the obstacle until the controller moves faster than 2
                // units per second. It then requests Run and raises the Run event 0.3 s later.
                if (characterController.velocity.magnitude > 2)
                {
                    StartCoroutine(StartRunAnim());
                    ChangeState(PLAYERSTATE.Run);
                }

                break;
        }
    }

    private void OnPlayerDied(params object[] args)
    {
        DebugUtils.Log("Player died", 14, DebugCategory.ALL);

        // A TutorialPlayed value of 0, including a missing key, counts as the tutorial.
        bool tutorial = PlayerPrefs.GetInt("TutorialPlayed") == 0 ? true : false;

        if (!tutorial && GameManager.I && GameManager.I.IsSingleplayerMode())
        {
            UpdatePlayerStats();
            // Deactivating the GameObject runs OnDisable, which removes all input and event
            // handlers.
            gameObject.SetActive(false);
        }
    }
    public void UpdatePlayerStats()
    {
        // Distance and flight distance are floored to whole units before scoring.
        GameManager.I.UpdateScore(Mathf.Floor(this.DistanceTravelled), this.CollectedCoins, Mathf.Floor(this.FlightDistance));
    }

    private void OnCoinsCollected(params object[] args)
    {
        // Each CollectCoin event counts as exactly one coin.
        collectedCoins++;

        if (GameManager.I && GameManager.I.IsSingleplayerMode())
        {
            GameManager.I.UpdateHudCoins(this.CollectedCoins);
        }
    }

    private void OnStartFlightCalculation(params object[] args)
    {
        flightStartPosition = this.transform.position;
    }
    private void OnCalculateFlyDistance(params object[] args)
    {
        // Adds straight-line displacement only. For example, a hold from (10, 0, 0) released at
        // (40, 3, 0) adds about 30.15.
        flightDistance += (this.transform.position - flightStartPosition).magnitude;
    }

    private void OnPowerupStart(HUD.EPowerUpHud power)
    {
        // Only the invincible power-up changes the player; the other cases leave it as it is.
        switch (power)
        {
            case HUD.EPowerUpHud.POWERUPMULTIPLIER:
                break;

            case HUD.EPowerUpHud.POWERUPJUMPSTART:
                break;

            case HUD.EPowerUpHud.POWERUPINVINCIBLE:
                // Layers 14 and 11 stop colliding while invincible, speed doubles and the player
                // is snapped to the start height with no vertical speed, as gravity is off.
                // OnPowerupEnd halves the speed, so a speed change by UpdatePlayerSpeedDifficulty
                // in between is halved rather than restored.
                Physics.IgnoreLayerCollision(14, 11, true);
                movingSpeed = movingSpeed * 2;
                transform.position = new Vector3(transform.position.x, startPosition.y, transform.position.z);
                moveDirection.y = 0;
                invincible = true;

                break;

            default:
                break;
        }
    }

    private void OnPowerupEnd(HUD.EPowerUpHud power)
    {
        switch (power)
        {
            case HUD.EPowerUpHud.POWERUPMULTIPLIER:
                break;

            case HUD.EPowerUpHud.POWERUPJUMPSTART:
                break;

            case HUD.EPowerUpHud.POWERUPINVINCIBLE:
                // Reverses the start of the invincible power-up: collisions between the two layers
                // resume, speed is halved and gravity applies again.
                Physics.IgnoreLayerCollision(14, 11, false);
                movingSpeed = movingSpeed / 2;
                invincible = false;
                break;

            default:
                break;
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        // A DeadEndCollider kills even while invincible.
        if (collider.gameObject.tag.Equals("DeadEndCollider"))
        {
            ChangeState(PLAYERSTATE.DeadStart);
        }

        DeathObstacle deathObject = collider.gameObject.GetComponent<DeathObstacle>();

        // A DeathObstacle kills only while not invincible.
        if (deathObject != null && !invincible)
        {
            ChangeState(PLAYERSTATE.DeadStart);
        }
    }

    private void OnPlayerKnockedOut(int playerCnt, GameObject firstPlayer)
    {
        // Disabling the component stops Update and runs OnDisable, which unsubscribes every
        // handler.
        this.enabled = false;
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Hitting an obstacle while Jumping goes back to Run, so landing on or touching it in the
        // air does not block; one stood on (touched from above) is run on; otherwise it is treated
        // as a frontal hit.
        if (hit.gameObject.tag == "Obstacles")
        {
            // A contact normal with y above 0.5 means the surface tilts less than 60 degrees from
            // straight up, so the hit counts as standing on top.
            if (hit.normal.y > 0.5f)
                return;
            if (activeState == PLAYERSTATE.Jumping)
            {
                ChangeState(PLAYERSTATE.Run);
                return;
            }

            ChangeState(PLAYERSTATE.CollisionHit); //for obstacles from front only
        }
    }

    public void UpdatePlayerSpeedDifficulty(float newValue)
    {
        // Takes effect on the next frame's forward motion, including while invincible.
        movingSpeed = newValue;
    }

    IEnumerator StartRunAnim()
    {
        // Delays the Run event so that it follows the collision recovery by 0.3 s.
        yield return new WaitForSeconds(0.3f);
        SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.Run);
    }
    IEnumerator WaitForDeath()
    {
        // Requests DeadStart after 3 s; DeadStart is accepted from any state.
        yield return new WaitForSeconds(3);
        ChangeState(PLAYERSTATE.DeadStart);
    }

    private void PausePlayer(params object[] args)
    {

    }

    private void UnPausePlayer(params object[] args)
    {

    }
}
