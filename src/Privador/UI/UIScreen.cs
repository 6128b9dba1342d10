using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Privador.UI
{
    /// <summary>
    /// Base of every screen: routes its child buttons to OnButtonClick by button, and opens or
    /// closes through its animator when it has one.
    /// </summary>
    public class UIScreen : MonoBehaviour
    {
        public UIEnums.UIScreenID screenID = UIEnums.UIScreenID.NONE;

        // Set false in the inspector for screens whose onEscape handles Escape by itself.
        public bool canGoBack = true;

        public UnityAction onEscape;

        public Animator animator;

        public CanvasGroup canvasGroup;

        private bool isOpen;

        public bool IsOpen
        {
            get
            {
                return isOpen;
            }
            set
            {
                isOpen = value;
                if (animator != null)
                {
                    animator.ResetTrigger(value ? "Close" : "Open");
                    animator.SetTrigger(value ? "Open" : "Close");
                }
            }
        }

        public virtual void Awake()
        {
            animator = GetComponent<Animator>();
            canvasGroup = GetComponent<CanvasGroup>();

            foreach (Button button in GetComponentsInChildren<Button>(true))
            {
                button.onClick.AddListener(() => OnButtonClick(button));
            }
        }

        public virtual void Update()
        {
        }

        public virtual void OnButtonClick(Button button)
        {
        }

        public virtual void MenuStateChanged(bool opening)
        {
        }

        public virtual void GoBack()
        {
            UIScreenManager.Instance.GoBack();
        }

        public void SetInteractable(bool value)
        {
            if (canvasGroup != null)
            {
                canvasGroup.interactable = value;
                canvasGroup.blocksRaycasts = value;
            }
        }

        public Button GetButton(string name)
        {
            return GetButton(name, false);
        }

        public Button GetButton(string name, bool includeInactive)
        {
            foreach (Button button in GetComponentsInChildren<Button>(includeInactive))
            {
                if (button.name == name)
                {
                    return button;
                }
            }
            return null;
        }
    }
}
