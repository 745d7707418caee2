// The rest of the map settings window's setup, as the window's older copy has it (`src/TMapSettings.cs`,
// TMapSettings.setup, out of the build): the program's setup shows only the first three items, while its OK writes
// every item back (colours, visibility, sizes, the Bing zoom), so the other items would take the XAML's defaults.
// Indices as the OK handler writes them: [screen 0 / print 1, item 0..14].
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using Brush = System.Windows.Media.SolidColorBrush;
using Shape = System.Windows.Shapes.Shape;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynMapsetFrm
    {
        /// <summary>
        /// Loads items 3 to 14 and the remaining settings from the global manager. It reads the
        /// metric flag from `net`, so `net` must be set before this runs or it throws on null.
        /// </summary>
        private void SetupOtherItems()
        {
            TNetworkManager manager = NetManagerHelper.gNetManager;
            Shape[] screen = { ctl4, ctl5, ctl6, ctl7, ctl8, ctl9, ctl10, Ctl11, Ctl12, Ctl13, Ctl14, Ctl15 };
            Shape[] print = { prn4, prn5, prn6, prn7, prn8, prn9, prn10, prn11, prn12, prn13, Prn14, Prn15 };
            for (int i = 0; i < screen.Length; i++)
            {
                // Swatch i shows item i + 3, so ctl4 is item 3 and Ctl15 is item 14. Row 0 is the
                // screen colour and row 1 the print colour.
                screen[i].Fill = new Brush(manager.mNetTerrainItemsColors[0, i + 3].IntToColor());
                print[i].Fill = new Brush(manager.mNetTerrainItemsColors[1, i + 3].IntToColor());
            }

            System.Windows.Controls.CheckBox[] shown = { Show1, Show2, Show3, Show4, Show5, Show6, show7, show8, show9, Show10, Show11, show12, Show13, Show14 };
            for (int i = 0; i < shown.Length; i++)
            {
                shown[i].IsChecked = manager.mNetTerrainItemsVisible[i];
            }
            ShowBitmapCheckBox.IsChecked = manager.mNetTerrainBitmapVisible;

            // Any level other than low or medium shows as "High".
            if (manager.mBingMapZoomLevel == SIM_BingMapZoomEnum.BING_ZOOM_LOW)
            {
                mBingZoomComboBox.Text = "Low";
            }
            else if (manager.mBingMapZoomLevel == SIM_BingMapZoomEnum.BING_ZOOM_MED)
            {
                mBingZoomComboBox.Text = "Med";
            }
            else
            {
                mBingZoomComboBox.Text = "High";
            }

            int decimals = net.mIsMetric ? 2 : 1;
            TRangeEdit[] sizes = { size4, size5, size6, size7, size8, Size13, Size14, Size15 };
            int[] items = { 3, 4, 5, 6, 7, 12, 13, 14 };
            for (int i = 0; i < sizes.Length; i++)
            {
                sizes[i].Decimal = decimals;
                // Rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4.
                sizes[i].Value = (int)Math.Round(manager.mNetTerrainItemsSizes[items[i]], MidpointRounding.ToEven);
            }

            // The metric bounds are three times the others (30/10, 180/60, 24/8, 135/45). Each
            // MaxLength is the digit count of its maximum.
            if (net.mIsMetric)
            {
                txtIntRadius.Minimum = 30;
                txtIntRadius.Maximum = 180;
                txtIntRadius.MaxLength = 3;
                txtUnsigIntRadius.Minimum = 24;
                txtUnsigIntRadius.Maximum = 135;
                txtUnsigIntRadius.MaxLength = 3;
            }
            else
            {
                txtIntRadius.Minimum = 10;
                txtIntRadius.Maximum = 60;
                txtIntRadius.MaxLength = 2;
                txtUnsigIntRadius.Minimum = 8;
                txtUnsigIntRadius.Maximum = 45;
                txtUnsigIntRadius.MaxLength = 2;
            }
        }
    }
}
