/*
 * The in-game HUD keeps the latest distance, coin count and power value and mirrors them to labels
 * and a slider. It also routes pause and power-up buttons and opens the pause screen. Awake stores
 * the instance in a static field so game code can reach it through Instance. The GamePaused
 * listener is attached only while the HUD is enabled, so any sender of that event, Escape
 * included, reaches OnGamePause.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;

public class HUD : UIScreen {

    public enum EPowerUpHud
    {
     POWERUPMULTIPLIER,
    POWERUPJUMPSTART,
    POWERUPMAGNET	,
    POWERUPINVINCIBLE
    }

	/// <summary>
	/// Null until Awake runs; a later Awake overwrites it, so the last HUD to wake is the one
	/// returned.
	/// </summary>
	private static HUD _instance;
	public static HUD Instance
	{
		get
		{
			return _instance;
		}
	}

    private int distanceRan;
    private int coinsCollected;
    private float powerMeter;
    [SerializeField]
    private Slider slider;
    [SerializeField]
    private Text lbl_distance;
    [SerializeField]
    private Text lbl_coins;
    [SerializeField]
    private Text lbl_time;
    [SerializeField]
    private Image tutorialPanel;


    public override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    void Start()
    {
        onEscape = OnEscape;
    }

	public override void OnButtonClick(Button button)
	{
		base.OnButtonClick(button);

		switch (button.name)
		{
		// Pause fires the global GamePaused event; this HUD listens for it and opens the pause
		// screen in OnGamePause.
		case "Pause":
				SingleTon<EventManager>.Instance.TriggerEvent (EventManager.eGameEvents.GamePaused);
		    break;

		case "GameOver":
                break;

		case "MultiplierPower":
            // Each power-up button passes its own timer from GameConst to the PowerupsHUD on that
            // button; a button without one only logs a warning.
            ActivatePowerup(button.gameObject, GameConst.Settings.PowerUpMultiplierTimer);
                break;

        case "MagnetPower":
                ActivatePowerup(button.gameObject, GameConst.Settings.PowerUpMagnetTimer);
                break;

        case "InivinciblePower":
                ActivatePowerup(button.gameObject, GameConst.Settings.PowerUpInvincibleTimer);
                break;

        case "Action":
                DebugUtils.Log("action");
            break;
			default:
				break;
		}
	}

    void ActivatePowerup(GameObject go, float time)
    {
        PowerupsHUD hudPowerUpComp = go.GetComponent<PowerupsHUD>();
        if (hudPowerUpComp)
        {
            hudPowerUpComp.ConsumePowerUp(time);
        }
        else
        {
            DebugUtils.LogWarning("PowerupReference not found for the object :" + go.name);
        }
    }

    public override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// The value is stored even when no label is assigned, so GetScore still returns it.
    /// </summary>
    public void SetDistance(int value)
    {
        distanceRan = value;
        if (lbl_distance)
        {
            lbl_distance.text = distanceRan.ToString();
        }
    }

    public void SetTime(string text)
    {
        lbl_time.text = text;
    }

    /// <summary>
    /// The stored count is replaced by coins, not increased by it.
    /// </summary>
    public void AddCoinCount(int coins)
    {
        coinsCollected = coins;
        if (lbl_coins)
        {
            lbl_coins.text = coinsCollected.ToString();
        }
    }

    public void SetPowerMeter(float a_value)
    {
        powerMeter = a_value;
        if (slider)
        {
            slider.value = powerMeter;
        }
    }

    public int GetCoinCount()
    {
        return coinsCollected;
    }

    public int GetScore()
    {
		return distanceRan;
	}

    //delegate doesnt support params
    void OnEscape()
    {
        // Escape follows the same path as clicking Pause, so it too goes through the GamePaused
        // event.
        this.OnButtonClick(GetButton("Pause"));
    }

    void OnGamePause(params object[] args)
    {
        // The navigation is logged before PauseMenu opens through the screen manager.
        GameManager.I.PageNavigation("Pause", "gameplay", "pause");
        UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.PauseMenu);
    }


    void OnEnable()
    {
        // The guard lets the HUD work without an EventManager. Removal in OnDisable keeps a
        // disabled HUD from opening the pause screen.
        if(SingleTon<EventManager>.Instance)
            SingleTon<EventManager>.Instance.RegisterEvent(EventManager.eGameEvents.GamePaused, OnGamePause);
    }

    void OnDisable()
    {
        if (SingleTon<EventManager>.Instance)
            SingleTon<EventManager>.Instance.DeRegisterEvent(EventManager.eGameEvents.GamePaused, OnGamePause);
    }
}
