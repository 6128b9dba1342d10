/*
 * Puts a cooldown on a UI button: StartCoolDown makes the button non-interactable, shows a filler
 * overlay and starts a timer in UIHelper keyed by this component. Update then shrinks the filler
 * and shows the time left until the timer reaches zero, when the button is made interactable
 * again. The remaining time is held by UIHelper, not here, so OnEnable can keep the button locked
 * when the object comes back mid-cooldown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Privador.UI
{
    public class CoolDownButton : MonoBehaviour
    {
        #region PRIVATE_VARIABLE

        [SerializeField]
        private float _coolDownTime = 1.0f;

        [SerializeField]
        private bool _showFiller = true;

        [SerializeField]
        private bool _showTimer = true;

        [SerializeField]
        private GameObject _filler;

        private Image _fillerImage;

        private Text _countDownText;

        private bool _coolDownStarted;

        private Button _button;

        #endregion

        #region MONOBEHAVIOUR_METHODS

        void Start()
        {
            GetFiller();
            _button = GetComponent<Button>();
            _fillerImage = _filler.GetComponent<Image>();

            if (_fillerImage != null)
            {
                _fillerImage.enabled = _showFiller;
            }
            _countDownText = _filler.transform.FindChild("Timer").GetComponent<Text>();
            
            if (_countDownText != null)
            {
                _countDownText.gameObject.SetActive(_showTimer);
            }
        }

        void OnEnable()
        {
            // _button is set in Start, which runs after the first OnEnable, so this check only
            // acts on later re-enables; Update carries on with the cooldown because
            // _coolDownStarted keeps its value.
            if (_button != null)
            {
                var timeLeft = UIHelper.Instance.GetTimeLeft(this);
                if (timeLeft > 0)
                {
                    UIUtil.SetInteractability(_button, false);
                }
            }
        }

        #endregion

        #region PRIVATE_METHOD

        

        private void GetFiller()
        {
            if (_filler == null)
            {
               // Without an assigned filler, a prefab is loaded from Resources; either way the
               // filler is stretched over the button as its last child so it draws on top, and it
               // starts hidden.
               _filler = Instantiate(Resources.Load("Other/CoolDownFiller"), transform.position, Quaternion.identity) as GameObject;
            }

            _filler.transform.SetParent(transform);
            RectTransform rect = _filler.GetComponent<RectTransform>();
            UIUtil.SetDefaultScale(rect);
            UIUtil.SetPivotAndAnhors(rect, new Vector2(0.5f,0.5f), Vector2.zero, Vector2.one);
            rect.sizeDelta = new Vector2(0,0);
            _filler.transform.SetAsLastSibling();
            _filler.SetActive(false);
        }

        void Update()
        {
            if (!_coolDownStarted)
            {
                return;
            }

            var timeLeft = UIHelper.Instance.GetTimeLeft(this);
            if (timeLeft <= 0)
            {
                _coolDownStarted = false;
                UIUtil.SetInteractability(_button, true);
                _filler.SetActive(false);
            }

            if (_fillerImage && (_fillerImage.enabled == true))
            {
                // For example, with a 1 second cooldown and 0.25 left, the image is a quarter
                // filled.
                _fillerImage.fillAmount = timeLeft / _coolDownTime;
            }

            if(_countDownText && _countDownText.gameObject.activeSelf)
            {
                // The "00" format pads to at least two digits, so 5 seconds reads as 05.
                _countDownText.text = timeLeft.ToString("00");
            }
        }

        #endregion

        #region PUBLIC_METHODS

        public void StartCoolDown()
        {
            // Nothing happens before Start has found the Button, or when the cooldown is zero or
            // negative.
            if (_button == null || _coolDownTime <= 0)
            {
                return;
            }

            _coolDownStarted = true;
            UIUtil.SetInteractability(_button, false);
            _filler.SetActive(true);
            UIHelper.Instance.StartTimer(_coolDownTime, this);
        }

        #endregion
    }
}
