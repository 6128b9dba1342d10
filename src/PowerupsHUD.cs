/*
 * Drives one power-up button on the HUD: it reads how many of its power-up type the player profile
 * holds, shows that number in a child text, and hides the button when the count is zero. A press
 * goes through ConsumePowerUp, which spends one power-up, records an achievement, disables the
 * button, raises OnPowerUsing and starts a countdown timer component. When the timer ends,
 * OnPowerUsed re-enables the button, removes the timer, raises OnPowerConsumed and hides the
 * button if none are left. The isConsumingPower flag links the two halves, so a new activation can
 * start only after the previous one has ended.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static HUD;
using Privador;

public class PowerupsHUD : MonoBehaviour
{
    #region Events
    /// <summary>
    /// These events are static, so every instance shares them; listeners tell buttons apart by the
    /// power-up type passed in.
    /// </summary>
    public static event UnityAction<EPowerUpHud> OnPowerUsing;
    public static event UnityAction<EPowerUpHud> OnPowerConsumed;
    #endregion Events
   


    #region PUBLIC_VARIABLE

    /// <summary>
    /// Selects which profile count and which consume call this button uses; POWERUPJUMPSTART maps
    /// to no count, so it always reads as 0.
    /// </summary>
    public EPowerUpHud eHUDPowerup = EPowerUpHud.POWERUPINVINCIBLE;

    [SerializeField]
    private GameObject goPowerUpCount;

    #endregion PUBLIC_VARIABLE



    #region PRIVATE_VARIABLE

    private  string powerCountObjectName = "PowerCount";
   
    [SerializeField]
    private float usageDuration = 10.0f;
      private bool isConsumingPower = false;
    private CCountDownTimer cCoutDownTimerRef;

    #endregion PRIVATE_VARIABLE

    #region MONOBEHAVIOUR_METHOD

    // Use this for initialization
	void Start ()
    {
        // Find Refereence
        if (goPowerUpCount == null)
        {
            // The child is searched for only when the field was not set in the Inspector;
            // UpdatePowerUpOnHUD reads a Text under it, so it needs to resolve to an object.
            goPowerUpCount = GlobalHelper.FindChildGameObject(transform, powerCountObjectName, true);
        }

        //  Check Count 
        CheckPowerUpStatus();
        // update HUD
        UpdatePowerUpOnHUD();
	}



    #endregion MONOBEHAVIOUR_METHOD

    #region PUBLIC_METHOD



    /// <summary>
    /// Returns the number of counts
    /// </summary>
    public int GetPowerCount()
    {
        int returnVal = 0;
        // POWERUPJUMPSTART and any unlisted type leave 0, which makes CheckPowerUpStatus hide the
        // button.
        switch (eHUDPowerup)
        {
            case EPowerUpHud.POWERUPMULTIPLIER:
                returnVal = PlayerProfiler.GetInstance.GetMultiplierPowerupCount();
                break;
            case EPowerUpHud.POWERUPJUMPSTART:
                break;
            case EPowerUpHud.POWERUPMAGNET:
                returnVal = PlayerProfiler.GetInstance.GetMagnetPowerupCount();
                break;
            case EPowerUpHud.POWERUPINVINCIBLE:
                returnVal = PlayerProfiler.GetInstance.GetInvinciblePowerupCount();
                break;
            default:
                break;
        }

        return returnVal;
    }

    /// <summary>
    /// invked by HUD Power up Button
    /// 
    /// </summary>
    public void ConsumePowerUp(float consumeTime)
    {
        // Presses during an active timer are ignored, so a power-up cannot be spent twice before
        // OnPowerUsed clears the flag.
        if (isConsumingPower == false)
        {
            // The passed time replaces the Inspector duration for this use and for later ones.
            usageDuration = consumeTime;
            // A new timer component is added for each activation and destroyed in OnPowerUsed, so
            // none is left once the activation ends.
            cCoutDownTimerRef = gameObject.AddComponent<CCountDownTimer>();
            cCoutDownTimerRef.SetTimer(usageDuration);
            cCoutDownTimerRef.StartTimer(OnPowerUsed);
            // handle count and power up activation
            switch (eHUDPowerup)
            {
                case EPowerUpHud.POWERUPMULTIPLIER:
                    PlayerProfiler.GetInstance.ConsumeMultiplierPowerup();
                    AchievementTracker.GetInstance().TrackAchievement(AchievementTracker.EAchievementType.POWERUPMULTIPLIER,1);
                  
                    break;
                case EPowerUpHud.POWERUPJUMPSTART:
                    break;
                case EPowerUpHud.POWERUPMAGNET:
                    PlayerProfiler.GetInstance.ConsumeMagnetPowerup();
                        AchievementTracker.GetInstance().TrackAchievement(AchievementTracker.EAchievementType.POWERUPMAGNET, 1);
                    break;
                case EPowerUpHud.POWERUPINVINCIBLE:
                    PlayerProfiler.GetInstance.ConsumeInvinciblePowerup();
                        AchievementTracker.GetInstance().TrackAchievement(AchievementTracker.EAchievementType.POWERUPINVINCIBLE, 1);
                    break;
                default:
                    break;
            }

            // Check powerup count
            UpdatePowerUpOnHUD();
            // disable button while actiauting
            Button button = GetComponent<Button>();
            button.interactable = false;

            if (OnPowerUsing != null)
            {
                OnPowerUsing(eHUDPowerup);
            }

            GameManager.I.LogPowerUpused(eHUDPowerup.ToString());
            
            isConsumingPower = true;
        }
    }

    #endregion PUBLIC_METHOD

    //=============================================================================
    #region PRIVATE_METHOD


    private void OnPowerUsed()
    {
        Button button = GetComponent<Button>();
        button.interactable = true;
        Destroy(cCoutDownTimerRef);
        isConsumingPower = false;

        // Listeners hear that the power-up ended before the status check below, which deactivates
        // the whole object if the count is now 0.
        if (OnPowerConsumed != null)
        {
            OnPowerConsumed(eHUDPowerup);
        }
        //  Check count and disable 
        CheckPowerUpStatus();
    }


    /// <summary>
    /// Get the count from Player profiler and update the text in the HUD
    /// </summary>
    private void UpdatePowerUpOnHUD()
    {
        Text powerCountText = goPowerUpCount.GetComponentInChildren<Text>();
        powerCountText.text = GetPowerCount().ToString();
    }


    /// <summary>
    /// Check whether the PowerUp cnt is 0 and Disable the PowerUp button
    /// </summary>
    private void CheckPowerUpStatus()
    {
        if (GetPowerCount() == 0)
        {
            DisableMe();
        }
    }

    private void DisableMe()
    {
        gameObject.SetActive(false);
    }

    #endregion PRIVATE_METHOD
}
