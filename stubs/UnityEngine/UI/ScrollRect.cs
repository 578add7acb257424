// Stand-in for UnityEngine.UI.ScrollRect and Scrollbar (Unity UI package): a scroll view's vertical bar and its 0..1 value.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        public Scrollbar verticalScrollbar { get; set; }
    }

    public class Scrollbar : Selectable
    {
        private float position;

        /// <summary>Kept between 0 and 1 (1 is the top of a vertical view).</summary>
        public float value
        {
            get { return position; }
            set { position = Mathf.Clamp01(value); }
        }
    }
}
