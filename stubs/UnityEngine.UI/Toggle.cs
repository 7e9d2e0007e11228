// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup: isOn raises onValueChanged when it changes;
// a toggle turned on turns the others of its group off; a group that does not allow switching off keeps one on.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool m_IsOn;
        private ToggleGroup m_Group;

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (value == null)
                {
                    return;
                }
                value.Register(this);
                if (m_IsOn)
                {
                    value.TurnOthersOff(this);
                }
            }
        }

        // a copied toggle joins its group when it comes alive
        void OnEnable()
        {
            if (m_Group != null)
            {
                m_Group.Register(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Group rules apply here even when the toggle or group is inactive; Unity enforces
                // them only while both are active and enabled.
                if (value == m_IsOn || (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)))
                {
                    return;
                }
                m_IsOn = value;
                if (value && m_Group != null)
                {
                    m_Group.TurnOthersOff(this);
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        private readonly List<Toggle> toggles = new List<Toggle>();

        internal void Register(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
            {
                toggles.Add(toggle);
            }
        }

        private IEnumerable<Toggle> Others(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToArray())
            {
                // Disabled toggles stay in the list and are counted; Unity's ToggleGroup drops a
                // toggle once it is disabled.
                if (t != null && t != toggle && t.group == this)
                {
                    yield return t;
                }
            }
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (Toggle t in Others(toggle))
            {
                if (t.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        internal void TurnOthersOff(Toggle toggle)
        {
            foreach (Toggle t in Others(toggle))
            {
                t.isOn = false;
            }
        }
    }
}
