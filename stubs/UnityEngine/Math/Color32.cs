// Stand-in for UnityEngine.Color32 (Unity engine): an RGBA colour with byte channels 0..255.
// Conversions to and from Color live in Color.
namespace UnityEngine
{
    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}
