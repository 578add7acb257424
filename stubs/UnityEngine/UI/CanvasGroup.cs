// Stand-in for UnityEngine.CanvasGroup (Unity UI package, kept with the UI stand-ins): a group alpha, 1 at first.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float groupAlpha = 1f;

        /// <summary>Kept between 0 and 1.</summary>
        public float alpha
        {
            get { return groupAlpha; }
            set { groupAlpha = Mathf.Clamp01(value); }
        }
    }
}
