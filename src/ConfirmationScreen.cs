/*
 * Shows a two-choice panel with a message and runs the callback that matches the answer. ShowPage
 * activates the panel, stores both callbacks and sets the message and button labels. Awake wires
 * every child Button to OnButtonClick, which routes by the button's GameObject name to
 * OnYesClicked or OnNoClicked. Each of those plays a click sound, invokes its stored callback if
 * there is one, then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationScreen : MonoBehaviour {

    private static ConfirmationScreen _instance = null;

    public static ConfirmationScreen GetInstance
    {
        get
        {
            // Awake also assigns the instance, so the scene search runs only when the getter is
            // read before any instance has woken.
            if(_instance == null)
            {
                _instance = FindObjectOfType(typeof(ConfirmationScreen)) as ConfirmationScreen;
            }
            return _instance;
        }
    }

    [SerializeField]
    private Text message;
    [SerializeField]
    private GameObject panel;

    /// <summary>
    /// The events are static, so all instances share one pending pair of callbacks.
    /// </summary>
    private static event UnityEngine.Events.UnityAction OnYesbuttonClickedEvent;
    private static event UnityEngine.Events.UnityAction OnNobuttonClickedEvent;
    
    private Button[] buttons;

    private void Awake()
    {
        _instance = this;
        // Passing true includes inactive children, so buttons under the hidden panel are wired as
        // well.
        buttons = GetComponentsInChildren<Button>(true);
        
        foreach (Button btn in buttons)
        {
            // The local copy gives each listener its own button rather than a shared loop
            // variable.
            Button buttonCopy = btn;
            btn.onClick.AddListener(() => OnButtonClick(buttonCopy));
        }
    }

    private void OnButtonClick(Button button)
    {
        // Only buttons named exactly "Yes" or "No" do anything; any other name is ignored.
        switch (button.name)
        {
            case "Yes":
                OnYesClicked();
                break;
            case "No":
                OnNoClicked();
                break;
            default:
                break;
        }
    }

    private void OnYesClicked()
    {
        AudioManager.PlaySound(ESounds.BUTTONCLICK);
        if (OnYesbuttonClickedEvent != null)
            OnYesbuttonClickedEvent();

        // The callback runs before the panel hides. A callback that calls ShowPage again therefore
        // has its new panel hidden straight away.
        SetGameObjectActive(false);
    }

    private void OnNoClicked()
    {
        AudioManager.PlaySound(ESounds.BUTTONCLICK);
        if (OnNobuttonClickedEvent != null)
            OnNobuttonClickedEvent();

        SetGameObjectActive(false);
    }

    public void ShowPage(string message, UnityEngine.Events.UnityAction yesbuttoncallback, UnityEngine.Events.UnityAction nobuttoncallback)
    {
        ShowPage(message, yesbuttoncallback, nobuttoncallback, "YES", "NO");
    }

    public void ShowPage(string message, UnityEngine.Events.UnityAction yesbuttoncallback, UnityEngine.Events.UnityAction nobuttoncallback, string yesButtonText, string noButtonText)
    {
        SetGameObjectActive(true);

        //Find input field in children and update text with passed message.
        this.message.text = message;

        // Plain assignment replaces any earlier callback, and a null callback means that answer
        // only hides the panel.
        OnYesbuttonClickedEvent = yesbuttoncallback;
        OnNobuttonClickedEvent = nobuttoncallback;

        // Labels change when at least one text is non-empty. Both are then written, so ("OK", "")
        // also blanks the No label.
        if((!string.IsNullOrEmpty(yesButtonText)) || (!string.IsNullOrEmpty(noButtonText)))
        {
            foreach (Button btn in buttons)
            {
                if (btn.name == "Yes")
                {
                    // The label is expected on the button's first child; a button with no children
                    // makes GetChild throw.
                    Text btnText = btn.transform.GetChild(0).GetComponent<Text>();
                    if(btnText)
                        btnText.text = yesButtonText;
                }
                if (btn.name == "No")
                {
                    Text btnText = btn.transform.GetChild(0).GetComponent<Text>();
                    if (btnText)
                        btnText.text = noButtonText;
                }
            }
        }
    }

    private void SetGameObjectActive(bool isActive)
    {
        panel.SetActive(isActive);
    }

    void Update()
    {
        // Escape counts as "No" while the panel is shown.
        if(panel.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            OnNoClicked();
        }
    }
}
