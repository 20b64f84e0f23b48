// Stands in for UnityEngine.UI.InputField: text, and onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string fieldText = "";

        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public string text
        {
            get { return fieldText; }
            set
            {
                // Unity's InputField also applies characterLimit and contentType validation here;
                // this stub has neither.
                string v = value == null ? "" : value;
                if (v == fieldText)
                    return;
                fieldText = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
