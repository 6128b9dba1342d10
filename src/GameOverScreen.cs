/*
 * Fills the game-over summary when the screen opens and routes the Retry and MainMenu buttons,
 * with Escape acting as MainMenu. The GameManager reference falls back to GameManager.I wherever
 * it is needed. The video button follows showVideoBtn, which Everyplay_RecordingStopped sets and a
 * closing clears.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;


public class GameOverScreen : UIScreen {

    [SerializeField]
    private Text lbl_runDistance;
    
    [SerializeField]
    private Text lbl_coinsCollected;

    [SerializeField]
    private Text lbl_runDuration;

    [SerializeField]
    private Text lbl_HighScore;

    [SerializeField]
    private GameManager gamemanagerGO;

    private bool showVideoBtn = false;

    [SerializeField]
    private Button videoBtn;

    public override void MenuStateChanged(bool opening)
    {
        if (gamemanagerGO == null)
        {
            gamemanagerGO = GameManager.I;
        }

        base.MenuStateChanged(opening);
        // Visibility is applied before the flag is cleared on closing. The next opening therefore
        // hides the button unless recording has stopped again in between.
        if (videoBtn)
        {
            videoBtn.gameObject.SetActive(showVideoBtn);
        }

        if (!opening)
        {
            showVideoBtn = false;
        }
        else
        {
            if (gamemanagerGO)
            {
                gamemanagerGO.ViewPage("game_over");
            }

            lbl_runDistance.text = string.Empty + GameVars.RunDistance;
            lbl_coinsCollected.text = string.Empty + GameVars.CoinsCollected;
            lbl_runDuration.text = GameVars.RunDuration;
            if (lbl_HighScore)
            {
                // Only a strictly greater distance shows the label; matching the stored best hides
                // it.
                if (GameVars.RunDistance > PlayerProfiler.GetInstance.GetMostDistanceCovered())
                {
                    lbl_HighScore.gameObject.SetActive(true);
                }
                else
                {
                    lbl_HighScore.gameObject.SetActive(false);
                }
            }
        }
    }
    private void Everyplay_RecordingStopped()
    {
        showVideoBtn = true;
        videoBtn.gameObject.SetActive(showVideoBtn);
    }

    void Start()
    {
        onEscape = OnEscape;

        if(gamemanagerGO == null)
        {
            gamemanagerGO = GameManager.I;
        }
    }

    public override void OnButtonClick(Button button)
    {
        if (gamemanagerGO == null)
        {
            gamemanagerGO = GameManager.I;
        }
        base.OnButtonClick(button);

        switch (button.name)
        {
            case "Retry":
                // Each route passes the button name with from/to page labels to PageNavigation.
                // Retry restarts first, while MainMenu logs first and then loads.
                gamemanagerGO.OnClickGameRestart();
                GameManager.I.PageNavigation(button.name, "game_over", "gameplay");
                break;

            case "MainMenu":
                GameManager.I.PageNavigation(button.name, "game_over", "main_menu");
                gamemanagerGO.OnLoadMainMenuFromGame();
                break;
            case "EveryplayBtn":
                break;
            default:
                break;
        }
    }

    void OnDisable()
    {
    }

    void OnEscape()
    {
        // Escape goes through the same handler as a real click on the MainMenu button.
        this.OnButtonClick(GetButton("MainMenu"));
    }
}
