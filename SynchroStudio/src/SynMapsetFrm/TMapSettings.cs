/*
 * A modal WPF dialog for editing the map display settings kept on the shared net manager. These
 * cover per-item colors for a Control part and a Print part, visibility flags, line sizes, a
 * background-bitmap flag, a zoom level and two radius values. Show stores the network, calls setup
 * to copy the manager's values into the controls, and runs the window with ShowDialog. Only when
 * btnOk_Click has set DialogResult to true does Show write the control values back, inside a
 * BeginTrans/EndTrans pair on the network, and then save the map settings. The two button handlers
 * change the manager first and then call setup again, so the controls always mirror the manager
 * after either button.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SynMapsetFrm
{
    public partial class TMapSettings : System.Windows.Window
    {
        public TMapSettings()
        {
            // InitializeComponent creates the named swatches, check boxes, size inputs, combo box
            // and radius boxes. setup and Show read and write these, so nothing may touch them
            // before this call.
            InitializeComponent();
        }

        /// <summary>
        /// Network that the dialog edits settings for. setup reads its mIsMetric flag to choose the
        /// size inputs' Decimal value and the radius limits. Show uses it for the transaction, the
        /// undo snapshot and the change record. Show assigns it before the first setup call, and
        /// setup dereferences it without a check.
        /// </summary>
        internal SynNetworkSUnit.TSNetwork net;

        /// <summary>
        /// Recolors whichever Shape raised the mouse-up event, so a single handler can serve any
        /// swatch. The shape's current color and the click's screen position go to PickColor, and
        /// its returned color becomes a brand-new SolidColorBrush fill. The manager is not touched
        /// here; the new color reaches it only when Show reads the fill back after OK.
        /// </summary>
        public void ctl1MouseUp(object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Senders that are not shapes fall through and nothing happens.
            if (Sender is System.Windows.Shapes.Shape)
            {
                System.Windows.Shapes.Shape theSender = Sender as System.Windows.Shapes.Shape;
                // The cast assumes the current fill is a SolidColorBrush, which setup provides for
                // every swatch it fills. GetPosition gives the click point relative to the shape,
                // and PointToScreen turns it into screen coordinates. For example, at 100%
                // scaling, a click at (5,5) inside a shape whose corner is at (200,300) on screen
                // passes (205,305).
                theSender.Fill = new System.Windows.Media.SolidColorBrush(CommonColorPickerFrm.TfrmColorPicker.PickColor((theSender.Fill as System.Windows.Media.SolidColorBrush).Color, theSender.PointToScreen(e.GetPosition(theSender))));
            }
        }
        /// <summary>
        /// Asks the manager to update its map values, then rebuilds every control from them.
        /// Without the setup call the dialog would still show the old values, and pressing OK would
        /// write those old values back over the updated ones.
        /// </summary>
        public void Button1Click(object Sender, RoutedEventArgs e)
        {
            NetManagerUnit.NetManagerUnitUnit.gNetManager.UpdateToMapDefaults();
            // setup re-reads all controls, not only colors. Any unsaved edits made in the dialog
            // to visibility, sizes, zoom or radii are therefore replaced by the manager's current
            // values as well.
            setup();
        }
        /// <summary>
        /// Same pattern as Button1Click, using the manager's classic color loader. This change is
        /// made to the manager at once, so it stays even if the user later closes the dialog
        /// without OK.
        /// </summary>
        public void btnClassicColorsClick(object Sender, RoutedEventArgs e)
        {
            NetManagerUnit.NetManagerUnitUnit.gNetManager.LoadClassicMapColorSettingsFromConstants();
            setup();
        }
        /// <summary>
        /// Copies the manager's current settings into the controls. It is used once before the
        /// dialog opens and again after each button handler changes the manager. It reads
        /// net.mIsMetric, so net must already be assigned.
        /// </summary>
        private void setup()
        {
            int iMultiplier = 0;

            // mNetTerrainItemsColors is indexed as [part, item]. Each ctlN/prnN pair shows the
            // Control and Print colors of one item, and IntToColor turns the stored integer into a
            // Color. Fifteen items appear here in a fixed order, Lanes through Signals. Show
            // writes each swatch back into exactly the cell it was read from here, so a new item
            // needs a matching line in both places.
            ctl1.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Lanes]));
            prn1.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Lanes]));
            ctl2.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Uppers]));
            prn2.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Uppers]));
            ctl3.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Label]));
            prn3.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Label]));
            ctl4.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Links]));
            prn4.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Links]));
            ctl5.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase]));
            prn5.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase]));
            ctl6.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse]));
            prn6.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse]));
            ctl7.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_2ndStopLine]));
            prn7.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_2ndStopLine]));
            ctl8.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse_2ndStopLine]));
            prn8.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse_2ndStopLine]));
            ctl9.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_MedLanes]));
            prn9.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_MedLanes]));
            ctl10.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LostTimes]));
            prn10.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LostTimes]));
            Ctl11.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SpeedLimits]));
            prn11.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SpeedLimits]));
            Ctl12.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LaneSettings]));
            prn12.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LaneSettings]));
            Ctl13.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SignalBlock]));
            prn13.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SignalBlock]));
            Ctl14.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Other_Lines]));
            Prn14.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Other_Lines]));
            Ctl15.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Signals]));
            Prn15.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Signals]));

            // Fourteen check boxes, Show1 to Show14, map to the first fourteen items in the same
            // order as the swatches. Signals has a color and a size in this dialog but no
            // visibility box, so its visibility flag is neither shown nor changed here.
            Show1.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Lanes];
            Show2.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Uppers];
            Show3.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Label];
            Show4.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Links];
            Show5.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase];
            Show6.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse];
            show7.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_2ndStopLine];
            show8.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse_2ndStopLine];
            show9.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_MedLanes];
            Show10.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LostTimes];
            Show11.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SpeedLimits];
            show12.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LaneSettings];
            Show13.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SignalBlock];
            Show14.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Other_Lines];

            // The background-bitmap flag is a single bool and is not indexed by item.
            ShowBitmapCheckBox.IsChecked = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainBitmapVisible;
            // Converts the stored zoom enum to combo box text. LOW shows "Low", MED shows "Med",
            // and any other value shows "High". Show maps the text back with the same three
            // strings, so they must stay identical in both places for the value to round-trip.
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapZoomLevel == NetManagerUnit.SIM_BingMapZoomEnum.BING_ZOOM_LOW)
            {
                mBingZoomComboBox.Text = "Low";
            }
            else if (NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapZoomLevel == NetManagerUnit.SIM_BingMapZoomEnum.BING_ZOOM_MED)
            {
                mBingZoomComboBox.Text = "Med";
            }
            else
            {
                mBingZoomComboBox.Text = "High";
            }

            // Ends as 2 for a metric network and 1 otherwise. It is assigned to the Decimal
            // property of all eight size inputs before their Values are loaded. The starting 0
            // from the declaration is never used.
            iMultiplier = 1;
            if (net.mIsMetric)
            {
                iMultiplier = 2;
            }
            size4.Decimal = iMultiplier;
            size5.Decimal = iMultiplier;
            size6.Decimal = iMultiplier;
            size7.Decimal = iMultiplier;
            size8.Decimal = iMultiplier;
            Size13.Decimal = iMultiplier;
            Size14.Decimal = iMultiplier;
            Size15.Decimal = iMultiplier;
            // Only eight items have size inputs: Links, the four split-phase items, SignalBlock,
            // Other_Lines and Signals. Sizes of the other items are neither shown nor written back
            // by this dialog. The size4 to size8 names follow the swatch numbering, while Size13
            // to Size15 follow item numbers 13 to 15.
            size4.Value = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Links];
            size5.Value = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase];
            size6.Value = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse];
            size7.Value = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_2ndStopLine];
            size8.Value = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse_2ndStopLine];
            Size13.Value = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SignalBlock];
            Size14.Value = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Other_Lines];
            Size15.Value = NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Signals];

            // Radius limits depend on units. Every metric bound is three times the non-metric one:
            // 30–180 against 10–60 for the signalised radius, and 24–135 against 8–45 for the
            // unsignalised one. MaxLength is set to the digit count of the largest allowed value:
            // 3 for 180 and 135, and 2 for 60 and 45.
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

            // The limits are set before the text, so the loaded value meets the range for the
            // current units. The radii are loaded as text through Convert.ToString, and Show reads
            // them back through Value.
            txtIntRadius.Text = Convert.ToString(NetManagerUnit.NetManagerUnitUnit.gNetManager.IntRad);
            txtUnsigIntRadius.Text = Convert.ToString(NetManagerUnit.NetManagerUnitUnit.gNetManager.IntRadU);

            // Reads the metric flag through GetNet() rather than the net field. The label is only
            // set in the metric case, so for non-metric networks it keeps whatever content it
            // already had.
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet().mIsMetric)
            {
                SizeLbl.Content = "Size (m)";
            }
        }
        /// <summary>
        /// Entry point for the dialog. It stores a_net, fills the controls, blocks in ShowDialog,
        /// and on OK copies every control back into the manager in the same item order setup used.
        /// On any other close, Show itself writes nothing. The frm argument is not read in this
        /// method.
        /// </summary>
        public void Show(SynMapFrm.TMapWnd frm, SynNetworkSUnit.TSNetwork a_net)
        {
            // Holds the combo box text while it is mapped back to the zoom enum.
            string bing_zoom_level = string.Empty;

            // Must come before setup, because setup reads net.mIsMetric.
            net = a_net;
            setup();
            // ShowDialog returns only once the window has closed. In this class only btnOk_Click
            // sets DialogResult to true, so closing any other way skips the write-back.
            ShowDialog();
            if (DialogResult == true)
            {
                // Opens a transaction on the network that is closed by EndTrans near the end of
                // this block. SaveForUndo runs right after, before any manager field below is
                // written, so whatever it stores is taken ahead of the changes.
                net.BeginTrans(true);
                ((a_net.project as SynchroStudio.Synchro.TSProject)).SaveForUndo(a_net.project.ActiveNetwork);
                // Builds a change set holding only NET_CHANGED_MAP_SETTINGS and records it on the
                // network. The manager is then marked dirty, all still before the new values are
                // written.
                AdditionalClasses.SetOf<CommonConstants.NetworkChangeEnumsSetEnum> changes = default(AdditionalClasses.SetOf<CommonConstants.NetworkChangeEnumsSetEnum>);
                changes.Add(CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_MAP_SETTINGS);
                net.AddToNetworkCurChanges(changes);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.SetDirty();

                // Mirror of the color reads in setup. Each swatch's current fill color goes
                // through ColorToInt into the same [part, item] cell, with Control first and then
                // Print for each of the fifteen items. The cast to SolidColorBrush relies on setup
                // and ctl1MouseUp only ever placing SolidColorBrush fills on the swatches.
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Lanes] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl1.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Lanes] = AdditionalClasses.DelphiFunctions.ColorToInt((prn1.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Uppers] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl2.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Uppers] = AdditionalClasses.DelphiFunctions.ColorToInt((prn2.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Label] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl3.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Label] = AdditionalClasses.DelphiFunctions.ColorToInt((prn3.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Links] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl4.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Links] = AdditionalClasses.DelphiFunctions.ColorToInt((prn4.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl5.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase] = AdditionalClasses.DelphiFunctions.ColorToInt((prn5.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl6.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse] = AdditionalClasses.DelphiFunctions.ColorToInt((prn6.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_2ndStopLine] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl7.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_2ndStopLine] = AdditionalClasses.DelphiFunctions.ColorToInt((prn7.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse_2ndStopLine] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl8.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse_2ndStopLine] = AdditionalClasses.DelphiFunctions.ColorToInt((prn8.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_MedLanes] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl9.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_MedLanes] = AdditionalClasses.DelphiFunctions.ColorToInt((prn9.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LostTimes] = AdditionalClasses.DelphiFunctions.ColorToInt((ctl10.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LostTimes] = AdditionalClasses.DelphiFunctions.ColorToInt((prn10.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SpeedLimits] = AdditionalClasses.DelphiFunctions.ColorToInt((Ctl11.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SpeedLimits] = AdditionalClasses.DelphiFunctions.ColorToInt((prn11.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LaneSettings] = AdditionalClasses.DelphiFunctions.ColorToInt((Ctl12.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LaneSettings] = AdditionalClasses.DelphiFunctions.ColorToInt((prn12.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SignalBlock] = AdditionalClasses.DelphiFunctions.ColorToInt((Ctl13.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SignalBlock] = AdditionalClasses.DelphiFunctions.ColorToInt((prn13.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Other_Lines] = AdditionalClasses.DelphiFunctions.ColorToInt((Ctl14.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Other_Lines] = AdditionalClasses.DelphiFunctions.ColorToInt((Prn14.Fill as System.Windows.Media.SolidColorBrush).Color);

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Control, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Signals] = AdditionalClasses.DelphiFunctions.ColorToInt((Ctl15.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[(int)NetManagerUnit.SIM_MapTerrainItemPartEnum.SIM_Print, (int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Signals] = AdditionalClasses.DelphiFunctions.ColorToInt((Prn15.Fill as System.Windows.Media.SolidColorBrush).Color);

                // IsChecked is a nullable bool, and each cast needs the box to be checked or
                // unchecked; a null state would throw here. The fourteen flags go to the same item
                // indices they were read from in setup.
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Lanes] = (bool) Show1.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Uppers] = (bool) Show2.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Label] = (bool) Show3.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Links] = (bool) Show4.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase] = (bool) Show5.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse] = (bool) Show6.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_2ndStopLine] = (bool) show7.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse_2ndStopLine] = (bool) show8.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_MedLanes] = (bool) show9.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LostTimes] = (bool) Show10.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SpeedLimits] = (bool) Show11.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_LaneSettings] = (bool) show12.IsChecked;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SignalBlock] = (bool) Show13.IsChecked;

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Other_Lines] = (bool) Show14.IsChecked;

                // Writes the background-bitmap flag back with the same nullable-to-bool cast.
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainBitmapVisible = (bool) ShowBitmapCheckBox.IsChecked;
                // Maps the combo text back to the enum. "Low" and "Med" match exactly, and any
                // other text, including an empty string, becomes BING_ZOOM_HIGH. This matches
                // setup's choice of "High" for every enum value other than LOW and MED.
                bing_zoom_level = mBingZoomComboBox.Text;
                if (bing_zoom_level == "Low")
                    NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapZoomLevel = NetManagerUnit.SIM_BingMapZoomEnum.BING_ZOOM_LOW;
                else if (bing_zoom_level == "Med")
                    NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapZoomLevel = NetManagerUnit.SIM_BingMapZoomEnum.BING_ZOOM_MED;
                else
                    NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapZoomLevel = NetManagerUnit.SIM_BingMapZoomEnum.BING_ZOOM_HIGH;

                // OutputValue is cast to double and stored for the same eight items that setup
                // loaded. This is a different property from the Value that setup assigned, so it
                // is the one to check when changing how sizes are entered.
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Links] = (double) size4.OutputValue;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase] = (double) size5.OutputValue;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse] = (double) size6.OutputValue;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_2ndStopLine] = (double) size7.OutputValue;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SplitPhase_Reverse_2ndStopLine] = (double) size8.OutputValue;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_SignalBlock] = (double) Size13.OutputValue;

                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Other_Lines] = (double) Size14.OutputValue;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(int)NetManagerUnit.SIM_MapTerrainItemEnum.SIM_Signals] = (double) Size15.OutputValue;

                // The radii are stored as short. The Maximum values set in setup are at most 180,
                // well inside short's range.
                NetManagerUnit.NetManagerUnitUnit.gNetManager.IntRad = (short) txtIntRadius.Value;
                NetManagerUnit.NetManagerUnitUnit.gNetManager.IntRadU = (short) txtUnsigIntRadius.Value;

                // Closes the transaction begun at the top of this block, passing an empty flag
                // set.
                net.EndTrans(default(AdditionalClasses.SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum>));
                // Map settings are saved only on this OK path and only after the transaction has
                // ended, so the saved values include everything written above.
                NetManagerUnit.NetManagerUnitUnit.gNetManager.SaveMapSettings();
            }
        }
        /// <summary>
        /// Sets the DialogResult that Show tests after ShowDialog returns, then closes the window.
        /// This is the only handler in this class that sets DialogResult to true, so it is the sole
        /// way to apply the dialog's edits.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
