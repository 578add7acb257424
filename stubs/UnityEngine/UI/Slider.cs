// Stand-in for UnityEngine.UI.Slider (Unity UI package): a value kept between minValue and maxValue, onValueChanged fired only on change.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float min = 0f;
        private float max = 1f;
        private float current = 0f;
        private SliderEvent changed = new SliderEvent();

        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                SetValue(current);
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                SetValue(current);
            }
        }

        /// <summary>Clamped to minValue..maxValue; onValueChanged runs only when the stored value changes.</summary>
        public float value
        {
            get { return current; }
            set { SetValue(value); }
        }

        public SliderEvent onValueChanged
        {
            get { return changed; }
            set { changed = value; }
        }

        private void SetValue(float input)
        {
            float clamped = Mathf.Clamp(input, min, max);
            if (clamped == current)
                return;
            current = clamped;
            changed.Invoke(current);
        }
    }
}
