// Stand-in for UnityEngine.UI.Dropdown (Unity UI package): options, a value kept within them, onValueChanged fired only on change.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> optionList = new List<OptionData>();
        private int selected;
        private DropdownEvent changed = new DropdownEvent();

        public List<OptionData> options
        {
            get { return optionList; }
            set { optionList = value ?? new List<OptionData>(); }
        }

        /// <summary>
        /// Clamped to the options' indices; ignored while there are no options. onValueChanged runs
        /// only when the stored index changes.
        /// </summary>
        public int value
        {
            get { return selected; }
            set
            {
                if (optionList.Count == 0)
                    return;
                int clamped = Mathf.Clamp(value, 0, optionList.Count - 1);
                if (clamped == selected)
                    return;
                selected = clamped;
                changed.Invoke(selected);
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        public void AddOptions(List<string> names)
        {
            foreach (string name in names)
                optionList.Add(new OptionData(name));
        }
    }
}
