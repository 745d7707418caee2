using System;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses {
    
    /// <summary>
    /// Static helpers between WPF Color and HSLColor; hue is whole degrees 0–359, saturation and
    /// luminosity 0.0–1.0.
    /// </summary>
    public static class ColorHSLConverter {

        /// <summary>
        /// Converts a WPF System.Windows.Media.Color to HSL (Hue, Saturation, Luminosity).
        /// </summary>
        /// <param name="color">The WPF color object to convert; must be a valid System.Windows.Media.Color instance.</param>
        /// <returns>A HSLColor struct representing the hue (0-360°), saturation (0.0–1.0), and luminosity (0.0–1.0) values of the input color.</returns>
        public static HSLColor ColorToHSL(System.Windows.Media.Color color) {
            // Convert 8-bit integer RGB values to normalized (0.0–1.0) range for standard HSL math
            double r = color.R / 255.0;
            double g = color.G / 255.0;
            double b = color.B / 255.0;

            // Find maximum and minimum color components
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double delta = max - min;

            HSLColor hslColor = new HSLColor();

            // Calculate hue based on which component creates the maximum value
            if (delta == 0) {
                hslColor.H = 0; // Gray colors have no strong color
            } else if (max == r) {
                // Red is tested first, so it wins ties. The % keeps the sign of a negative ratio:
                // magenta (255,0,255) gives -1 % 6 * 60 = -60, which is corrected further down.
                hslColor.H = (int)(((g - b) / delta) % 6 * 60); // Red dominant color
            } else if (max == g) {
                hslColor.H = (int)(((b - r) / delta + 2) * 60);  // Green dominant color
            } else if (max == b) {
                hslColor.H = (int)(((r - g) / delta + 4) * 60); // Blue dominant color
            }

            hslColor.H %= 360;  // Ensure hue stays in 0-360 range
            // -60 becomes 300, so every hue ends in 0–359.
            if (hslColor.H < 0) hslColor.H += 360; // Handle negative hues by pushing into positive rotation

            // Calculate luminosity (center point of combination of color's max/min)
            hslColor.L = 0.5 * (max + min);

            // Compute saturation differently based on luminosity brightness — black and white have no saturation
            if (hslColor.L == 0 || hslColor.L == 1) {
                // Here 1 - |2L - 1| is zero, so the general formula would divide by zero. Pure red
                // gives L = 0.5 and S = 1 / (1 - 0) = 1.
                hslColor.S = 0;
            } else {
                hslColor.S = (max - min) / (1 - Math.Abs(2 * hslColor.L - 1));
            }

            return hslColor;
        }

        /// <summary>
        /// Converts an HSL color struct back into a WPF Color instance.
        /// </summary>
        /// <param name="hslColor">The HSL color definition to convert; must contain valid hue (0-360°) and saturation/luminosity ratios between 0.0–1.0.</param>
        /// <returns>A new WPF Color object that matches the defined HSL properties in terms of RGB values.</returns>
        public static System.Windows.Media.Color HSLToColor(HSLColor hslColor) {
            // Compute chroma (how much color is present)
            double chroma = (1 - Math.Abs(2 * hslColor.L - 1)) * hslColor.S;

            // Measure intensity offset for normalized calculations
            double offset = hslColor.L - chroma / 2;

            // Map color intensities across quadrant planes
            byte val1 = (byte)((chroma * (1 - Math.Abs((hslColor.H / 60) % 2 - 1)) + offset) * 255);
            // val2 is the largest channel and val3 the smallest; each 60° band decides which
            // channel gets which value. The byte cast truncates, so 0.5 * 255 = 127.5 becomes 127.
            byte val2 = (byte)((chroma + offset) * 255);
            byte val3 = (byte)(offset * 255);

            // Assign RGB values based on hue range ("color piciking")
            if (0 <= hslColor.H && hslColor.H < 60) {
                return Color.FromRgb(val2, val1, val3);
            } else if (60 <= hslColor.H && hslColor.H < 120) {
                return Color.FromRgb(val1, val2, val3);
            } else if (120 <= hslColor.H && hslColor.H < 180) {
                return Color.FromRgb(val3, val2, val1);
            } else if (180 <= hslColor.H && hslColor.H < 240) {
                return Color.FromRgb(val3, val1, val2);
            } else if (240 <= hslColor.H && hslColor.H < 300) {
                return Color.FromRgb(val1, val3, val2);
            } else if (300 <= hslColor.H && hslColor.H < 360) {
                return Color.FromRgb(val2, val3, val1);
            }

            // Fallback to black for invalid/unknown input
            return Color.FromRgb(0, 0, 0); 
        }
    }
}
