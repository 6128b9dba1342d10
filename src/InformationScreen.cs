/*
 * Shows a one-button message panel and runs an optional callback when it is dismissed. ShowPage
 * stores the callback in a static event, replacing any earlier one, sets the message and Ok label,
 * and activates the panel. Awake wires every child Button to OnButtonClick, which acts only on a
 * button named Ok.
 */
using UnityEngine;
using UnityEngine.UI;

public class InformationScreen : MonoBehaviour {

    private static InformationScreen _instance = null;

    public static InformationScreen GetInstance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(InformationScreen)) as InformationScreen;
            }
            return _instance;
        }
    }

    [SerializeField]
    private Text message;

    private static event UnityEngine.Events.UnityAction OnOkbuttonClickedEvent;
    private Button[] buttons;

    [SerializeField]
    private GameObject panel;

    private void Awake()
    {
        _instance = this;
        // Passing true includes inactive children, so the Ok button is found while the panel is
        // hidden.
        buttons = GetComponentsInChildren<Button>(true);
        
        foreach (Button btn in buttons)
        {
            // The local copy gives each listener its own button.
            Button buttonCopy = btn;
            btn.onClick.AddListener(() => OnButtonClick(buttonCopy));
        }
    }

    private void OnButtonClick(Button button)
    {
        switch (button.name)
        {
            case "Ok":
                OnOkClicked();
                break;
            default:
                break;
        }
    }

    private void OnOkClicked()
    {
        AudioManager.PlaySound(ESounds.BUTTONCLICK);
        if (OnOkbuttonClickedEvent != null)
            OnOkbuttonClickedEvent();

        // The callback runs before the panel hides and the text clears. A callback that calls
        // ShowPage again has its new message hidden and erased at once.
        SetGameObjectActive(false);
        message.text = string.Empty;
    }

    public void ShowPage(string message)
    {
        // The shorter overloads default the label to "OK"; a null callback means dismissal only
        // hides the panel.
        ShowPage(message, null, "OK");
    }

    public void ShowPage(string message, UnityEngine.Events.UnityAction okButtonCallback)
    {
        ShowPage(message, okButtonCallback, "OK");
    }

    public void ShowPage(string message, UnityEngine.Events.UnityAction okButtonCallback, string okButtonText)
    {
        SetGameObjectActive(true);

        //Find input field in children and update text with passed message.
        this.message.text = message;

        OnOkbuttonClickedEvent = okButtonCallback;

        // A null or empty label leaves the button's current text unchanged.
        if (!string.IsNullOrEmpty(okButtonText))
        {
            foreach (Button btn in buttons)
            {
                if (btn.name == "Ok")
                {
                    // The label is expected on the button's first child.
                    Text btnText = btn.transform.GetChild(0).GetComponent<Text>();
                    if (btnText)
                        btnText.text = okButtonText;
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
        // Escape counts as Ok while the panel is shown.
        if (panel.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            OnOkClicked();
        }
    }
}
