/*
 * Runs a modal dialog that shows the network on a map panel and lets the user set a world anchor
 * point by typing it or by clicking the map. Show stores the network and derives the panel's
 * position and scale. It then loads gNetManager.mBingMapAnchorPoint into the edits and opens the
 * dialog. The panel's Loaded event positions and paints the view from that state, so Show must run
 * first. The edits hold coordinates times 10, and OK divides by 10 when writing back.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics.Enums;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Views
{
	public partial class TSIM_SetMapAnchorWnd : Window, System.Windows.Markup.IComponentConnector
	{
		internal int scleSynchro;
		internal PointInfo mSceneReferencePoint;
		internal TSNetwork net;

		public TSIM_SetMapAnchorWnd()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Refreshes the network extents, then copies them into the rectangle with top taken from
		/// the maximum Y and bottom from the minimum; unView differs for metric and imperial
		/// networks.
		/// </summary>
		public void MapPanel1FindExts(object Sender, ref RectInfo r, ref int unView)
		{
			net.FindExts();
			r.L = net.mNetMinX;
			r.r = net.mNetMaxX;
			r.t = net.mNetMaxY;
			r.b = net.mNetMinY;
			if (net.mIsMetric)
				unView = 20000;
			else
				unView = 8000;
		}

		/// <summary>
		/// Clears the Direct2D canvas to the first terrain colour and creates the scene if none
		/// exists. It then paints with a world mapping whose divisor and four bounds are multiplied
		/// by 10, so a left bound of 123 becomes 1230. If there is still no scene, only the
		/// background is drawn; the panel is finished and marked not invalid either way.
		/// </summary>
		public void PaintBitmapScale()
		{
			WorldInfo winfo = new WorldInfo();
			WorldInfo winfoScreen = new WorldInfo();
			Rect destRect = new Rect();

			var dd = MapPanel1.direct2DCanvas;
			MapPanel1.SetWorldToScreenMapping(ref winfoScreen);
			winfoScreen.mWorldOutputHandle.canvas = dd;

			destRect.X = 0;
			destRect.Y = 0;
			destRect.Width = MapPanel1.mMapPanelImage.Width;
			destRect.Height = MapPanel1.mMapPanelImage.Height;
			dd.D2dContext.Clear(Direct2DImage.ColorToRawColor((ColorExtensions.IntToColor(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0]))));
			if (NetManagerHelper.gNetManager.NetworkScene == null)
				NetManagerHelper.gNetManager.CreateScene(false);
			if (NetManagerHelper.gNetManager.NetworkScene != null)
			{
				winfo = winfoScreen;
				winfo.mWorldToOutputDiv = winfo.mWorldToOutputDiv * 10;
				winfo.mWorldLeft = Convert.ToInt32(Math.Round(Convert.ToDouble(winfoScreen.mWorldLeft * 10), MidpointRounding.ToEven));
				winfo.mWorldRight = Convert.ToInt32(Math.Round(Convert.ToDouble(winfoScreen.mWorldRight * 10), MidpointRounding.ToEven));
				winfo.mWorldTop = Convert.ToInt32(Math.Round(Convert.ToDouble(winfoScreen.mWorldTop * 10), MidpointRounding.ToEven));
				winfo.mWorldBottom = Convert.ToInt32(Math.Round(Convert.ToDouble(winfoScreen.mWorldBottom * 10), MidpointRounding.ToEven));

				NetManagerHelper.gNetManager.NetworkScene.PaintScene(winfo, dd, 13, Colors.Transparent);
			}

			MapPanel1.FinishDraw();
			MapPanel1.Invalid = false;
		}

		public void MapPanel1ZoomMap(object Sender, PointInfo pt, int scle)
		{
			PaintBitmapScale();
		}

		public void ZoomInBtnClick(object Sender, RoutedEventArgs e)
		{
			MapPanel1.ZoomOutClick(Sender);
		}

		public void ZoomOutBtnClick(object Sender, RoutedEventArgs e)
		{

			MapPanel1.ZoomInClick(Sender);
		}

		

		public void ZoomAllClick(object Sender, RoutedEventArgs e)
		{
			MapPanel1.ZoomAll();
		}

		public void ZoomWinClick(object Sender, RoutedEventArgs e)
		{
			MapPanel1.SetLineStat(eLineStat.lsZoomWin, SynMapAnchorFrmUnit.zeroPt);
		}

		/// <summary>
		/// Shows the scale as GetScle() times 25 and accepts a value within the bounds passed to
		/// GetLong: 150 to 36000 metric, 50 to 12000 in feet. It then zooms to that value divided
		/// by 25 with integer division, so a parsed 1010 gives 40. Cancelling leaves the zoom
		/// unchanged.
		/// </summary>
		public void ZoomScaleClick(object Sender, RoutedEventArgs e)
		{
			string scaleText = String.Empty;
			int scle = 0;
			bool valid;
			if (net.mIsMetric)
			{
				scle = MapPanel1.GetScle() * 25;
				scaleText = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(scle, 1);

				if (this.InputQuery(SynchroStudioCore.Synchro.Models.SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Meters per Inch", ref scaleText, false))
				{
					scle = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.GetLong(scaleText, 1, 150, 36000, out valid);
					MapPanel1.DoZoomScale(scle / 25);
				}
			}
			else
			{
				scle = MapPanel1.GetScle() * 25;
				scaleText = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.formatDecL(scle, 0);

				if (this.InputQuery(SynchroStudioCore.Synchro.Models.SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Feet per Inch", ref scaleText, false))
				{
					scle = SynchroStudioCore.Common.SupportClasses.GrapHelpUnitUnit.GetLong(scaleText, 0, 50, 12000, out valid);
					MapPanel1.DoZoomScale(scle / 25);
				}
			}
		}

		public void ZoomPrevClick(object Sender, RoutedEventArgs e)
		{
			MapPanel1.ZoomPrevClick(Sender);
		}

		/// <summary>
		/// Zoom-window states check only ZoomWin and hand states only HandTool, leaving the other
		/// toggle as it was; any other state clears both.
		/// </summary>
		public void MapPanel1SetStatus(object Sender, eLineStat ls, string stat, Color clr, bool bSetStat)
		{
			switch (ls)
			{
				case eLineStat.lsZoomWin:
				case eLineStat.lsZoomWinActive:
					ZoomWin.IsChecked = true;
					break;
				case eLineStat.lsHandSelectActive:
				case eLineStat.lsHandSelect:
					HandTool.IsChecked = true;
					break;
				default:
					ZoomWin.IsChecked = false;
					HandTool.IsChecked = false;
					break;
			}
		}

		/// <summary>
		/// NodeInPoint returning 0 counts as no hit; on a hit the node's point replaces the click
		/// point, so the anchor snaps to that node.
		/// </summary>
		public void MapPanel1MouseDown(object Sender, eLineStat ls, MouseButton Button, PointInfo pt, System.Windows.Point devPT)
		{
			int index = 0;
			index = net.NodeInPoint(pt);
			if (index > 0)
			{
				pt = net.NetNode(index).mCNodePoint;
			}

			mWorldXEdit.Value = pt.x * 10;
			mWorldYEdit.Value = pt.y * 10;
		}

		/// <summary>
		/// Ctrl+C centres, Ctrl+S opens the scale prompt, and W starts a zoom window even without
		/// modifiers; every key is then passed on to the panel.
		/// </summary>
		public void FormKeyDown(object Sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.C:
					if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
					{
						MapPanel1.SetLineStat(eLineStat.lsCenter, SynMapAnchorFrmUnit.zeroPt);
					}
					break;
				case Key.S:
					if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
					{
						ZoomScaleClick(this, new RoutedEventArgs());
					}
					break;
				case Key.W:
					ZoomWinClick(this, new RoutedEventArgs());
					break;
			}

			MapPanel1.CheckKeyDown(Sender, ref e);
		}

		/// <summary>
		/// Switches only between hand select and pointer; any other state, including the active
		/// hand state, goes to hand select.
		/// </summary>
		public void HandToolClick(object Sender, RoutedEventArgs e)
		{
			if (MapPanel1.LineStat == eLineStat.lsHandSelect)
			{
				MapPanel1.SetLineStat(eLineStat.lsPointer, SynMapAnchorFrmUnit.zeroPt);
			}
			else
			{
				MapPanel1.SetLineStat(eLineStat.lsHandSelect, SynMapAnchorFrmUnit.zeroPt);
			}
		}

		/// <summary>
		/// Reads net, the reference point and the scale, so it depends on Show having set them
		/// first.
		/// </summary>
		private void ShowSynchro()
		{
			RectInfo r = new RectInfo();

			r.L = net.mNetMinX;
			r.r = net.mNetMaxX;
			r.t = net.mNetMaxY;
			r.b = net.mNetMinY;


			MapPanel1.SetPos(mSceneReferencePoint, scleSynchro);
			MapPanel1.SetRange(r);

			PaintBitmapScale();
		}

		public bool Show(TSNetwork a_net)
		{
			bool b = false;
			int i = 0;

			net = a_net;
			b = false;
			linecalc6Unit.pt2to3(ref mSceneReferencePoint, net.mNetworkScreenPoint);
			scleSynchro = net.mFeetPer4Points * 3;
			i = 1;
			if (net.mIsMetric)
			{
				i = 2;
			}
			mWorldXEdit.Decimal = i;
			mWorldYEdit.Decimal = i;
			// The anchor is loaded only when both coordinates differ from SIM_INVALID_INTEGER;
			// otherwise, or on overflow, both edits start at 0.
			if ((NetManagerHelper.gNetManager.mBingMapAnchorPoint.X != GrapHelpUnitUnit.SIM_INVALID_INTEGER) && (NetManagerHelper.gNetManager.mBingMapAnchorPoint.Y != GrapHelpUnitUnit.SIM_INVALID_INTEGER))
			{
				try
				{
					mWorldXEdit.Value = (int)NetManagerHelper.gNetManager.mBingMapAnchorPoint.X * 10;
					mWorldYEdit.Value = (int)NetManagerHelper.gNetManager.mBingMapAnchorPoint.Y * 10;
				}
				catch (OverflowException)
				{
					mWorldXEdit.Value = 0;
					mWorldYEdit.Value = 0;
				}
			}
			else
			{
				mWorldXEdit.Value = 0;
				mWorldYEdit.Value = 0;
			}
			if (net.mIsMetric)
			{
				Label3.Content = "World Coordinates (m)";
			}
			else
			{
				Label3.Content = "World Coordinates (ft)";
			}
		
			// Only an OK result writes the anchor back and returns true. An edit value of 12345
			// gives 1234.5, which rounds to even as 1234, while 12355 gives 1236.
			if (ShowDialog()==true)
			{
				NetManagerHelper.gNetManager.mBingMapAnchorPoint.X = (int) Math.Round(this.mWorldXEdit.Value / 10.0, MidpointRounding.ToEven);
				NetManagerHelper.gNetManager.mBingMapAnchorPoint.Y = (int) Math.Round(this.mWorldYEdit.Value / 10.0, MidpointRounding.ToEven);
				b = true;
			}
			Close();
			return b;
		}

		private void MapPanel1_Loaded(object sender, RoutedEventArgs e)
		{
			ShowSynchro();
		}

		/// <summary>
		/// Setting DialogResult to true is what makes ShowDialog in Show return true.
		/// </summary>
		private void OK_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			Close();
		}
	}
}
