/*
 * An end-of-level screen that shows the coins collected and returns to the main menu. Closing runs
 * the base GoBack, then sends OnLoadMainMenuFromGame to the object tagged GameController. The
 * video button follows showVideoBtn, which Everyplay_RecordingStopped sets and every closing
 * clears.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;


public class LevelFinish : UIScreen
{
    private bool showVideoBtn = false;

    [SerializeField]
    private Text starsCount;

    [SerializeField]
    private Button videoBtn;

    public override void OnButtonClick(Button button)
    {
        base.OnButtonClick(button);

        switch (button.name)
        {

            case "close":
                GoBack();
                break;
            case "EveryplayBtn":
                break;
            default:
                break;
        }
    }

    public override void GoBack()
    {
        base.GoBack();

        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        if (gameController)
        {
            // SendMessage calls the named method on every component of that object; with the
            // default option, Unity logs an error if none has it.
            gameController.SendMessage("OnLoadMainMenuFromGame");

        }
        else
        {
            DebugUtils.LogWarning("LevelFinish UI::GoBack, GameManager go not found");
        }
    }

    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);

        videoBtn.gameObject.SetActive(showVideoBtn);

        if (!opening)
        {
            showVideoBtn = false;
        }
    }


    void Everyplay_RecordingStopped()
    {
        showVideoBtn = true;
        videoBtn.gameObject.SetActive(showVideoBtn);
    }

    public override void Awake()
    {
        base.Awake();
    }

    void OnEnable()
    {
        // Refreshed on each enable, so the label shows GameVars.CoinsCollected as it stands when
        // the screen activates.
        starsCount.text = string.Empty + GameVars.CoinsCollected;
    }


    void OnDisable()
    {
    }
}
