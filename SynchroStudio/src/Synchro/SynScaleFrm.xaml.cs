/*
 * Edits the time-space diagram settings of a TSNetwork in a modal dialog: six flow colors, six
 * show flags, color printing, squashing of short segments, and the horizontal and vertical scales.
 * Show copies the network's values into the controls and blocks in ShowDialog. Only when
 * DialogResult is true does it write the control values back, inside a BeginTrans/EndTrans pair,
 * save common settings and record a scale change. Clicking a color shape opens the TColorSel
 * picker on that shape, and OK ends the dialog so Show can apply the values and close the form.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AdditionalClasses;
using GrapHelpUnit;
using CommonConstants;
using SynNetworkSUnit;
using SynColorSelFrm;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Models.V12.Core;

namespace SynScaleFrm
{
    /// <summary>
    /// Interaction logic for SynScaleFrm.xaml
    /// </summary>
    public partial class TTSScaleFrm : DevExpress.Xpf.Core.ThemedWindow
    {
        /// <summary>
        /// Assigned only by Show and read through GetNet, so every GetNet call in this class
        /// depends on Show having set it first.
        /// </summary>
        internal TSNetwork net;
        /// <summary>
        /// FormCreate replaces this picker with a new one and FormDestroy clears it.
        /// </summary>
        internal TColorSel colsel = new TColorSel();

        public TTSScaleFrm()
        {
            InitializeComponent();
            Style = Resources["SynchroDialogStyle"] as Style;
        }

        public void FormCreate(object Sende, RoutedEventArgs er)
        {
            colsel = new TColorSel();
        }

        public void FormDestroy(object Sender, RoutedEventArgs e)
        {
            colsel = null;
        }


        /// <summary>
        /// Casts Sender to Shape, so any shape wired to this handler opens the picker on itself.
        /// Show later reads each color from that shape's Fill as a SolidColorBrush.
        /// </summary>
        public void Shape0MouseDown(object Sender, MouseButtonEventArgs e)
        {
            colsel.Show((Shape)Sender, TGridOrdering.go25x48);
        }

        private TSNetwork GetNet()
        {
            return net;
        }
        public bool Show(Window frm, TSNetwork a_net)
        {
            bool _result = default;
            net = a_net;
            // crTSFlow entries 0 to 5 map to Shape0 to Shape5, and the write-back after the dialog
            // uses the same mapping.
            Shape0.Fill = new SolidColorBrush(DelphiFunctions.IntToColor(GetNet().crTSFlow[0]));
            Shape1.Fill = new SolidColorBrush(DelphiFunctions.IntToColor(GetNet().crTSFlow[1]));
            Shape2.Fill = new SolidColorBrush(DelphiFunctions.IntToColor(GetNet().crTSFlow[2]));
            Shape3.Fill = new SolidColorBrush(DelphiFunctions.IntToColor(GetNet().crTSFlow[3]));
            Shape4.Fill = new SolidColorBrush(DelphiFunctions.IntToColor(GetNet().crTSFlow[4]));
            Shape5.Fill = new SolidColorBrush(DelphiFunctions.IntToColor(GetNet().crTSFlow[5]));
            Show0.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.ShowUp);
            Show1.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.ShowLeftsUp);
            Show2.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.showLinksUp);
            Show3.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.ShowDown);
            Show4.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.ShowLeftsDown);
            Show5.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.showLinksDown);
            ColorPrnt.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.tsPrintColor);
            // This box is inverted: it is checked when tsSquashShort is absent, and the write-back
            // adds the flag only when the box is unchecked.
            CheckBox1.IsChecked = !GetNet().TSShowOptions.Contains(sTSSetOptsEnum.tsSquashShort);
            // The list item is selected by matching the dStr text of the stored horizontal scale.
            HorzText.SelectedItem = GrapHelpUnitUnit.dStr(GetNet().mTimeSpaceHorzScale);
            // Metric networks show the vertical scale with one decimal and imperial networks with
            // none. The write-back below branches the same way.
            if (GetNet().mIsMetric)
            {
                Label3.Content = "Distance: (m. per inch)";
                VertText.Text = GrapHelpUnitUnit.formatDecL(GetNet().mTimeSpaceVertScale, 1);
            }
            else
            {
                Label3.Content = "Distance: (ft. per inch)";
                VertText.Text = GrapHelpUnitUnit.formatDecL(GetNet().mTimeSpaceVertScale, 0);
            }
            // Blocks until the dialog ends. If it closes any way other than OK, DialogResult is
            // not true, so the network is left unchanged and Show returns false.
            ShowDialog();
            _result = false;
            if (DialogResult == true)
            {
                GetNet().BeginTrans(true);
                GetNet().crTSFlow[0] = DelphiFunctions.ColorToInt(((SolidColorBrush)Shape0.Fill).Color);
                GetNet().crTSFlow[1] = DelphiFunctions.ColorToInt(((SolidColorBrush)Shape1.Fill).Color);
                GetNet().crTSFlow[2] = DelphiFunctions.ColorToInt(((SolidColorBrush)Shape2.Fill).Color);
                GetNet().crTSFlow[3] = DelphiFunctions.ColorToInt(((SolidColorBrush)Shape3.Fill).Color);
                GetNet().crTSFlow[4] = DelphiFunctions.ColorToInt(((SolidColorBrush)Shape4.Fill).Color);
                GetNet().crTSFlow[5] = DelphiFunctions.ColorToInt(((SolidColorBrush)Shape5.Fill).Color);
                // The selected list text is parsed back into a short with GetLong.
                GetNet().mTimeSpaceHorzScale = (short)GrapHelpUnitUnit.GetLong(HorzText.SelectedItem.ToString(), 0, 16, 192, false);
                if (GetNet().mIsMetric)
                {
                    // The arguments differ between the metric and imperial branches, in line with
                    // the two display branches above.
                    GetNet().mTimeSpaceVertScale = (short)GrapHelpUnitUnit.GetLong(VertText.Text, 1, 600, 10000, false);
                }
                else
                {
                    GetNet().mTimeSpaceVertScale = (short)GrapHelpUnitUnit.GetLong(VertText.Text, 0, 200, 3000, false);
                }
                // All eight flags this dialog manages are removed first, so an unchecked box
                // leaves its flag off. Any other flags in TSShowOptions are kept.
                GetNet().TSShowOptions -= new SetOf<sTSSetOptsEnum>(new sTSSetOptsEnum[] { sTSSetOptsEnum.ShowUp, sTSSetOptsEnum.ShowLeftsUp, sTSSetOptsEnum.ShowDown, sTSSetOptsEnum.ShowLeftsDown, sTSSetOptsEnum.showLinksDown, sTSSetOptsEnum.showLinksUp, sTSSetOptsEnum.tsPrintColor, sTSSetOptsEnum.tsSquashShort });
                if (Show0.IsChecked == true)
                {
                    GetNet().TSShowOptions += new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.ShowUp);
                }
                if (Show1.IsChecked == true)
                {
                    GetNet().TSShowOptions += new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.ShowLeftsUp);
                }
                if (Show2.IsChecked == true)
                {
                    GetNet().TSShowOptions += new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.showLinksUp);
                }
                if (Show3.IsChecked == true)
                {
                    GetNet().TSShowOptions += new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.ShowDown);
                }
                if (Show4.IsChecked == true)
                {
                    GetNet().TSShowOptions += new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.ShowLeftsDown);
                }
                if (Show5.IsChecked == true)
                {
                    GetNet().TSShowOptions += new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.showLinksDown);
                }
                if (ColorPrnt.IsChecked == true)
                {
                    GetNet().TSShowOptions += new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsPrintColor);
                }
                if (CheckBox1.IsChecked == false)
                {
                    GetNet().TSShowOptions += new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsSquashShort);
                }
                // The result becomes true only on this path, after all values have been written.
                _result = true;
                GetNet().SaveCommonSettings();
                // Records the scale change before EndTrans closes the transaction opened by
                // BeginTrans.
                GetNet().AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_TS_SCALE));
                GetNet().EndTrans(default(SetOf<EFlagsEnum>));
            }

            // Runs on both paths, whether or not the changes were applied.
            Close();
            return _result;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult lets ShowDialog in Show return with true, which makes Show
            // apply the control values.
            DialogResult = true;
            Hide();
        }
    }
}
