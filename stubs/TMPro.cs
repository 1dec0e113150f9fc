// Stand-in for TextMeshPro's text and dropdown components: written from what src/ calls, not from the package's code.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    // value is the chosen option's index; -1 (nothing chosen) is allowed only with a placeholder.
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private int current;

        public Graphic placeholder { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get { return current; }
            set { Set(value); }
        }

        private void Set(int input)
        {
            int next = Math.Max(placeholder != null ? -1 : 0, Math.Min(input, options.Count - 1));
            if (next == current)
            {
                return;
            }
            current = next;
            onValueChanged.Invoke(next);
        }
    }
}
