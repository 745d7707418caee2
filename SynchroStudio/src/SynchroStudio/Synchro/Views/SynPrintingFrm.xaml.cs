/*
 * Runs a modal printing-setup dialog that edits a TPrintInfo and, for time-space diagrams, some
 * display options of a SynNetwork. ShowPrintingSetup loads the settings from the INI store into
 * the controls and then blocks on ShowDialog. If an accepting button closed the window, it copies
 * the controls back and writes the settings to the INI store. The OK, Cancel and Print Preview
 * handlers, and a confirmed printer setup, record the outcome in ModalResult before closing.
 * SetFontName and SetScale refresh the two status texts, and SetScale needs net to be set whenever
 * a map panel is present, which ShowPrintingSetup does first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Simulation;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynPrintingFrm.xaml
    /// </summary>
    public partial class SynPrintingFrm : Window
    {
        /// <summary>
        /// Set only after an accepted dialog: true when Print Preview closed it, and false for any
        /// other accepting result.
        /// </summary>
        public bool mIsPrintPreview;
        /// <summary>
        /// ShowPrintingSetup replaces this default with the caller's value before anything reads
        /// it.
        /// </summary>
        public TPrintInfo mPrintingSetupPrintInfo = new TPrintInfo();

        /// <summary>
        /// Null when built with the parameterless constructor, in which case SetScale leaves the
        /// scale text empty.
        /// </summary>
        internal TMapPanel6 mMapPanel;
        /// <summary>
        /// Assigned by ShowPrintingSetup; SetScale dereferences it whenever mMapPanel is set.
        /// </summary>
        internal SynNetwork net;

        /// <summary>
        /// Starts as mrCancel, so closing the window any way other than the three buttons or a
        /// confirmed printer setup makes ShowPrintingSetup return false.
        /// </summary>
        public SynchroStudioCore.Common.SupportClasses.TModalResult ModalResult { get; protected set; } = SynchroStudioCore.Common.SupportClasses.TModalResult.mrCancel;

        public SynPrintingFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AOwner is not used; only the map panel is kept, and that enables the scale text in
        /// SetScale.
        /// </summary>
        public SynPrintingFrm(System.Windows.Controls.Control AOwner, TMapPanel6 map_panel)
        {
            InitializeComponent();
            mMapPanel = map_panel;
        }

        /// <summary>
        /// Seeds the font dialog from the current print settings with a fixed black brush and no
        /// strikeout or underline, because those are not stored back. On confirmation the size is
        /// cast to int, so 10.5 becomes 10, and the font label is rebuilt.
        /// </summary>
        public void FontButton(System.Object Sender, System.Windows.RoutedEventArgs e)
        {
            SynchroStudio.Common.FontDialog FontDialog = new FontDialog();
            FontDialog.Owner = this;

            FontDialog.FontInfo = new FontInfo() { Font = new Typeface(new FontFamily(mPrintingSetupPrintInfo.FontName), mPrintingSetupPrintInfo.FontStyle, mPrintingSetupPrintInfo.FontWeight, FontStretches.Normal), FontSize = mPrintingSetupPrintInfo.FontSize, FontBrush = Brushes.Black, IsStrikeout = false, IsUnderline = false };

            if (FontDialog.ShowDialog() == true)
            {
                mPrintingSetupPrintInfo.FontSize = (int)FontDialog.FontInfo.FontSize;
                mPrintingSetupPrintInfo.FontStyle = FontDialog.FontInfo.Font.Style;
                mPrintingSetupPrintInfo.FontName = FontDialog.FontInfo.Font.FontFamily.ToString();
                mPrintingSetupPrintInfo.FontWeight = FontDialog.FontInfo.Font.Weight;
                SetFontName();
            }
        }

        /// <summary>
        /// A confirmed printer setup counts as OK: it sets mrOk and closes the form. A failure is
        /// logged at log-only level and the form stays open.
        /// </summary>
        public void PrintSetup1_Click(System.Object Sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (PrintHelper.PrintSetup(SynMainFrmModel.frmSynchroMain))
                {
                    OK_Click(Sender, e);
                }
            }
            catch (Exception exception)
            {
                SynchroStudioCore.Common.SupportClasses.CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, exception.Message, "SynPrintingFrm.PrintSetup1_Click", aExceptionLevel: SynchroStudioCore.Common.SupportClasses.TExceptionLevel.elLogOnly);
            }
        }


        /// <summary>
        /// Lets the main window change the zoom, then recomputes the scale text. That text reads
        /// net, so ShowPrintingSetup must have run when a map panel is present.
        /// </summary>
        public void ZoomScaleClick(System.Object Sender, System.EventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.ZoomScaleClick(Sender, null);
            SetScale();
        }


        /// <summary>
        /// Builds the font description shown in Panel1 from the family name, then " Bold" and "
        /// Italic" when they apply, then the size formatted by dStr. Weights other than exactly
        /// Bold, such as SemiBold, add no suffix.
        /// </summary>
        private void SetFontName()
        {
            string st = String.Empty;
            st = mPrintingSetupPrintInfo.FontName;
            if (mPrintingSetupPrintInfo.FontWeight == FontWeights.Bold)
            {
                st += " Bold";
            }
            if (mPrintingSetupPrintInfo.FontStyle == FontStyles.Italic)
            {
                st += " Italic";
            }
            st = st + " " + SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.dStr(mPrintingSetupPrintInfo.FontSize);
            Panel1.Text = st;
        }

        /// <summary>
        /// Shows the frame scale factor times 25 per inch, in metres or feet by the network's unit
        /// setting.
        /// </summary>
        private void SetScale()
        {
            int MapFactor = 0;

            if (mMapPanel is object)
            {
                // The second argument to formatDecL is 1 for SimTraffic networks and 0 otherwise,
                // plus 1 when metric, so a metric SimTraffic network passes 2 and an imperial
                // non-SimTraffic one passes 0.
                if (net.IsSimTraffic())
                {
                    MapFactor = 1;
                }
                else
                {
                    MapFactor = 0;
                }

                if (((CoreNetwork)net).mIsMetric)
                {
                    Panel2.Text = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(SynMainFrmModel.frmSynchroMain.DoFrameScaleFactor() * 25, MapFactor + 1) + " " + "m" + " / in";
                }
                else
                {
                    Panel2.Text = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(SynMainFrmModel.frmSynchroMain.DoFrameScaleFactor() * 25, MapFactor) + " " + "ft" + " / in";
                }
            }
            else
            {
                Panel2.Text = string.Empty;
            }
        }

        /// <summary>
        /// Returns true only when the dialog closed with mrOk, mrYes or mrRetry. Only then are the
        /// controls copied back and WriteToIni called, so a cancel leaves the INI store untouched,
        /// though ReadFromIni has already refreshed the settings.
        /// </summary>
        public bool ShowPrintingSetup(bool bTimeSpace, SynNetwork a_net, ref TPrintInfo a_PrintInfo)
        {
            bool ShowPrintingSetup = false;

            net = a_net;
            mPrintingSetupPrintInfo = a_PrintInfo;
            mPrintingSetupPrintInfo.ReadFromIni(net);
            ShowPrintingSetup = false;
            // The eight header boxes map one to one onto Header[0] through Header[7], both here
            // and when saving.
            Header0.Text = mPrintingSetupPrintInfo.Header[0];
            Header1.Text = mPrintingSetupPrintInfo.Header[1];
            Header2.Text = mPrintingSetupPrintInfo.Header[2];
            Header3.Text = mPrintingSetupPrintInfo.Header[3];
            Header4.Text = mPrintingSetupPrintInfo.Header[4];
            Header5.Text = mPrintingSetupPrintInfo.Header[5];
            Header6.Text = mPrintingSetupPrintInfo.Header[6];
            Header7.Text = mPrintingSetupPrintInfo.Header[7];
            SetFontName();
            // The time-space layout shows colour printing and the vertical scale group; otherwise
            // only the map scale group is shown.
            ColorPrint.Visibility = bTimeSpace ? Visibility.Visible : Visibility.Hidden;
            mapscale.Visibility = bTimeSpace ? Visibility.Hidden : Visibility.Visible;
            TSScale.Visibility = bTimeSpace ? Visibility.Visible : Visibility.Hidden;
            VFit.IsChecked = mPrintingSetupPrintInfo.mTimeSpaceMapScale == SynchroStudioCore.Common.SupportClasses.eMapScale.msFitVert;
            VFixed.IsChecked = mPrintingSetupPrintInfo.mTimeSpaceMapScale == SynchroStudioCore.Common.SupportClasses.eMapScale.msFixed;
            // VExpand is checked when tsSquashShort is absent, and saving reverses that mapping.
            VExpand.IsChecked = !net.TSShowOptions.Contains(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsSquashShort);
            ColorPrint.IsChecked = net.TSShowOptions.Contains(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsPrintColor);
            Pages.Value = mPrintingSetupPrintInfo.mPagesFitOn;
            VertScale.Decimal = net.MetDec();
            VertScale.Value = net.mTimeSpaceVertScale;
            // Only metric networks change this label here.
            if (net.mIsMetric)
            {
                Label2.Content = "m / in";
            }

            SFixed.IsChecked = mPrintingSetupPrintInfo.mMapScale == SynchroStudioCore.Common.SupportClasses.eMapScale.msFixed;
            SWidth.IsChecked = mPrintingSetupPrintInfo.mMapScale == SynchroStudioCore.Common.SupportClasses.eMapScale.msFitHorz;
            SHeight.IsChecked = mPrintingSetupPrintInfo.mMapScale == SynchroStudioCore.Common.SupportClasses.eMapScale.msFitVert;
            SetScale();
            // Blocks until a close handler, or any other close, ends the dialog.
            ShowDialog();
            if ((ModalResult == SynchroStudioCore.Common.SupportClasses.TModalResult.mrOk || ModalResult == SynchroStudioCore.Common.SupportClasses.TModalResult.mrYes || ModalResult == SynchroStudioCore.Common.SupportClasses.TModalResult.mrRetry))
            {
                if (ModalResult == SynchroStudioCore.Common.SupportClasses.TModalResult.mrYes)
                {
                    mIsPrintPreview = true;
                }
                else
                {
                    mIsPrintPreview = false;
                }
                mPrintingSetupPrintInfo.Header[0] = Header0.Text;
                mPrintingSetupPrintInfo.Header[1] = Header1.Text;
                mPrintingSetupPrintInfo.Header[2] = Header2.Text;
                mPrintingSetupPrintInfo.Header[3] = Header3.Text;
                mPrintingSetupPrintInfo.Header[4] = Header4.Text;
                mPrintingSetupPrintInfo.Header[5] = Header5.Text;
                mPrintingSetupPrintInfo.Header[6] = Header6.Text;
                mPrintingSetupPrintInfo.Header[7] = Header7.Text;
                // Only the controls of the shown layout are saved, so the other layout's settings
                // keep the values loaded from the INI store.
                if (bTimeSpace)
                {
                    // If neither radio is checked, the time-space scale mode keeps its previous
                    // value.
                    if (VFit.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mTimeSpaceMapScale = SynchroStudioCore.Common.SupportClasses.eMapScale.msFitVert;
                    }
                    else if (VFixed.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mTimeSpaceMapScale = SynchroStudioCore.Common.SupportClasses.eMapScale.msFixed;
                    }

                    mPrintingSetupPrintInfo.mPagesFitOn = Pages.Value;
                    if (VExpand.IsChecked == true)
                    {
                        net.TSShowOptions.Exclude(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsSquashShort);
                    }
                    else
                    {
                        net.TSShowOptions.Include(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsSquashShort);
                    }
                    if (ColorPrint.IsChecked == true)
                    {
                        net.TSShowOptions.Include(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsPrintColor);
                    }
                    else
                    {
                        net.TSShowOptions.Exclude(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsPrintColor);
                    }

                    // Narrowed to short for storage on the network.
                    net.mTimeSpaceVertScale = (short)VertScale.Value;
                }
                else
                {

                    // Checked in the order height, width, fixed; with none checked, mMapScale is
                    // unchanged.
                    if (SHeight.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mMapScale = SynchroStudioCore.Common.SupportClasses.eMapScale.msFitVert;
                    }
                    else if (SWidth.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mMapScale = SynchroStudioCore.Common.SupportClasses.eMapScale.msFitHorz;
                    }
                    else if (SFixed.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mMapScale = SynchroStudioCore.Common.SupportClasses.eMapScale.msFixed;
                    }
                }
                ShowPrintingSetup = true;
                mPrintingSetupPrintInfo.WriteToIni(net);
            }
            return ShowPrintingSetup;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            ModalResult = SynchroStudioCore.Common.SupportClasses.TModalResult.mrOk;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ModalResult = SynchroStudioCore.Common.SupportClasses.TModalResult.mrCancel;
            Close();
        }

        /// <summary>
        /// mrYes marks a preview request, which ShowPrintingSetup turns into mIsPrintPreview =
        /// true.
        /// </summary>
        private void PrintPreview_Click(object sender, RoutedEventArgs e)
        {
            ModalResult = SynchroStudioCore.Common.SupportClasses.TModalResult.mrYes;
            Close();
        }

    }

    /// <summary>
    /// Static slot for a shared SynPrintingFrm instance; nothing here assigns it.
    /// </summary>
    public class SynPrintingFrmUnit
    {
        public static SynPrintingFrm iReportSetup { get; set; }
    }

}
