/*
 * Edits the simulation map display settings kept on the shared NetManagerHelper.gNetManager object
 * through a modal WPF window. Show stores the network and calls Setup, which copies terrain item
 * colours, visibility flags and sizes plus the msVehColors and msStColors tables into the window's
 * controls; Show then blocks in ShowDialog. Only when the OK handler has set DialogResult to true
 * does Show copy those controls back into the same fields, mark the manager dirty and, if the
 * licensing check allows, save the map settings. The reset buttons change gNetManager first and
 * then rerun Setup. Clicking a colour shape replaces its fill, which the write-back reads.
 */
using System;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Models.V12.Core;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;


namespace SynchroStudio.SimTraffic.Views;

/// <inheritdoc cref="System.Windows.Window" />
public partial class TfrmSimMapSettings : Window
{
    /// <summary>
    /// Network passed to Show. Setup reads its mIsMetric flag to choose the size editors' decimal
    /// count, so it has to be assigned before Setup first runs, which is why Show sets it before
    /// calling Setup.
    /// </summary>
    internal CoreNetwork net;
    /// <summary>
    /// Mouse-up handler for the colour swatches. It ignores senders that are not a Shape. For a
    /// Shape, it passes the current fill colour and the click point to TfrmColorPicker.PickColor,
    /// then gives the shape a new brush of the returned colour. The new colour lives only in the
    /// window until Show copies it to gNetManager after OK, so a swatch changed here and then
    /// abandoned leaves the manager as it was.
    /// </summary>
    public void ShapeMouseUp(object Sender, MouseButtonEventArgs e)
    {
        if (Sender is Shape)
        {
            Shape shape = Sender as Shape;
            // The cast of Fill to SolidColorBrush needs the shape to carry a solid brush, which
            // Setup gives every swatch it fills; any other brush type would throw
            // InvalidCastException here. PointToScreen turns the position relative to the shape
            // into screen coordinates, so the picker receives a screen position rather than one
            // local to the swatch.
            shape.Fill = new SolidColorBrush(SynchroStudio.Common.TfrmColorPicker.PickColor(((SolidColorBrush)shape.Fill).Color, shape.PointToScreen(e.GetPosition(shape))));
        }
    }

    /// <summary>
    /// Calls LoadClassicMapColorSettingsFromConstants directly on the shared gNetManager, so the
    /// manager changes at once, before the user presses OK. Nothing in this window restores the
    /// earlier values if it is then closed without OK; OK only copies the controls back over
    /// whatever the manager holds.
    /// </summary>
    public void btnClassicColorsClick(object Sender, RoutedEventArgs e)
    {
        SynchroStudio.Graphics.NetManagerHelper.gNetManager.LoadClassicMapColorSettingsFromConstants();
        // Setup re-reads every field it shows from gNetManager, so the controls display the values
        // just loaded, and any colour, check box or size the user changed in the window before
        // clicking is replaced.
        Setup();
    }

    /// <summary>
    /// Same pattern as the classic-colour button but with UpdateToMapDefaults: the shared manager
    /// is updated first and immediately, and Setup then refreshes the controls from it, discarding
    /// unsaved edits made in the window.
    /// </summary>
    public void btnDefaultsClick(object Sender, RoutedEventArgs e)
    {
        SynchroStudio.Graphics.NetManagerHelper.gNetManager.UpdateToMapDefaults();
        Setup();
    }

    /// <summary>
    /// Setting DialogResult to true on a window opened with ShowDialog closes it and makes
    /// ShowDialog return, and it is the only condition under which Show runs its write-back branch.
    /// Closing the window any other way leaves DialogResult not true, so Show returns false without
    /// writing any control value to gNetManager.
    /// </summary>
    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    /// <summary>
    /// InitializeComponent creates the named controls used below. Setup, which fills them, is not
    /// called here but from Show, because it needs net to be assigned first.
    /// </summary>
    public TfrmSimMapSettings()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Opens the window modally over frm for a_net and returns true only when the user confirmed
    /// with OK, in which case gNetManager already holds the edited values and has been marked
    /// dirty. The steps must stay in this order: net before Setup, because Setup reads
    /// net.mIsMetric; Setup and the label texts before ShowDialog, because ShowDialog blocks until
    /// the window closes; and the write-back after ShowDialog, reading what the user left in the
    /// controls. This overload takes parameters, so it sits beside Window.Show rather than
    /// replacing it.
    /// </summary>
    public bool Show(Window frm, CoreNetwork a_net)
    {
        // Changed is the method's result; it becomes true only inside the OK branch below.
        bool Changed = false;
        Changed = false;
        net = a_net;
        // Owner is set before ShowDialog so the dialog opens owned by frm and stays in front of
        // it.
        Owner = frm;
        Setup();
        // Only the label text is changed here for metric networks. This check goes through
        // gNetManager.GetNet(), while Setup's decimal choice uses the stored net field.
        if (SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet().mIsMetric)
        {
            SizeLbl.Content = "Size (m)";
        }

        // The combo box index and vehColors map one to one: item n stands for vehColors value n.
        // On OK the index is written back, and SelectedIndex is -1 when no item is selected, so
        // that value would be stored too.
        ComboBox1.SelectedIndex = SynchroStudio.Graphics.NetManagerHelper.gNetManager.vehColors;
        // bVehSignal is an int flag. Any non-zero value ticks the box, and on OK Convert.ToInt32
        // stores 1 or 0, so a stored 2 opens as ticked and comes back as 1 after OK.
        TurnSigChk.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.bVehSignal != 0;
        // The ten vehicle labels take the names of vehTypes entries 0 to 9 in order, so veh1 shows
        // entry 0 and veh10 entry 9. They are display only and are never written back.
        veh1.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[0].name;
        veh2.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[1].name;
        veh3.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[2].name;
        veh4.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[3].name;
        veh5.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[4].name;
        veh6.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[5].name;
        veh7.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[6].name;
        veh8.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[7].name;
        veh9.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[8].name;
        veh10.Content = SynchroStudio.Graphics.GraphicsConstants.gVehTypes.vehTypes[9].name;
        // ShowDialog blocks here until the window closes; every line below runs after the user has
        // finished with the window.
        ShowDialog();
        // DialogResult is a nullable bool, so comparing with true treats both false and null as
        // not confirmed: the branch is skipped and Changed stays false.
        if (DialogResult == true)
        {
            { Changed = true; SynchroStudio.Graphics.NetManagerHelper.gNetManager.SetDirty(); }
            // Each line from here copies a swatch colour into gNetManager as an int through
            // ColorToInt. For terrain items, the ctl swatch of item N goes to row 0 and the prn
            // swatch to row 1 of column N-1. For example, ctl3 and prn3 fill [0, 2] and [1, 2].
            // All fourteen columns, 0 to 13, are written.
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0] = ((SolidColorBrush)ctl1.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 0] = ((SolidColorBrush)prn1.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 1] = ((SolidColorBrush)ctl2.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 1] = ((SolidColorBrush)prn2.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 2] = ((SolidColorBrush)ctl3.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 2] = ((SolidColorBrush)prn3.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 3] = ((SolidColorBrush)ctl4.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 3] = ((SolidColorBrush)prn4.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 4] = ((SolidColorBrush)ctl5.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 4] = ((SolidColorBrush)prn5.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 5] = ((SolidColorBrush)ctl6.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 5] = ((SolidColorBrush)prn6.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 6] = ((SolidColorBrush)ctl7.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 6] = ((SolidColorBrush)prn7.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 7] = ((SolidColorBrush)ctl8.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 7] = ((SolidColorBrush)prn8.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 8] = ((SolidColorBrush)ctl9.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 8] = ((SolidColorBrush)prn9.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 9] = ((SolidColorBrush)ctl10.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 9] = ((SolidColorBrush)prn10.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 10] = ((SolidColorBrush)Ctl11.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 10] = ((SolidColorBrush)prn11.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 11] = ((SolidColorBrush)Ctl12.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 11] = ((SolidColorBrush)prn12.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 12] = ((SolidColorBrush)Ctl13.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 12] = ((SolidColorBrush)prn13.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 13] = ((SolidColorBrush)Ctl14.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 13] = ((SolidColorBrush)Prn14.Fill).Color.ColorToInt();
            // The visibility flags use index N-1 for the ShowN box, matching the colour columns
            // above. IsChecked.Value throws InvalidOperationException if a box is in the
            // indeterminate null state, so these check boxes must stay two-state.
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[0] = Show1.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[1] = Show2.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[2] = Show3.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[3] = Show4.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[4] = Show5.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[5] = Show6.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[6] = show7.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[7] = show8.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[8] = show9.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[9] = Show10.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[10] = Show11.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[11] = show12.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[12] = Show13.IsChecked.Value;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[13] = Show14.IsChecked.Value;
            // The bitmap visibility flag is a single field kept apart from the fourteen entries of
            // mNetTerrainItemsVisible.
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainBitmapVisible = ShowBitmapCheckBox.IsChecked.Value;
            // Only items 3 to 7, 12 and 13 have size editors (size4 to size8, Size13 and Size14);
            // the other entries of mNetTerrainItemsSizes are neither shown nor changed by this
            // window. Values are read back through OutputValue, while Setup loads the editors
            // through Value.
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3] = size4.OutputValue;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4] = size5.OutputValue;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[5] = size6.OutputValue;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6] = size7.OutputValue;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[7] = size8.OutputValue;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[12] = Size13.OutputValue;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[13] = Size14.OutputValue;
            // Vehicle colours fill columns 1 to 12 of msVehColors, with the vs swatch in row 0 and
            // the vc swatch in row 1. Column 0 is neither read nor written here, so vs1 and vc1
            // map to column 1, not column 0.
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 1] = ((SolidColorBrush)vs1.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 1] = ((SolidColorBrush)vc1.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 2] = ((SolidColorBrush)vs2.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 2] = ((SolidColorBrush)vc2.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 3] = ((SolidColorBrush)vs3.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 3] = ((SolidColorBrush)vc3.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 4] = ((SolidColorBrush)vs4.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 4] = ((SolidColorBrush)vc4.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 5] = ((SolidColorBrush)vs5.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 5] = ((SolidColorBrush)vc5.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 6] = ((SolidColorBrush)vs6.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 6] = ((SolidColorBrush)vc6.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 7] = ((SolidColorBrush)vs7.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 7] = ((SolidColorBrush)vc7.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 8] = ((SolidColorBrush)vs8.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 8] = ((SolidColorBrush)vc8.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 9] = ((SolidColorBrush)vs9.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 9] = ((SolidColorBrush)vc9.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 10] = ((SolidColorBrush)vs10.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 10] = ((SolidColorBrush)vc10.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 11] = ((SolidColorBrush)vs11.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 11] = ((SolidColorBrush)vc11.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 12] = ((SolidColorBrush)vs12.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 12] = ((SolidColorBrush)vc12.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.vehColors = ComboBox1.SelectedIndex;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.bVehSignal = Convert.ToInt32(TurnSigChk.IsChecked.Value);
            // msStColors uses the same layout for seven entries: the ss swatch in row 0 and the sd
            // swatch in row 1, columns 1 to 7, with column 0 left untouched.
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 1] = ((SolidColorBrush)ss1.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 1] = ((SolidColorBrush)sd1.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 2] = ((SolidColorBrush)ss2.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 2] = ((SolidColorBrush)sd2.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 3] = ((SolidColorBrush)ss3.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 3] = ((SolidColorBrush)sd3.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 4] = ((SolidColorBrush)ss4.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 4] = ((SolidColorBrush)sd4.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 5] = ((SolidColorBrush)ss5.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 5] = ((SolidColorBrush)sd5.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 6] = ((SolidColorBrush)ss6.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 6] = ((SolidColorBrush)sd6.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 7] = ((SolidColorBrush)ss7.Fill).Color.ColorToInt();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 7] = ((SolidColorBrush)sd7.Fill).Color.ColorToInt();
            // SaveMapSettings runs only when NotAllowedForLightMessage(false) returns false. When
            // it returns true, the edited values still sit in gNetManager and the manager is still
            // marked dirty, but this call does not save them, and Show still returns true.
            if (!CommonLicensingUnit.NotAllowedForLightMessage(false))
            {
                NetManagerHelper.gNetManager.SaveMapSettings();
            }
        }
        // False when the window closed without OK. In that case Show itself wrote no gNetManager
        // field, although either reset button may already have changed the manager.
        return Changed;
    }

    /// <summary>
    /// Copies the current gNetManager values into the controls, the reverse of Show's OK branch. It
    /// uses the same index layout so each control loads the slot it is later written back to. It
    /// runs before the window opens and again after each reset button, and each run replaces
    /// whatever the user had set in those controls. It reads net.mIsMetric, so net must be assigned
    /// before the first call.
    /// </summary>
    public void Setup()
    {
        // Decimals starts at 0 but is set to 1, or to 2 for metric, before any editor uses it.
        int Decimals = 0;
        // Each swatch gets a new SolidColorBrush built from the stored int through IntToColor. The
        // solid brush type matters, because ShapeMouseUp and Show both cast Fill back to
        // SolidColorBrush to read the colour.
        ctl1.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0]));
        prn1.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 0]));
        ctl2.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 1]));
        prn2.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 1]));
        ctl3.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 2]));
        prn3.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 2]));
        ctl4.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 3]));
        prn4.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 3]));
        ctl5.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 4]));
        prn5.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 4]));
        ctl6.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 5]));
        prn6.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 5]));
        ctl7.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 6]));
        prn7.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 6]));
        ctl8.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 7]));
        prn8.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 7]));
        ctl9.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 8]));
        prn9.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 8]));
        ctl10.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 9]));
        prn10.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 9]));
        Ctl11.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 10]));
        prn11.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 10]));
        Ctl12.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 11]));
        prn12.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 11]));
        Ctl13.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 12]));
        prn13.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 12]));
        Ctl14.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 13]));
        Prn14.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsColors[1, 13]));
        // Assigning a plain bool to the nullable IsChecked gives each box true or false, never
        // null, which is what Show's IsChecked.Value reads rely on unless the user can set a third
        // state.
        Show1.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[0];
        Show2.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[1];
        Show3.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[2];
        Show4.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[3];
        Show5.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[4];
        Show6.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[5];
        show7.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[6];
        show8.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[7];
        show9.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[8];
        Show10.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[9];
        Show11.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[10];
        show12.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[11];
        Show13.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[12];
        Show14.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsVisible[13];
        ShowBitmapCheckBox.IsChecked = SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainBitmapVisible;
        // The decimal count is 1, or 2 when net.mIsMetric is true, and the same count goes to all
        // seven size editors. For example, a metric network sets Decimal = 2 on size4 through
        // Size14.
        Decimals = 1;
        if (net.mIsMetric)
        {
            Decimals = 2;
        }
        size4.Decimal = Decimals;
        size5.Decimal = Decimals;
        size6.Decimal = Decimals;
        size7.Decimal = Decimals;
        size8.Decimal = Decimals;
        Size13.Decimal = Decimals;
        Size14.Decimal = Decimals;

        // Each stored size is cast to int for the editor's Value property, and only the seven
        // indices that have editors are loaded. Show reads the edited size back from OutputValue
        // rather than Value.
        size4.Value = (int)SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[3];
        size5.Value = (int)SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[4];
        size6.Value = (int)SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[5];
        size7.Value = (int)SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[6];
        size8.Value = (int)SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[7];
        Size13.Value = (int)SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[12];
        Size14.Value = (int)SynchroStudio.Graphics.NetManagerHelper.gNetManager.mNetTerrainItemsSizes[13];

        // The vehicle colour swatches load columns 1 to 12 of msVehColors, row 0 into the vs
        // swatch and row 1 into the vc swatch, matching the write-back in Show.
        vs1.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 1]));
        vc1.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 1]));
        vs2.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 2]));
        vc2.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 2]));
        vs3.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 3]));
        vc3.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 3]));
        vs4.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 4]));
        vc4.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 4]));
        vs5.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 5]));
        vc5.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 5]));
        vs6.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 6]));
        vc6.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 6]));
        vs7.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 7]));
        vc7.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 7]));
        vs8.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 8]));
        vc8.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 8]));
        vs9.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 9]));
        vc9.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 9]));
        vs10.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 10]));
        vc10.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 10]));
        vs11.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 11]));
        vc11.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 11]));
        vs12.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[0, 12]));
        vc12.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msVehColors[1, 12]));

        // The ss and sd swatches load rows 0 and 1 of msStColors for columns 1 to 7. This is the
        // last block Setup fills, and it mirrors the final copies in Show's OK branch.
        ss1.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 1]));
        sd1.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 1]));
        ss2.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 2]));
        sd2.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 2]));
        ss3.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 3]));
        sd3.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 3]));
        ss4.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 4]));
        sd4.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 4]));
        ss5.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 5]));
        sd5.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 5]));
        ss6.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 6]));
        sd6.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 6]));
        ss7.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[0, 7]));
        sd7.Fill = new SolidColorBrush(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(SynchroStudio.Graphics.NetManagerHelper.gNetManager.msStColors[1, 7]));
    }
}
