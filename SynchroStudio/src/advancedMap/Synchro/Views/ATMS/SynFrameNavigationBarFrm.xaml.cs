/*
 * Navigation toolbar for a signal's property forms. InitFrame stores the signal and lays out the
 * direction buttons. Clicking a button turns its control name into a direction value d and reopens
 * the current property form for that direction. UpdateToolBar hides the buttons for approaches
 * with no adjacent node, and packs the remaining visible buttons from left to right.
 */
using System.Windows;
using System.Windows.Controls;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views.ATMS
{
    /// <summary>
    /// Interaction logic for SynFrameNavigationBarFrm.xaml
    /// </summary>
    public partial class SynFrameNavigationBarFrm : UserControl
    {
		internal SynSignal fNode;

		public SynFrameNavigationBarFrm()
		{
                InitializeComponent();
		}

		public void CloseBoxClick(object Sender, RoutedEventArgs e)
		{
				SynMainFrmModel.frmSynchroMain.OpenMapView();
		}

		public void GotoD(int d)
		{
			TFormView viewKind;
			CoreNode signal;

			signal = fNode;
			// When d is 5, the signal form is opened first, and the checks below still run for 5.
			if (d == 5)
			{
				SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(eChildWindow.childSignalForm, signal.mNodeId, 0, true, TFormView.fvSidePanel);
			}

			// A direction with no adjacent node returns here, so no form opens for it; d == 0
			// skips this check.
			if (d > 0 && signal.GetAdjacentNodeId(d) == 0)
			{
				return;
			}

			viewKind = TFormView.fvSidePanel;
			// A d of 0 toggles the layout: the form opens full screen when it is currently in the
			// side panel, and in the side panel otherwise.
			if (d == 0)
			{
				if (SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen)
				{
					viewKind = TFormView.fvSidePanel;
				} else
				{
					viewKind = TFormView.fvFullScreen;
				}
			}

			SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetCurFormType(), 
				signal.mNodeId, d, true, viewKind);
		}

		public void HandleSBClick(object Sender, RoutedEventArgs e)
		{
			int d = 0;
			d = GrapHelpUnitUnit.dVal(((Control)Sender).Name);
			GotoD(d);
		}

		public void HCM6thModeTabControlChange(object Sender, RoutedEventArgs e)
		{
			// Only tabs 1 and 2 open timing forms; other indices do nothing.
			if (HCM6thModeTabControl.SelectedIndex == 1)
			{
				SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.childSignalTimingDataForm);
			} else if (HCM6thModeTabControl.SelectedIndex == 2)
			{
				SynMainFrmModel.frmSynchroMain.DoShowPropForm(eChildWindow.childNEMATimingDataForm);
			}
		}

		public void InitFrame(SynSignal aNode)
		{
			fNode = aNode;
			UpdateToolBar();
		}

		public void UpdateToolBar()
		{
			CoreNode signal;
			Control btnView;
			int newLeftMargin = 0;
			int Idx = 0;
			int approachID = 0;
			signal = fNode;
			// SB4's left margin is the starting x position. Each visible button is placed at the
			// current x, which then advances by that button's width, so hidden buttons leave no
			// gap. For example, starting at 10 with two visible 30-wide buttons gives positions 10
			// and 40.
			btnView = (Control)FindName("SB4");
			newLeftMargin = (int)btnView.Margin.Left;
			// This covers report columns 1 to 9 in the order given by ReportColumnApproachId.
			for (Idx = 1; Idx <= 9; Idx++)
			{
				approachID = GrapHelpUnitUnit.ReportColumnApproachId(Idx);
				// Approach id 5 is skipped, so its button keeps its existing visibility and
				// margin.
				if (approachID != 5)
				{
					btnView = (Control)FindName("SB" + GrapHelpUnitUnit.dStr(approachID));
					// With no signal set, every button handled here is hidden.
					if (signal == null || signal.GetAdjacentNodeId(approachID) == 0)
					{
						btnView.Visibility = Visibility.Hidden;
					} else
					{
						btnView.Visibility = Visibility.Visible;
						btnView.Margin = new Thickness {
							Left = newLeftMargin,
							Top = btnView.Margin.Top,
							Right = btnView.Margin.Right,
							Bottom = btnView.Margin.Bottom
						};
						newLeftMargin = (int)(newLeftMargin + btnView.Width);
					}
				}
			}
		}
	}
}
