// Stand-in for UnityEngine.Rect (Unity engine): an axis-aligned rectangle given by its
// corner position and size, as passed to GUI.Box.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
