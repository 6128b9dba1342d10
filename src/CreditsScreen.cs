/*
 * Scrolls the credits text upward each frame and wraps it back to the start height once it passes
 * the end height. Start loads the text from the asset, MenuStateChanged resets the position on
 * every opening, and a button named Close returns to the previous screen.
 */
using UnityEngine;
using Privador.UI;
using UnityEngine.UI;

public class CreditsScreen : UIScreen {

    public TextAsset m_CreditsTextFile;
    public Text m_CreditsDisplay;          // Back reference to the Text component
    [SerializeField]
    private float speed = 2.0f;
    [SerializeField]
    private float endPosition = 500;
    [SerializeField]
    private float StartPosition = -500;

    void Start()
    {
        if (m_CreditsTextFile.text != null)
            m_CreditsDisplay.text = m_CreditsTextFile.text;
    }

    public override void Update()
    {
        base.Update();

        // The step is per frame, not per second, so scroll speed follows frame rate: 2 units at 60
        // fps is 120 units a second.
        m_CreditsDisplay.transform.localPosition += new Vector3(0.0f, speed, 0.0f);

        // With the defaults, y climbs from -500 and resets to -500 on the first frame above 500; x
        // is forced to 0 as well.
        if(m_CreditsDisplay.transform.localPosition.y > endPosition)
            m_CreditsDisplay.transform.localPosition = new Vector3(0.0f, StartPosition, 0.0f);
    }

	public override void OnButtonClick(Button button)
	{
		base.OnButtonClick(button);
		
		switch (button.name)
		{
			case "Close":
				UIScreenManager.Instance.GoBack();
				break;

			default:

				break;
		}
    }

    public override void MenuStateChanged(bool opening)
    {
        base.MenuStateChanged(opening);
        if(opening)
        {
            m_CreditsDisplay.transform.localPosition = new Vector3(0.0f, StartPosition, 0.0f);
        }
    }
}
