/*
 * Handles the pause menu for both single-player and multiplayer games. Resume unpauses through the
 * event manager and returns to HUD in single-player; otherwise it calls OnGameResume and returns
 * to the multiplayer HUD. Restart and Mainmenu first ask for confirmation in a popup and act in
 * RestartYes and QuitYes. Escape and GoBack both resume by replaying a Resume click.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;
using PrivadorPlugin;

public class PauseMenu : UIScreen
{
    private bool videoAvailable;
    [SerializeField]
    private Text m_recordBtn;

    [SerializeField]
    private GameObject EveryplayBtnShare;

    [SerializeField]
    private GameObject m_RecordBtnGO;

    [SerializeField]
    private GameManager gamemanagerGO;

    public override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        onEscape = delegate { ReturnToGameState(); };

        // Falls back to the singleton when no GameManager is assigned in the inspector; RestartYes
        // and QuitYes both need this field to be set.
        if (gamemanagerGO == null)
            gamemanagerGO = GameManager.I;
        videoAvailable = false;

    }

    void Everyplay_RecordingStarted()
    {
        UIPopUpManager.Instance.ShowPopup("Recording Started, Click Resume to continue.", 3.0f);
    }


    public override void OnButtonClick(Button button)
    {
        base.OnButtonClick(button);
        switch (button.name)
        {
            case "Resume":
                // A missing GameManager also fails this condition, so it takes the multiplayer
                // branch.
                if(gamemanagerGO && !gamemanagerGO.IsMultiplayerMode() )
                {
                    SingleTon<EventManager>.Instance.TriggerEvent(EventManager.eGameEvents.GameUnPaused);
                    UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.HUD, true);
                }
                else
                {
                    FlyingJattMultiplayer.GetInstance.OnGameResume();
                    UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.MultiplayerHUD, true);
                }
                break;
            case "Restart":
                // The restart itself runs only from the popup's confirm callback, RestartYes.
                UIPopUpManager.Instance.ShowPopup("Restart", "Are you sure you want to Restart ?", RestartYes);
                break;
            case "Mainmenu":
                UIPopUpManager.Instance.ShowPopup("Quit", "Are you sure you want to Quit current game ?",QuitYes);
                break;
            case "EveryplayBtn":
                break;
            case "EveryplayBtnShare":
                UIPopUpManager.Instance.ShowPopup("Sharing...", 2.0f);
                break;
        }
    }

    void RestartYes()
    {
        gamemanagerGO.PageNavigation("Restart", "pause", "gameplay");
        gamemanagerGO.LogGameplayEvent(Analytic.Event.SinglePlayerReplay);
        gamemanagerGO.OnClickGameRestart();
    }

    void QuitYes()
    {
        // Navigation is logged before the mode checks, so it is recorded even when neither
        // single-player nor multiplayer mode is active.
        gamemanagerGO.PageNavigation("Mainmenu", "pause", "main_menu");
        //singleplayer
        if(GameManager.I && GameManager.I.IsSingleplayerMode())
        {
            gamemanagerGO.OnLoadMainMenuFromGame();
            gamemanagerGO.LogGameplayEvent("singlepalyer_level_quit");
        }

        //Multiplayer
        else if (GameManager.I && GameManager.I.IsMultiplayerMode())
        {
            FlyingJattMultiplayer.GetInstance.OnMainMenuButtonClicked();
            gamemanagerGO.LogGameplayEvent("multiplayer_level_quit");
        }
    }

    public override void GoBack()
    {
        base.GoBack();
        // After the base back handling, the game is resumed just as a Resume click would resume
        // it.
        ReturnToGameState();
    }

    void ReturnToGameState()
    {
        // Reuses the Resume case of OnButtonClick, so escape and back follow the same
        // single-player or multiplayer branch.
        OnButtonClick(GetButton("Resume"));
    }

    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);

        if (opening)
        {
           GameManager.I.ViewPage("pause");
        }
    }
}
