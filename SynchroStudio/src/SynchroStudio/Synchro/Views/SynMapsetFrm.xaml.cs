/*
 * A modal WPF dialog that edits the map display settings held on the shared
 * NetManagerHelper.gNetManager. These are 15 pairs of terrain item colors, 14 visibility flags
 * plus a bitmap flag, a Bing map zoom level, eight item sizes and two intersection radii. Show
 * stores the network, calls setup to copy the current settings into the controls, then blocks in
 * ShowDialog. Only when the dialog closes with DialogResult true does Show copy every control back
 * into the manager, inside a network transaction with an undo snapshot, and then save the map
 * settings. The two preset buttons work differently: they change the manager at once and rerun
 * setup to refresh the controls.
 */
using System;
using SynchroStudioCore.Models.V12.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynMapsetFrm.xaml
    /// </summary>
    public partial class SynMapsetFrm : System.Windows.Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Network being edited. Show assigns it before setup runs, and setup reads its mIsMetric
        /// flag, so it must be set before setup is called.
        /// </summary>
        internal SynchroStudioCore.Synchro.SynNetwork net;
        /// <summary>
        /// The controls hold their XAML values until Show calls setup; constructing the window
        /// alone loads no settings.
        /// </summary>
        public SynMapsetFrm()
        {
            this.InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// Lets the user recolor a swatch. The clicked shape's current color and the click point,
        /// converted to screen coordinates, are passed to TfrmColorPicker.PickColor, and the color
        /// it returns becomes a new SolidColorBrush fill. Senders that are not Shapes are ignored.
        /// </summary>
        public void ctl1MouseUp(System.Object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (Sender is System.Windows.Shapes.Shape)
            {
                var shape = Sender as System.Windows.Shapes.Shape;
                // The cast needs the fill to already be a SolidColorBrush. setup gives that to the
                // swatches it fills, but any other brush type would throw InvalidCastException. A
                // new brush is created rather than changing the old brush's Color.
                shape.Fill = new System.Windows.Media.SolidColorBrush(SynchroStudio.Common.TfrmColorPicker.PickColor(((System.Windows.Media.SolidColorBrush)shape.Fill).Color, shape.PointToScreen(e.GetPosition(shape))));
            }
        }


        /// <summary>
        /// Resets the shared manager to the map defaults right away, then reloads every control
        /// from it. The change is made on gNetManager before OK is pressed, not only in the
        /// controls.
        /// </summary>
        public void btnDefaultsClick(System.Object Sender, System.Windows.RoutedEventArgs e)
        {

            NetManagerHelper.gNetManager.UpdateToMapDefaults();
            this.setup();
        }

        /// <summary>
        /// Same pattern as btnDefaultsClick, but loads the classic color set into the manager
        /// before setup refreshes the controls.
        /// </summary>
        public void btnClassicColorsClick(System.Object Sender, System.Windows.RoutedEventArgs e)
        {
            NetManagerHelper.gNetManager.LoadClassicMapColorSettingsFromConstants();
            this.setup();
        }

        /// <summary>
        /// Copies the manager's current map settings into the controls. It is the inverse of the
        /// write-back in Show, so a control added here needs a matching line there. It reads
        /// this.net, so net must be assigned first.
        /// </summary>
        private void setup()
        {
            int size = 0;
            // mNetTerrainItemsColors is indexed [row, item]. Row 0 feeds the ctl shapes and row 1
            // the prn shapes, and the item column runs 0 to 14, so ctl1/prn1 show column 0 and
            // Ctl15/Prn15 show column 14. IntToColor turns the stored ints into colors, and Show
            // reverses this with ColorToInt.
            this.ctl1.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0].IntToColor());
            this.prn1.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 0].IntToColor());

            this.ctl2.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 1].IntToColor());
            this.prn2.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 1].IntToColor());

            this.ctl3.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 2].IntToColor());
            this.prn3.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 2].IntToColor());
            this.SetupOtherItems();

            this.ctl4.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 3].IntToColor());
            this.prn4.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 3].IntToColor());

            this.ctl5.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 4].IntToColor());
            this.prn5.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 4].IntToColor());

            this.ctl6.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 5].IntToColor());
            this.prn6.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 5].IntToColor());

            this.ctl7.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 6].IntToColor());
            this.prn7.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 6].IntToColor());

            this.ctl8.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 7].IntToColor());
            this.prn8.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 7].IntToColor());

            this.ctl9.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 8].IntToColor());
            this.prn9.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 8].IntToColor());

            this.ctl10.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 9].IntToColor());
            this.prn10.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 9].IntToColor());

            this.Ctl11.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 10].IntToColor());
            this.prn11.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 10].IntToColor());

            this.Ctl12.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 11].IntToColor());
            this.prn12.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 11].IntToColor());

            this.Ctl13.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 12].IntToColor());
            this.prn13.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 12].IntToColor());

            this.Ctl14.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 13].IntToColor());
            this.Prn14.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 13].IntToColor());

            this.Ctl15.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 14].IntToColor());
            this.Prn15.Fill = new System.Windows.Media.SolidColorBrush(NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 14].IntToColor());


            // Checkbox Show1 maps to flag index 0 and Show14 to index 13, so the number in each
            // control name is one above its array index.
            Show1.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[0];
            Show2.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[1];
            Show3.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[2];
            Show4.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[3];
            Show5.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[4];
            Show6.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[5];
            show7.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[6];
            show8.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[7];
            show9.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[8];
            Show10.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[9];
            Show11.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[10];
            show12.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[11];
            Show13.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[12];
            Show14.IsChecked = NetManagerHelper.gNetManager.mNetTerrainItemsVisible[13];
            // The bitmap flag is a separate bool, not a slot in mNetTerrainItemsVisible.
            ShowBitmapCheckBox.IsChecked = NetManagerHelper.gNetManager.mNetTerrainBitmapVisible;
            // The zoom enum is shown as the combo text "Low", "Med" or "High", and any value other
            // than LOW or MED is shown as "High". This matches Show, where any text other than
            // "Low" or "Med" is saved as HIGH.
            if (NetManagerHelper.gNetManager.mBingMapZoomLevel == SynchroStudioCore.Common.SupportClasses.SIM_BingMapZoomEnum.BING_ZOOM_LOW)
            {
                this.mBingZoomComboBox.Text = "Low";
            }
            else if (NetManagerHelper.gNetManager.mBingMapZoomLevel == SynchroStudioCore.Common.SupportClasses.SIM_BingMapZoomEnum.BING_ZOOM_MED)
            {
                this.mBingZoomComboBox.Text = "Med";
            }
            else
            {
                this.mBingZoomComboBox.Text = "High";
            }

            // Decimal places for the size controls: 1 for a non-metric network, 2 when
            // net.mIsMetric is true.
            size = 1;
            if (this.net.mIsMetric)
            {
                size = 2;
            }

            size4.Decimal = size;
            size5.Decimal = size;
            size6.Decimal = size;
            size7.Decimal = size;
            size8.Decimal = size;
            Size13.Decimal = size;
            Size14.Decimal = size;
            Size15.Decimal = size;

            // Only size slots 3 to 7 and 12 to 14 are edited here, through controls size4 to size8
            // and Size13 to Size15. Slots 0 to 2 and 8 to 11 are neither shown nor written back.
            // If a stored size has a fraction, the (int) cast drops it; for example, 3.7 becomes
            // 3.
            this.size4.Value = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3];
            this.size5.Value = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4];
            this.size6.Value = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[5];
            this.size7.Value = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6];
            this.size8.Value = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[7];
            Size13.Value = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[12];
            Size14.Value = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[13];
            Size15.Value = (int)NetManagerHelper.gNetManager.mNetTerrainItemsSizes[14];

            // Radius limits depend on the units, and each metric bound is three times the
            // non-metric one: 30 to 180 versus 10 to 60 for txtIntRadius, and 24 to 135 versus 8
            // to 45 for txtUnsigIntRadius. MaxLength matches the digits of the largest value: 3
            // for 180 or 135, and 2 for 60 or 45.
            if (this.net.mIsMetric)
            {
                this.txtIntRadius.Minimum = 30;
                this.txtIntRadius.Maximum = 180;
                this.txtIntRadius.MaxLength = 3;
                this.txtUnsigIntRadius.Minimum = 24;
                this.txtUnsigIntRadius.Maximum = 135;
                this.txtUnsigIntRadius.MaxLength = 3;
            }
            else
            {
                this.txtIntRadius.Minimum = 10;
                this.txtIntRadius.Maximum = 60;
                this.txtIntRadius.MaxLength = 2;
                this.txtUnsigIntRadius.Minimum = 8;
                this.txtUnsigIntRadius.Maximum = 45;
                this.txtUnsigIntRadius.MaxLength = 2;
            }


            // The radii are written into the controls as text here, but Show reads them back
            // through Value and casts them to short.
            this.txtIntRadius.Text = Convert.ToString(NetManagerHelper.gNetManager.IntRad);
            this.txtUnsigIntRadius.Text = Convert.ToString(NetManagerHelper.gNetManager.IntRadU);

            // This unit check reads the network from gNetManager.GetNet() rather than from the net
            // field used above. For a non-metric network the label keeps its XAML content.
            if (NetManagerHelper.gNetManager.GetNet().mIsMetric)
            {
                this.SizeLbl.Content = "Size (m)";
            }

        }

        /// <summary>
        /// Entry point for the dialog; frm is not used in this method. After setup and the modal
        /// ShowDialog, the write-back runs only when the dialog was accepted. DialogResult is a
        /// nullable bool, and Convert.ToBoolean turns null (closed without a result) or false into
        /// false, so the control values are not copied into the manager.
        /// </summary>
        public void Show(SynMapFrm frm, SynchroStudioCore.Synchro.SynNetwork a_net)
        {
            net = a_net;
            setup();
            this.ShowDialog();
            if (Convert.ToBoolean(this.DialogResult))
            {
                // The steps run in a fixed order. First the transaction opens and the undo
                // snapshot of the active network is taken, before any setting changes. Then a
                // NET_CHANGED_NEW_OR_OLD change is recorded and the manager is marked dirty. Next
                // the controls are written back, EndTrans closes the transaction, and only then is
                // SaveMapSettings called.
                SynchroStudioCore.Synchro.SynNetwork c = net;
                c.BeginTrans(true);
                ((SynchroStudioCore.Synchro.SynProject)net.project).SaveForUndo(a_net.project.ActiveNetwork);

                // The change set holds a single flag, NET_CHANGED_NEW_OR_OLD, which is handed to
                // the network's current-change list before any value is written.
                SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.NetworkChangeEnumsSetEnum> enums = new SynchroStudioCore.Common.SupportClasses.SetOf<SynchroStudioCore.Common.SupportClasses.NetworkChangeEnumsSetEnum>();
                enums.Add(SynchroStudioCore.Common.SupportClasses.NetworkChangeEnumsSetEnum.NET_CHANGED_NEW_OR_OLD);

                c.AddToNetworkCurChanges(enums);
                NetManagerHelper.gNetManager.SetDirty();


                // The write-back mirrors setup exactly: ctl shapes go to row 0 and prn shapes to
                // row 1 of the same column, for columns 0 to 14. Each Fill must still be a
                // SolidColorBrush, which the swatch handler keeps true by always assigning one.
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0] = ((System.Windows.Media.SolidColorBrush)(this.ctl1.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 0] = ((System.Windows.Media.SolidColorBrush)(this.prn1.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 1] = ((System.Windows.Media.SolidColorBrush)(this.ctl2.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 1] = ((System.Windows.Media.SolidColorBrush)(this.prn2.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 2] = ((System.Windows.Media.SolidColorBrush)(this.ctl3.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 2] = ((System.Windows.Media.SolidColorBrush)(this.prn3.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 3] = ((System.Windows.Media.SolidColorBrush)(this.ctl4.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 3] = ((System.Windows.Media.SolidColorBrush)(this.prn4.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 4] = ((System.Windows.Media.SolidColorBrush)(this.ctl5.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 4] = ((System.Windows.Media.SolidColorBrush)(this.prn5.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 5] = ((System.Windows.Media.SolidColorBrush)(this.ctl6.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 5] = ((System.Windows.Media.SolidColorBrush)(this.prn6.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 6] = ((System.Windows.Media.SolidColorBrush)(this.ctl7.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 6] = ((System.Windows.Media.SolidColorBrush)(this.prn7.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 7] = ((System.Windows.Media.SolidColorBrush)(this.ctl8.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 7] = ((System.Windows.Media.SolidColorBrush)(this.prn8.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 8] = ((System.Windows.Media.SolidColorBrush)(this.ctl9.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 8] = ((System.Windows.Media.SolidColorBrush)(this.prn9.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 9] = ((System.Windows.Media.SolidColorBrush)(this.ctl10.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 9] = ((System.Windows.Media.SolidColorBrush)(this.prn10.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 10] = ((System.Windows.Media.SolidColorBrush)(this.Ctl11.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 10] = ((System.Windows.Media.SolidColorBrush)(this.prn11.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 11] = ((System.Windows.Media.SolidColorBrush)(this.Ctl12.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 11] = ((System.Windows.Media.SolidColorBrush)(this.prn12.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 12] = ((System.Windows.Media.SolidColorBrush)(this.Ctl13.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 12] = ((System.Windows.Media.SolidColorBrush)(this.prn13.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 13] = ((System.Windows.Media.SolidColorBrush)(this.Ctl14.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 13] = ((System.Windows.Media.SolidColorBrush)(this.Prn14.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 14] = ((System.Windows.Media.SolidColorBrush)(this.Ctl15.Fill)).Color.ColorToInt();
                NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 14] = ((System.Windows.Media.SolidColorBrush)(this.Prn15.Fill)).Color.ColorToInt();



                // IsChecked is a nullable bool, and .Value throws InvalidOperationException if a
                // checkbox is in the indeterminate (null) state. These checkboxes are therefore
                // expected to be two-state.
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[0] = Show1.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[1] = Show2.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[2] = Show3.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[3] = Show4.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[4] = Show5.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[5] = Show6.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[6] = show7.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[7] = show8.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[8] = show9.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[9] = Show10.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[10] = Show11.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[11] = show12.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[12] = Show13.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainItemsVisible[13] = Show14.IsChecked.Value;
                NetManagerHelper.gNetManager.mNetTerrainBitmapVisible = ShowBitmapCheckBox.IsChecked.Value;
                // The text comparison is exact and case-sensitive. "low" or an empty string falls
                // through to BING_ZOOM_HIGH.
                string z = this.mBingZoomComboBox.Text;
                if(z == "Low")
                {
                    NetManagerHelper.gNetManager.mBingMapZoomLevel = SynchroStudioCore.Common.SupportClasses.SIM_BingMapZoomEnum.BING_ZOOM_LOW;
                }
                else if(z == "Med")
                {
                    NetManagerHelper.gNetManager.mBingMapZoomLevel = SynchroStudioCore.Common.SupportClasses.SIM_BingMapZoomEnum.BING_ZOOM_MED;
                }
                else
                {
                    NetManagerHelper.gNetManager.mBingMapZoomLevel = SynchroStudioCore.Common.SupportClasses.SIM_BingMapZoomEnum.BING_ZOOM_HIGH;
                }
                // OutputValue is read here, not the Value property that setup assigned. The same
                // eight slots are written back, and the rest of the size array keeps its previous
                // values.
                NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3] = this.size4.OutputValue;
                NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4] = this.size5.OutputValue;
                NetManagerHelper.gNetManager.mNetTerrainItemsSizes[5] = this.size6.OutputValue;
                NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6] = this.size7.OutputValue;
                NetManagerHelper.gNetManager.mNetTerrainItemsSizes[7] = this.size8.OutputValue;
                NetManagerHelper.gNetManager.mNetTerrainItemsSizes[12] = Size13.OutputValue;
                NetManagerHelper.gNetManager.mNetTerrainItemsSizes[13] = Size14.OutputValue;
                NetManagerHelper.gNetManager.mNetTerrainItemsSizes[14] = Size15.OutputValue;

                // Value, not the Text that setup assigned, is what gets stored, narrowed to short.
                NetManagerHelper.gNetManager.IntRad = (short)this.txtIntRadius.Value;
                NetManagerHelper.gNetManager.IntRadU = (short)this.txtUnsigIntRadius.Value;
                // Closes the transaction opened by BeginTrans. SaveMapSettings runs after it, so
                // the saved settings include every write above.
                c.EndTrans();
                NetManagerHelper.gNetManager.SaveMapSettings();
            }

        }

        #endregion



        /// <summary>
        /// Setting DialogResult to true is what makes the Convert.ToBoolean check in Show pass. If
        /// the window is closed any other way, DialogResult stays null and the control values are
        /// not written back.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }

}
