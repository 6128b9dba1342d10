/*
 * Shows a loading screen that puts a randomly picked tip in the label whenever the screen opens or
 * closes. On opening it also schedules LoadLevel after fWaitTimeToLoadLevel seconds. LoadLevel
 * then finds the object tagged LevelHandler and asks its LevelHandler component to load the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Privador.UI;

public class LoadLevelScreen : UIScreen
{
    [SerializeField]
    private Text tipsLabel;
    private readonly string[] tips = 
    { 
        "Dying too much? Try out powerups", 
        "Visit the store to get more blossoms for power ups",
        "Come back daily for extra blossoms",
        "Receive bonus blossoms daily when you log back in the next day",
        "Get bonus blossoms for completing Achievements",
        "Check out the different achievements from the main menu",
        "Login with your google id to play Multiplayer.",
        "Play with your friends in realtime, from Multiplayer menu.",
        "Invite your friends to play a multiplayer game with you "
    };
    [SerializeField]
    private float fWaitTimeToLoadLevel = 1f;

    public override void Awake()
    {
        base.Awake();
    }

    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);

        if (tipsLabel != null)
        {
            // The tip is picked before the opening check, so closing the screen also changes it. A
            // null label skips the tip entirely.
            tipsLabel.text = tips[GetRandomTip()];
        }
        if (opening)
        {
            // Invoke finds the method by its string name, so renaming LoadLevel must be matched
            // here.
            Invoke("LoadLevel", fWaitTimeToLoadLevel);
        }
    }

    private void LoadLevel()
    {
        GameObject level_handler = GameObject.FindGameObjectWithTag("LevelHandler");
        if (level_handler)
        {
            level_handler.GetComponent<LevelHandler>().LoadScene();
        }
        else
        {
            DebugUtils.LogWarning("Level handler not found");
        }
    }

    private int GetRandomTip()
    {
        // Random.Range with int arguments excludes the upper bound, so with the nine tips this
        // yields 0 to 8, always a valid index.
        return Random.Range(0, tips.Length);
    }
}
