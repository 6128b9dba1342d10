/*
 * Holds a reward table and runs the rewarded-video screen. When enabled, it shows the offer popup,
 * starts a skip countdown and subscribes to the ads client's events. If the countdown runs out, or
 * the video is skipped, fails to load or the screen is closed, it moves to the Game Over screen. A
 * finished video picks one RewardData by roulette selection over the entries' probabilities, shows
 * its image and label in the bonus popup, and credits the player profile. Start overwrites the
 * probability and count of each listed reward type from GameConst values, replacing the Inspector
 * values for those types.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

/// <summary>
/// One row of the reward table; Probability feeds the roulette pick in RandomReward, and ItemCnt is
/// how many units a win grants.
/// </summary>
[System.Serializable]
public class RewardData
{
    #region PRIVATE_VARIABLE
    [SerializeField]
    Sprite rewardImage;
    [SerializeField]
    private string itemName = string.Empty;
    [SerializeField]
    private ERewards e_RewardType = ERewards.BLOSSOMS;
    [SerializeField]
    private float fProbability = 0.2f;
    [SerializeField]
    private int iItemCnt = 1;
    #endregion

    #region PROPERTIES

    public string ItemName
    {
        get { return itemName; }
        set { itemName = value; }
    }

    public ERewards RewardType
    {
        get { return e_RewardType; }
        set { e_RewardType = value; }
    }

    public float Probability
    {
        get { return fProbability; }
        set { fProbability = value; }
    }

    public int ItemCnt
    {
        get { return iItemCnt; }
        set { iItemCnt = value; }
    }

    public Sprite RewardImage
    {
        get { return rewardImage; }
        set { rewardImage = value; }
    }
    #endregion
    public override string ToString()
    {
        return " Item : " + ItemName + " Count : " +ItemCnt;
    }

}


public class RandomReward : UIScreen 
{
    #region PRIVATE_VARIABLE
    [SerializeField]
    private GameObject goMessagePop;
    [SerializeField]
    private GameObject goBonusPopUp;
    [SerializeField]
    List<RewardData> lstRewards = new List<RewardData>();
    [SerializeField]
    private Image countdownImage;
    [SerializeField]
    private float timerInSeconds = 2;
    /// <summary>
    /// This flag is true from OnEnable until the countdown expires; the countdown also pauses while
    /// isWatchingVideo is set.
    /// </summary>
    private bool isStartCountdown;
    private bool isWatchingVideo;

    [SerializeField]
    private Image bonusImage;
    [SerializeField]
    private Text bonusText;

    #endregion


    #region MONOBEHAVIOUR_METHODS

    void Start()
    {
        onEscape = new UnityEngine.Events.UnityAction(OnEscape);

        // Reward types that have no row in lstRewards are skipped without notice by
        // SetRewardsProbability.
        SetRewardsProbability(ERewards.POWERUP_DOUBLECOIN, GameConst.Reward.DoubleCoinPowerUpProbability, GameConst.Reward.DoubleCoinPowerUpCnt);
        SetRewardsProbability(ERewards.POWERUP_INVINCIBLE, GameConst.Reward.InvinciblePowerUpProbability, GameConst.Reward.InvinciblePowerUpCnt);
        SetRewardsProbability(ERewards.POWERUP_MAGNET, GameConst.Reward.MagnetPowerUpProbability, GameConst.Reward.MagnetPowerUpCnt);
        SetRewardsProbability(ERewards.BLOSSOMS, GameConst.Reward.BlossomsProbability, GameConst.Reward.BlossomsCnt);        
    }

    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.O))
        {
            GetRandomReward();
        }
        // Start timer for skip button
        if (isStartCountdown && !isWatchingVideo)
        {
            // The fill drops by 1/timerInSeconds each second, so with the default of 2 it goes
            // from 1 to 0 in 2 seconds, about 120 frames at 60 fps.
            countdownImage.fillAmount -= Time.deltaTime * (1.0f / timerInSeconds);
            if (countdownImage.fillAmount <= 0)
            {
                OnSkipCliked();
                isStartCountdown = false;
            }
        }
    }

    #endregion

    #region PUBLIC_METHODS

    /// <summary>
    /// Updates the item in the rewards-  the lstRewards(Items count and probability)
    /// </summary>
    public void SetRewardsProbability(ERewards a_eRewardsType, float a_fProbability, int a_itemCnt)
    {
        // Every row of the given type is updated, so duplicate rows all get the same values; with
        // no match the list is unchanged.
        for (int i = 0; i < lstRewards.Count; i++)
        {
            RewardData reward = lstRewards[i];
            if (reward.RewardType == a_eRewardsType)
            {
                reward.Probability = a_fProbability;
                reward.ItemCnt = a_itemCnt;
            }

        }
    }

    /// <summary>
    /// Returns the index of the reward based probability
    /// </summary>
    private int GetRandomReward()
    {
        // Get the probability array from the reward List
        float[] arProb = lstRewards.Select(p => p.Probability).ToArray();
        // roulette selection to get the index
        return RandomNumberGenerator.RouletteSelect(arProb);
    }

    #endregion PUBLIC_METHODS

    #region PRIVATE_METHODS

    void OnWatchVideoClicked()
    {
        // Pausing the skip countdown while the ad plays keeps it from sending the player to Game
        // Over mid-video.
        isWatchingVideo = true;

        if (GameManager.I)
        {
            GameManager.I.ShowVideoAds();
        }
    }

    private void OnVideoFinishedEvent()
    {
        // GetRandomReward builds the probability array in list order, so the returned index maps
        // straight back to lstRewards.
        RewardData reward = lstRewards[GetRandomReward()];
        DebugUtils.Log("====> User  Rewarded with : " + reward.ToString());

        if (bonusImage != null && reward != null)
        {
            bonusImage.sprite = reward.RewardImage;
        }

        if (bonusText != null && reward != null)
        {
            bonusText.text = reward.ItemCnt +" "+reward.ItemName;
        }

        if (goMessagePop)
        {
            goMessagePop.SetActive(false);
        }
        if (goBonusPopUp)
        {
            goBonusPopUp.SetActive(true);
        }
      
        // Power
        PlayerProfiler playerProfile = PlayerProfiler.GetInstance;
        // Power-ups are granted one call per unit; for example, ItemCnt 3 of POWERUP_MAGNET calls
        // AddMagnetPowerup three times. BLOSSOMS falls to the default case here and is credited
        // once below with the whole count.
        for(int i=0; i <  reward.ItemCnt; i++ )
        {
            switch (reward.RewardType)
            {
                case ERewards.POWERUP_DOUBLECOIN:
                    playerProfile.AddMultiplierPowerup();             
                    break;
                case ERewards.POWERUP_MAGNET:
                    playerProfile.AddMagnetPowerup();                 
                    break;
                case ERewards.POWERUP_INVINCIBLE:
                    playerProfile.AddInvinciblePowerup();            
                    break;
                default:
                    break;
           }    
        }
        // blossom
        if (reward.RewardType == ERewards.BLOSSOMS)
        {
            playerProfile.AddCoins(reward.ItemCnt);
        }
    }
    /// <summary>
    /// When user skip ad without viewing show the game over scene directly
    /// </summary>
    private void OnSkipCliked()
    {
        ShowGameOverPage();
    }
    /// <summary>
    /// If user wants to skip otherwise show th egameover page
    /// </summary>
    void OnVideoSkippedEvent(string message)
    {
        OnSkipCliked();
    }
    /// <summary>
    /// When video is not there show the gameover page
    /// </summary>
    void OnVideoFailedToLoadEvent(string message)
    {
        ShowGameOverPage();
    }

    void OnCloseClicked()
    {
        ShowGameOverPage();
    }

    void ShowGameOverPage()
    {
        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.GameOver,true);
    }
#endregion

    /// <summary>
    /// Subscribing and resetting on every enable means each opening starts fresh, on the offer
    /// popup with a full skip timer.
    /// </summary>
    void OnEnable()
    {
        // Register to unity ad events
        UnityAdsClient.OnVideoFinishedEvent += OnVideoFinishedEvent;
        UnityAdsClient.OnVideoSkippedEvent += OnVideoSkippedEvent;
        UnityAdsClient.OnVideoFailedToLoadEvent += OnVideoFailedToLoadEvent;

        if (goMessagePop)
        {
            goMessagePop.SetActive(true);
        }

        if (goBonusPopUp)
        {
            goBonusPopUp.SetActive(false);
        }

        countdownImage.fillAmount = 1.0f;
        isStartCountdown = true;
        isWatchingVideo = false;
        
    }


    void OnDisable()
    {
        // Unsubscribing pairs with OnEnable, so handlers do not stack up across reopenings or fire
        // while the screen is hidden.
        UnityAdsClient.OnVideoFinishedEvent -= OnVideoFinishedEvent;
        UnityAdsClient.OnVideoSkippedEvent -= OnVideoSkippedEvent;
        UnityAdsClient.OnVideoFailedToLoadEvent -= OnVideoFailedToLoadEvent;
    }
    void OnEscape()
    {
        // The back key presses the visible popup's button through OnButtonClick, so the base class
        // handling runs as it would for a real click.
        if (goMessagePop.activeInHierarchy)
        {
            OnButtonClick(GetButton("Skip", true));
        }
        else if (goBonusPopUp.activeInHierarchy)
        {
            OnButtonClick(GetButton("Close", true));
        }

    }

    public override void OnButtonClick(Button button)
    {
        // handle events
        base.OnButtonClick(button);
        // Buttons are matched by GameObject name, so a button renamed in the scene falls through
        // to the default case and does nothing here.
        switch (button.name)
        {
            case "WatchVideo":
                OnWatchVideoClicked();
                break;
            case "Skip":
                OnSkipCliked();
                break;
            case "Close":
                OnCloseClicked();
                break;
            default:
                break;
        }
    }
}
