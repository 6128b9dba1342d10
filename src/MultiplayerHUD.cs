/*
 * Runs the in-race multiplayer overlay. Start shows the ready button, shows the countdown panel
 * only in knockout mode, hides the knocked-out message, and starts coroutines that refresh the
 * rank text and timer once a second after the race starts. Buttons send readiness, pause or speed
 * changes to FlyingJattMultiplayer. A knockout event for the local player reveals the knocked-out
 * message, and escape acts as a click on Pause.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Privador.UI;
using System.Collections.Generic;
using System.Linq;

public class MultiplayerHUD : UIScreen {

    [SerializeField]
    private Text timer;
    [SerializeField]
    private Text playerRanktext;
    [SerializeField]
    private GameObject playerKnockedMessage;

    /// <summary>
    /// Speed step per button press: DecreaseSpeed sends -0.2 and IncreaseSpeed sends +0.2.
    /// </summary>
    private const float speedChangerVal = 0.2f;
    /// <summary>
    /// Seconds between refreshes of the rank text and the timer.
    /// </summary>
    private const float waitTime = 1f;

    public string Timer
    {
        // The label's text is the only storage, so reading Timer returns whatever was last
        // displayed.
        set {timer.text = value; }
        get { return timer.text; }
    }

	// Use this for initialization
	void Start () 
    {
        onEscape = OnEscape;

        // Searches all children, inactive ones included, for the name ReadyParent; FirstOrDefault
        // returns null when none matches, and the check below skips it.
        Button readyButton = base.GetComponentsInChildren<Button>(true).FirstOrDefault(p => p.name.Equals("ReadyParent"));

        if(readyButton)
        {
            readyButton.gameObject.SetActive(true);
        }

        if(FlyingJattMultiplayer.GetInstance != null && FlyingJattMultiplayer.GetInstance.CurrentGameMode == EMultiplayerGameMode.Mode_Knockout)
        {
            // The label's parent is toggled, so the whole timer panel is shown or hidden, not just
            // the text.
            timer.transform.parent.gameObject.SetActive(true);
            StartCoroutine(UpdateTimer());
        }
        else
        {
            timer.transform.parent.gameObject.SetActive(false);
        }


        EnablePlayerKnockMessage(false);
        StartCoroutine(UpdatePlayersRankInUI());
	}

    public void EnablePlayerKnockMessage(bool isActive)
    {
        playerKnockedMessage.SetActive(isActive);
    }

    public override void Update()
    {
            base.Update();
    }
    public override void OnButtonClick(Button button)
    {
        base.OnButtonClick(button);
        switch (button.name)
        {
            case "Ready":
                FlyingJattMultiplayer.GetInstance.SendPlayerReady();
                // Hides the parent holding the Ready button, so readiness is sent once each time
                // the button is shown.
                button.transform.parent.gameObject.SetActive(false);
                break;
            case "Pause":
                UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.MultiplayerPausePanel, true);
                GameManager.I.PageNavigation(button.name, "gameplay", "pause");
                break;
            case "DecreaseSpeed":
                FlyingJattMultiplayer.GetInstance.UpdateNetworkPlayerSpeed(-speedChangerVal);
                break;
            case "IncreaseSpeed":
                FlyingJattMultiplayer.GetInstance.UpdateNetworkPlayerSpeed(speedChangerVal);
                break;
        }
    }

    IEnumerator UpdatePlayersRankInUI()
    {
        while(true)
        {
            yield return new WaitForSeconds(waitTime);
            // Waits at least one second and then until the race has started, so ranks never appear
            // before the start. The loop has no exit and ends only when Unity stops the coroutine,
            // for example when this object is disabled or destroyed.
            while(!FlyingJattMultiplayer.IsRaceStarted)
            {
                yield return null;
            }
            playerRanktext.text = FlyingJattMultiplayer.GetInstance.PlayerStandings;
        }
    }

    IEnumerator UpdateTimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(waitTime);

			while(!FlyingJattMultiplayer.IsRaceStarted)
				yield return null;
 
            // Start launches this coroutine only in knockout mode, so this check ends it if the
            // mode has since become 1 on 1.
            if (FlyingJattMultiplayer.GetInstance.CurrentGameMode != EMultiplayerGameMode.Mode_1V1_LevelEnd)
            {
                MultiplayerKnockout multiplayerKnockoutRef = FlyingJattMultiplayer.GetInstance.gameObject.GetComponent<MultiplayerKnockout>();

                if (multiplayerKnockoutRef)
                {
                    Timer = multiplayerKnockoutRef.RemainingTime;
                }
                else
                {
                    DebugUtils.LogWarning("=> MultiplayerKnockout.cs reference not found in the scene");
                    // Without the MultiplayerKnockout component, the timer shows 00:00 and stops
                    // refreshing for good.
                    Timer = "00:00";
                    yield break;
                }
            }
            else
            {
                yield break;
            }
        }
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so the message is not triggered while the HUD is
        // disabled.
        FlyingJattMultiplayer.OnMyPlayerKnockedOut += OnPlayerKnockedOut;
    }

    void OnDisable()
    {
        FlyingJattMultiplayer.OnMyPlayerKnockedOut -= OnPlayerKnockedOut;
    }

    void OnPlayerKnockedOut(int playerCnt, GameObject firstPlayer)
    {
        EnablePlayerKnockMessage(true);
    }

    void OnEscape()
    {
        OnButtonClick(GetButton("Pause"));
    }
}
