// Stand-in for UnityEngine.UI.Button (Unity UI package): a selectable with an onClick event.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent clickedEvent = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clickedEvent; }
            set { clickedEvent = value; }
        }
    }
}
