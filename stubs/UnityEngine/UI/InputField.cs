// Stands in for UnityEngine.UI.InputField: text, onValueChanged when it changes and onEndEdit (raised by the host).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string fieldText = "";

        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return fieldText; }
            set
            {
                string v = value == null ? "" : value;
                if (v == fieldText)
                    return;
                fieldText = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
