/*
 * String helpers: ordinal comparisons, a substring that never throws on range, regex-based text
 * replacement, and decoding of hexadecimal text into WPF bitmaps. ToImage and ToImageWithoutHeader
 * decode the same way, but ToImage also drops a four-byte prefix and relabels Bgr32 pixels as
 * Bgra32.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AdditionalClasses
{
    public static class StringExtentions
    {
        public static bool IsLessThan(this string a, string b)
        {
            // Ordinal comparison goes by UTF-16 code values, so 'B' is less than 'a' whatever the
            // culture.
            return string.Compare(a, b, StringComparison.Ordinal) < 0;
        }

        public static bool IsGreaterThan(this string a, string b)
        {
            return string.Compare(a, b, StringComparison.Ordinal) > 0;
        }

        public static bool IsLessThanOrEqual(this string a, string b)
        {
            return string.Compare(a, b, StringComparison.Ordinal) <= 0;
        }

        public static bool IsGreaterThanOrEqual(this string a, string b)
        {
            return string.Compare(a, b, StringComparison.Ordinal) >= 0;
        }

        public static string SafeSubstring(this string str, int startIndex, int length)
        {
            // Skip and Take clamp to the string, so ("abc", 2, 5) gives "c", a start past the end
            // gives an empty string, and null input is treated as empty.
            return new string((str ?? string.Empty).Skip(startIndex).Take(length).ToArray());
        }

        public static System.Windows.Media.Imaging.BitmapSource ToImage(string str)
        {
            var bitmapimage = new System.Windows.Media.Imaging.BitmapImage();

            bitmapimage.BeginInit();
            // Each pair of characters is parsed as a hex number and its low byte kept, so "FF"
            // becomes 255 on little-endian machines. A trailing odd character is dropped, a
            // non-hex pair throws FormatException, and Skip(4) discards the first eight hex
            // characters.
            bitmapimage.StreamSource = new System.IO.MemoryStream(Regex.Matches(str, "..")
                .Cast<Match>()
                .Skip(4)
                .SelectMany(m => new[] { (BitConverter.GetBytes(Int32.Parse(m.Value, NumberStyles.HexNumber))[0]) }).ToArray());
            bitmapimage.EndInit();

            if (bitmapimage.Format == System.Windows.Media.PixelFormats.Bgr32)
            {
                // Row stride in bytes: a 100-pixel-wide Bgr32 image gives 100 × 4 = 400.
                int width = bitmapimage.PixelWidth * (bitmapimage.Format.BitsPerPixel / 8);
                byte[] pixels = new byte[bitmapimage.PixelHeight * width];

                bitmapimage.CopyPixels(pixels, width, 0);
                // The same pixel bytes are reused under Bgra32, so the fourth byte of each pixel,
                // which Bgr32 leaves unused, is read as alpha.
                var source =
                    System.Windows.Media.Imaging.BitmapSource.Create(
                        bitmapimage.PixelWidth, bitmapimage.PixelHeight, bitmapimage.DpiX, bitmapimage.DpiY,
                        System.Windows.Media.PixelFormats.Bgra32, bitmapimage.Palette, pixels, width);

                return source;
            }

            return bitmapimage;
        }

        public static System.Windows.Media.Imaging.BitmapSource ToImageWithoutHeader(string str)
        {
            var bitmapimage = new System.Windows.Media.Imaging.BitmapImage();

            bitmapimage.BeginInit();
            bitmapimage.StreamSource = new System.IO.MemoryStream(Regex.Matches(str, "..")
                .Cast<Match>()
                .SelectMany(m => new[] { (BitConverter.GetBytes(Int32.Parse(m.Value, NumberStyles.HexNumber))[0]) }).ToArray());
            bitmapimage.EndInit();
            return bitmapimage;
        }

        public static string GetDateFormat(this string str)
        {
            return str;
        }

        public static string StringReplace(this string str, string old_value, string new_value, ReplaceFlags flags = ReplaceFlags.rfNone)
        {
            // Escaping makes characters such as '.' or '(' match literally. Doubling '$' keeps
            // text like "$1" in the replacement from being read as a group reference.
            old_value = Regex.Escape(old_value);
            new_value = new_value.Replace("$", "$$");
            // Ignore-case together with replace-all is tested first, and the other branches fall
            // through from there. An empty old_value matches at every position, so replacing all
            // in "ab" with "X" gives "XaXbX".
            if (flags.HasFlag(ReplaceFlags.rfIgnoreCase) && flags.HasFlag(ReplaceFlags.rfReplaceAll))
            {
                //Replace all ignoring case
                Regex reg = new Regex(old_value, RegexOptions.IgnoreCase);
                return reg.Replace(str, new_value);
            }
            else if (flags.HasFlag(ReplaceFlags.rfIgnoreCase))
            {
                //Replace first ignoring case
                Regex reg = new Regex(old_value, RegexOptions.IgnoreCase);
                return reg.Replace(str, new_value, 1);
            }
            else if (flags.HasFlag(ReplaceFlags.rfReplaceAll))
            {
                //Replace all
                Regex reg = new Regex(old_value);
                return reg.Replace(str, new_value);
            }
            else
            {
                //Replace first
                Regex reg = new Regex(old_value);
                return reg.Replace(str, new_value, 1);
            }
        }
    }
}
