// Stand-in for UnityEngine.UI (headless .NET build): the uGUI components, nothing drawn. Graphics
// keep their colour and sprite or text; Button and Toggle answer clicks delivered through
// ExecuteEvents; a Toggle in a ToggleGroup switches the others off; a Slider keeps its value.
using System;
using System.Collections.Generic;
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

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        Sprite m_sprite;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }
    }

    public class Text : MaskableGraphic
    {
        string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class Selectable : UIBehaviour
    {
        bool m_interactable = true;

        public bool interactable
        {
            get { return m_interactable; }
            set { m_interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        // Listeners added at run time are not copied by Instantiate, as in Unity.
        [NonSerialized] ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_onClick; }
            set { m_onClick = value; }
        }

        // A left click on an active, enabled and interactable button raises onClick.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            m_onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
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
            set { m_onValueChanged = value; }
        }

        public ToggleGroup group
        {
            get { return m_group; }
            set { SetToggleGroup(value, true); }
        }

        public bool isOn
        {
            get { return m_isOn; }
            set { Set(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        // A toggle belongs to its group's list only while it is active and enabled.
        void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_group != null)
            {
                m_group.UnregisterToggle(this);
            }
            if (setMemberValue)
            {
                m_group = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_isOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        // As in Unity: in a group that does not allow switching off, the last toggle on stays on,
        // and onValueChanged is raised whenever the value was asked to change, even when the
        // group kept it.
        void Set(bool value)
        {
            if (m_isOn == value)
            {
                return;
            }
            m_isOn = value;
            if (m_group != null && m_group.isActiveAndEnabled && IsActive())
            {
                if (m_isOn || (!m_group.AnyTogglesOn() && !m_group.allowSwitchOff))
                {
                    m_isOn = true;
                    m_group.NotifyToggleOn(this);
                }
            }
            m_onValueChanged.Invoke(m_isOn);
        }

        // A left click on an active, enabled and interactable toggle flips it.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        bool m_allowSwitchOff;
        [NonSerialized] readonly List<Toggle> m_toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get { return m_allowSwitchOff; }
            set { m_allowSwitchOff = value; }
        }

        // Switches the group's other toggles off. A callback may take toggles out of the group
        // meanwhile; the loop runs over the list as it stands, as Unity's does.
        public void NotifyToggleOn(Toggle toggle)
        {
            for (int i = 0; i < m_toggles.Count; i++)
            {
                if (m_toggles[i] != toggle)
                {
                    m_toggles[i].isOn = false;
                }
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_toggles.Contains(toggle))
            {
                m_toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_toggles.Remove(toggle);
        }

        public bool AnyTogglesOn()
        {
            return m_toggles.Find(t => t.isOn) != null;
        }
    }

    // A value between minValue and maxValue (0 and 1 unless set); nothing is drawn.
    public class Slider : Selectable
    {
        float m_minValue;
        float m_maxValue = 1f;
        float m_value;

        public float minValue
        {
            get { return m_minValue; }
            set
            {
                m_minValue = value;
                Set(m_value);
            }
        }

        public float maxValue
        {
            get { return m_maxValue; }
            set
            {
                m_maxValue = value;
                Set(m_value);
            }
        }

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
