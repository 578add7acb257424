// Stand-in for UnityEngine.Bounds (Unity engine): an axis-aligned box given by centre and size,
// with its corners.
namespace UnityEngine
{
    public struct Bounds
    {
        private Vector3 centerValue;
        private Vector3 extentsValue;

        public Bounds(Vector3 center, Vector3 size)
        {
            centerValue = center;
            extentsValue = size * 0.5f;
        }

        public Vector3 center
        {
            get { return centerValue; }
            set { centerValue = value; }
        }

        /// <summary>Full edge lengths: twice the extents.</summary>
        public Vector3 size
        {
            get { return extentsValue * 2f; }
            set { extentsValue = value * 0.5f; }
        }

        /// <summary>Half the size.</summary>
        public Vector3 extents
        {
            get { return extentsValue; }
            set { extentsValue = value; }
        }

        public Vector3 min
        {
            get { return centerValue - extentsValue; }
        }

        public Vector3 max
        {
            get { return centerValue + extentsValue; }
        }
    }
}
