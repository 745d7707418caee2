/*
 * A modal WPF dialog that places a background (a JPEG image, or a DXF or SHP drawing loaded as a
 * scene) in the Synchro network's world coordinates. One map panel switches between drawing the
 * network and drawing the background, and it keeps a separate zoom scale and centre for each view.
 * The user picks a base point and measures a known length on each view; clicks are handled by the
 * state held in mode. Show is the entry point: it sets net and mBitmapBackObj, loads the
 * background and fills the edits before ShowDialog. On OK it turns the edit values into a world
 * scale per unit and an origin and writes them to the background object.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models;
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SynchroStudio.Synchro.Views
{
	public partial class SynBitmapFrm : Window
	{
		/// <summary>
		/// Zoom scale to restore when switching back to the background view; it is saved by
		/// ShowSynchro and applied by ShowBitmap.
		/// </summary>
		internal int scleBitmap;
		/// <summary>
		/// Zoom scale to restore when switching back to the network view; it is saved by ShowBitmap
		/// and applied by ShowSynchro.
		/// </summary>
		internal int scleSynchro;
		internal SynchroStudioCore.Common.SupportClasses.PointInfo mBitmapReferencePoint;
		internal SynchroStudioCore.Common.SupportClasses.PointInfo mSceneReferencePoint;
		/// <summary>
		/// First point of a two-click length measurement, kept between the mtBLength1/mtWLength1
		/// click and the second click.
		/// </summary>
		internal SynchroStudioCore.Common.SupportClasses.PointInfo pnt1;
		internal SynchroStudioCore.Synchro.SynNetwork net;
		/// <summary>
		/// True while the panel shows the background and false while it shows the network;
		/// painting, extents and click snapping all branch on it.
		/// </summary>
		internal bool bShowBitmap;
		/// <summary>
		/// Current pick state; each mouse click on the panel is read according to this value.
		/// </summary>
		internal SynchroStudioCore.Common.SupportClasses.eMode mode;
		internal SynchroStudioCore.Graphics.TBackObj mBitmapBackObj;

		public readonly string ImageUnitsLabelText = "Pixels:";

		public readonly string SHPUnitsLabelText = "SHP Units:";

		public readonly string DXFUnitsLabelText = "DXF Units:";

		public SynBitmapFrm()
		{
			this.InitializeComponent();
			// Panel callbacks route extents, redraws, tool status and clicks back into this form.
			MapPanel1.OnFindExts = MapPanel1FindExts;
			MapPanel1.OnZoomMap = MapPanel1ZoomMap;
			MapPanel1.OnSetStatus = MapPanel1SetStatus;
			MapPanel1.OnMapMouseDown = MapPanel1MouseDown;
		}

		/// <summary>
		/// Supplies the zoom-all extents for whichever view is shown. For the network it recomputes
		/// the network bounds, with top taken from the max Y. For the background it uses the
		/// background's own extents and returns zero for unView.
		/// </summary>
		public void MapPanel1FindExts(object Sender, ref RectInfo r, ref int unView)
		{
			var backgroundGraphics = SynchroDesktopSession.ProjectModel.BackObjectsManager.GetGraphicsObject(mBitmapBackObj) as WPFBackgroundObject;
			if (!bShowBitmap)
			{
				net.FindExts();
				r.L = net.mNetMinX;
				r.r = net.mNetMaxX;
				r.t = net.mNetMaxY;
				r.b = net.mNetMinY;
				if (net.mIsMetric)
				{
					unView = 20000;
				}
				else
				{
					unView = 8000;
				}
			}
			else
			{
				r = GetBackObjectExtents(backgroundGraphics);
				unView = 0;
			}
		}
		/// <summary>
		/// Redraws the panel for the current view. It clears the panel to the first terrain colour
		/// and then draws either the background or the network scene. FinishDraw then presents the
		/// result and the panel is marked valid.
		/// </summary>
		public void PaintBitmapScale()
		{
			WorldInfo specificWorld = new WorldInfo();
			PointInfo localOrigin = new PointInfo();
			WorldInfo worldToScreen = new WorldInfo();
			Direct2DImage direct2DImage = MapPanel1.direct2DCanvas;
			var backgroundGraphics = SynchroDesktopSession.ProjectModel.BackObjectsManager.GetGraphicsObject(mBitmapBackObj) as WPFBackgroundObject;

			MapPanel1.SetWorldToScreenMapping(ref worldToScreen);
			worldToScreen.mWorldOutputHandle.canvas = direct2DImage;
			direct2DImage.D2dContext.Clear(Direct2DImage.ColorToRawColor(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0].IntToColor()));

			if (bShowBitmap)
			{
				localOrigin.x = 0;
				localOrigin.y = 0;

				// DXF/SHP backgrounds carry a scene and are drawn through PaintBackObj; plain
				// images are drawn as a bitmap at the world origin with a factor of 1.
				if (backgroundGraphics.BackObjScene != null)
				{
					direct2DImage.PaintBackObj(worldToScreen, net.mIsMetric, backgroundGraphics.Model.mBackObjFilename, backgroundGraphics);
				}
				else
				{
					Direct2DExtensions.DrawBitmap(worldToScreen, direct2DImage, localOrigin, 1, backgroundGraphics.BackObjPicture);
				}
			}
			else
			{
				if (NetManagerHelper.gNetManager.NetworkScene == null)
				{
					// The network scene is created on demand, and drawing is skipped if it still
					// does not exist.
					NetManagerHelper.gNetManager.CreateScene(false);
				}

				if (NetManagerHelper.gNetManager.NetworkScene != null)
				{
					specificWorld = worldToScreen;

					//the FinishDraw function of panel has done a divisor /10 (check panel1alt), we will need to set the 10 back since testscene already take care of this division

					specificWorld.mWorldToOutputDiv *= 10;
					specificWorld.mWorldLeft = (int)Math.Round(Convert.ToDouble(worldToScreen.mWorldLeft * 10), MidpointRounding.ToEven);
					specificWorld.mWorldRight = (int)Math.Round(Convert.ToDouble(worldToScreen.mWorldRight * 10), MidpointRounding.ToEven);
					specificWorld.mWorldTop = (int)Math.Round(Convert.ToDouble(worldToScreen.mWorldTop * 10), MidpointRounding.ToEven);
					specificWorld.mWorldBottom = (int)Math.Round(Convert.ToDouble(worldToScreen.mWorldBottom * 10), MidpointRounding.ToEven);

					NetManagerHelper.gNetManager.NetworkScene.PaintScene(specificWorld, direct2DImage, 13, System.Windows.Media.Colors.Transparent);
				}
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
			MapPanel1.ZoomInClick(Sender);
		}

		public void ZoomOutBtnClick(object Sender, RoutedEventArgs e)
		{
			MapPanel1.ZoomOutClick(Sender);
		}

		public void ZoomAllClick(object Sender, RoutedEventArgs e)
		{
			MapPanel1.ZoomAll();
		}

		public void ZoomWinClick(object Sender, RoutedEventArgs e)
		{
			// Arms the panel's first zoom-box state; MapPanel1SetStatus then checks the ZoomWin
			// button.
			MapPanel1.SetLineStat(eLineStat.lsZoomBox1, SynBitmapFrmUnit.zeroPt);
		}

		/// <summary>
		/// Asks for a map scale in world units per inch. The panel scale is multiplied by 25 for
		/// display, and the entered value is divided by 25 again before zooming. Metric uses one
		/// decimal and the range arguments 150–36000; feet uses no decimals and 50–12000.
		/// Cancelling the prompt leaves the zoom unchanged.
		/// </summary>
		public void ZoomScaleClick(object Sender, RoutedEventArgs e)
		{
			string s = string.Empty;
			int scle = 0;
			bool ok;

			if ((net.mIsMetric))
			{
				scle = MapPanel1.GetScle() * 25;

				s = GrapHelpUnitUnit.formatDecL(scle, 1);
				if (ApplicationExtensions.InputQuery(this, SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Meters per Inch", ref s, false))
				{
					scle = GrapHelpUnitUnit.GetLong(s, 1, 150, 36000, out ok);
					MapPanel1.DoZoomScale(scle / 25);
				}
			}
			else
			{
				scle = MapPanel1.GetScle() * 25;

				s = GrapHelpUnitUnit.formatDecL(scle, 0);
				if (ApplicationExtensions.InputQuery(this, SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Feet per Inch", ref s, false))
				{
					scle = GrapHelpUnitUnit.GetLong(s, 0, 50, 12000, out ok);
					MapPanel1.DoZoomScale(scle / 25);
				}
			}
		}

		public void ZoomPrevClick(object Sender, RoutedEventArgs e)
		{
			MapPanel1.ZoomPrevClick(Sender);
		}

		/// <summary>
		/// Keeps the toolbar toggles in step with the panel's tool state. Either zoom-box state
		/// checks ZoomWin, either pan state checks HandTool, and any other state clears both.
		/// </summary>
		public void MapPanel1SetStatus(object Sender, eLineStat ls, string stat, System.Windows.Media.Color clr, bool bSetStat)
		{
			switch (ls)
			{
				case eLineStat.lsZoomBox2: 
				case eLineStat.lsZoomBox1:
					ZoomWin.IsChecked = true;
					return;

				case eLineStat.lsPan:
				case eLineStat.lsPanDrag:
					HandTool.IsChecked = true;
					return;

				default:
					ZoomWin.IsChecked = false;
					HandTool.IsChecked = false;
					return;
			}
		}

		public void Button1Click(object Sender, RoutedEventArgs e)
		{
			Panel1.Content = "Select basepoint on Synchro network.";
			ShowSynchro();
			mode = eMode.mtWBase;
		}

		public void Button2Click(object Sender, RoutedEventArgs e)
		{
			Panel1.Content = "Select basepoint on Bitmap.";

			ShowBitmap();
			mode = eMode.mtBBase;
		}

		/// <summary>
		/// Handles a click according to mode. In the network view the click first snaps to the
		/// centre point of a node hit by it. Base picks write straight into the edits; world values
		/// are stored in tenths, so x=123 is stored as 1230. Length picks take two clicks, and the
		/// second one fills the distance edit and returns to mtNone.
		/// </summary>
		public void MapPanel1MouseDown(object Sender, eLineStat ls, MouseButton Button, PointInfo pt, System.Windows.Point devPt)
		{
			int node = 0;
			double pixels = 0.0;
			int dx = 0, dy = 0;

			if (!bShowBitmap)
			{
				node = net.NodeInPoint(pt);
				if (node > 0)
				{
					pt = net.NetNode(node).mCNodePoint;
				}
			}

			switch (mode)
			{
				case eMode.mtWBase:
					mWorldXEdit.Value = pt.x * 10;
					mWorldYEdit.Value = pt.y * 10;
					break;

				case eMode.mtBBase:
					mBitmapXEdit.Value = pt.x;
					mBitmapYEdit.Value = pt.y;
					break;

				case eMode.mtBLength1:
					pnt1 = pt;
					Panel1.Content = "Select point 2 of 2.";
					mode = eMode.mtBLength2;
					break;

				case eMode.mtWLength1:
					pnt1 = pt;
					Panel1.Content = "Select point 2 of 2.";

					mode = eMode.mtWLength2;
					break;

				case eMode.mtBLength2:
					dx = Math.Abs(pt.x - pnt1.x);
					dy = Math.Abs(pt.y - pnt1.y);

					if (dx > dy)
					{
						// Distance as the larger delta times sqrt(1+(small/large)²), which avoids
						// dividing by zero. Example: dx=30, dy=40 takes the dy branch,
						// 40*sqrt(1+0.5625)=50. If both deltas are 0, pixels stays 0.
						pixels = dx * Math.Sqrt(1 + ((double)dy / (double)dx) * ((double)dy / (double)dx));
					}
					else if (dy > 0)
					{
						pixels = dy * Math.Sqrt(1 + ((double)dx / (double)dy) * ((double)dx / (double)dy));
					}

					mScalePixelsEdit.Value = (int)Math.Round(pixels, MidpointRounding.ToEven);

					Panel1.Content = string.Empty;
					mode = eMode.mtNone;
					break;

				case eMode.mtWLength2:
					dx = Math.Abs(pt.x - pnt1.x);
					dy = Math.Abs(pt.y - pnt1.y);

					if (dx > dy)
					{
						pixels = dx * Math.Sqrt(1 + ((double)dy / (double)dx) * ((double)dy / (double)dx));
					}
					else if (dy > 0)
					{
						pixels = dy * Math.Sqrt(1 + ((double)dx / (double)dy) * ((double)dx / (double)dy));
					}

					// The network distance is stored in tenths to match mScaleFeetEdit's scale, so
					// a measured 50 becomes 500.
					mScaleFeetEdit.Value = (int)Math.Round(pixels * 10, MidpointRounding.ToEven);

					Panel1.Content = string.Empty;
					mode = eMode.mtNone;
					break;
			}

		}

		/// <summary>
		/// Plain W starts a zoom box, Ctrl+C enters copy mode and Ctrl+S opens the scale prompt.
		/// Every key, handled or not, is then passed to the panel.
		/// </summary>
		public void FormKeyDown(object Sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.C:
					if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
					{
						MapPanel1.SetLineStat(eLineStat.lsCopyMode, SynBitmapFrmUnit.zeroPt);
					}
					break;

				case Key.W:
					this.ZoomWinClick(this, null);
					break;

				case Key.S:
					if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
					{
						this.ZoomScaleClick(this, null);
					}
					break;
			}

			MapPanel1.CheckKeyDown(Sender, ref e);
		}

		public void Button3Click(object Sender, RoutedEventArgs e)
		{

			Panel1.Content = "Select point 1 of 2.";

			ShowSynchro();
			mode = eMode.mtWLength1;

		}

		public void Button5Click(object Sender, RoutedEventArgs e)
		{
			Panel1.Content = "Select point 1 of 2.";

			ShowBitmap();
			mode = eMode.mtBLength1;

		}

		public void HandToolClick(object Sender, RoutedEventArgs e)
		{

			// Toggles panning: a second press while panning returns the panel to the ready state.
			if (MapPanel1.LineStat == eLineStat.lsPan)
			{
				MapPanel1.SetLineStat(eLineStat.lsReady, SynBitmapFrmUnit.zeroPt);
			}
			else
			{
				MapPanel1.SetLineStat(eLineStat.lsPan, SynBitmapFrmUnit.zeroPt);
			}

		}

		/// <summary>
		/// Keeps the dialog open and focuses the offending edit when validation fails; otherwise
		/// closes it with a true result.
		/// </summary>
		public void OKClick(object Sender, RoutedEventArgs e)
		{
			Control c = new Control();

			c = ValidateControls();
			if ((c != null))
			{
				c.Focus();
				MessageBox.Show("Invalid or missing Value in Scale Feet ", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
				DialogResult = null;
				return;
			}
			DialogResult = true;
		}

		public void CancelClick(object Sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}

		/// <summary>
		/// Switches the panel to the background view. The network view's scale and centre are
		/// saved, and the background's saved position is restored, only when coming from the
		/// network view. This keeps repeated calls from overwriting the saved background position.
		/// </summary>
		private void ShowBitmap()
		{
			RectInfo r = new RectInfo();
			WPFBackgroundObject backgroundGraphics = SynchroDesktopSession.ProjectModel.BackObjectsManager.GetGraphicsObject(mBitmapBackObj) as WPFBackgroundObject;

			r = GetBackObjectExtents(backgroundGraphics);

			if (!bShowBitmap)
			{
				scleSynchro = MapPanel1.GetScle();
				MapPanel1.GetPoint(ref mSceneReferencePoint);

				MapPanel1.SetPos(mBitmapReferencePoint, scleBitmap);
			}

			MapPanel1.SetRange(r);

			bShowBitmap = true;

			PaintBitmapScale();
		}

		/// <summary>
		/// The mirror of ShowBitmap: it saves the background view's scale and centre and restores
		/// the network's before setting the network bounds as the range.
		/// </summary>
		private void ShowSynchro()
		{
			RectInfo r = new RectInfo();

			r.L = net.mNetMinX;
			r.r = net.mNetMaxX;
			r.t = net.mNetMaxY;
			r.b = net.mNetMinY;

			if (bShowBitmap)
			{
				scleBitmap = MapPanel1.GetScle();
				MapPanel1.GetPoint(ref mBitmapReferencePoint);

				MapPanel1.SetPos(mSceneReferencePoint, scleSynchro);
			}

			MapPanel1.SetRange(r);

			bShowBitmap = false;	

			PaintBitmapScale();
		}

		/// <summary>
		/// Returns the first invalid control, or null if all are valid; the only rule is a nonzero
		/// world distance, since it is the numerator of the scale computed in Show.
		/// </summary>
		private Control ValidateControls()
		{
			Control functionReturnValue;
			functionReturnValue = null;
			if ((mScaleFeetEdit.Value == 0))
			{
				functionReturnValue = mScaleFeetEdit;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Runs the whole dialog and returns true only if the user confirms with OK. Returns false
		/// without showing the dialog if neither a picture nor a scene could be loaded. The dialog
		/// is closed before returning.
		/// </summary>
		public bool Show(SynNetwork a_net, TBackObj a_backObj)
		{
			bool functionReturnValue = false;

			int theDecimals = default(int);
			double backObjLeft = default(double);
			double backObjTop = default(double);
			double mPixelScaleXY = default(double);
			double dInchX = default(double);
			double dInchY = default(double);
			int pixelWidth = 0;
			int pixelHeight = 0;

			net = a_net;
			mBitmapBackObj = a_backObj;
			functionReturnValue = false;

			var backgroundGraphics = SynchroDesktopSession.ProjectModel.BackObjectsManager.GetGraphicsObject(mBitmapBackObj) as WPFBackgroundObject;

			// An image is loaded only if not already in memory, relative to the project folder
			// when a file name exists. DXF and SHP are read into a scene using the network's
			// metric flag.
			if (backgroundGraphics.BackObjPicture == null && mBitmapBackObj.mBackObjType == eBackType.btJPEG)
			{
				backgroundGraphics.LoadBackObjPicture(string.IsNullOrEmpty(net.project.FileName) ? "" : Path.GetDirectoryName(net.project.FileName) + @"\");
			}
			else if (mBitmapBackObj.mBackObjType == eBackType.btDXF)
			{
				backgroundGraphics.ReadBackObjFromDXF(NetManagerHelper.gNetManager.NetIsMetric());
			}
			else if (mBitmapBackObj.mBackObjType == eBackType.btSHP)
			{
				backgroundGraphics.ReadBackObjFromSHP(NetManagerHelper.gNetManager.NetIsMetric());
			}

			if ((backgroundGraphics.BackObjPicture == null && backgroundGraphics.BackObjScene == null))
			{
				SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Failure:", "Background was not loaded!");
				return functionReturnValue;
			}

			if (backgroundGraphics.BackObjScene != null)
			{

				// A bit of a hack here, the DXF and SHX are CAD units not bitmap pixels, so the display needs to be different
				if (mBitmapBackObj.mBackObjType == eBackType.btDXF)
				{
					UnitsLabel.Content = DXFUnitsLabelText;
				}
				else if (mBitmapBackObj.mBackObjType == eBackType.btSHP)
				{
					UnitsLabel.Content = SHPUnitsLabelText;
				}

				// Starting background scale is four times the larger of extent width per panel
				// width and extent height per panel height. Example: a 2000×1000 extent in a
				// 500×400 panel gives max(16, 10)=16.
				scleBitmap = (int)Math.Round(Math.Max(Math.Abs((int)backgroundGraphics.Model.mBackObjRight - (int)backgroundGraphics.Model.mBackObjLeft) * 4 / MapPanel1.Width, Math.Abs((int)backgroundGraphics.Model.mBackObjBottom - (int)backgroundGraphics.Model.mBackObjTop) * 4 / MapPanel1.Height), MidpointRounding.ToEven);
			}
			else
			{
				UnitsLabel.Content = ImageUnitsLabelText;

				scleBitmap = (int)Math.Round(Math.Max(backgroundGraphics.BackObjPicture.PixelWidth * 4 / MapPanel1.Width, backgroundGraphics.BackObjPicture.PixelHeight * 4 / MapPanel1.Height), MidpointRounding.ToEven);
			}

			bShowBitmap = false;
			// The network view starts centred on the network's stored screen point, with a scale
			// derived from its feet-per-4-points value.
			linecalc6Unit.pt2to3(ref mSceneReferencePoint, net.mNetworkScreenPoint);

			// if this is for a scene based background, we need to to use a different multiplier to get the right scale
			scleSynchro = net.mFeetPer4Points * 3;

			// New rule - always metric 2, always feet 1
			theDecimals = 1;
			
			if (net.mIsMetric)
			{
				theDecimals = 2;
			}
			
			mWorldXEdit.Decimal = theDecimals;
			mWorldYEdit.Decimal = theDecimals;
			mScaleFeetEdit.Decimal = theDecimals;

			// The world origin edits start from the background's current left/top, in tenths.
			this.mWorldXEdit.Value = (int)Math.Round(Convert.ToDouble(mBitmapBackObj.BackObjLeft * 10), MidpointRounding.ToEven);
			this.mWorldYEdit.Value = (int)Math.Round(Convert.ToDouble(mBitmapBackObj.BackObjTop * 10), MidpointRounding.ToEven);

			mBitmapXEdit.Value = 0;
			mBitmapYEdit.Value = 0;

			// SHP is scene-based, we just need to provide a factors of 1 and get the correct dimensions
			if (backgroundGraphics.BackObjScene != null)
			{
				mScalePixelsEdit.Value = 1;
				mScaleFeetEdit.Value = mScalePixelsEdit.Value * 10;

				var r = GetBackObjectExtents(backgroundGraphics);
				backgroundGraphics.SetBackObjPosition(mBitmapReferencePoint.x, mBitmapReferencePoint.y, r.r - r.L, r.b - r.t, 1, 1, a_net.mIsMetric);
			}
			else
			{
				mScalePixelsEdit.Value = backgroundGraphics.BackObjPicture.PixelWidth;
				if (mScalePixelsEdit.Value <= 0)
				{
					mScalePixelsEdit.Value = 1;
				}
				// Multiply by 10 since scale is stored in tenths
				mScaleFeetEdit.Value = (int)Math.Round(Convert.ToDouble(mBitmapBackObj.FeetPerPixelX * mScalePixelsEdit.Value *10), MidpointRounding.ToEven);
			}

			if (net.mIsMetric)
			{
				this.Label3.Content = "World Coordinates (m)";
				this.DistLbl.Content = "Meters:";
			}
			else
			{
				this.Label3.Content = "World Coordinates (ft)";
				this.DistLbl.Content = "Feet:";
			}

			if (ShowDialog().GetValueOrDefault())
			{
				if (mScalePixelsEdit.Value <= 0)
				{
					mScalePixelsEdit.Value = 1;

				}
				// Scale is world distance over measured units; both edits hold tenths, so the
				// pixel count is multiplied by 10. Example: 500 (50.0 ft) over 100 pixels gives
				// 500/1000=0.5 per pixel. The sign is then dropped.
				mPixelScaleXY = mScaleFeetEdit.Value / (double)(mScalePixelsEdit.Value * 10);
				if (mPixelScaleXY < 0)
				{
					mPixelScaleXY = -mPixelScaleXY;
				}
				dInchX = mPixelScaleXY;
				dInchY = mPixelScaleXY;
				
				// The origin is the world base point minus the picked background offset times the
				// scale. Example: world X 1000 (100.0), bitmap X 20 and scale 0.5 give 100-10=90.
				backObjLeft = mWorldXEdit.Value / 10d - mBitmapXEdit.Value * mPixelScaleXY;
				backObjTop = mWorldYEdit.Value / 10d - mBitmapYEdit.Value * dInchY;


				if (backgroundGraphics.BackObjScene != null)
				{
					pixelWidth = Math.Abs((int)backgroundGraphics.Model.mBackObjRight - (int)backgroundGraphics.Model.mBackObjLeft);
					pixelHeight = pixelWidth;	// Should always be square
				}
				else
				{
					pixelWidth = backgroundGraphics.BackObjPicture.PixelWidth;
					pixelHeight = backgroundGraphics.BackObjPicture.PixelHeight;
				}

				backgroundGraphics.SetBackObjPosition(backObjLeft, backObjTop, pixelWidth, pixelHeight, dInchX, dInchY, a_net.mIsMetric);

				functionReturnValue = true;
			}
			else
			{
				functionReturnValue = false;
			}

			Close();
			return functionReturnValue;
		}
		/// <summary>
		/// Fires during ShowDialog, after Show has set net and the reference points. bShowBitmap is
		/// false then, so ShowBitmap saves the current panel scale as scleSynchro before switching
		/// to the background. The line after it replaces that saved value with the network-derived
		/// scale.
		/// </summary>
		private void MapPanel1_Loaded(object sender, RoutedEventArgs e)
		{
			MapPanel1.SetPos(mSceneReferencePoint, scleBitmap);
			ShowBitmap();

			// if this is for a scene based background, we need to to use a different multiplier to get the right scale
			scleSynchro = net.mFeetPer4Points * 3;
		}

		/// <summary>
		/// Gives a background's bounds in panel coordinates. A scene uses its model's
		/// left/right/top/bottom truncated to int. An image spans 0..PixelWidth across and 0 down
		/// to -PixelHeight, so its rows run to negative Y; a 640×480 image gives L=0, r=640, t=0,
		/// b=-480.
		/// </summary>
		private RectInfo GetBackObjectExtents(WPFBackgroundObject backgroundGraphics)
		{
			RectInfo functionReturnValue;

			functionReturnValue = new RectInfo();
			if (backgroundGraphics.BackObjScene != null)
			{
				functionReturnValue.L = (int)backgroundGraphics.Model.mBackObjLeft;
				functionReturnValue.r = (int)backgroundGraphics.Model.mBackObjRight;
				functionReturnValue.t = (int)backgroundGraphics.Model.mBackObjTop;
				functionReturnValue.b = (int)backgroundGraphics.Model.mBackObjBottom;
			}
			else
			{
				functionReturnValue.L = 0;
				functionReturnValue.r = backgroundGraphics.BackObjPicture.PixelWidth;
				functionReturnValue.t = 0;
				functionReturnValue.b = -backgroundGraphics.BackObjPicture.PixelHeight;
			}
			return functionReturnValue;

		}
	}
}
