/*
 * A modal WPF dialog for print settings. ShowPrintingSetup loads stored settings into the caller's
 * TPrintInfo, copies its headers, font and scale choices into the controls, and shows the window.
 * If the result is mrOk, mrAll or mrPreview, it copies the edited values back into the print info
 * and the network's time-space options, then calls WriteToIni. The OK, Cancel and preview buttons
 * set ModalResult and close the window, and that result decides which branch runs. SetFontName and
 * SetScale refresh the two summary labels whenever their sources change.
 */
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Properties;
using SynchroStudioCore.Synchro;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Interaction logic for SynPrintingFrm.xaml
    /// </summary>
    public partial class TPrintingSetup : Window
    {
        /// <summary>
        /// ShowPrintingSetup sets this from the caller's a_PrintInfo; every handler reads and
        /// writes this field, and the initial instance is only used if a handler runs before that.
        /// </summary>
        public TPrintInfo mPrintingSetupPrintInfo = new TPrintInfo();
        /// <summary>
        /// Set after an accepted close: true for mrPreview, false for mrOk or mrAll.
        /// </summary>
        public bool mIsPrintPreview;
        /// <summary>
        /// Only the two-argument constructor sets this; while it is null, SetScale shows an empty
        /// scale label.
        /// </summary>
        internal TMapPanel6 mMapPanel;
        /// <summary>
        /// Assigned in ShowPrintingSetup; SetScale reads it whenever mMapPanel is non-null, so
        /// SetScale depends on ShowPrintingSetup having run first.
        /// </summary>
        internal TSNetwork net;

        /// <summary>
        /// Starts as mrCancel, so closing the window without pressing a button is reported as
        /// cancelled.
        /// </summary>
        public TModalResult ModalResult { get; protected set; } = TModalResult.mrCancel;

        public TPrintingSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AOwner is not used; map_panel is what makes SetScale produce a scale label.
        /// </summary>
        public TPrintingSetup(Control AOwner, TMapPanel6 map_panel)
        {
            InitializeComponent();
            mMapPanel = map_panel;
        }

        /// <summary>
        /// Seeds the font dialog from the current print info with a black brush, normal stretch and
        /// no underline or strikeout. On accept it copies back only size, style, family name and
        /// weight, truncating the size to int (10.5 becomes 10), then refreshes the font label.
        /// </summary>
        public void FontButton(object Sender, RoutedEventArgs e)
        {
            SynchroStudio.Common.FontDialog frm = new SynchroStudio.Common.FontDialog();
            frm.Owner = this;
            frm.FontInfo = new FontInfo()
            {
                Font = new System.Windows.Media.Typeface(new System.Windows.Media.FontFamily(mPrintingSetupPrintInfo.FontName), mPrintingSetupPrintInfo.FontStyle, mPrintingSetupPrintInfo.FontWeight, System.Windows.FontStretches.Normal),
                FontSize = mPrintingSetupPrintInfo.FontSize,
                FontBrush = System.Windows.Media.Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };

            if (frm.ShowDialog() == true)
            {
                mPrintingSetupPrintInfo.FontSize = (int)frm.FontInfo.FontSize;
                mPrintingSetupPrintInfo.FontStyle = frm.FontInfo.Font.Style;
                mPrintingSetupPrintInfo.FontName = frm.FontInfo.Font.FontFamily.ToString();
                mPrintingSetupPrintInfo.FontWeight = frm.FontInfo.Font.Weight;
                SetFontName();
            }
        }

        /// <summary>
        /// When PrintHelper.PrintSetup returns true, the dialog closes as if OK were pressed.
        /// Exceptions are passed to CommonExceptions at Severe level instead of propagating out of
        /// the click handler.
        /// </summary>
        public void PrintSetup1_Click(object Sender, RoutedEventArgs e)
        {
            try
            {
                if (PrintHelper.PrintSetup(SynMainFrmModel.frmSynchroMain))
                {
                    OK_Click(Sender, e);
                }
            }
            catch (Exception ex)
            {
                CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TPrintingSetup.PrintSetup1_Click", TExceptionLevel.Severe, "Main");
            }
        }

        /// <summary>
        /// Zooming is handed to the main form; SetScale then recomputes the label from the main
        /// form's current frame scale factor.
        /// </summary>
        public void ZoomScaleClick(object Sender, EventArgs e)
        {
            SynMainFrmModel.frmSynchroMain.ZoomScaleClick(Sender, null);
            SetScale();
        }

        /// <summary>
        /// Produces text such as "Arial Bold Italic 10". "Bold" is added only for weight exactly
        /// Bold and "Italic" only for style Italic, so other weights or Oblique add nothing.
        /// </summary>
        private void SetFontName()
        {
            string FontStr = string.Empty;
            FontStr = mPrintingSetupPrintInfo.FontName;
            if (mPrintingSetupPrintInfo.FontWeight == FontWeights.Bold)
            {
                FontStr = FontStr + " Bold";
            }

            if (mPrintingSetupPrintInfo.FontStyle == FontStyles.Italic)
            {
                FontStr = FontStr + " Italic";
            }

            FontStr = FontStr + " " + GrapHelpUnitUnit.dStr(mPrintingSetupPrintInfo.FontSize);
            Panel1.Text = FontStr;
        }

        /// <summary>
        /// Shows DoFrameScaleFactor × 25; for example, a factor of 2 shows 50. Metric gets one more
        /// decimal than imperial, and SimTraffic adds one more: imperial non-SimTraffic uses 0
        /// decimals, metric SimTraffic uses 2.
        /// </summary>
        private void SetScale()
        {
            int mDec = 0;
            if (mMapPanel != null)
            {
                if (net.IsSimTraffic())
                    mDec = 1;
                else
                    mDec = 0;

                if (net.mIsMetric)
                    Panel2.Text = GrapHelpUnitUnit.formatDecL(SynMainFrmModel.frmSynchroMain.DoFrameScaleFactor() * 25.0, mDec + 1) + " m / in";
                else
                    Panel2.Text = GrapHelpUnitUnit.formatDecL(SynMainFrmModel.frmSynchroMain.DoFrameScaleFactor() * 25.0, mDec) + " ft / in";
            }
            else
                Panel2.Text = string.Empty;
        }

        /// <summary>
        /// Returns true only for an accepted result. In time-space mode, the chosen options are
        /// also written into a_net.
        /// </summary>
        public bool ShowPrintingSetup(bool bTimeSpace, TSNetwork a_net, ref TPrintInfo a_PrintInfo)
        {
            bool ShowPrintingSetup = false;

            net = a_net;
            mPrintingSetupPrintInfo = a_PrintInfo;

            // Runs before the controls are filled, so the dialog opens with the settings
            // ReadFromIni loads.
            mPrintingSetupPrintInfo.ReadFromIni(net);

            ShowPrintingSetup = false;
            // Header needs at least eight entries; indices 0 to 7 map to Header0 through Header7.
            Header0.Text = mPrintingSetupPrintInfo.Header[0];
            Header1.Text = mPrintingSetupPrintInfo.Header[1];
            Header2.Text = mPrintingSetupPrintInfo.Header[2];
            Header3.Text = mPrintingSetupPrintInfo.Header[3];
            Header4.Text = mPrintingSetupPrintInfo.Header[4];
            Header5.Text = mPrintingSetupPrintInfo.Header[5];
            Header6.Text = mPrintingSetupPrintInfo.Header[6];
            Header7.Text = mPrintingSetupPrintInfo.Header[7];
            SetFontName();

            // Time-space mode shows the color option and the TSScale group and hides the map scale
            // group; map mode does the reverse.
            ColorPrint.Visibility = bTimeSpace ? Visibility.Visible : Visibility.Hidden;
            mapscale.Visibility = bTimeSpace ? Visibility.Hidden : Visibility.Visible;
            TSScale.Visibility = bTimeSpace ? Visibility.Visible : Visibility.Hidden;
            VFit.IsChecked = mPrintingSetupPrintInfo.mTimeSpaceMapScale == eMapScale.msFitToPages;
            VFixed.IsChecked = mPrintingSetupPrintInfo.mTimeSpaceMapScale == eMapScale.msFixed;
            // The expand check is the inverse of tsDontShowFloats.
            VExpand.IsChecked = !net.TSShowOptions.Contains(sTSSetOptsEnum.tsDontShowFloats);
            ColorPrint.IsChecked = net.TSShowOptions.Contains(sTSSetOptsEnum.tsShowColor);

            Pages.Value = mPrintingSetupPrintInfo.mPagesFitOn;
            VertScale.Decimal = net.MetDec();
            VertScale.Value = net.mTimeSpaceVertScale;
            // Only the metric case changes this label; otherwise it keeps the text set in XAML.
            if (net.mIsMetric)
                Label2.Content = "m / in";
            SFixed.IsChecked = mPrintingSetupPrintInfo.mMapScale == eMapScale.msFixed;
            SWidth.IsChecked = mPrintingSetupPrintInfo.mMapScale == eMapScale.msFitWidth;
            SHeight.IsChecked = mPrintingSetupPrintInfo.mMapScale == eMapScale.msFitHeight;
            SetScale();

            // Blocks until a button handler or the window's close box ends the dialog and leaves
            // ModalResult set.
            ShowDialog();
            if ((ModalResult == TModalResult.mrOk) || (ModalResult == TModalResult.mrAll) || (ModalResult == TModalResult.mrPreview))
            {
                if (ModalResult == TModalResult.mrPreview)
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

                // Only the visible group's values are written back; the other group's scale
                // setting keeps the value read from the ini.
                if (bTimeSpace)
                {
                    // If neither option is checked, mTimeSpaceMapScale keeps its previous value.
                    if (VFit.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mTimeSpaceMapScale = eMapScale.msFitToPages;
                    }
                    else if (VFixed.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mTimeSpaceMapScale = eMapScale.msFixed;
                    }

                    mPrintingSetupPrintInfo.mPagesFitOn = Pages.Value;

                    if (VExpand.IsChecked == true)
                    {
                        net.TSShowOptions.Exclude(sTSSetOptsEnum.tsDontShowFloats);
                    }
                    else
                    {
                        net.TSShowOptions.Include(sTSSetOptsEnum.tsDontShowFloats);
                    }

                    if (ColorPrint.IsChecked == true)
                    {
                        net.TSShowOptions.Include(sTSSetOptsEnum.tsShowColor);
                    }
                    else
                    {
                        net.TSShowOptions.Exclude(sTSSetOptsEnum.tsShowColor);
                    }

                    // The control value is cast to short before it is stored on the network.
                    net.mTimeSpaceVertScale = (short)VertScale.Value;
                }
                else
                {
                    // Checked in the order height, width, fixed; if none is checked, mMapScale is
                    // left unchanged.
                    if (SHeight.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mMapScale = eMapScale.msFitHeight;
                    }
                    else if (SWidth.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mMapScale = eMapScale.msFitWidth;
                    }
                    else if (SFixed.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mMapScale = eMapScale.msFixed;
                    }
                }

                ShowPrintingSetup = true;
                // Settings are saved only on an accepted close; a cancel leaves the stored
                // settings as they were.
                mPrintingSetupPrintInfo.WriteToIni(net);
            }

            return ShowPrintingSetup;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            ModalResult = TModalResult.mrOk;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            ModalResult = TModalResult.mrCancel;
            Close();
        }

        private void PrintPreview_Click(object sender, RoutedEventArgs e)
        {
            // The caller treats mrPreview as accepted like OK, but it also sets mIsPrintPreview.
            ModalResult = TModalResult.mrPreview;
            Close();
        }
    }
}
