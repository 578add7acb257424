// Stand-in for UnityEngine.Resolution (Unity engine): a display mode (width, height, refresh
// rate), compared by value.
using System.Globalization;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        /// <summary>For example "1920 x 1080 @ 60Hz".</summary>
        public override string ToString()
        {
            return width.ToString(CultureInfo.InvariantCulture) + " x "
                + height.ToString(CultureInfo.InvariantCulture) + " @ "
                + refreshRate.ToString(CultureInfo.InvariantCulture) + "Hz";
        }
    }
}
