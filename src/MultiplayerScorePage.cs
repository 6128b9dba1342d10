/*
 * Shows the multiplayer results page. On opening it reports the game_over view, fills the status
 * and standings texts from FlyingJattMultiplayer, shows and pays any nonzero reward, and asks
 * GameManager to show video ads. Back and the escape key both leave through
 * OnMainMenuButtonClicked.
 */
using UnityEngine;

using UnityEngine.UI;
using Privador.UI;

public class MultiplayerScorePage : UIScreen 
{
    [SerializeField]
    Text playerWonStatusMessage;
    [SerializeField]
    Text playerStandings;
    [SerializeField]
    Text reward;
    /// <summary>
    /// Never reset in this class, so once a reward is paid, no later opening of this same instance
    /// adds coins.
    /// </summary>
    bool rewardPaid;

    public override void OnButtonClick(Button button)
    {
        base.OnButtonClick(button);
        switch (button.name)
        {
            case "Back":
                FlyingJattMultiplayer.GetInstance.OnMainMenuButtonClicked();
                break;
        }
    }

    public void SetPlayerWonStatusMessage(string playergameEndStatus, string strpalyerStandings)
    {
        playerWonStatusMessage.text = playergameEndStatus;
        playerStandings.text = strpalyerStandings;
    }

    /// <summary>
    /// Only this overload activates the reward label; the two-argument form does not change whether
    /// it is active.
    /// </summary>
    public void SetPlayerWonStatusMessage(string playergameEndStatus, string strpalyerStandings, string strreward)
    {
        playerWonStatusMessage.text = playergameEndStatus;
        playerStandings.text = strpalyerStandings;
        reward.gameObject.SetActive(true);
        // For example, a reward of 50 displays "Your Reward : 50".
        reward.text = "Your Reward : " + strreward;
    }

    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);

        if (opening)
        {
            GameManager.I.ViewPage("game_over");
            
            // A reward of zero hides the reward line; otherwise the coins are added the first
            // time this race's page opens, so reopening it does not pay again.
            if (FlyingJattMultiplayer.GetInstance.MyReward==0)
            {
                SetPlayerWonStatusMessage(FlyingJattMultiplayer.GetInstance.GameWonLostMessage, FlyingJattMultiplayer.GetInstance.PlayerStandings);
            }
            else
            {
                SetPlayerWonStatusMessage(FlyingJattMultiplayer.GetInstance.GameWonLostMessage, FlyingJattMultiplayer.GetInstance.PlayerStandings, FlyingJattMultiplayer.GetInstance.MyReward.ToString());
                if (!rewardPaid)
                    GameManager.I.AddCoins(FlyingJattMultiplayer.GetInstance.MyReward);
                rewardPaid = true;
            }
            GameManager.I.ShowVideoAds();
        }
    }
    void OnEscape()
    {
        OnButtonClick(GetButton("Back"));
    }

    void Start()
    {
        // Routes the escape key through the Back button's click handling.
        onEscape = OnEscape;
    }
}
