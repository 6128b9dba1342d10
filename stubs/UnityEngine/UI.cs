// Stand-in for the engine's UI pieces (UnityEngine.UI, CanvasGroup, EventSystem): state only, nothing drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem standIn;
        /// <summary>
        /// This stub makes an EventSystem on first use, and IsPointerOverGameObject always gives
        /// false; in Unity, current is null when the scene has no EventSystem, and the pointer test
        /// reports real UI hits.
        /// </summary>
        public static EventSystem current { get { return standIn ?? (standIn = new EventSystem()); } }
        public bool IsPointerOverGameObject() { return false; }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        // Interactable itself and not shut off by a CanvasGroup above it.
        internal bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                // Unlike Unity's Selectable, which heeds only a CanvasGroup's interactable flag,
                // this stub also treats a group that blocks no raycasts as shutting its children
                // off.
                if (g != null && (!g.interactable || !g.blocksRaycasts)) return false;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
        private float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public Sprite sprite;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        private float current;
        public float value
        {
            get { return current; }
            set
            {
                value = Mathf.Clamp01(value);
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        private bool on;
        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on) return;
                if (!value && group != null && !group.OthersOn(this)) return;
                on = value;
                if (on && group != null) group.TurnOffOthers(this);
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        private IEnumerable<Toggle> Members()
        {
            foreach (GameObject root in Host.Roots)
                foreach (Toggle t in root.GetComponentsInChildren<Toggle>(true))
                    if (t.group == this) yield return t;
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            foreach (Toggle t in Members()) if (t.isOn) yield return t;
        }

        internal bool OthersOn(Toggle except)
        {
            foreach (Toggle t in ActiveToggles()) if (t != except) return true;
            return false;
        }

        internal void TurnOffOthers(Toggle except)
        {
            foreach (Toggle t in new List<Toggle>(ActiveToggles())) if (t != except) t.isOn = false;
        }
    }
}
