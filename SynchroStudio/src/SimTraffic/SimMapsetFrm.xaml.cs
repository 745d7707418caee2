/*
 * Edits the simulation map display settings held by the global network manager: terrain item
 * colors, visibility and sizes, vehicle colors, the vehicle coloring mode, turn signal display and
 * signal state colors. Show stores the network, calls Setup to copy every manager value into the
 * dialog's swatches, check boxes and numeric editors, and then runs the window modally. Swatch
 * colors change inside the dialog through ShapeMouseUp, while the two reset buttons rewrite the
 * manager itself and call Setup again. Only when the dialog closes with DialogResult true does
 * Show copy every control back into the manager, mark it dirty and, unless blocked, save the map
 * settings.
 */
using CommonColorPickerFrm;
using NetManagerUnit;
using RangeEdit;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using VehicleUnit;
using SynchroStudio.Models.V12.Core;
using AdditionalClasses;

namespace SimMapsetFrm
{
    public partial class TfrmSimMapSettings
    {
        /// <summary>
        /// Network passed to Show; Setup reads its mIsMetric flag to choose the decimal precision
        /// of the size editors, so it must be assigned before Setup runs, which Show does before
        /// its own Setup call and before the reset buttons can be clicked.
        /// </summary>
        internal TCNetwork net;

        /// <summary>
        /// Builds the dialog; every named swatch, check box, label and size editor used below
        /// exists only after the component is initialized.
        /// </summary>
        public TfrmSimMapSettings()
        {
            // Loads the XAML layout and wires its event handlers; no manager values are read here,
            // that happens later in Setup.
            InitializeComponent();
        }

        /// <summary>
        /// Shared mouse-up handler for the color swatches: it opens the color picker seeded with
        /// the swatch's current color and stores the result only in the swatch, so the manager sees
        /// it only if Show later copies the swatch back on OK.
        /// </summary>
        public void ShapeMouseUp(System.Object Sender, MouseButtonEventArgs e)
        {
            // Checked because the handler receives the sender as a plain object; a non-shape
            // sender is ignored and nothing changes.
            if (Sender is Shape)
            {
                // The swatch whose fill is read and replaced; the same handler serves terrain,
                // vehicle and signal swatches alike.
                Shape shape = Sender as Shape;
                // The cast requires the current Fill to be a SolidColorBrush, which Setup gives
                // every swatch it loads; the picker is placed at the click point converted from
                // shape coordinates to screen coordinates, and a new brush is assigned rather than
                // the old one edited.
                shape.Fill = new System.Windows.Media.SolidColorBrush(TfrmColorPicker.PickColor(((System.Windows.Media.SolidColorBrush)shape.Fill).Color, shape.PointToScreen(e.GetPosition(shape))));
            }
        }

        /// <summary>
        /// Resets the map colors to a classic set: the manager is changed at once, not through the
        /// OK path of Show, and Setup then repaints all controls from it, so any swatch edits made
        /// in the dialog so far are replaced.
        /// </summary>
        public void btnClassicColorsClick(System.Object Sender, RoutedEventArgs e)
        {
            // Writes the classic color values into the global manager before the dialog is
            // refreshed from it.
            NetManagerUnitUnit.gNetManager.LoadClassicMapColorSettingsFromConstants();
            // Reloads every tab from the manager so the dialog reflects the values just loaded;
            // without it the controls would still show the old colors and OK would copy those back
            // over the new values.
            Setup();
        }

        /// <summary>
        /// Resets the map settings to their defaults in the manager and refreshes the dialog, with
        /// the same effect on unsaved dialog edits as the classic colors button.
        /// </summary>
        public void btnDefaultsClick(System.Object Sender, RoutedEventArgs e)
        {
            // The manager is updated directly here; Show's copy-back on OK then writes the
            // controls, now holding these defaults, back into it.
            NetManagerUnitUnit.gNetManager.UpdateToMapDefaults();
            // Repaints every control from the manager so the dialog shows the defaults just
            // applied.
            Setup();
        }

        /// <summary>
        /// Closes the dialog in the accepted state; Show tests DialogResult for true after
        /// ShowDialog returns and only then copies the controls into the manager.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // A true DialogResult is what tells Show to apply and save; closing any other way
            // leaves it not true, so the copy-back block is skipped.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Runs the settings dialog modally over the given owner window for the given network and
        /// returns true only when the user accepted it with OK, after the manager has been updated
        /// from every control.
        /// </summary>
        public bool Show(Window frm, TCNetwork a_net)
        {
            // Result stays false for a cancel or any close other than OK; it is set to true only
            // inside the accepted branch.
            bool functionReturnValue = false;
            functionReturnValue = false;
            // Stored before Setup, because Setup reads the network's metric flag to choose the
            // size precision.
            net = a_net;
            // Setting the owner keeps the modal dialog tied to the calling window.
            Owner = frm;
            // Fills every control from the manager before the window is shown, so the user starts
            // from the current settings.
            Setup();

            // The size label unit follows the metric flag of the network the manager returns, not
            // the network passed in; when that flag is false the label keeps its layout text.
            if (((TCNetwork)NetManagerUnitUnit.gNetManager.GetNet()).mIsMetric)
            {
                // Metric networks show sizes in metres; with metric on, Setup also gives the size
                // editors two decimals instead of one.
                SizeLbl.Content = "Size (m)";
            }

            // The vehicle coloring mode is stored as a plain index and maps directly onto the
            // combo box item order; it is written back from SelectedIndex on OK.
            ComboBox1.SelectedIndex = NetManagerUnitUnit.gNetManager.vehColors;
            // The manager keeps the turn signal setting as an integer, so any non-zero value
            // checks the box; on OK it is written back as 1 or 0.
            TurnSigChk.IsChecked = (NetManagerUnitUnit.gNetManager.bVehSignal != 0);

            // Labels the ten vehicle type rows from the first ten entries of the vehicle type
            // table, index 0 on veh1 through index 9 on veh10; the table must hold at least ten
            // types.
            veh1.Content = VehicleUnitUnit.gVehTypes.vehTypes[0].name;
            veh2.Content = VehicleUnitUnit.gVehTypes.vehTypes[1].name;
            veh3.Content = VehicleUnitUnit.gVehTypes.vehTypes[2].name;
            veh4.Content = VehicleUnitUnit.gVehTypes.vehTypes[3].name;
            veh5.Content = VehicleUnitUnit.gVehTypes.vehTypes[4].name;
            veh6.Content = VehicleUnitUnit.gVehTypes.vehTypes[5].name;
            veh7.Content = VehicleUnitUnit.gVehTypes.vehTypes[6].name;
            veh8.Content = VehicleUnitUnit.gVehTypes.vehTypes[7].name;
            veh9.Content = VehicleUnitUnit.gVehTypes.vehTypes[8].name;
            veh10.Content = VehicleUnitUnit.gVehTypes.vehTypes[9].name;

            // Blocks until the dialog closes; all edits up to then live only in the controls,
            // apart from the reset buttons, which act on the manager directly.
            this.ShowDialog();
            // Only the OK button sets DialogResult to true; every other way of closing skips the
            // whole copy-back below.
            if (this.DialogResult == true)
            {
                functionReturnValue = true;
                // Marks the manager as changed before the new values are written, so the change is
                // flagged even when the save further down is skipped.
                NetManagerUnitUnit.gNetManager.SetDirty();
                // Terrain colors are a 2 by 14 table: row 0 comes from the ctl swatches and row 1
                // from the prn swatches, and the column is the swatch number minus one, so ctl1
                // goes to [0, 0] and prn14 to [1, 13].
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 0] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl1.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 0] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn1.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 1] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl2.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 1] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn2.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 2] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl3.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 2] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn3.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 3] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl4.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 3] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn4.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 4] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl5.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 4] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn5.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 5] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl6.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 5] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn6.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 6] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl7.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 6] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn7.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 7] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl8.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 7] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn8.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 8] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl9.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 8] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn9.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 9] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((ctl10.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 9] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn10.Fill as System.Windows.Media.SolidColorBrush).Color);
                // From item eleven on, the ctl swatches are named with a capital C, and Prn14 with
                // a capital P; the mapping rule of swatch number minus one still holds.
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 10] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((Ctl11.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 10] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn11.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 11] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((Ctl12.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 11] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn12.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 12] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((Ctl13.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 12] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((prn13.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 13] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((Ctl14.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 13] = (int)AdditionalClasses.DelphiFunctions.ColorToInt((Prn14.Fill as System.Windows.Media.SolidColorBrush).Color);
                //update the terrain item visibilities...
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[0] = (Show1.IsChecked ?? false);
                // Visibility of the 14 terrain items comes from the Show check boxes, box number
                // minus one giving the index; an indeterminate box, whose IsChecked is null,
                // counts as hidden because of the null-coalescing false.
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[1] = (Show2.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[2] = (Show3.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[3] = (Show4.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[4] = (Show5.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[5] = (Show6.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[6] = (show7.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[7] = (show8.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[8] = (show9.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[9] = (Show10.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[10] = (Show11.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[11] = (show12.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[12] = (Show13.IsChecked ?? false);
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[13] = (Show14.IsChecked ?? false);
                // The background bitmap's visibility is stored separately from the 14 terrain
                // items and follows the same rule that an unset box means hidden.
                NetManagerUnitUnit.gNetManager.mNetTerrainBitmapVisible = (ShowBitmapCheckBox.IsChecked ?? false);
                // Only seven sizes are editable: size4 to size8 write indices 3 to 7, then Size13
                // and Size14 write 12 and 13; the other size entries are left as they were. The
                // indices are one below the editor numbers, so size4 fills index 3.
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)3] = size4.OutputValue;
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)4] = size5.OutputValue;
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)5] = size6.OutputValue;
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)6] = size7.OutputValue;
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)7] = size8.OutputValue;
                // These two editors cover the last two terrain items, indices 12 and 13, matching
                // the 14 visibility slots above.
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[12] = Size13.OutputValue;
                NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[13] = Size14.OutputValue;
                // Vehicle colors use columns 1 to 12, not starting at 0 as the terrain table does:
                // vs swatches fill row 0 and vc swatches fill row 1, with the swatch number used
                // as the column unchanged, so vs1 goes to [0, 1] and vc12 to [1, 12]. Column 0 is
                // never written here.
                NetManagerUnitUnit.gNetManager.msVehColors[0, 1] = AdditionalClasses.DelphiFunctions.ColorToInt((vs1.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 1] = AdditionalClasses.DelphiFunctions.ColorToInt((vc1.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 2] = AdditionalClasses.DelphiFunctions.ColorToInt((vs2.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 2] = AdditionalClasses.DelphiFunctions.ColorToInt((vc2.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 3] = AdditionalClasses.DelphiFunctions.ColorToInt((vs3.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 3] = AdditionalClasses.DelphiFunctions.ColorToInt((vc3.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 4] = AdditionalClasses.DelphiFunctions.ColorToInt((vs4.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 4] = AdditionalClasses.DelphiFunctions.ColorToInt((vc4.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 5] = AdditionalClasses.DelphiFunctions.ColorToInt((vs5.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 5] = AdditionalClasses.DelphiFunctions.ColorToInt((vc5.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 6] = AdditionalClasses.DelphiFunctions.ColorToInt((vs6.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 6] = AdditionalClasses.DelphiFunctions.ColorToInt((vc6.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 7] = AdditionalClasses.DelphiFunctions.ColorToInt((vs7.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 7] = AdditionalClasses.DelphiFunctions.ColorToInt((vc7.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 8] = AdditionalClasses.DelphiFunctions.ColorToInt((vs8.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 8] = AdditionalClasses.DelphiFunctions.ColorToInt((vc8.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 9] = AdditionalClasses.DelphiFunctions.ColorToInt((vs9.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 9] = AdditionalClasses.DelphiFunctions.ColorToInt((vc9.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 10] = AdditionalClasses.DelphiFunctions.ColorToInt((vs10.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 10] = AdditionalClasses.DelphiFunctions.ColorToInt((vc10.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 11] = AdditionalClasses.DelphiFunctions.ColorToInt((vs11.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 11] = AdditionalClasses.DelphiFunctions.ColorToInt((vc11.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[0, 12] = AdditionalClasses.DelphiFunctions.ColorToInt((vs12.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msVehColors[1, 12] = AdditionalClasses.DelphiFunctions.ColorToInt((vc12.Fill as System.Windows.Media.SolidColorBrush).Color);
                // Stores the chosen coloring mode as the combo box index; with no item selected
                // this is -1.
                NetManagerUnitUnit.gNetManager.vehColors = ComboBox1.SelectedIndex;
                // IsChecked is a nullable bool boxed into the conversion, so checked gives 1,
                // unchecked gives 0, and an indeterminate null state also gives 0, since
                // converting a null object to an integer yields 0.
                NetManagerUnitUnit.gNetManager.bVehSignal = System.Convert.ToInt32(TurnSigChk.IsChecked);
                // Signal colors use columns 1 to 7, like the vehicle table: ss swatches fill row 0
                // and sd swatches fill row 1, so ss1 goes to [0, 1] and sd7 to [1, 7].
                NetManagerUnitUnit.gNetManager.msStColors[0, 1] = AdditionalClasses.DelphiFunctions.ColorToInt((ss1.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[1, 1] = AdditionalClasses.DelphiFunctions.ColorToInt((sd1.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[0, 2] = AdditionalClasses.DelphiFunctions.ColorToInt((ss2.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[1, 2] = AdditionalClasses.DelphiFunctions.ColorToInt((sd2.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[0, 3] = AdditionalClasses.DelphiFunctions.ColorToInt((ss3.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[1, 3] = AdditionalClasses.DelphiFunctions.ColorToInt((sd3.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[0, 4] = AdditionalClasses.DelphiFunctions.ColorToInt((ss4.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[1, 4] = AdditionalClasses.DelphiFunctions.ColorToInt((sd4.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[0, 5] = AdditionalClasses.DelphiFunctions.ColorToInt((ss5.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[1, 5] = AdditionalClasses.DelphiFunctions.ColorToInt((sd5.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[0, 6] = AdditionalClasses.DelphiFunctions.ColorToInt((ss6.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[1, 6] = AdditionalClasses.DelphiFunctions.ColorToInt((sd6.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[0, 7] = AdditionalClasses.DelphiFunctions.ColorToInt((ss7.Fill as System.Windows.Media.SolidColorBrush).Color);
                NetManagerUnitUnit.gNetManager.msStColors[1, 7] = AdditionalClasses.DelphiFunctions.ColorToInt((sd7.Fill as System.Windows.Media.SolidColorBrush).Color);
                // Writing to the map settings store happens only when this check returns false;
                // otherwise the new values stay in the manager, already marked dirty, and Show
                // still returns true.
                if (NetworkUnitUnit.NotAllowedForLightMessage(false) == false)
                {
                    // Saves the settings just copied into the manager; it runs after every field
                    // has been written, so the saved values match the dialog exactly.
                    NetManagerUnitUnit.gNetManager.SaveMapSettings();
                }
            }
            // True after OK whether or not the save above ran; false after any other close, with
            // the manager untouched by this method.
            return functionReturnValue;
        }

        /// <summary>
        /// Copies every map setting from the global manager into the dialog controls; Show calls it
        /// before display and both reset buttons call it to refresh, and it is the mirror of Show's
        /// copy-back, using the same indices for each control.
        /// </summary>
        public void Setup()
        {
            // Decimal places for the size editors: 1 for non-metric networks and 2 for metric
            // ones.
            int preci;

            //**  Update the Terrain Tab **
            //update the Colors...
            ctl1.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 0]));
            // Each stored integer color is turned back into a solid brush; because every swatch
            // gets a SolidColorBrush here, the cast in ShapeMouseUp and the reads in Show find the
            // type they expect. Row 0 feeds the ctl swatches and row 1 the prn swatches, column
            // equal to swatch number minus one.
            prn1.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 0]));
            ctl2.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 1]));
            prn2.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 1]));
            ctl3.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 2]));
            prn3.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 2]));
            ctl4.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 3]));
            prn4.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 3]));
            ctl5.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 4]));
            prn5.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 4]));
            ctl6.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 5]));
            prn6.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 5]));
            ctl7.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 6]));
            prn7.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 6]));
            ctl8.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 7]));
            prn8.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 7]));
            ctl9.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 8]));
            prn9.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 8]));
            ctl10.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 9]));
            prn10.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 9]));
            Ctl11.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 10]));
            prn11.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 10]));
            Ctl12.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 11]));
            prn12.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 11]));
            Ctl13.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 12]));
            prn13.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 12]));
            Ctl14.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[0, 13]));
            // Last terrain color pair, column 13, which sets the table width of 14 items that the
            // visibility list also uses.
            Prn14.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.mNetTerrainItemsColors[1, 13]));

            //update the Visibility settings...
            Show1.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[0];
            // Visibility boxes take their state straight from the 14 stored flags, index equal to
            // box number minus one, so an indeterminate state can arise only from user input,
            // never from loading.
            Show2.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[1];
            Show3.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[2];
            Show4.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[3];
            Show5.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[4];
            Show6.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[5];
            show7.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[6];
            show8.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[7];
            show9.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[8];
            Show10.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[9];
            Show11.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[10];
            show12.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[11];
            Show13.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[12];
            Show14.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainItemsVisible[13];
            // The bitmap flag is loaded separately from the 14 terrain item flags, matching how
            // Show writes it back.
            ShowBitmapCheckBox.IsChecked = NetManagerUnitUnit.gNetManager.mNetTerrainBitmapVisible;

            //update the sizes...
            //metric
            preci = 1;
            // Reads the metric flag from the stored network field, so Setup cannot run before Show
            // has assigned it; for a metric network precision becomes 2, otherwise it stays 1.
            if (net.mIsMetric)
            {
                preci = 2;
            }
            // The same precision goes to all seven size editors and is assigned before their
            // values are loaded below.
            size4.Decimal = preci;
            size5.Decimal = preci;
            size6.Decimal = preci;
            size7.Decimal = preci;
            size8.Decimal = preci;
            Size13.Decimal = preci;
            Size14.Decimal = preci;

            // Loads only the seven editable sizes, indices 3 to 7 then 12 and 13, matching exactly
            // the indices Show writes back on OK.
            size4.Value = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)3];
            size5.Value = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)4];
            size6.Value = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)5];
            size7.Value = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)6];
            size8.Value = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[(short)7];
            // Size13 and Size14 carry the last two terrain items, indices 12 and 13.
            Size13.Value = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[12];
            Size14.Value = NetManagerUnitUnit.gNetManager.mNetTerrainItemsSizes[13];
            //update the Vehicle Tab...
            vs1.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 1]));
            // Vehicle swatches read columns 1 to 12 with the swatch number as the column, vs from
            // row 0 and vc from row 1, so column 0 of the vehicle table is never shown in this
            // dialog.
            vc1.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 1]));
            vs2.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 2]));
            vc2.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 2]));
            vs3.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 3]));
            vc3.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 3]));
            vs4.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 4]));
            vc4.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 4]));
            vs5.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 5]));
            vc5.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 5]));
            vs6.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 6]));
            vc6.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 6]));
            vs7.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 7]));
            vc7.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 7]));
            vs8.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 8]));
            vc8.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 8]));
            vs9.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 9]));
            vc9.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 9]));
            vs10.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 10]));
            vc10.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 10]));
            vs11.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 11]));
            vc11.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 11]));
            vs12.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[0, 12]));
            // Last vehicle pair, column 12; Show writes back the same twelve columns, so the round
            // trip covers the same set.
            vc12.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msVehColors[1, 12]));
            //update the signal coloring tab...
            ss1.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[0, 1]));
            // Signal swatches read columns 1 to 7 of the signal color table, ss from row 0 and sd
            // from row 1, the same cells Show writes back on OK.
            sd1.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[1, 1]));
            ss2.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[0, 2]));
            sd2.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[1, 2]));
            ss3.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[0, 3]));
            sd3.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[1, 3]));
            ss4.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[0, 4]));
            sd4.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[1, 4]));
            ss5.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[0, 5]));
            sd5.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[1, 5]));
            ss6.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[0, 6]));
            sd6.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[1, 6]));
            ss7.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[0, 7]));
            // Last signal pair, column 7; after this every control Show reads on OK holds a value
            // taken from the manager.
            sd7.Fill = new System.Windows.Media.SolidColorBrush(AdditionalClasses.DelphiFunctions.IntToColor(NetManagerUnitUnit.gNetManager.msStColors[1, 7]));
        }
    }
}
