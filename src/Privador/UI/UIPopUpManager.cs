using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Privador.UI
{
    /// <summary>
    /// Shows one popup panel at a time: a timed message, or a message with Yes/No or Ok buttons
    /// that hide the panel and then run the given action.
    /// </summary>
    public class UIPopUpManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject panel;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private Text messageText;
        [SerializeField]
        private Button yesButton;
        [SerializeField]
        private Button noButton;
        [SerializeField]
        private Button okButton;

        private UnityAction yesAction;
        private UnityAction noAction;
        private UnityAction okAction;
        private float hideTime;

        private static UIPopUpManager _instance = null;
        public static UIPopUpManager Instance
        {
            get
            {
                return _instance;
            }
        }

        void Awake()
        {
            _instance = this;
            yesButton.onClick.AddListener(() => Answer(yesAction));
            noButton.onClick.AddListener(() => Answer(noAction));
            okButton.onClick.AddListener(() => Answer(okAction));
            panel.SetActive(false);
        }

        void Update()
        {
            // A timed message hides itself once its time is up.
            if (hideTime > 0 && Time.time >= hideTime)
            {
                Hide();
            }
        }

        public void ShowPopup(string msg, float seconds)
        {
            Show(string.Empty, msg, false, false);
            hideTime = Time.time + seconds;
        }

        public void ShowPopup(string msg, UnityAction yes, UnityAction no)
        {
            ShowPopup(string.Empty, msg, yes, no);
        }

        public void ShowPopup(string title, string msg, UnityAction ok)
        {
            okAction = ok;
            Show(title, msg, false, true);
        }

        public void ShowPopup(string title, string msg, UnityAction yes, UnityAction no)
        {
            yesAction = yes;
            noAction = no;
            Show(title, msg, true, false);
        }

        private void Show(string title, string msg, bool showYesNo, bool showOk)
        {
            titleText.text = title;
            messageText.text = msg;
            yesButton.gameObject.SetActive(showYesNo);
            noButton.gameObject.SetActive(showYesNo);
            okButton.gameObject.SetActive(showOk);
            hideTime = 0;
            panel.SetActive(true);
        }

        private void Hide()
        {
            hideTime = 0;
            panel.SetActive(false);
        }

        private void Answer(UnityAction action)
        {
            Hide();
            if (action != null)
            {
                action();
            }
        }
    }
}
