using DevExpress.Xpf.Editors;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SynchroStudio.Synchro.Views;

/// <summary>
/// Interaction logic for TTSScaleFrm.xaml
/// </summary>
public partial class TTSScaleFrm
{
    /// <summary>
    /// The vertical limits depend on the unit system. Every bound fits in a short (at most 32767),
    /// so the short casts on the parsed values keep the number, e.g. 10000.
    /// </summary>
    public const int
MIN_VERTICAL_SCALE_FEET = 50, MAX_VERTICAL_SCALE_FEET = 3000,
MIN_VERTICAL_SCALE_MEETER = 150, MAX_VERTICAL_SCALE_MEETER = 10000,
MIN_HORIZONTAL_SCALE = 16, MAX_HORIZONTAL_SCALE = 192;

    internal TSNetwork net;
    internal TColorSel colsel = new();                          // Color selection dialog

    public TTSScaleFrm()
    {
        InitializeComponent();
        Style = Resources["SynchroDialogStyle"] as Style;
    }

    public void FormCreate(object Sende, RoutedEventArgs er)
    {
        colsel = new TColorSel();
    }

    public void Shape0MouseDown(object Sender, MouseButtonEventArgs e)
    {
        // The shape's Fill is what gets stored into crTSFlow on OK.
        colsel.Show(Sender as Shape, TGridOrdering.Q_Specify); // Select a new color for a flow incoder
    }

    private TSNetwork GetNet()
    {
        return net;
    }

    public bool Show(Window frm, TSNetwork a_net)  // Show the dialog box that allows the user to modify their network's TSS settings
    {
        bool ShowScale = false;
        net = a_net;                    // The parameters current network

        // Place current option values onto form
        Shape0.Fill = new SolidColorBrush(ColorExtensions.IntToColor(GetNet().crTSFlow[0]));      // Scat Flows: Left Turns
        // Indexes 0 to 5 of crTSFlow pair with Shape0 to Shape5 here and on the read-back below,
        // so both places must keep the same order.
        Shape1.Fill = new SolidColorBrush(ColorExtensions.IntToColor(GetNet().crTSFlow[1]));      // Scat Flows: Straights
        Shape2.Fill = new SolidColorBrush(ColorExtensions.IntToColor(GetNet().crTSFlow[2]));      // Scat Flows: Right Turns
        Shape3.Fill = new SolidColorBrush(ColorExtensions.IntToColor(GetNet().crTSFlow[3]));      // Left Turn Cars
        Shape4.Fill = new SolidColorBrush(ColorExtensions.IntToColor(GetNet().crTSFlow[4]));      // Straight Cars
        Shape5.Fill = new SolidColorBrush(ColorExtensions.IntToColor(GetNet().crTSFlow[5]));      // Right Turn Cars

        Show0.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.TSS_Scat_LT);
        Show1.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.TSS_Scat_T);
        Show2.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.TSS_Scat_RT);
        Show3.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.TSS_Cars_LT);
        Show4.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.TSS_Cars_Thru);
        Show5.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.TSS_Cars_RT);
        ColorPrnt.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.TSSPrint);
        // The box is labelled as "show scale", so it is checked when the TSSNoScale flag is
        // absent.
        CheckBox1.IsChecked = !GetNet().TSShowOptions.Contains(sTSSetOptsEnum.TSSNoScale);

        ((TextEditBase)HorzText).Text = GrapHelpUnitUnit.dStr(GetNet().mTimeSpaceHorzScale);         // Set the TSS's horizontal scale box
        // Set the TSS's verticle scale box's units
        if (GetNet().mIsMetric)
        {
            Label3.Content = "Distance: (m. per inch)";
            ((TextEditBase)VertText).Text = GrapHelpUnitUnit.formatDecL(GetNet().mTimeSpaceVertScale, 1);
        }
        else
        {
            Label3.Content = "Distance: (ft. per inch)";
            ((TextEditBase)VertText).Text = GrapHelpUnitUnit.formatDecL(GetNet().mTimeSpaceVertScale, 0);
        }

        ShowDialog();                                   // Do the dialog thing!

        // This becomes true only when OK set DialogResult; any other way of closing leaves it
        // false and nothing is written.
        ShowScale = false;                      // Default to canceling
        if (DialogResult == true)
        {
            // Every write to the network from here to EndTrans, including the save and the change
            // notice, is grouped into one undoable step.
            GetNet().BeginTrans(true);                         // We can undo this
            // Time-Space settings to be stored
            GetNet().crTSFlow[0] = (Shape0.Fill as SolidColorBrush).Color.ColorToInt();
            GetNet().crTSFlow[1] = (Shape1.Fill as SolidColorBrush).Color.ColorToInt();
            GetNet().crTSFlow[2] = (Shape2.Fill as SolidColorBrush).Color.ColorToInt();
            GetNet().crTSFlow[3] = (Shape3.Fill as SolidColorBrush).Color.ColorToInt();
            GetNet().crTSFlow[4] = (Shape4.Fill as SolidColorBrush).Color.ColorToInt();
            GetNet().crTSFlow[5] = (Shape5.Fill as SolidColorBrush).Color.ColorToInt();
            GetNet().mTimeSpaceHorzScale =                     // dec. value:  only accept b/w 16 and 192
            (short)GrapHelpUnitUnit.GetLong(HorzText.Text, 0, MIN_HORIZONTAL_SCALE, MAX_HORIZONTAL_SCALE, out _);

            // Different ranges depending on if metric or English
            if (GetNet().mIsMetric)
            {
                // One decimal place matches the metric text written into the box before the dialog
                // opened; feet use none.
                GetNet().mTimeSpaceVertScale =                   // dec. value:
                (short)GrapHelpUnitUnit.GetLong(VertText.Text, 1, MIN_VERTICAL_SCALE_MEETER, MAX_VERTICAL_SCALE_MEETER, out _);
            }
            else
            {
                GetNet().mTimeSpaceVertScale =
                (short)GrapHelpUnitUnit.GetLong(VertText.Text, 0, MIN_VERTICAL_SCALE_FEET, MAX_VERTICAL_SCALE_FEET, out _);
            }

            // -----------------------------------Show Options-----------------------------------
            // Set the opts to default, then change them if they are checked (this will clear deleted opts)
            GetNet().TSShowOptions = (GetNet().TSShowOptions - [sTSSetOptsEnum.TSS_Scat_LT,
                                               sTSSetOptsEnum.TSS_Scat_T,
                                               sTSSetOptsEnum.TSS_Cars_Thru,
                                               sTSSetOptsEnum.TSS_Cars_LT,
                                               sTSSetOptsEnum.TSS_Cars_RT,
                                               sTSSetOptsEnum.TSS_Scat_RT,
                                               sTSSetOptsEnum.TSSPrint,
                                               sTSSetOptsEnum.TSSNoScale]);
            // The eight dialog flags were just removed, so an unchecked box leaves its flag
            // cleared, while any other options in the set are kept.
            if (Show0.IsChecked == true)
                GetNet().TSShowOptions += sTSSetOptsEnum.TSS_Scat_LT;     // Show Scat Flows: Left Turns
            if (Show1.IsChecked == true)
                GetNet().TSShowOptions += sTSSetOptsEnum.TSS_Scat_T;      // Show Scat Flows: Straights
            if (Show2.IsChecked == true)
                GetNet().TSShowOptions += sTSSetOptsEnum.TSS_Scat_RT;     // Show Scat Flows: Right Turns
            if (Show3.IsChecked == true)
                GetNet().TSShowOptions += sTSSetOptsEnum.TSS_Cars_LT;     // Show Cars: Left Turns
            if (Show4.IsChecked == true)
                GetNet().TSShowOptions += sTSSetOptsEnum.TSS_Cars_Thru;   // Show Cars: Straights
            if (Show5.IsChecked == true)
                GetNet().TSShowOptions += sTSSetOptsEnum.TSS_Cars_RT;     // Show Cars: Right Turns
            if (ColorPrnt.IsChecked == true)
                GetNet().TSShowOptions += sTSSetOptsEnum.TSSPrint;        // Print in Color?
            // The mapping is inverted here: an unchecked scale box adds TSSNoScale.
            if (CheckBox1.IsChecked == false)
                GetNet().TSShowOptions += sTSSetOptsEnum.TSSNoScale;      // Set the TSS's flags/options here

            ShowScale = true;
            // ok, so, if the user canceled then we don't save the settings, if they didn't then we save the settings
            GetNet().SaveCommonSettings();
            GetNet().AddToNetworkCurChanges([NetworkChangeEnumsSetEnum.ChangeTSS]);
            GetNet().EndTrans();
        }
        // A WPF window cannot be shown again after Close, so each instance serves one Show call.
        Close();
        return ShowScale;
    }

    private void OK_Click(object sender, RoutedEventArgs e)
    {
        // Setting DialogResult ends the modal ShowDialog call inside Show.
        DialogResult = true;
        Hide();
    }
}
