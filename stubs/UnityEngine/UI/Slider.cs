// Stands in for UnityEngine.UI.Slider: a clamped value that reports each change through onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        float sliderMin;
        float sliderMax = 1f;
        bool whole;
        float sliderValue;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return sliderMin; } set { sliderMin = value; Set(sliderValue); } }
        public float maxValue { get { return sliderMax; } set { sliderMax = value; Set(sliderValue); } }
        public bool wholeNumbers { get { return whole; } set { whole = value; Set(sliderValue); } }

        public float value { get { return sliderValue; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, sliderMin, sliderMax);
            if (whole)
                v = Mathf.Round(v);
            if (v == sliderValue)
                return;
            sliderValue = v;
            onValueChanged.Invoke(v);
        }
    }
}
