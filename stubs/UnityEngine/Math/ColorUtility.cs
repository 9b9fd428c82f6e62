// Unity engine stand-in: ColorUtility (working replacement, real colour formatting).
using System.Globalization;

namespace UnityEngine
{
    public static partial class ColorUtility
    {
        private static byte ToByte(float channel) => (byte)Mathf.Clamp(Mathf.RoundToInt(channel * 255f), 0, 255);

        public static string ToHtmlStringRGB(Color color)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b));
        }
    }
}
