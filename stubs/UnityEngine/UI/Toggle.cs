// Stand-in for UnityEngine.UI.Toggle (Unity UI package): isOn with onValueChanged fired only on change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool on;
        private ToggleEvent changed = new ToggleEvent();

        /// <summary>onValueChanged runs only when the state changes.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                changed.Invoke(on);
            }
        }

        public ToggleEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }
    }
}
