// The colour selector (SynColorSelFrm, the Delphi unit's TColorSel; used by the program's scale and report setup
// windows): a borderless grid of colour swatches shown at a screen point; a click picks the colour and closes it,
// Escape or leaving it cancels. The grid layouts are TGridOrdering's (columns x rows): 8x2 the sixteen standard
// colours, the larger ones the grey scale in the first column, then hues across and light to dark down.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TGridOrdering = SynchroStudioCore.Common.SupportClasses.TGridOrdering;

namespace SynchroStudio.Synchro.Views
{
    public class SynColorSelFrm : Window
    {
        private static readonly Color[] sStandard =
        {
            Colors.Black, Color.FromRgb(128, 0, 0), Color.FromRgb(0, 128, 0), Color.FromRgb(128, 128, 0),
            Color.FromRgb(0, 0, 128), Color.FromRgb(128, 0, 128), Color.FromRgb(0, 128, 128), Color.FromRgb(128, 128, 128),
            Color.FromRgb(192, 192, 192), Colors.Red, Colors.Lime, Colors.Yellow, Colors.Blue, Colors.Fuchsia, Colors.Aqua, Colors.White
        };

        private readonly UniformGrid mGrid = new UniformGrid();
        private TGridOrdering mOrdering = TGridOrdering.go13x24;
        private Color mSelected;
        private bool mPicked;

        public SynColorSelFrm()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = mGrid };
            // Closing without a pick leaves mPicked false, so Show2 reports a cancel.
            KeyDown += (s, e) => { if (e.Key == Key.Escape) Close(); };
            // Leaving the window counts as a cancel; the IsVisible check limits this to a shown
            // window.
            Deactivated += (s, e) => { if (IsVisible) Close(); };
            SetGridOrdering(mOrdering);
        }

        // Columns and rows of a layout.
        public static void GridSize(TGridOrdering ordering, out int columns, out int rows)
        {
            switch (ordering)
            {
                case TGridOrdering.go8x2: columns = 8; rows = 2; break;
                case TGridOrdering.go8x6: columns = 8; rows = 6; break;
                case TGridOrdering.go25x48: columns = 25; rows = 48; break;
                // Covers go13x24 and any ordering not listed.
                default: columns = 13; rows = 24; break;
            }
        }

        // The colour of a cell: 8x2 the standard colours; else column 0 greys (white to black), the other columns
        // hues at equal steps, row 0 palest to the last row darkest.
        public static Color CellColor(TGridOrdering ordering, int column, int row)
        {
            GridSize(ordering, out int columns, out int rows);
            if (ordering == TGridOrdering.go8x2)
            {
                // Row-major: row 1, column 0 is index 8, the silver entry.
                return sStandard[row * columns + column];
            }
            // Row 0 gives level 1 and the last row 0. A single row gets 0.5.
            double level = rows == 1 ? 0.5 : 1.0 - (double)row / (rows - 1);
            if (column == 0)
            {
                byte g = (byte)Math.Round(255 * level);
                return Color.FromRgb(g, g, g);
            }
            // The hue step leaves out 360 so the last column doesn't repeat red. With 13 columns,
            // the step is 30° and column 12 is 330°.
            double hue = 360.0 * (column - 1) / (columns - 1);
            // Lightness runs 0.9 to 0.1, leaving pure white and black to the grey column.
            return FromHsl(hue, 1.0, 0.1 + 0.8 * level);
        }

        private static Color FromHsl(double h, double s, double l)
        {
            double c = (1 - Math.Abs(2 * l - 1)) * s, x = c * (1 - Math.Abs(h / 60 % 2 - 1)), m = l - c / 2;
            double r = 0, g = 0, b = 0;
            if (h < 60) { r = c; g = x; } else if (h < 120) { r = x; g = c; } else if (h < 180) { g = c; b = x; }
            else if (h < 240) { g = x; b = c; } else if (h < 300) { r = x; b = c; } else { r = c; b = x; }
            return Color.FromRgb((byte)Math.Round((r + m) * 255), (byte)Math.Round((g + m) * 255), (byte)Math.Round((b + m) * 255));
        }

        public void SetGridOrdering(TGridOrdering ordering)
        {
            mOrdering = ordering;
            GridSize(ordering, out int columns, out int rows);
            // Grids wider than 13 columns get 8-pixel cells to keep the window small; others get
            // 14.
            int cell = columns > 13 ? 8 : 14;
            mGrid.Children.Clear();
            mGrid.Columns = columns;
            mGrid.Rows = rows;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    Color color = CellColor(ordering, c, r);
                    var swatch = new Rectangle { Width = cell, Height = cell, Fill = new SolidColorBrush(color), Stroke = Brushes.DimGray, StrokeThickness = 0.5 };
                    // Each handler captures its own cell's colour.
                    swatch.MouseLeftButtonUp += (s, e) => { mSelected = color; mPicked = true; Close(); };
                    mGrid.Children.Add(swatch);
                }
            }
        }

        // Shows the grid at the screen point; true and the colour when one is picked.
        public bool Show2(ref Color color, TGridOrdering ordering, Point screenPoint)
        {
            SetGridOrdering(ordering);
            // The incoming colour is kept unless a swatch is clicked.
            mSelected = color;
            mPicked = false;
            Left = screenPoint.X;
            Top = screenPoint.Y;
            ShowDialog();
            if (mPicked)
            {
                color = mSelected;
            }
            return mPicked;
        }

        // Shows the grid below the shape; a picked colour becomes the shape's fill.
        public void Show(Shape shape, TGridOrdering ordering)
        {
            // A fill that isn't a solid brush starts as black.
            Color color = shape.Fill is SolidColorBrush brush ? brush.Color : Colors.Black;
            // The shape's bottom-left corner, in screen coordinates.
            Point at = shape.PointToScreen(new Point(0, shape.ActualHeight));
            if (Show2(ref color, ordering, at))
            {
                shape.Fill = new SolidColorBrush(color);
            }
        }
    }
}
