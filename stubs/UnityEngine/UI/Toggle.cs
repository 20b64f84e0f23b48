// Stands in for UnityEngine.UI.Toggle and ToggleGroup: isOn reports changes; a group keeps at most one toggle on.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool on = true;

        public ToggleGroup group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on)
                    return;
                // In a group that does not allow all off, the last toggle on stays on.
                if (!value && group != null && !group.allowSwitchOff && !group.AnyOtherOn(this))
                    return;
                on = value;
                if (on && group != null)
                    group.NotifyToggleOn(this);
                onValueChanged.Invoke(on);
            }
        }

        internal void SwitchOff()
        {
            on = false;
            onValueChanged.Invoke(false);
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;

        // Turns off the group's other toggles.
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Object.FindObjectsOfType<Toggle>())
            {
                if (other != toggle && other.group == this && other.isOn)
                    other.SwitchOff();
            }
        }

        internal bool AnyOtherOn(Toggle toggle)
        {
            foreach (Toggle other in Object.FindObjectsOfType<Toggle>())
            {
                if (other != toggle && other.group == this && other.isOn)
                    return true;
            }
            return false;
        }
    }
}
