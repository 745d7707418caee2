/*
 * Holds page size, margins, font and spacing used by the WPF report renderers, and derives the
 * printable area from the page size minus margins. MeasureFont caches one line's measured size in
 * FontSizeMeasured, and the renderer calls it at the start of each report.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Models.Reports.WPF
{
    public class WPFReportStyle
    {
        public int PageWidth { get; set; } // in DIPs
        public int PageHeight { get; set; } // in DIPs

        /// <summary>
        /// E.g. PageWidth 850 with the default 25-DIP margins gives 850 - 25 - 25 = 800; the double
        /// result is truncated to int.
        /// </summary>
        public int PrintableAreaWidth => (int)(PageWidth - Margin.Right - Margin.Left);
        public int PrintableAreaHeight => (int)(PageHeight - Margin.Top - Margin.Bottom);
        public Thickness Margin { get; set; } = new Thickness(25);
        public double PixelsPerDip { get; set; } = 1;

        private Typeface _font;
        public Typeface Font
        {
            get
            {
                // Falls back to normal-weight Arial on first read when no font was assigned.
                if (_font == null)
                {
                    Font = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                }
                return _font;
            }
            set => _font = value;
        }
        public int FontSize { get; set; } = 14;
        public Size FontSizeMeasured { get; private set; }

        public int ControlsYOffset { get; set; } = 25;
        /// <summary>
        /// Measures the sample "Ay" so the height spans both ascender and descender; Math.Abs keeps
        /// a negative FontSize from reaching FormattedText.
        /// </summary>
        public void MeasureFont()
        {
            var text = new FormattedText("Ay", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, Font, Math.Abs(FontSize), Brushes.Black, PixelsPerDip);
            FontSizeMeasured = new Size(text.Width, text.Height);            
        }
    }
}
