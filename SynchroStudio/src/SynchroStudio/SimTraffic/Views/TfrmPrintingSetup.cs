/*
 * Dialog that edits print settings: eight header lines, font, and either map-scale or time-space
 * scale options. ShowPrintingSetup binds a network and a TPrintInfo, reloads that info from the
 * ini for the network, fills the controls and shows the dialog modally. The buttons set
 * ModalResult and close the window. On an accepted result, the control values are copied back into
 * the print info and the network, then written to the ini. The bTimeSpace flag chooses which scale
 * group is visible and which settings are written back.
 */
using System;
using System.Drawing;
using System.Windows;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Interfaces;
using SynchroStudioCore;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.SimTraffic;
using GrapHelpUnit = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit;

namespace SynchroStudio.SimTraffic.Views
{
	public partial class TfrmPrintingSetup : Window
	{
		/// <summary>
		/// Set by ShowPrintingSetup and cast to CoreNetwork wherever it is read, so it must be a
		/// CoreNetwork before SetScale or the write-back run.
		/// </summary>
		internal SimNetwork net;

		/// <summary>
		/// Given by the two-argument constructor; while it is null, SetScale leaves the scale
		/// readout empty.
		/// </summary>
		internal TMapPanel6 mMapPanel;

		/// <summary>
		/// After ShowPrintingSetup accepts, true only when Print Preview closed the dialog.
		/// </summary>
		public bool mIsPrintPreview;

		/// <summary>
		/// Starts as cancel, so closing the window without a button makes ShowPrintingSetup return
		/// false.
		/// </summary>
		public TModalResult ModalResult { get; protected set; } = TModalResult.mrCancel;

		public TPrintInfo mPrintingSetupPrintInfo = new TPrintInfo();

		public TfrmPrintingSetup()
		{
			InitializeComponent();
		}

		public void FontButton(object Sender, RoutedEventArgs e)
		{
			FontDialog FontDialog1 = new FontDialog();
			FontDialog1.Owner = this;
			FontInfo fontInfo = new FontInfo
			{
				Font = new System.Windows.Media.Typeface(new System.Windows.Media.FontFamily(mPrintingSetupPrintInfo.FontName), mPrintingSetupPrintInfo.FontStyle, mPrintingSetupPrintInfo.FontWeight, FontStretches.Normal),
				FontSize = mPrintingSetupPrintInfo.FontSize,
				FontBrush = System.Windows.Media.Brushes.Black,
				IsStrikeout = false,
				IsUnderline = false
			};
			FontDialog1.FontInfo = fontInfo;
			if (FontDialog1.ShowDialog() == true)
			{
				fontInfo = FontDialog1.FontInfo;
				// The cast truncates a fractional size, so 10.5 is stored as 10.
				mPrintingSetupPrintInfo.FontSize = (int)fontInfo.FontSize;
				mPrintingSetupPrintInfo.FontStyle = fontInfo.Font.Style;
				mPrintingSetupPrintInfo.FontName = fontInfo.Font.FontFamily.ToString();
				mPrintingSetupPrintInfo.FontWeight = fontInfo.Font.Weight;
				SetFontName();
			}
		}

		public void PrintSetup1_Click(object Sender, RoutedEventArgs e)
		{
			try
			{
				// A confirmed printer setup closes this dialog as if OK were pressed, giving mrOk.
				if (PrintHelper.PrintSetup(SimMainFrmUnit.ST7FrameWnd))
				{
					OK_Click(Sender, e);
				}
			}
			catch (Exception ex)
			{
				// Errors are routed to the common exception handler at error level instead of
				// leaving the click handler.
				CommonExceptions.PrepareAndRaiseException(SynchroDesktopSession.ProjectModel, ex.Message, "TfrmPrintingSetup.PrintSetup1_Click", TExceptionLevel.elError, "Main");
			}
		}

		public void ZoomScaleClick(object Sender, RoutedEventArgs e)
		{
			((TST7FrameWnd)CommonInterfacesInit.MainView).ZoomScaleClick(Sender, e);
			// Refreshes the scale readout after the main view has applied the new zoom.
			SetScale();
		}

		/// <summary>
		/// Builds the font label from name, then " Bold" only for exactly Bold weight, " Italic"
		/// only for Italic style, then the size; for example Arial, bold, size 10 gives "Arial Bold
		/// 10".
		/// </summary>
		private void SetFontName()
		{
			string empty = string.Empty;
			empty = mPrintingSetupPrintInfo.FontName;
			if (mPrintingSetupPrintInfo.FontWeight == FontWeights.Bold)
			{
				empty += " Bold";
			}
			if (mPrintingSetupPrintInfo.FontStyle == FontStyles.Italic)
			{
				empty += " Italic";
			}
			empty = empty + " " + GrapHelpUnit.dStr(mPrintingSetupPrintInfo.FontSize);
			Panel1.Text = empty;
		}

		private void SetScale()
		{
			// The readout is the frame scale factor times 25. It uses 1 decimal for SimTraffic
			// networks and 0 otherwise, plus one more decimal in metric. For example, factor 4 in
			// a metric SimTraffic network gives 100 shown with 2 decimals, as m / in.
			int Places = 0;
			if (mMapPanel != null)
			{
				if (((CoreNetwork)net).IsSimTraffic())
				{
					Places = 1;
				}
				else
				{
					Places = 0;
				}
				if (((CoreNetwork)net).mIsMetric)
				{
					Panel2.Text = GrapHelpUnit.formatDecL(((ISimMainView)CommonInterfacesInit.MainView).FrameScaleFactor() * 25, Places + 1) + " m / in";
				}
				else
				{
					Panel2.Text = GrapHelpUnit.formatDecL(((ISimMainView)CommonInterfacesInit.MainView).FrameScaleFactor() * 25, Places) + " ft / in";
				}
			}
			else
			{
				Panel2.Text = string.Empty;
			}
		}

		public TfrmPrintingSetup(Window AOwner, TMapPanel6 map_panel)
			: this()
		{
			Owner = AOwner;
			mMapPanel = map_panel;
		}

		/// <summary>
		/// Returns true only for an accepted result; a_net must be non-null.
		/// </summary>
		public bool ShowPrintingSetup(bool bTimeSpace, SimNetwork a_net, ref TPrintInfo a_PrintInfo)
		{
			bool result = false;
			net = a_net;
			mPrintingSetupPrintInfo = a_PrintInfo;
			// Stored settings overwrite the caller's values here, before any control is filled,
			// even if the dialog is later cancelled.
			mPrintingSetupPrintInfo.ReadFromIni(net);
			result = false;
			// Header needs at least eight entries, indexes 0 to 7.
			Header0.Text = mPrintingSetupPrintInfo.Header[0];
			Header1.Text = mPrintingSetupPrintInfo.Header[1];
			Header2.Text = mPrintingSetupPrintInfo.Header[2];
			Header3.Text = mPrintingSetupPrintInfo.Header[3];
			Header4.Text = mPrintingSetupPrintInfo.Header[4];
			Header5.Text = mPrintingSetupPrintInfo.Header[5];
			Header6.Text = mPrintingSetupPrintInfo.Header[6];
			Header7.Text = mPrintingSetupPrintInfo.Header[7];
			SetFontName();
			ColorPrint.Visibility = (bTimeSpace ? Visibility.Visible : Visibility.Hidden);
			mapscale.Visibility = (bTimeSpace ? Visibility.Hidden : Visibility.Visible);
			TSScale.Visibility = (bTimeSpace ? Visibility.Visible : Visibility.Hidden);
			VFit.IsChecked = mPrintingSetupPrintInfo.mTimeSpaceMapScale == eMapScale.msFitHorz;
			VFixed.IsChecked = mPrintingSetupPrintInfo.mTimeSpaceMapScale == eMapScale.msFixed;
			// The checkbox is inverted: checked means tsSquashShort is absent from the options.
			VExpand.IsChecked = !((CoreNetwork)net).TSShowOptions.Contains(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsSquashShort);
			ColorPrint.IsChecked = ((CoreNetwork)net).TSShowOptions.Contains(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsPrintColor);
			Pages.Value = mPrintingSetupPrintInfo.mPagesFitOn;
			VertScale.Decimal = ((CoreNetwork)net).MetDec();
			VertScale.Value = ((CoreNetwork)net).mTimeSpaceVertScale;
			if (((CoreNetwork)net).mIsMetric)
			{
				// Only metric changes this label; otherwise it keeps the text set in the designer.
				Label2.Content = "m / in";
			}
			SFixed.IsChecked = mPrintingSetupPrintInfo.mMapScale == eMapScale.msFixed;
			SWidth.IsChecked = mPrintingSetupPrintInfo.mMapScale == eMapScale.msFitHorz;
			SHeight.IsChecked = mPrintingSetupPrintInfo.mMapScale == eMapScale.msFitVert;
			SetScale();
			ShowDialog();
			// Any other result, such as cancel, skips the write-back and the ini save.
			if (ModalResult == TModalResult.mrOk || ModalResult == TModalResult.mrPrintPreview || ModalResult == TModalResult.mrSwitchToTS)
			{
				if (ModalResult == TModalResult.mrPrintPreview)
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
				// In time-space mode only the time-space fields and network options change and
				// mMapScale is kept; in map mode only mMapScale changes.
				if (bTimeSpace)
				{
					// If neither radio is checked, mTimeSpaceMapScale keeps its loaded value.
					if (VFit.IsChecked == true)
					{
						mPrintingSetupPrintInfo.mTimeSpaceMapScale = eMapScale.msFitHorz;
					}
					else if (VFixed.IsChecked == true)
					{
						mPrintingSetupPrintInfo.mTimeSpaceMapScale = eMapScale.msFixed;
					}
					mPrintingSetupPrintInfo.mPagesFitOn = Pages.Value;
					if (VExpand.IsChecked == true)
					{
						((CoreNetwork)net).TSShowOptions.Exclude(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsSquashShort);
					}
					else
					{
						((CoreNetwork)net).TSShowOptions.Include(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsSquashShort);
					}
					if (ColorPrint.IsChecked == true)
					{
						((CoreNetwork)net).TSShowOptions.Include(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsPrintColor);
					}
					else
					{
						((CoreNetwork)net).TSShowOptions.Exclude(SynchroStudioCore.Common.SupportClasses.sTSSetOptsEnum.tsPrintColor);
					}
					((CoreNetwork)net).mTimeSpaceVertScale = (short)VertScale.Value;
				}
				else if (SHeight.IsChecked == true)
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
				result = true;
				// Saved only after every control value has been copied, so the ini matches what
				// was accepted.
				mPrintingSetupPrintInfo.WriteToIni(net);
			}
			return result;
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

		private void PrintPreview_Click(object sender, RoutedEventArgs e)
		{
			// Print Preview counts as accepted: the settings are saved and mIsPrintPreview becomes
			// true.
			ModalResult = SynchroStudioCore.Common.SupportClasses.TModalResult.mrPrintPreview;
			Close();
		}
	}
}
