/*
 * A modal dialog edits a network's time-space diagram settings: six flow colours, six show flags,
 * a print-colour flag, a label-cutting flag, and the horizontal and vertical scales. Show copies
 * the network's current values into the controls and blocks in ShowDialog. When DialogResult comes
 * back true, it writes the edited values back between BeginTrans and EndTrans, saves common
 * settings and records a settings change. Colour swatches are edited through a shared colour
 * selector opened on mouse down. The network reference is kept in a field that Show sets, so
 * GetNet returns null before Show runs.
 */
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using SynchroStudio.Common.SupportClasses;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Core;
using System.Windows.Threading;
using DevExpress.Xpf.Editors.Settings;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynScaleFrm.xaml
    /// </summary>
    public partial class SynScaleFrm : ThemedWindow
    {
        /// <summary>
        /// Bounds passed to GetLong when the scales are read back. The vertical pair is chosen by
        /// mIsMetric, and the labels show the vertical scale as distance per inch.
        /// </summary>
        public const int MIN_VERTICAL_SCALE_FEET = 50;
        public const int MAX_VERTICAL_SCALE_FEET = 3000;
        public const int MIN_VERTICAL_SCALE_MEETER = 150;
        public const int MAX_VERTICAL_SCALE_MEETER = 10000;
        public const int MIN_HORIZONTAL_SCALE = 16;
        public const int MAX_HORIZONTAL_SCALE = 192;

        /// <summary>
        /// Set by Show from its argument and read only through GetNet.
        /// </summary>
        internal SynNetwork net;
        /// <summary>
        /// FormCreate replaces this initial instance with a new one.
        /// </summary>
        internal SynColorSelFrm colsel = new SynColorSelFrm();
        public SynScaleFrm()
        {
            InitializeComponent();
            // The as-cast leaves Style null if the resource key is not found.
            this.Style = this.Resources["SynchroDialogStyle"] as Style;
        }

        public void FormCreate(object Sende, RoutedEventArgs er)
        {
            colsel = new SynColorSelFrm();
        }
        public void Shape0MouseDown(object Sender, MouseButtonEventArgs e)
        {
            // After the dialog closes, Show casts each swatch's Fill back to SolidColorBrush, so
            // any fill set here must stay a SolidColorBrush or those casts throw.
            colsel.Show((Shape)Sender, TGridOrdering.go25x48);
        }
        private SynNetwork GetNet()
        {
            SynNetwork result;
            result = net;
            return result;
        }

        public bool Show(Window frm, SynNetwork a_net)
        {
            bool result = false;
            net = a_net;
            // crTSFlow entries 0 to 5 map one-to-one to Shape0 to Shape5, so the array needs at
            // least six entries here and on write-back.
            Shape0.Fill = new SolidColorBrush(GetNet().crTSFlow[0].IntToColor());
            Shape1.Fill = new SolidColorBrush(GetNet().crTSFlow[1].IntToColor());
            Shape2.Fill = new SolidColorBrush(GetNet().crTSFlow[2].IntToColor());
            Shape3.Fill = new SolidColorBrush(GetNet().crTSFlow[3].IntToColor());
            Shape4.Fill = new SolidColorBrush(GetNet().crTSFlow[4].IntToColor());
            Shape5.Fill = new SolidColorBrush(GetNet().crTSFlow[5].IntToColor());
            Show0.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.tsDep);
            Show1.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.tsWalk);
            Show2.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.tsTransfer);
            Show3.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.tsBerth);
            Show4.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.tsAboard);
            Show5.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.tsWaitExtended);
            ColorPrnt.IsChecked = GetNet().TSShowOptions.Contains(sTSSetOptsEnum.tsPrintColor);
            // This box is inverted: it is checked when pdCutLabelsOnFixedLines is absent from the
            // set.
            CheckBox1.IsChecked = !(GetNet().TSShowOptions.Contains(sTSSetOptsEnum.pdCutLabelsOnFixedLines));
            HorzText.Text = GrapHelpUnitUnit.dStr(GetNet().mTimeSpaceHorzScale);
            // Metric scales are shown with one decimal and feet with none. The same decimal count
            // is passed to GetLong on read-back, so display and parsing stay matched.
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
            // ShowDialog blocks until the window closes. Only OK_Click sets DialogResult to true,
            // and GetValueOrDefault treats a null result as cancel, so closing any other way
            // discards every edit.
            ShowDialog();
            result = false;
            if (DialogResult.GetValueOrDefault())
            {
                // Every write to the network below happens inside this transaction and is closed
                // by EndTrans at the end of the branch.
                GetNet().BeginTrans(true);
                GetNet().crTSFlow[0] = ((SolidColorBrush)Shape0.Fill).Color.ColorToInt();
                GetNet().crTSFlow[1] = ((SolidColorBrush)Shape1.Fill).Color.ColorToInt();
                GetNet().crTSFlow[2] = ((SolidColorBrush)Shape2.Fill).Color.ColorToInt();
                GetNet().crTSFlow[3] = ((SolidColorBrush)Shape3.Fill).Color.ColorToInt();
                GetNet().crTSFlow[4] = ((SolidColorBrush)Shape4.Fill).Color.ColorToInt();
                GetNet().crTSFlow[5] = ((SolidColorBrush)Shape5.Fill).Color.ColorToInt();
                bool c;
                // The out flag from GetLong is ignored. The cast to short holds for the given
                // bounds: the largest, 10000 metres, is below 32767.
                GetNet().mTimeSpaceHorzScale = (short)(GrapHelpUnitUnit.GetLong(HorzText.Text, 0, MIN_HORIZONTAL_SCALE, MAX_HORIZONTAL_SCALE, out c));
                if (GetNet().mIsMetric)
                {
                    GetNet().mTimeSpaceVertScale = (short)(GrapHelpUnitUnit.GetLong(VertText.Text, 1, MIN_VERTICAL_SCALE_MEETER, MAX_VERTICAL_SCALE_MEETER, out c));
                }
                else
                {
                    GetNet().mTimeSpaceVertScale = (short)(GrapHelpUnitUnit.GetLong(VertText.Text, 0, MIN_VERTICAL_SCALE_FEET, MAX_VERTICAL_SCALE_FEET, out c));
                }
                // All eight flags this dialog manages are removed first and only the checked ones
                // are added back. Any other flags already in TSShowOptions are kept unchanged.
                GetNet().TSShowOptions = GetNet().TSShowOptions - new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsDep, sTSSetOptsEnum.tsWalk, sTSSetOptsEnum.tsBerth, sTSSetOptsEnum.tsAboard, sTSSetOptsEnum.tsWaitExtended, sTSSetOptsEnum.tsTransfer, sTSSetOptsEnum.tsPrintColor, sTSSetOptsEnum.pdCutLabelsOnFixedLines);
                if (Show0.IsChecked.GetValueOrDefault())
                {
                    GetNet().TSShowOptions = GetNet().TSShowOptions + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsDep);
                }
                if (Show1.IsChecked.GetValueOrDefault())
                {
                    GetNet().TSShowOptions = GetNet().TSShowOptions + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsWalk);
                }
                if (Show2.IsChecked.GetValueOrDefault())
                {
                    GetNet().TSShowOptions = GetNet().TSShowOptions + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsTransfer);
                }
                if (Show3.IsChecked.GetValueOrDefault())
                {
                    GetNet().TSShowOptions = GetNet().TSShowOptions + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsBerth);
                }
                if (Show4.IsChecked.GetValueOrDefault())
                {
                    GetNet().TSShowOptions = GetNet().TSShowOptions + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsAboard);
                }
                if (Show5.IsChecked.GetValueOrDefault())
                {
                    GetNet().TSShowOptions = GetNet().TSShowOptions + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsWaitExtended);
                }
                if (ColorPrnt.IsChecked.GetValueOrDefault())
                {
                    GetNet().TSShowOptions = GetNet().TSShowOptions + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.tsPrintColor);
                }
                // Comparing with false means an indeterminate (null) box does not add the flag, so
                // null behaves like checked.
                if (CheckBox1.IsChecked == false)
                {
                    GetNet().TSShowOptions = GetNet().TSShowOptions + new SetOf<sTSSetOptsEnum>(sTSSetOptsEnum.pdCutLabelsOnFixedLines);
                }
                result = true;
                // Settings are saved and the change is recorded while the transaction is still
                // open, before EndTrans.
                GetNet().SaveCommonSettings();
                GetNet().AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum>(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS));
                GetNet().EndTrans();
            }
            // Runs on both the accept and cancel paths, after ShowDialog has returned.
            Close();
            return result;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true is what makes Show take its write-back branch once
            // ShowDialog returns.
            this.DialogResult = true; this.Hide();
        }
    }
}
