/*
 * Lets the player pick a multiplayer mode and start a match. A banner ad is requested while the
 * lobby is enabled and hidden when it is disabled. SetCurrentGameMode copies the active toggle's
 * name into FlyingJattMultiplayer's CurrentGameMode, and the create buttons then size the match by
 * that mode's max opponent setting. Each match button then shows a waiting page whose Abort action
 * calls AbortGame.
 */
using UnityEngine;

using UnityEngine.UI;
using Privador.UI;
using System.Linq;

public class MultiplayerLobbyScreen : UIScreen
{
    [SerializeField]
    ToggleGroup toggleGroup;
    /// <summary>
    /// These must equal the toggle GameObject names in the scene; a toggle with any other name
    /// leaves the mode unchanged.
    /// </summary>
    const string knockout = "Knockout";
    const string v1on1 = "1 on 1";
    public override void Awake()
    {
        base.Awake();
    }

	void OnEnable () {
     
        if (GoogleAds.GetInstance)
            GoogleAds.GetInstance.RequestBanner();
    }

    void OnDisable()
    {
        if (GoogleAds.GetInstance)
            GoogleAds.GetInstance.HideBanner();
    }

    public override void OnButtonClick(Button button)
    {
        base.OnButtonClick(button);
        switch (button.name)
        {
            case "CreateMatch":
                // If the mode is neither knockout nor 1 on 1, no match is requested, but the
                // waiting page still opens and the event is still logged.
                if(FlyingJattMultiplayer.GetInstance.CurrentGameMode == EMultiplayerGameMode.Mode_Knockout)
                {
                    // The opponent counts come from GameConst settings and are cast to uint, so
                    // they must be non-negative; a negative int would wrap to a very large value.
                    FlyingJattMultiplayer.GetInstance.CreateQuickGame((uint)GameConst.Settings.MultiplayerKnockoutMaxOpponent, (uint)FlyingJattMultiplayer.GetInstance.CurrentGameMode);
                }
                else if(FlyingJattMultiplayer.GetInstance.CurrentGameMode == EMultiplayerGameMode.Mode_1V1_LevelEnd)
                {
                    FlyingJattMultiplayer.GetInstance.CreateQuickGame((uint)GameConst.Settings.Multiplayer1v1MaxOpponent, (uint)FlyingJattMultiplayer.GetInstance.CurrentGameMode);
                }
                InformationScreen.GetInstance.ShowPage("Waiting for players to connect...", FlyingJattMultiplayer.GetInstance.AbortGame, "Abort");
                GameManager.I.LogMultiplayerGameSelectedEvent("CreateMatch", FlyingJattMultiplayer.GetInstance.CurrentGameMode.ToString());
                break;
            case "CreateGameWithInvitation" :
                if (FlyingJattMultiplayer.GetInstance.CurrentGameMode == EMultiplayerGameMode.Mode_Knockout)
                {
                    FlyingJattMultiplayer.GetInstance.CreateWithInvitationScreen((uint)GameConst.Settings.MultiplayerKnockoutMaxOpponent, (uint)FlyingJattMultiplayer.GetInstance.CurrentGameMode);
                }
                else if (FlyingJattMultiplayer.GetInstance.CurrentGameMode == EMultiplayerGameMode.Mode_1V1_LevelEnd)
                {
                    FlyingJattMultiplayer.GetInstance.CreateWithInvitationScreen((uint)GameConst.Settings.Multiplayer1v1MaxOpponent, (uint)FlyingJattMultiplayer.GetInstance.CurrentGameMode);
                }
                InformationScreen.GetInstance.ShowPage("Waiting for players to connect...", FlyingJattMultiplayer.GetInstance.AbortGame , "Abort");
                GameManager.I.LogMultiplayerGameSelectedEvent("CreateGameWithInvitation", FlyingJattMultiplayer.GetInstance.CurrentGameMode.ToString());
                break;
            case "AcceptInvitations" :
                // Unlike the create cases, this one does no mode check and logs no analytics
                // event.
                FlyingJattMultiplayer.GetInstance.AcceptInvitationFromInbox();
                InformationScreen.GetInstance.ShowPage("Waiting for players to connect...", FlyingJattMultiplayer.GetInstance.AbortGame, "Abort");
                break;
        }
    }


    public void SetCurrentGameMode()
    {
        // First throws if no toggle is active, so the group must keep one toggle on. This lookup
        // also runs before the null check on the multiplayer instance.
        Toggle activeToggle = toggleGroup.ActiveToggles().First();
        if (FlyingJattMultiplayer.GetInstance == null)
            return;
        
        if (activeToggle.name == knockout)
        {
            FlyingJattMultiplayer.GetInstance.CurrentGameMode = EMultiplayerGameMode.Mode_Knockout;
        }
        else if (activeToggle.name == v1on1)
        {
            FlyingJattMultiplayer.GetInstance.CurrentGameMode = EMultiplayerGameMode.Mode_1V1_LevelEnd;
        }
    }
    public override void GoBack()
    {
        base.GoBack();
        // Navigation is logged only after the base class has handled going back.
        GameManager.I.PageNavigation("back", "multiplayer_lobby", "main_menu");
    }

    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);

        if (opening)
        {
            GameManager.I.ViewPage("multiplayer_lobby");
        }
    }
}
