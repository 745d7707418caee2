/*
 * Shows the current network in a secondary map window with its own zoom, pan and pin controls. The
 * constructor hooks MapPanel's extent and zoom callbacks to this window. FormCreate loads the
 * project's current network into _net. Zooms on the panel lead back to PaintViewport, which draws
 * the shared network scene. Closing removes the window from the main form's viewport list.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;


namespace SynchroStudio.Synchro.Views
{
	public partial class SynViewportFrm : Window
	{
		/// <summary>
		/// Pin state; Topmost is switched on only when the window loses keyboard focus.
		/// </summary>
		public bool _isTopMost;
		internal SynNetwork _net;

		public SynViewportFrm()
		{
			InitializeComponent();
			MapPanel.OnFindExts = MapPanelFindExts;
			MapPanel.OnZoomMap = MapPanelZoomMap;
		}

		/// <summary>
		/// Reports the network extents to MapPanel, with top as the largest Y and bottom as the
		/// smallest. unView is 20000 for metric networks and 8000 otherwise.
		/// </summary>
		public void MapPanelFindExts(object Sender, ref RectInfo r, ref int unView)
		{
			_net.FindExts();
			r.L  = _net.mNetMinX;
			r.r  = _net.mNetMaxX;
			r.t  = _net.mNetMaxY;
			r.b  = _net.mNetMinY;
			
			if (_net.mIsMetric)
				unView = 20000;
			else
				unView = 8000;
		}
		
		public void sbZoomAllClick(object Sender, RoutedEventArgs e)
		{
			MapPanel.ZoomAll();
			
		}

		public void PaintViewport()
		{
			var wo              = new WorldInfo();
			var networkCanvasWindow = new Rect();

			var d2dImg = MapPanel.direct2DCanvas;
			MapPanel.SetWorldToScreenMapping(ref wo);
			wo.mWorldOutputHandle.canvas = d2dImg;

			networkCanvasWindow.Width  = MapPanel.mMapPanelImage.Width;
			networkCanvasWindow.Height = MapPanel.mMapPanelImage.Height;

			// Clear surface.
			d2dImg.D2dContext.Clear(Direct2DImage.ColorToRawColor(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0].IntToColor()));

			// The scene is created on first paint; if it is still null afterwards, only the
			// background is drawn.
			if (NetManagerHelper.gNetManager.NetworkScene == null)
				NetManagerHelper.gNetManager.CreateScene(false);

			if (NetManagerHelper.gNetManager.NetworkScene != null)
			{
				var wsz = wo;

				// The divisor and all four world edges are multiplied by 10, keeping the same
				// mapping in a finer unit; for example, a left edge of 123 becomes 1230.
				wsz.mWorldToOutputDiv = wsz.mWorldToOutputDiv * 10; // Must have larger precision for 2D.
				wsz.mWorldLeft   = (int)Math.Round(Convert.ToDouble(wo.mWorldLeft * 10), MidpointRounding.ToEven);
				wsz.mWorldRight  = (int)Math.Round(Convert.ToDouble(wo.mWorldRight * 10), MidpointRounding.ToEven);
				wsz.mWorldTop    = (int)Math.Round(Convert.ToDouble(wo.mWorldTop * 10), MidpointRounding.ToEven);
				wsz.mWorldBottom = (int)Math.Round(Convert.ToDouble(wo.mWorldBottom * 10), MidpointRounding.ToEven);

				NetManagerHelper.gNetManager.NetworkScene.PaintScene(wsz, d2dImg, 13, Colors.Transparent);
			}

			MapPanel.FinishDraw();
			// Marks the panel as up to date once drawing is finished.
			MapPanel.Invalid = false;
		
		}
		public void MapPanelZoomMap(object Sender, PointInfo pt, int scle)
		{
			PaintViewport();
		}
		
		public void sbZoomInClick(object Sender, RoutedEventArgs e)
		{
			MapPanel.ZoomInClick(Sender);
			
		}
		
		public void sbZoomOutClick(object Sender, RoutedEventArgs e)
		{
			MapPanel.ZoomOutClick(Sender);
			
		}
		
		public void sbHandClick(object Sender, RoutedEventArgs e)
		{
			if (MapPanel.LineStat == eLineStat.lsPan)
			{
				// Became a pointer
				MapPanel.SetLineStat(eLineStat.lsReady, SynViewportFrmUnit.zeroPt);
			}
			else
			{
				// Became a hand
				MapPanel.SetLineStat(eLineStat.lsPan, SynViewportFrmUnit.zeroPt);
			}
			
		}
		
		public void FormCreate(object Sender, RoutedEventArgs e)
		{
			_net = (SynNetwork)SynchroDesktopSession.ProjectModel.CurrentNet;
		}
		
		public void sbZoomWinClick(object Sender, RoutedEventArgs e)
		{
			MapPanel.SetLineStat(eLineStat.lsZoomBox1, SynViewportFrmUnit.zeroPt);
		}
		
		/// <summary>
		/// Shows GetScle() times 25 as meters or feet per inch, and zooms to the entered value
		/// divided by 25 using integer division: a scale of 40 shows 1000, and an entry of 1010
		/// zooms to 40. GetLong gets bounds of 150 and 36000 for meters, or 50 and 12000 for feet.
		/// </summary>
		public void sbZoomScaleClick(object Sender, RoutedEventArgs e)
		{
			string s = string.Empty;
			int val = 0;
			bool rc;
			
			if (_net.mIsMetric)
			{
				val = MapPanel.GetScle() * 25;

				s = Convert.ToString(GrapHelpUnitUnit.formatDecL(val, 1));
				rc = this.InputQuery(Convert.ToString(SynNetworkSModel.AppTitle()), "Scale Map.  Enter Number of Meters per Inch", ref s, false);
				if (rc)
				{
					val = GrapHelpUnitUnit.GetLong(s, 1, 150, 36000, out rc);
					MapPanel.DoZoomScale(val / 25);
				}
			}
			else
			{
				val = MapPanel.GetScle() * 25;
				s = Convert.ToString(GrapHelpUnitUnit.formatDecL(val, 0));
				rc = this.InputQuery(Convert.ToString(SynNetworkSModel.AppTitle()), "Scale Map.  Enter Number of Feet per Inch", ref s, false);
				if (rc)
				{
					val = GrapHelpUnitUnit.GetLong(s, 0, 50, 12000, out rc);
					MapPanel.DoZoomScale(val / 25);
				}
			}
		
		}
		
		public void FormMouseWheel(object Sender, MouseWheelEventArgs e)
		{
			// A negative delta zooms out and any other zooms in; marking the event handled keeps
			// the wheel from reaching other handlers.
			if (e.Delta < 0)
				MapPanel.ZoomOutClick(Sender);
			else
				MapPanel.ZoomInClick(Sender);
			
			e.Handled = true;
		}
		

		
		public void FormClose(object Sender, EventArgs e)
		{
			int i = 0;
			
			if (SynMainFrmModel.frmSynchroMain != null)
			{
				// Walks FViewPorts backwards so that Delete(i) does not shift entries still to be
				// visited; every entry referring to this window is removed.
				i = SynMainFrmModel.frmSynchroMain.FViewPorts.Count  - 1;
				while (i >= 0)
				{
					if ((SynViewportFrm)SynMainFrmModel.frmSynchroMain.FViewPorts.Objects[i].Value == this)
						SynMainFrmModel.frmSynchroMain.FViewPorts.Delete(i);
					
					i -= 1;
				}
				
				SynMainFrmModel.frmSynchroMain.DoCheckViewportMenuStatus();
			}
		}
		
		/// <summary>
		/// Turning the pin off clears Topmost at once; turning it on only sets the flag.
		/// </summary>
		public void sbPinClick(object Sender, RoutedEventArgs e)
		{
			if (!_isTopMost)
			{
				_isTopMost = true;
			}
			else
			{
				_isTopMost = false;
				Topmost = false;
			}
		}
		
		private int Max(int I, int J)
		{
			int
			Max = 0;
			
			if (I > J)
				Max = I;
			else
				Max = J;
			
			return Max;
		}
		
		private int Min  (int I, int J)
		{
			int
			Min = 0;
			
			if (I < J)
				Min = I;
			else
				Min = J;
			return Min;
		}
		


		/// <summary>
		/// Zooms to the box around li, adding a margin of 300 (metric) or 100 on each side. Despite
		/// their names, newWidth and newx2 hold the smaller and larger X, and newHeight and newy2
		/// the smaller and larger Y. The scale is the larger of MulDiv(extent + 2 * margin, 4,
		/// panel pixels) over both axes, so both fit: X from 0 to 1000 with margin 100 on a
		/// 600-pixel panel gives 1200 * 4 / 600 = 8.
		/// </summary>
		public void AddToViewport(LineInfo li)
		{
			var
			                LowerLeft    = default(PointInfo);

			var
			                UpperRight   = default(PointInfo);

			var
			                zoomPt       = default(PointInfo);

			RectInfo
			                extRect      = default(RectInfo);

			int
			                newMargin    = 0;

			int
			                NewScle      = 0;

			int
			                newWidth     = 0;

			int
			                newHeight    = 0;
			
			UpperRight.x = Math.Min(li.x1, li.x2);
			UpperRight.y = Math.Max(li.y1, li.y2);
			zoomPt.x     = Math.Max(li.x1, li.x2);
			zoomPt.y     = Math.Min(li.y1, li.y2);
			
			
			newWidth     = UpperRight.x;
			var
			                newx2        = zoomPt.x;
			newHeight    = zoomPt.y;
			var
			                newy2        = UpperRight.y;
			
			if (_net.mIsMetric)
			{
				newMargin = 300;
			}
			else
			{
				newMargin = 100;
			}
			
			NewScle         = Max(DelphiFunctions.MulDiv(newx2 - newWidth + newMargin * 2, 4, (int)MapPanel.ActualWidth), DelphiFunctions.MulDiv(newy2 - newHeight + newMargin * 2, 4, (int)MapPanel.ActualHeight));
			extRect.L       = _net.mNetMinX;
			extRect.r       = _net.mNetMaxX;
			extRect.t       = _net.mNetMaxY;
			extRect.b       = _net.mNetMinY;
			// SetPos receives the left edge minus the margin and the top edge plus the margin.
			LowerLeft.x     = newWidth - newMargin;
			LowerLeft.y     = newy2 + newMargin;
			MapPanel.SetPos(LowerLeft, NewScle);
			MapPanel.SetRange(extRect);
			MapPanel.FinishDraw();
		}
		
		public void Redraw()
		{
			PaintViewport();
		}
		private void Window_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (_isTopMost == true)
				Topmost = true;
		}
		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			MapPanel.Resize(sender, e);

			// Redraws only after the window has loaded.
			if (IsLoaded)
			{
				Redraw();
			}
		}

	}
}
