// Stand-in for UnityEngine.UI (headless .NET build): the uGUI components, nothing drawn. Graphics
// keep their colour and sprite or text; Button and Toggle answer clicks delivered through
// ExecuteEvents; a Toggle in a ToggleGroup switches the others off; a Slider keeps its value.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        Color m_color = Color.white;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        internal override Type RequiredComponent
        {
            get { return typeof(RectTransform); }
        }
    }

    public class Image : Graphic
    {
        Sprite m_sprite;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }
    }

    public class Text : Graphic
    {
        string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class Button : UIBehaviour, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Listeners added at run time are not copied by Instantiate, as in Unity.
        [NonSerialized] ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_onClick; }
        }

        // A click on an active and enabled button raises onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive())
            {
                return;
            }
            m_onClick.Invoke();
        }
    }

    public class Toggle : UIBehaviour, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool m_isOn;
        ToggleGroup m_group;
        [NonSerialized] ToggleEvent m_onValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_onValueChanged; }
        }

        public ToggleGroup group
        {
            get { return m_group; }
            set { m_group = value; }
        }

        // A change switches the group's other toggles off first, then raises onValueChanged.
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value)
                {
                    return;
                }
                if (value && m_group != null)
                {
                    m_group.SwitchOffAllBut(this);
                }
                m_isOn = value;
                m_onValueChanged.Invoke(value);
            }
        }

        // A click on an active and enabled toggle switches it, but the one that is on in a group
        // that allows no switch-off stays on.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || (m_isOn && m_group != null && !m_group.allowSwitchOff))
            {
                return;
            }
            isOn = !m_isOn;
        }
    }

    // The toggles whose group is this one: at most one active toggle of them is on.
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        internal void SwitchOffAllBut(Toggle on)
        {
            foreach (Object o in Engine.AllLiveObjects(typeof(Toggle)))
            {
                Toggle toggle = (Toggle)o;
                if (toggle != on && toggle.group == this && toggle.IsActive())
                {
                    toggle.isOn = false;
                }
            }
        }
    }

    // A value between its minimum and maximum (0 and 1); nothing is drawn.
    public class Slider : UIBehaviour
    {
        float m_minValue = 0f;
        float m_maxValue = 1f;
        float m_value;

        public float value
        {
            get { return m_value; }
            set { Set(value); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_minValue, m_maxValue) ? 0f : Mathf.InverseLerp(m_minValue, m_maxValue, m_value); }
            set { Set(Mathf.Lerp(m_minValue, m_maxValue, value)); }
        }

        void Set(float input)
        {
            m_value = Mathf.Clamp(input, m_minValue, m_maxValue);
        }

        internal override Type RequiredComponent
        {
            get { return typeof(RectTransform); }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        Vector2 m_referenceResolution = new Vector2(800f, 600f);

        // The resolution the layout was made for; the host sizes and scales the canvas.
        public Vector2 referenceResolution
        {
            get { return m_referenceResolution; }
            set { m_referenceResolution = value; }
        }

        internal override Type RequiredComponent
        {
            get { return typeof(Canvas); }
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        internal override void UpdateState()
        {
            EventSystems.UIBehaviour.Require(this, typeof(RectTransform));
            base.UpdateState();
        }
    }
}
