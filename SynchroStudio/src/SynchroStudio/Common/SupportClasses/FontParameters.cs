using SharpDX.DirectWrite;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// This defines bare-bones font parameters that are needed to create a font, possible expand this with other properties in the future.
    /// </summary>
    public struct FontParameters
    {
        /// <summary>
        /// The name of the font, as defined in the windows system.
        /// </summary>
        public string FontFamily;
        public FontStyle FontStyle;
        public FontWeight FontWeight;
        public float FontSize;


        /// <summary>
        /// Define the font parameters with these two booleans
        /// </summary>
        public FontParameters(string fontFamily, bool isItalic, bool isBold, float fontSize)
        {
            FontFamily = fontFamily;

            // Only Italic or Normal is produced. Oblique cannot be chosen through these
            // constructors.
            FontStyle = isItalic ? FontStyle.Italic : FontStyle.Normal;
            FontWeight = isBold ? FontWeight.Bold : FontWeight.Normal;

            FontSize = fontSize;
        }


        
        /// <summary>
        /// Define the font parameters with a font weight, which corresponds to how thick the stroke is. This would be a direct input from WPF.
        /// </summary>
        public FontParameters(string fontFamily, bool isItalic, int fontWeight, float fontSize)
        {
            FontFamily = fontFamily;

            FontStyle = isItalic ? FontStyle.Italic : FontStyle.Normal;

            // Each threshold maps a numeric weight to the named weight at or below it, so 650
            // becomes SemiBold and 980 becomes UltraBlack.
            if (fontWeight >= 950)
            {
                FontWeight = FontWeight.UltraBlack;
            }
            else if (fontWeight >= 900)
            {
                FontWeight = FontWeight.Black;
            }
            else if (fontWeight >= 800)
            {
                FontWeight = FontWeight.ExtraBold;
            }
            else if (fontWeight >= 700)
            {
                FontWeight = FontWeight.Bold;
            }
            else if (fontWeight >= 600)
            {
                FontWeight = FontWeight.SemiBold;
            }
            else if (fontWeight >= 400)
            {
                // There is no Medium step, so anything from 400 to 599, such as 500, becomes
                // Normal.
                FontWeight = FontWeight.Normal;
            }
            else if (fontWeight >= 350)
            {
                FontWeight = FontWeight.SemiLight;
            }
            else if (fontWeight >= 300)
            {
                FontWeight = FontWeight.Light;
            }
            else if (fontWeight >= 200)
            {
                FontWeight = FontWeight.ExtraLight;
            }
            else
            {
                // Anything under 200, including zero and negative values, falls through to Thin.
                FontWeight = FontWeight.Thin;
            }

            FontSize = fontSize;
        }
    }
}
