/*
 * Converts between WPF colors and an integer layout whose low byte is red, middle byte green and
 * high byte blue, and the matching "$00BBGGRR" hex string or a "cl"-prefixed color name.
 */
using System;
using System.Globalization;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses
{
    public static class ColorExtensions
    {
        public static Color IntToColor(this int inputColor)
        {
            int redPart, bluePart, greenPart;
            greenPart = inputColor / 65536;
            bluePart = (inputColor - (greenPart * 65536)) / 256;
            // The quotient by 65536 (held in greenPart) becomes the blue channel and the middle
            // byte (bluePart) becomes green. For example, 0x0000FF gives pure red. Convert.ToByte
            // throws OverflowException if any part falls outside 0–255, as it does for negative
            // input or input of 16777216 and above.
            redPart = inputColor - (greenPart * 65536) - (bluePart * 256);
            return Color.FromArgb(255, Convert.ToByte(redPart), Convert.ToByte(bluePart), Convert.ToByte(greenPart));
        }

        public static Color StringToColor(string S)
        {
            // "clRed" becomes "Red" for ColorConverter. Any other string has its first character
            // skipped and the rest parsed as hex. For example, "$00FF0000" gives 0xFF0000, which
            // is blue.
            if (S.StartsWith("cl"))
            {
                S = S.Substring(2);
                return (Color)ColorConverter.ConvertFromString(S);
            }
            else
            {
                return IntToColor(int.Parse(S.Substring(1), NumberStyles.HexNumber));
            }
        }

        public static string ColorToString(Color color)
        {
            return $"$00{color.B:X2}{color.G:X2}{color.R:X2}";
        }

        public static int ColorToInt(this Color color)
        {
            return (((int)color.B) << 16) + (((int)color.G) << 8) + color.R;
        }
    }
}
