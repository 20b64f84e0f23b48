// Stands in for UnityEngine.UI.Scrollbar: value kept in 0..1, changes reported through onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        float scrollValue;

        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get { return scrollValue; }
            set
            {
                // Unity's Scrollbar also snaps the value to numberOfSteps when that is set; this
                // stub has no such stepping.
                float v = Mathf.Clamp01(value);
                if (v == scrollValue)
                    return;
                scrollValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
