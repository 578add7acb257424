// Stand-in for UnityEngine.Vector4 (Unity engine): a four-float vector; the game only keeps
// one as a field (Cam.borders) and reads its components.
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }
    }
}
