/*
 * A level-selection screen. Start pushes the chosen mission index to GameManager and switches to
 * the Loading screen. Level_1 calls GameManager's main-menu play handler, and opening the screen
 * records a level_selection page view.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;

public class LevelSelection : UIScreen {

    private GameObject mhgo;

    /// <summary>
    /// The index LevelChanged sends, taken from the inspector or set by SelectedLevel.
    /// </summary>
    [SerializeField]
    public int m_iMissionIndex;

    public override void Awake()
    {
        base.Awake();
    }

	public override void OnButtonClick(Button button)
	{
        GameManager gameManager = GameManager.I;
		base.OnButtonClick(button);

		switch (button.name)
		{
			case "Start":
                LevelChanged();
                UIScreenManager.Instance.GoToScreen(UIEnums.UIScreenID.Loading);
				break;

			case "Level_1":
                if (gameManager)
                {
                    gameManager.OnClickPlayMainMenu();
                }
				break;

			default:
				break;
		}
	}

    public void LevelChanged()
    {
        if (GameManager.I)
        {
            GameManager.I.SelectLevel(m_iMissionIndex);
        }
    }

    /// <summary>
    /// Stores the new index and passes it to GameManager at once, without waiting for Start.
    /// </summary>
    void SelectedLevel(int a_newLevel)
    {
        DebugUtils.Log("Clicked :" + a_newLevel, 14, DebugCategory.ALL);
        m_iMissionIndex = a_newLevel;
        LevelChanged();
    }

    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);
        if (opening)
        {
            if (GameManager.I)
            {
                GameManager.I.ViewPage("level_selection");
            }
        }
    }
}
