/*
 * Central singleton for the run and the menus around it. Awake publishes the instance through I,
 * which DeathObstacle.Start reads. Start wires the player-died, pause and unpause events and the
 * store purchase callback, and OnDestroy removes them again. After a level scene loads,
 * ShowHUDScreen opens the HUD for the mode; in single-player mode it also runs the countdown
 * coroutine, which raises OnStartGameEvent with the mode. Remote settings are copied into
 * GameConst, while coins, XP and leaderboard scores go through PlayerProfiler, and thin wrappers
 * forward analytics events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Privador.UI;
using System;
using UnityEngine.Events;
using Privador;
using UnityEngine.UI;
using PrivadorPlugin;

public class GameManager : MonoBehaviour
{
    //serialize fields
    #region Variables

    // game countdown
    private const string countDownParentName = "Countdown";

    //scriptableobject containing character prefabs
    [SerializeField]
    private LevelDataScriptableObject m_CharactersList;

    /// <summary>
    /// Found by tag in GetRefferences when left unassigned, so a scene needs an object tagged
    /// LevelHandler; SetUpEndPoint requires it to be set together with its Tiler.
    /// </summary>
    [SerializeField]
    private LevelHandler m_LevelHandler;

    /// <summary>
    /// IsSingleplayerMode and IsMultiplayerMode compare against this field, so any other enum value
    /// makes both false and the countdown reports mode -1.
    /// </summary>
    [SerializeField]
    private EGameModes eGameMode = EGameModes.SINGLE;


    /// <summary>
    /// Raised once per finished countdown with the mode as an int: SINGLE, MULTIPLAYER or -1.
    /// </summary>
    public static event UnityAction<int> OnStartGameEvent;

    #endregion

    #region Private/Public Members

    public static int AdDisplayChance;
    /// <summary>
    /// Countdown length in seconds; gamestartintro counts countdownNumber down from this value,
    /// one number per second.
    /// </summary>
    int iCountdownStartTime = 3;
    /// <summary>
    /// Number currently on screen. StartGameIntro resets it to iCountdownStartTime and
    /// gamestartintro counts it down, so with 3 the player sees 3, 2, 1.
    /// </summary>
    int countdownNumber = 3;
    /// <summary>
    /// Awake assigns the newest instance, so a second GameManager replaces the first here; before
    /// any Awake it is null.
    /// </summary>
    public static GameManager I
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Set by the GamePaused and GameUnPaused handlers and cleared by StartGameIntro; while it is
    /// true the countdown loop waits frame by frame without counting.
    /// </summary>
    private bool isGamePaused = false;
    /// <summary>
    /// A component added to this same object by AddTimer and removed by RemoveTimer; null when none
    /// has been added.
    /// </summary>
    private CCountDownTimer _timer;

    #endregion

    #region Spawned Ones

    [SerializeField]
    private GameObject m_LevelEndPrefab;
    /// <summary>
    /// Holds the object spawned by SpawnGameEndCollider; a second spawn overwrites the reference
    /// without destroying the earlier object.
    /// </summary>
    private GameObject m_LevelEndTrigger;

    #endregion

    #region XP

    [SerializeField]
    private ExperiencePointsScriptableObject XpData;


    #endregion

    #region HUD

    int distanceCovered = 0;

    #endregion

    [SerializeField]
    private GameObject GameStartPrefabReff;
    static GameManager _instance = null;

    /// <summary>
    /// Becomes true only when the countdown reaches zero, and it gates raising OnStartGameEvent.
    /// </summary>
    bool isStartGame = false;

    /// <summary>
    /// Last countdown number object made by CreateIntroItem.
    /// </summary>
    GameObject g;

    #region Unity Bindings & Events

    private void Awake()
    {
        _instance = this;
    }


    /// <summary>
    /// Returns the first prefab listed for the given character index, or null when no character
    /// list is assigned or it yields no prefabs.
    /// </summary>
    internal GameObject GetCharacter(int selectedCharacter)
    {
        GameObject charToSpawn = null;
        if (m_CharactersList != null)
        {
            GameObject[] prefabs = m_CharactersList.GetPrefabs(selectedCharacter);
            if (prefabs != null && prefabs.Length >= 1)
            {
                charToSpawn = prefabs[0];
            }
        }
        return charToSpawn;
    }


    #endregion

    /// <summary>
    /// The setter changes the field that the mode checks read, so setting it before a scene loads
    /// decides which HUD ShowHUDScreen opens.
    /// </summary>
    public EGameModes GameMode {
        get {
            return (eGameMode);
        }
        set {
            eGameMode = value;
        }
    }

    /// <summary>
    /// Copies each remote setting into the static GameConst groups one field at a time, so a field
    /// added to GameSettings has no effect until a line is added here. GameSettingInitilizer calls
    /// this at start and again after each download.
    /// </summary>
    public void UpdateSettings(GameSettings a_setting)
    {
        DebugUtils.Log("Game settings updating ...", DebugChannels.GameManager);
        GameConst.Settings.MultiplayerTime_1V1 = a_setting.MultiplayerTime_1V1;
        GameConst.Settings.MultiplayerTime_Knockout = a_setting.MultiplayerTime_Knockout;
        GameConst.Settings.Multiplayer_LevelEndBeforeChunk = a_setting.Multiplayer_LevelEndBeforeChunk;
        GameConst.Settings.MultiplayerKnockoutMaxOpponent = a_setting.MultiplayerKnockoutMaxOpponent;
        GameConst.Settings.Multiplayer1v1MaxOpponent = a_setting.Multiplayer1v1MaxOpponent;
        GameConst.Settings.TimeBasedLevelCount = a_setting.TimeBasedLevelCount;
        GameConst.Settings.KnowckoutBasedLevelCount = a_setting.KnowckoutBasedLevelCount;
        GameConst.Settings.LevelEndBasedLevelCount = a_setting.LevelEndBasedLevelCount;
        GameConst.Settings.PowerUpMultiplierTimer = a_setting.PowerUpMultiplierTimer;
        GameConst.Settings.PowerUpMagnetTimer = a_setting.PowerUpMagnetTimer;
        GameConst.Settings.PowerUpInvincibleTimer = a_setting.PowerUpInvincibleTimer;
        GameConst.Settings.MultiplayerGameWinReward = a_setting.MultiplayerGameWinReward;

        // Ad and reward values go to GameConst.Reward; the values above go to GameConst.Settings.
        GameConst.Reward.UnityVideoAds = a_setting.UnityVideoAds;
        GameConst.Reward.DoubleCoinPowerUpProbability = a_setting.DoubleCoinPowerUpProbability;
        GameConst.Reward.MagnetPowerUpProbability = a_setting.MagnetPowerUpProbability;
        GameConst.Reward.InvinciblePowerUpProbability = a_setting.InvinciblePowerUpProbability;
        GameConst.Reward.BlossomsProbability = a_setting.BlossomsProbability;
        GameConst.Reward.DoubleCoinPowerUpCnt = a_setting.DoubleCoinPowerUpCnt;
        GameConst.Reward.MagnetPowerUpCnt = a_setting.MagnetPowerUpCnt;
        GameConst.Reward.InvinciblePowerUpCnt = a_setting.InvinciblePowerUpCnt;
        GameConst.Reward.BlossomsCnt = a_setting.BlossomsCnt;
    }
    /// <summary>
    /// Writes the global level number. LevelHandler uses it to pick tile prefabs and scene names,
    /// and the analytics helpers attach it as "level".
    /// </summary>
    public void SelectLevel(int level)
    {

        DebugUtils.Warning(string.Concat("Setting level :", level));
        GameVars.LevelNo = level;
    }



    #region UI-Bindings
    /// <summary>
    /// Mode, level and run data are set before the scene load. The tutorial pref is set to 1, so
    /// later deaths take the non-tutorial branch in OnPlayerDied. The analytics calls after the
    /// load read GameVars.LevelNo and report the level just selected.
    /// </summary>
    internal void OnClickPlayMainMenu()
    {
        GameMode = EGameModes.SINGLE;
        int level = GameVars.LevelNo;
        SelectLevel(level);
        ResetData();
        PlayerPrefs.SetInt("TutorialPlayed", 1);
        Application.LoadLevel("SinglePlayerGame");

        PageNavigation("Play", "main_menu", "gameplay");
        LogGameplayEvent("SinglePlayer_level_start");
        // The timed event begun here is ended by LogEndSinglePlayerLevelTime, which rebuilds the
        // name from the same level number.
        LogStartSinglePlayerLevelTime();
    }



    /// <summary>
    /// Resets run coins and reloads the current scene by name, which runs OnLevelWasLoaded and the
    /// HUD and countdown again.
    /// </summary>
    internal void OnClickGameRestart()
    {
        I.ResetData();
        Application.LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// Retries finding the LevelHandler before zeroing the run totals; RunDistance and RunDuration
    /// are left as they were.
    /// </summary>
    internal void ResetData()
    {
        GetRefferences();
        GameVars.TotalCoins = 0;
        GameVars.CoinsCollected = 0;
        GameVars.TestingLevel = false;
    }

    /// <summary>
    /// Adds to the run's coin total, whereas UpdateHudCoins overwrites it.
    /// </summary>
    public void CoinCollected(int a_amount)
    {
        GameVars.CoinsCollected += a_amount;
    }

    #endregion
    /// <summary>
    /// Unity callback after a scene load. Names containing "level_" (the pattern
    /// LevelHandler.GetLevelName builds) or equal to "Tutorial" start gameplay, and "MainMenu"
    /// plays menu music; any other scene does nothing here.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName.Contains("level_") || Application.loadedLevelName == "Tutorial")
        {
            StartCoroutine(ShowHUDScreen());
        }
        else if (Application.loadedLevelName == "MainMenu")
        {

            AudioManager.PlayMusic(ESounds.MENU_BG);
        }
    }

    /// <summary>
    /// Waits two seconds before hiding the object tagged loadinggo, then opens the HUD for the
    /// mode; only single-player starts the countdown here, while in-game music starts for either
    /// mode.
    /// </summary>
    IEnumerator ShowHUDScreen()
    {
        yield return new WaitForSeconds(2.0f);
        // This local hides the field g of the same name, so the field is untouched.
        GameObject g = GameObject.FindGameObjectWithTag("loadinggo");
        if (g)
        {
            g.SetActive(false);
        }
        if (IsSingleplayerMode())
        {
            UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.HUD, true);
            StartGameIntro();

        }
        else if (IsMultiplayerMode())
        {
            UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.MultiplayerHUD, true);
        }

        AudioManager.PlayMusic(ESounds.INGAME_BG);


    }

    /// <summary>
    /// Grants 200 coins through the profile before opening the promoted item's URL;
    /// RegisterPromoScreen attaches it.
    /// </summary>
    private void crossPromoItemSelected(int itemId, string url)
    {
        DebugUtils.Log("crossPromoItemSelected" + itemId + "  URL :" + url, DebugChannels.GameManager);
        AddCoins(200);
        Application.OpenURL(url);
    }

    internal void OnLoadMainMenuFromGame()
    {
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Handler for the PlayerDied event; args are ignored. In multiplayer mode with the tutorial
    /// already played, only the DIE achievement is tracked and no screen opens.
    /// </summary>
    public void OnPlayerDied(params object[] args)
    {
        // The flag is true when the "TutorialPlayed" pref is 0 or missing.
        bool isTutorialPending = (PlayerPrefs.GetInt("TutorialPlayed") == 0) ? true : false;


        if (!isTutorialPending)
        {
            AchievementTracker.GetInstance().TrackAchievement(AchievementTracker.EAchievementType.DIE, 1);


            if (I.IsSingleplayerMode())
            {
                UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.RandomReward, true);
            }
        }
        else
        {
            UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.GameOver, true);
        }
    }

    /// <summary>
    /// Loss of focus is treated as a pause request and regained focus as a resume request.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        OnGamePause(!focusStatus);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        OnGamePause(pauseStatus);
    }

    /// <summary>
    /// Raises events rather than setting isGamePaused directly; the flag changes through the
    /// handlers registered in Start. A resume is only announced when no pause menu, game-over or
    /// level-finish screen is open, so coming back to the app leaves those screens paused.
    /// </summary>
    void OnGamePause(bool isPause)
    {
        if (isPause)
        {
            SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.GamePaused);
        }
        else
        {
            if (UIScreenManager.Instance && !UIScreenManager.Instance.IsScreenOpened(UIEnums.UIScreenID.PauseMenu) && !UIScreenManager.Instance.IsScreenOpened(UIEnums.UIScreenID.GameOver) && !UIScreenManager.Instance.IsScreenOpened(UIEnums.UIScreenID.LevelFinish))
            {
                SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.GameUnPaused);
            }
        }
    }

    /// <summary>
    /// Searches by tag only when no handler is assigned; if no object has the tag, the field stays
    /// null.
    /// </summary>
    void GetRefferences()
    {
        if (m_LevelHandler == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag("LevelHandler");
            if (go)
            {
                m_LevelHandler = go.GetComponent<LevelHandler>();
            }
        }
    }

    /// <summary>
    /// Has an effect only once a CrossPromotionScreen exists in the scene; OnDestroy unregisters
    /// the same method.
    /// </summary>
    public void RegisterPromoScreen()
    {
        CrossPromotionScreen promo = UnityEngine.Object.FindObjectOfType<CrossPromotionScreen>();
        if (promo)
        {
            promo.RegisterCrossPromotionItemSelected(crossPromoItemSelected);
        }
    }

    /// <summary>
    /// Unregisters everything Start registered plus the promo callback, then destroys the profile
    /// singleton that OnEnable loaded.
    /// </summary>
    void OnDestroy()
    {
        if (SingleTon<EventManager>.Instance)
        {

            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.PlayerDied, OnPlayerDied);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.GamePaused, OnGamePause);
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.GameUnPaused, OnGameUnPause);

        }


        CrossPromotionScreen promo = UnityEngine.Object.FindObjectOfType<CrossPromotionScreen>();
        if (promo)
        {
            promo.UnRegisterCrossPromotionItemSelected(crossPromoItemSelected);
        }

        PrivadorStore.GetInstance().DeRegisterItemPurchaseCallback(PurchaseItemCallback);

        // Destroy Player Profiler
        PlayerProfiler.Destroy();
    }

    /// <summary>
    /// Event handlers bound in Start; they only flip isGamePaused, which the countdown loop polls.
    /// </summary>
    void OnGameUnPause(object[] args)
    {
        isGamePaused = false;
    }
    void OnGamePause(object[] args)
    {
        isGamePaused = true;
    }
    /// <summary>
    /// Runs before Start, so profile data is loaded before the purchase callback or UpdateXP can
    /// read it.
    /// </summary>
    private void OnEnable()
    {
        // Load the Profile
        PlayerProfiler.GetInstance.LoadData();



    }

    /// <summary>
    /// Every registration here is mirrored in OnDestroy; a handler added here must also be removed
    /// there.
    /// </summary>
    void Start()
    {

        GetRefferences();
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.PlayerDied, OnPlayerDied);
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.GamePaused, OnGamePause);
        SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.GameUnPaused, OnGameUnPause);


        PrivadorStore.GetInstance().RegisterItemPurchaseCallback(PurchaseItemCallback);

    }

    /// <summary>
    /// Store callback with an item id and price. The check is strict: with 100 coins, an item
    /// costing 100 shows the not-enough popup. The cost is deducted before the switch, so every id
    /// that passes the check is charged, including Coins and unknown ids, while only the three
    /// power-up ids grant an item and a popup.
    /// </summary>
    private void PurchaseItemCallback(int itemId, int cost)
    {
        PlayerProfiler profiler = PlayerProfiler.GetInstance;
        long coins = profiler.GetTotalCoins();
        if (coins > cost)
        {
            AddCoins(-cost);

            switch (itemId)
            {
                case (int)EPowerUpType.MULTIPLIER:
                    {
                        profiler.AddMultiplierPowerup();
                        UIPopUpManager.Instance.ShowPopup("Purchase Success", "You received 1 powerup : Multiplier !!!", okCallback);
                        break;
                    }

                case (int)EPowerUpType.MAGNET:
                    {
                        profiler.AddMagnetPowerup();
                        UIPopUpManager.Instance.ShowPopup("Purchase Success", "You received 1 powerup : Magnet !!!", okCallback);
                        break;
                    }

                case (int)EPowerUpType.INVINCIBLE:
                    {
                        profiler.AddInvinciblePowerup();
                        UIPopUpManager.Instance.ShowPopup("Purchase Success", "You received 1 powerup : Invincible !!!", okCallback);
                        break;
                    }

                case (int)EPowerUpType.Coins:
                    {
                        break;
                    }

                default:
                    break;
            }


        }
        else
        {
            UIPopUpManager.Instance.ShowPopup("Bugger!", "You do not have enough Blossoms to buy this item", okCallback);
        }
    }

    /// <summary>
    /// Passed to every popup and does nothing when OK is pressed.
    /// </summary>
    void okCallback()
    {
    }

    #region Timer Controls
    /// <summary>
    /// Removes the old timer first, so the null check below always passes and each StartTimer runs
    /// on a fresh component.
    /// </summary>
    private void AddTimer()
    {
        RemoveTimer();
        if (_timer == null)
        {
            _timer = gameObject.AddComponent<CCountDownTimer>();
        }
    }

    private void RemoveTimer()
    {
        if (_timer != null)
        {
            Destroy(_timer);
            _timer = null;
        }
    }

    /// <summary>
    /// Replaces any running timer with one of a_time and calls a_callback when it runs out.
    /// </summary>
    public void StartTimer(float a_time, UnityAction a_callback)
    {
        AddTimer();
        _timer.SetTimer(a_time);
        _timer.StartTimer(a_callback);
    }

    /// <summary>
    /// Returns the timer's remaining-time text, or "0:0" when no timer component exists.
    /// </summary>
    public string ElapsedTime
    {
        get
        {
            if (_timer)
            {
                return _timer.GetRemainingTime();
            }
            return "0:0";
        }
    }

    #endregion



    public LevelHandler LevelHandler { get { return m_LevelHandler; } set { m_LevelHandler = value; } }

    /// <summary>
    /// Puts the level-end trigger at a spawned tile, indexed by LevelEndBasedLevelCount minus
    /// Multiplayer_LevelEndBeforeChunk. With the defaults, 5 - 1 = 4 picks the fifth spawned item,
    /// which needs at least five spawns; a negative index or too few spawns places nothing.
    /// </summary>
    public void SetUpEndPoint()
    {
        int levelLength = GameConst.Settings.LevelEndBasedLevelCount;

        int chunkBeforeEnd = GameConst.Settings.Multiplayer_LevelEndBeforeChunk;
        List<GameObject> spawns = m_LevelHandler.Tiler.GetSpawnedItems();

        levelLength = levelLength - chunkBeforeEnd;


        if (levelLength >= 0 && spawns.Count > levelLength)
        {
            GameObject go = spawns[levelLength];
            SpawnGameEndCollider(go.transform.position);
        }



    }

    /// <summary>
    /// Does nothing when no prefab is assigned.
    /// </summary>
    private void SpawnGameEndCollider(Vector3 pos)
    {
        if (m_LevelEndPrefab != null)
        {
            m_LevelEndTrigger = Instantiate(m_LevelEndPrefab, pos, Quaternion.identity) as GameObject;
        }
    }

    /// <summary>
    /// Adds the run's coins to the stored total before asking XpData about a new level, so the
    /// check sees the total after this run. For example, 900 stored plus 150 collected tests 1050.
    /// The long total is cast to int for both calls.
    /// </summary>
    public void UpdateXP(long dist, int curCoinsColelcted)
    {
        // Update Profile Stats
        // Check if has to update experience
        PlayerProfiler playerProfiler = PlayerProfiler.GetInstance;
        int curLevel = playerProfiler.GetLevel();
        long totalcoins = playerProfiler.GetTotalCoins();
        totalcoins += curCoinsColelcted;

        int newLevelAchieved = XpData.IsNewLevelAchieved(curLevel, (int)totalcoins);

        // Update your stats
        playerProfiler.UpdateStats(dist, curCoinsColelcted, newLevelAchieved, (int)totalcoins);
    }

    public bool IsMultiplayerMode()
    {
        if (eGameMode == EGameModes.MULTIPLAYER)
        {
            return true;
        }
        return false;
    }

    public bool IsSingleplayerMode()
    {
        if (eGameMode == EGameModes.SINGLE)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Floors both distances (12.9 becomes 12). Achievements get the raw coin count and the floored
    /// distances, then the leaderboard score is fetched and handed to OnPlayerGoogleRecieved.
    /// </summary>
    public void UpdateScore(float distanceCovered, int currencyCollected, float flyightDistance)
    {
        int collectedDist = Mathf.FloorToInt(distanceCovered);
        int flyDist = Mathf.FloorToInt(flyightDistance);

        UpdateXP(collectedDist, currencyCollected);

        var achievementTracker = AchievementTracker.GetInstance();
        achievementTracker.TrackAchievement(AchievementTracker.EAchievementType.COINS, currencyCollected);
        achievementTracker.TrackAchievement(AchievementTracker.EAchievementType.DISTANCE, collectedDist);
        achievementTracker.TrackAchievement(AchievementTracker.EAchievementType.FLY, flyDist);

        const string leaderBoardId = "YOUR_LEADERBOARD_ID";
        FlyingJattMultiplayer.GetInstance.GetPlayerGoogleScore(leaderBoardId, OnPlayerGoogleRecieved);
    }


    /// <summary>
    /// Posts the profile's best distance, not this run's, and only when it beats the fetched score.
    /// For example, a best of 540 against 500 posts 540; against 540 nothing is posted.
    /// </summary>
    private void OnPlayerGoogleRecieved(long playerScore)
    {
        int runDistance = (int)PlayerProfiler.GetInstance.GetMostDistanceCovered();
        if (runDistance > playerScore)
        {
            const string leaderBoardId = "YOUR_LEADERBOARD_ID";
            FlyingJattMultiplayer.GetInstance.PostScore(leaderBoardId, runDistance);
        }
    }

    /// <summary>
    /// Sets rather than adds the run coin count and passes the same value to the HUD.
    /// </summary>
    public void UpdateHudCoins(int coinAmount)
    {
        GameVars.CoinsCollected = coinAmount;

        HUD.Instance.AddCoinCount(coinAmount);
    }

    public void UpdateHudDistance(int distance)
    {
        GameVars.RunDistance = distance;
        HUD.Instance.SetDistance(distance);
    }

    public void UpdateHudPowerMeter(float val)
    {
        HUD.Instance.SetPowerMeter(val);
    }

    /// <summary>
    /// Keeps the latest time text in GameVars.RunDuration for later reads.
    /// </summary>
    public void SetTime(string text)
    {
        GameVars.RunDuration = text;
        HUD.Instance.SetTime(text);
    }

    /// <summary>
    /// Negative values subtract; PurchaseItemCallback passes -cost.
    /// </summary>
    public void AddCoins(int coins)
    {
        PlayerProfiler.GetInstance.AddCoins(coins);
    }

    public void ShowVideoAds()
    {
        UnityAdsClient.ShowAds();
    }

    /// <summary>
    /// Resets the number and both flags so a new countdown starts from full length; a coroutine
    /// already running is not stopped and shares these same fields.
    /// </summary>
    public void StartGameIntro()
    {
        AudioManager.PlaySound(ESounds.COUNTDOWNTIMER);
        countdownNumber = iCountdownStartTime;
        isGamePaused = isStartGame = false;
        StartCoroutine(gamestartintro());
    }

    /// <summary>
    /// Shows the Countdown child under the UI screen manager and spawns one number object per
    /// second. It then sends the unpause event and raises OnStartGameEvent. Pausing holds the loop
    /// between numbers, but a one-second wait already begun still completes.
    /// </summary>
    IEnumerator gamestartintro()
    {
        GameObject parent = GlobalHelper.FindChildGameObject(UIScreenManager.Instance.gameObject.transform, countDownParentName, true);
        if (parent != null)
        {
            parent.SetActive(true);
        }


        while (true)
        {
            // Checked each frame while paused; countdownNumber is kept, so counting resumes at the
            // same number.
            if (isGamePaused)
            {
                yield return null;
                continue;
            }

            if (countdownNumber > 0)
            {
                if (parent != null)
                {
                    CreateIntroItem(parent.transform, countdownNumber);
                }
                // countdownNumber is decremented only after the one-second wait, so the last number
                // shown is 1 before the start.
                yield return new WaitForSeconds(1);
                countdownNumber--;
            }
            else
            {
                isStartGame = true;
                break;
            }


        }

        // With no subscriber to OnStartGameEvent, the Countdown parent stays active and no unpause
        // event is sent.
        if (isStartGame && OnStartGameEvent != null)
        {
            if (parent != null)
            {
                parent.SetActive(false);
            }
            int gameMode = -1;
            // -1 when the mode is neither single-player nor multiplayer.
            gameMode = I.IsSingleplayerMode() ? (int)EGameModes.SINGLE : (I.IsMultiplayerMode() ? (int)EGameModes.MULTIPLAYER : -1);
            // Triggers an event for NO Touch Required in Multiplayer Mode
            if (SingleTon<EventManager>.Instance)
            {
                SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.GameUnPaused);
            }

            OnStartGameEvent(gameMode);
        }
        yield return null;
    }

    /// <summary>
    /// Each call instantiates a new number object under the parent, and this method never destroys
    /// them.
    /// </summary>
    void CreateIntroItem(Transform parent, int i)
    {
        g = Instantiate<GameObject>(GameStartPrefabReff);
        g.transform.SetParent(parent, false);
        // The prefab needs a Text component on itself or a child.
        Text t = g.GetComponentInChildren<Text>();
        t.text = i.ToString();
    }

    /// <summary>
    /// Forwards to the handler only when one is set.
    /// </summary>
    public void CheckLevels()
    {
        if (m_LevelHandler)
        {
            m_LevelHandler.CheckLevels();
        }
    }
    /// <summary>
    /// Parameters are sent as alternating key and value strings.
    /// </summary>
    public void PageNavigation(string btnName, string from, string to)
    {
        LogAnalytic("page_nav", new string[] { "btn_name", btnName, "from", from, "to", to });
    }

    /// <summary>
    /// Static entry point that does nothing when no instance exists, such as before Awake or after
    /// the manager is destroyed.
    /// </summary>
    public static void _ViewPage(string page)
    {
        if (I)
        {
            I.ViewPage(page);
        }
    }

    public void ViewPage(string page)
    {
        LogAnalytic("page_view", new string[] { "page", page });
    }

    public void LogUpgradeItem(string a_itemName, int a_newLevel)
    {
        LogAnalytic("upgrade_item", new string[] { "item_name", a_itemName, "level_achieved", a_newLevel.ToString() });
    }

    public void LogPowerUpused(string a_powerUpName)
    {
        LogAnalytic("use_powerup", new string[] { "power_name", a_powerUpName, "level", GameVars.LevelNo.ToString() });
    }

    public void LogTryBuy(string a_itemName)
    {
        LogAnalytic("buy_item", new string[] { "name", a_itemName });
    }

    public void LogTryBuyPowerUp(string a_powerUpName)
    {
        LogAnalytic("buy_powerup", new string[] { "name", a_powerUpName });
    }

    public void LogBuySuccess(string a_itemName)
    {
        LogAnalytic("buy_item_success", new string[] { "name", a_itemName });
    }

    public void LogGameplayEvent(string a_name)
    {
        LogAnalytic(a_name, new string[] { "level", GameVars.LevelNo.ToString() });
    }

    public void LogMultiplayerGameSelectedEvent(string a_matchType, string gameMode)
    {
        LogAnalytic("multiplayer_Matchtype", new string[] { a_matchType, "gameMode", gameMode, "level", GameVars.LevelNo.ToString() });
    }

    public void LogStartSinglePlayerLevelTime()
    {
        string levelNo = GameVars.LevelNo.ToString();
        BeginLogEvent("singleplayer_level_" + levelNo, new string[] { "level", levelNo});
    }

    public void LogEndSinglePlayerLevelTime(string endTime)
    {
        string levelNo = GameVars.LevelNo.ToString();
        // Must build the same name as LogStartSinglePlayerLevelTime so the timed event can be
        // ended; the end time goes with the parameters.
        EndLogEvent("singleplayer_level_" + levelNo, new string[] { "level", levelNo , endTime});
    }

    /// <summary>
    /// The start and end calls must get the same gameMode and playerCount, because both are part of
    /// the name. For example, level 2, mode 1 and 4 players give
    /// "multiplayer_level_2_gamemode_1_playercount_4".
    /// </summary>
    public void LogStartMultiPlayerLevelTime(int gameMode, int playerCount)
    {
        string levelNo = GameVars.LevelNo.ToString();
        BeginLogEvent("multiplayer_level_" + levelNo + "_gamemode_" + gameMode.ToString() + "_playercount_" + playerCount.ToString(), new string[] { "level", levelNo, gameMode.ToString(), playerCount.ToString() });
    }

    public void LogEndMultiPlayerLevelTime(int gameMode, int playerCount)
    {
        string levelNo = GameVars.LevelNo.ToString();
        EndLogEvent("multiplayer_level_" + levelNo + "_gamemode_" + gameMode.ToString() + "_playercount_" + playerCount.ToString(), new string[] { "level", levelNo , gameMode.ToString(), playerCount.ToString()});
    }

    /// <summary>
    /// Every logging helper routes to the shared analytics instance, and parameter arrays pass
    /// through unchanged.
    /// </summary>
    public void LogAnalytic(string logevent)
    {
        PrivadorAnalytics.GetInstance().LogEvent(logevent);
    }

    public void LogAnalytic(string logevent, params string[] param)
    {
        PrivadorAnalytics.GetInstance().LogEvent(logevent, param);
    }

    /// <summary>
    /// Begin and End calls are paired by event name to time an event.
    /// </summary>
    public void BeginLogEvent(string eventName)
    {
        PrivadorAnalytics.GetInstance().BeginLogEvent(eventName);
    }

    public void BeginLogEvent(string eventName, params string[] param)
    {
        PrivadorAnalytics.GetInstance().BeginLogEvent(eventName, param);
    }

    public void EndLogEvent(string eventName)
    {
        PrivadorAnalytics.GetInstance().EndLogEvent(eventName);
    }

    public void EndLogEvent(string eventName, params string[] param)
    {
        PrivadorAnalytics.GetInstance().EndLogEvent(eventName, param);
    }
}
