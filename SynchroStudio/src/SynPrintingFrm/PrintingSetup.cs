/*
 * Implements a modal print setup dialog for either the map view or the time-space view.
 * ShowPrintingSetup is the entry point: it loads the caller's TPrintInfo from INI, fills the
 * header boxes, font label and scale controls, and shows the window. After OK, Preview or Repair
 * it copies the controls back into the same TPrintInfo and the network options, then saves them.
 * The buttons set ModalResult and close the window, while the font and printer buttons edit the
 * shared TPrintInfo in place and refresh the labels.
 */
using AdditionalClasses;
using CommonConstants;
using CommonEnumerations;
using CommonExceptionsUnit;
using GrapHelpUnit;
using MapPanel6;
using RangeEdit;
using SynMainFrm;
using SynNetworkSUnit;
using System;
using System.Windows;
using System.Windows.Media;

namespace SynPrintingFrm
{
	public partial class TPrintingSetup : Window
	{
        #region Variables
        /// <summary>
        /// Network whose units, time-space options and vertical scale the dialog reads; in
        /// time-space mode it also updates them. ShowPrintingSetup sets it.
        /// </summary>
        internal TSNetwork net;

        /// <summary>
        /// Map panel passed to the two-argument constructor; while it is null, SetScale leaves the
        /// scale label blank.
        /// </summary>
        internal TMapPanel6 mMapPanel;

        /// <summary>
        /// Starts as Cancel, so closing the window without a button makes ShowPrintingSetup return
        /// false and save nothing.
        /// </summary>
        public TModalResult ModalResult { get; protected set; } = TModalResult.mrCancel;

        /// <summary>
        /// Set after the dialog closes: true only when Preview closed it.
        /// </summary>
        public bool mIsPrintPreview = false;

        /// <summary>
        /// ShowPrintingSetup replaces this with the caller's object, so every edit lands in that
        /// object.
        /// </summary>
        public SynPrintConUnit.TPrintInfo mPrintingSetupPrintInfo = new SynPrintConUnit.TPrintInfo();
        #endregion

        #region Events
        public void FontButton(object Sender, RoutedEventArgs e)
        {
            FontDialog fontDialog = new FontDialog
            {
                Owner = this
            };
            // Seeds the dialog with the current settings; brush, strikeout and underline are fixed
            // and are not read back.
            FontInfo font = new FontInfo
            {
                Font = new Typeface(new FontFamily(mPrintingSetupPrintInfo.FontName), mPrintingSetupPrintInfo.FontStyle, mPrintingSetupPrintInfo.FontWeight, FontStretches.Normal),
                FontSize = mPrintingSetupPrintInfo.FontSize,
                FontBrush = Brushes.Black,
                IsStrikeout = false,
                IsUnderline = false
            };
            fontDialog.FontInfo = font;

            if (fontDialog.ShowDialog() == true)
            {
                // The size is truncated to whole points, so 10.5 becomes 10.
                mPrintingSetupPrintInfo.FontSize = (int)fontDialog.FontInfo.FontSize;
                mPrintingSetupPrintInfo.FontStyle = fontDialog.FontInfo.Font.Style;
                mPrintingSetupPrintInfo.FontName = fontDialog.FontInfo.Font.FontFamily.ToString();
                mPrintingSetupPrintInfo.FontWeight = fontDialog.FontInfo.Font.Weight;
                SetFontName();
            }
        }
        
        public void PrintSetup1_Click(object Sender, RoutedEventArgs e)
        {
            try
            {
                // A confirmed printer setup counts as OK: the dialog closes with mrOk and
                // ShowPrintingSetup saves the settings.
                if (GrapHelpUnitUnit.PrintSetup(SynMainFrmUnit.frmSynchroMain))
                {
                    OK_Click(Sender, e);
                }
            }
            catch (Exception ex)
            {
                CommonExceptionsUnitUnit.PrepareAndRaiseException(ex.Message, "TPrintingSetup.PrintSetup1_Click", TExceptionLevel.elCritical, "Main");
            }
        }
        

        public void ZoomScaleClick(object Sender, EventArgs e)
        {
            // The main form changes the zoom, and the scale label is then recomputed from the main
            // form's new frame scale factor.
            SynMainFrmUnit.frmSynchroMain.ZoomScaleClick(Sender, null);
            SetScale();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the font label text; Arial, bold, not italic, size 10 gives "Arial Bold 10".
        /// </summary>
        private void SetFontName()
        {
            string fontName = string.Empty;
            fontName = mPrintingSetupPrintInfo.FontName;
            if (mPrintingSetupPrintInfo.FontWeight == FontWeights.Bold)
            {
                fontName += " Bold";
            }
            if (mPrintingSetupPrintInfo.FontStyle == FontStyles.Italic)
            {
                fontName += " Italic";
            }
            fontName = fontName + " " + GrapHelpUnitUnit.dStr(mPrintingSetupPrintInfo.FontSize);
            Panel1.Text = fontName;
        }

        private void SetScale()
        {
            // Adds an extra decimal place for SimTraffic networks; metric adds one more, so a
            // metric SimTraffic network shows two decimals.
            int decadd = 0;
            if (mMapPanel != null)
            {
                if (net.IsSimTraffic())
                {
                    decadd = 1;
                }
                else
                {
                    decadd = 0;
                }
                if (net.mIsMetric)
                {
                    // The label is the frame scale factor times 25, so a factor of 4 shows 100
                    // with the chosen decimals.
                    Panel2.Text = GrapHelpUnitUnit.formatDecL(SynMainFrmUnit.frmSynchroMain.DoFrameScaleFactor() * 25, decadd + 1) + " m / in";
                }
                else
                {
                    Panel2.Text = GrapHelpUnitUnit.formatDecL(SynMainFrmUnit.frmSynchroMain.DoFrameScaleFactor() * 25, decadd) + " ft / in";
                }
            }
            else
            {
                Panel2.Text = string.Empty;
            }
        }
        #endregion


        public TPrintingSetup()
        {
            InitializeComponent();
        }

        public TPrintingSetup(System.Windows.Controls.Control AOwner, TMapPanel6 map_panel)
        {
            InitializeComponent();
            mMapPanel = map_panel;
        }

        /// <summary>
        /// Returns true and saves the settings only for OK, Preview or Repair; otherwise
        /// a_PrintInfo still holds the values just read from INI. bTimeSpace selects which scale
        /// controls are shown and which are read back.
        /// </summary>
        public bool ShowPrintingSetup(bool bTimeSpace, TSNetwork a_net, ref SynPrintConUnit.TPrintInfo a_PrintInfo)
        {
            bool result = false;
            net = a_net;
            mPrintingSetupPrintInfo = a_PrintInfo;
            // Reading first overlays the caller's values with the stored ones, so the dialog opens
            // on the saved settings.
            mPrintingSetupPrintInfo.ReadFromIni(net);
            result = false;
            Header0.Text = mPrintingSetupPrintInfo.Header[0];
            Header1.Text = mPrintingSetupPrintInfo.Header[1];
            Header2.Text = mPrintingSetupPrintInfo.Header[2];
            Header3.Text = mPrintingSetupPrintInfo.Header[3];
            Header4.Text = mPrintingSetupPrintInfo.Header[4];
            Header5.Text = mPrintingSetupPrintInfo.Header[5];
            Header6.Text = mPrintingSetupPrintInfo.Header[6];
            Header7.Text = mPrintingSetupPrintInfo.Header[7];
            SetFontName();
            // Time-space mode shows colour printing and the vertical scale group; the map view
            // shows the map scale group instead.
            ColorPrint.Visibility = bTimeSpace ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            mapscale.Visibility = bTimeSpace ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            TSScale.Visibility = bTimeSpace ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            VFit.IsChecked = (mPrintingSetupPrintInfo.mTimeSpaceMapScale == eMapScale.msFitVert);
            VFixed.IsChecked = (mPrintingSetupPrintInfo.mTimeSpaceMapScale == eMapScale.msFixed);
            // Expand is the inverse of tsSquashShort: it is checked when that option is absent.
            VExpand.IsChecked = !net.TSShowOptions.Contains(sTSSetOptsEnum.tsSquashShort);
            ColorPrint.IsChecked = net.TSShowOptions.Contains(sTSSetOptsEnum.tsPrintColor);
            Pages.Value = mPrintingSetupPrintInfo.mPagesFitOn;
            VertScale.Decimal = net.MetDec();
            VertScale.Value = (int)net.mTimeSpaceVertScale;
            if (net.mIsMetric)
            {
                // Only the metric case changes the unit label; otherwise the label keeps its
                // designed text.
                Label2.Content = "m / in";
            }
            SFixed.IsChecked = (mPrintingSetupPrintInfo.mMapScale == eMapScale.msFixed);
            SWidth.IsChecked = (mPrintingSetupPrintInfo.mMapScale == eMapScale.msFitHorz);
            SHeight.IsChecked = (mPrintingSetupPrintInfo.mMapScale == eMapScale.msFitVert);
            SetScale();

            // Blocks until a button handler or the window's own close sets ModalResult and closes
            // the window.
            ShowDialog();

            if (ModalResult == TModalResult.mrOk || ModalResult == TModalResult.mrPreview || ModalResult == TModalResult.mrRepair)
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
                // Only the options for the shown view are read back; the other view's scale keeps
                // the value read from INI.
                if (bTimeSpace)
                {
                    // If neither radio button is checked, the previous time-space scale is kept.
                    if (VFit.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mTimeSpaceMapScale = eMapScale.msFitVert;
                    }
                    else if (VFixed.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mTimeSpaceMapScale = eMapScale.msFixed;
                    }
                    mPrintingSetupPrintInfo.mPagesFitOn = Pages.Value;
                    if (VExpand.IsChecked == true)
                    {
                        net.TSShowOptions.Exclude(sTSSetOptsEnum.tsSquashShort);
                    }
                    else
                    {
                        net.TSShowOptions.Include(sTSSetOptsEnum.tsSquashShort);
                    }
                    if (ColorPrint.IsChecked == true)
                    {
                        net.TSShowOptions.Include(sTSSetOptsEnum.tsPrintColor);
                    }
                    else
                    {
                        net.TSShowOptions.Exclude(sTSSetOptsEnum.tsPrintColor);
                    }
                    // The vertical scale is narrowed to short when it is stored on the network.
                    net.mTimeSpaceVertScale = (short)VertScale.Value;
                }
                else
                {
                    if (SHeight.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mMapScale = eMapScale.msFitVert;
                    }
                    else if (SWidth.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mMapScale = eMapScale.msFitHorz;
                    }
                    else if (SFixed.IsChecked == true)
                    {
                        mPrintingSetupPrintInfo.mMapScale = eMapScale.msFixed;
                    }
                }
                result = true;
                // Saving happens after all controls are copied, so the stored INI and registry
                // values match what the caller receives.
                mPrintingSetupPrintInfo.WriteToIni(net);
            }
            return result;
        }

        #region Event Handling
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
            ModalResult = TModalResult.mrPreview;
            Close();
        }
        #endregion
    }
}
