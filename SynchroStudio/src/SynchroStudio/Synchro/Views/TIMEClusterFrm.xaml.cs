/*
 * Edits the set of signal nodes that share one timing plan, using a map and a list inside a modal
 * dialog. Show loads the plan's node IDs into the shared nodes list, centres the map on them and
 * paints them. Map clicks, rubber-band drags, list double-clicks and the popup menu then add or
 * remove nodes through AddToList, which tries to give each newly added member a pastel colour no
 * other member uses. When the dialog returns true, Show regroups the nodes inside one network
 * transaction, either splitting nodes off into their own plans or making one plan adopt the chosen
 * nodes. If Jump was chosen, Show then opens the property form for that node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Runtime.Serialization.Formatters.Binary;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;

using SynchroStudioCore.Synchro;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Models.V12;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Graphics;

using static SynchroStudio.ProjectModel;
using SynchroStudio.Graphics.Renderers;
using System.Web.UI.WebControls;
using SynchroStudioCore.ArrayPLAN;
using System.Resources;
namespace SynchroStudio.Synchro.Views
{
	/// <summary>
	/// Interaction logic for SynTimeClusterFrm.xaml
	/// </summary>
	public partial class TTimingClusterWnd : Window
	{
		internal TColorSel colsel;
		/// <summary>
		/// Node the popup menu acts on, set by a right-click on a map signal or a list row.
		/// </summary>
		internal int menuNode;
		/// <summary>
		/// Nonzero only after Jump1Click; Show opens the property form for this node once the
		/// cluster changes are committed.
		/// </summary>
		internal int jumpNode;
		/// <summary>
		/// Screen point where the popup opened; SetColor positions the colour selector there.
		/// </summary>
		internal Point menuPnt;
		internal TSNetwork net;
		internal TCTimePlan tp;
		/// <summary>
		/// IDs of the cluster being edited; FillListBox sorts it, so its indices match the list
		/// rows.
		/// </summary>
		internal TIntegerValuesList nodes = new TIntegerValuesList();


		public TTimingClusterWnd()
		{
			InitializeComponent();
		}
		public void Add1Click(Object Sender, RoutedEventArgs e)
		{
			// The toggle flag means this removes the node if it is already a member, which matches
			// the menu header.
			AddToList(menuNode, true);
		}
		public void Color1Click(Object Sender, RoutedEventArgs e)
		{
			SetColor(menuNode, menuPnt);
		}
		public void FormKeyDown(Object Sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.C:
					// Ctrl+C puts the map in copy mode; a plain C only reaches CheckKeyDown below.
					if ((Keyboard.IsKeyDown(Key.LeftCtrl)) || (Keyboard.IsKeyDown(Key.RightCtrl)))
						MapPanel1.SetLineStat(eLineStat.lsCopy, SynTimeClusterFrmUnit.zeroPt);
					break;
				case Key.S:
					if ((Keyboard.IsKeyDown(Key.LeftCtrl)) || (Keyboard.IsKeyDown(Key.RightCtrl)))
						this.ZoomScaleClick(this, null);
					break;
				case Key.W:
					this.ZoomWinClick(this, null);
					break;
			}
			// Every key, whether handled above or not, is also passed to the map panel.
			MapPanel1.CheckKeyDown(Sender, ref e);
		}
		public void HandToolClick(Object Sender, RoutedEventArgs e)
		{
			if (MapPanel1.LineStat == eLineStat.lsPan)
				MapPanel1.SetLineStat(eLineStat.lsNothing, SynTimeClusterFrmUnit.zeroPt);
			else MapPanel1.SetLineStat(eLineStat.lsPan, SynTimeClusterFrmUnit.zeroPt);
		}
		public void Jump1Click(Object Sender, RoutedEventArgs e)
		{
			// Setting DialogResult to true makes Show commit the cluster before it opens the form
			// for jumpNode.
			this.DialogResult = true;
			this.jumpNode = this.menuNode;
			this.Close();
		}
		public void ListBox1DblClick(Object Sender, RoutedEventArgs e)
		{
			int i = 0;
			if (ListBox1.SelectedIndex >= 0)
			{
				// The row index works as a nodes index because FillListBox adds one row per entry
				// in sorted order.
				i = nodes.GetListIntegerValue(ListBox1.SelectedIndex);
				AddToList(i, true);
			}
		}
		public void ListBox1MouseDown(Object Sender, MouseButtonEventArgs e)
		{
			int i = 0;
			Point pt;
			pt = new Point();

			// Only the right button opens the menu; other clicks fall through to normal list
			// handling.
			if (e.ChangedButton != MouseButton.Right)
				return;

			Point tempPt;
			tempPt = e.GetPosition(this);
			pt.X = tempPt.X;
			pt.Y = tempPt.Y;

			if (ListBox1.SelectedIndex < 0)
				return;

			i = nodes.GetListIntegerValue(ListBox1.SelectedIndex);
			pt = this.ListBox1.DPIPointToScreen(pt, VisualTreeHelper.GetDpi(this.PopupMenu1));
			this.menuNode = i;
			this.menuPnt = pt;
			// Every listed node is already a member, so the menu item can only remove it.
			this.Add1.Header = "Remove From Cluster";
			this.PopupMenu1.HorizontalOffset = pt.X;
			this.PopupMenu1.VerticalOffset = pt.Y;
			this.PopupMenu1.IsOpen = true;
		}
		public void MapPanel1FindExts(Object Sender, ref RectInfo r, ref int unView)
		{
			// Extents come from the whole network, not only the cluster; unView depends on the
			// unit system.
			net.FindExts();
			r.L = net.mNetMinX;
			r.r = net.mNetMaxX;
			r.t = net.mNetMaxY;
			r.b = net.mNetMinY;
			if (net.mIsMetric)
				unView = 20000;
			else unView = 8000;
		}
		public void MapPanel1MouseDown(Object Sender, eLineStat ls, MouseButton Button, PointInfo pt, Point devPt)
		{
			Point pt2;
			pt2 = new Point();
			int i = 0;
			i = net.NodeInPoint(pt);
			// A positive ID means a node was hit. Only signals can join a cluster.
			if (i > 0)
			{
				if (net.NetNode(i) is TCSignal)
				{
					if (Button == MouseButton.Left)
					{
						AddToList(i, true);
						return;
					}
					pt2 = MapPanel1.DPIPointToScreen(devPt, VisualTreeHelper.GetDpi(this.PopupMenu1));
					this.menuNode = i;
					this.menuPnt = pt2;
					// The header tells the user which way the toggle will go for this node.
					if (nodes.IntegerValueListIndex(i) >= 0)
					{
						this.Add1.Header = "Remove From Cluster";
					}
					else this.Add1.Header = "Add To Cluster";
					this.PopupMenu1.HorizontalOffset = pt2.X;
					this.PopupMenu1.VerticalOffset = pt2.Y;
					this.PopupMenu1.IsOpen = true;
					return;
				}
			}

			// A click on empty space or on a non-signal node starts a rubber-band selection from
			// that point.
			MapPanel1.SetLineStat(eLineStat.lsRubber, pt);
		}
		public void MapPanel1Rubber(Object Sender, LineInfo li)
		{
			TCNode n;
			int i = 0;
			MapPanel1.SetLineStat(eLineStat.lsNothing, SynTimeClusterFrmUnit.zeroPt);
			// Normalises the dragged rectangle, so a drag from x 500 to x 100 tests the range
			// 100..500.
			if (li.x1 > li.x2)
				GrapHelpUnitUnit.SwapI(ref li.x1, ref li.x2);
			if (li.y1 > li.y2)
				GrapHelpUnitUnit.SwapI(ref li.y1, ref li.y2);
			// Node IDs run from 1 to mMaxNodeId; unused IDs return null and are skipped.
			for (i = 1; i <= net.mMaxNodeId; i++)
			{
				n = net.NetNode(i);
				if (n != null)
				{
					if (n is TCSignal)
					{
						if ((n.mCNodePoint.x >= li.x1) && (n.mCNodePoint.x <= li.x2) && (n.mCNodePoint.y >= li.y1) && (n.mCNodePoint.y <= li.y2))
							AddToList(i, false);
					}
				}
			}
		}
		public void MapPanel1SetStatus(Object Sender, eLineStat ls, string stat, Color clr, bool bSetStat)
		{
			// Keeps the toolbar toggle buttons in step with the panel's current mode.
			switch (ls)
			{
				case eLineStat.lsZoom:
				case eLineStat.lsZoomIn:
					this.ZoomWin.IsChecked = true;
					break;
				case eLineStat.lsPan:
				case eLineStat.lsMove:
					this.HandTool.IsChecked = true;
					break;
				default:
					this.HandTool.IsChecked = false;
					this.ZoomWin.IsChecked = false;
					break;
			}
		}
		public void MapPanel1ZoomMap(Object Sender, PointInfo pt, int scle)
		{
			this.PaintTimingClusterMap();
		}
		public void ZoomAllClick(Object Sender, RoutedEventArgs e)
		{
			MapPanel1.ZoomAll();
		}
		public void ZoomInBtnClick(Object Sender, RoutedEventArgs e)
		{
			MapPanel1.ZoomInClick(Sender);
		}
		public void ZoomOutBtnClick(Object Sender, RoutedEventArgs e)
		{
			MapPanel1.ZoomOutClick(Sender);
		}
		public void ZoomScaleClick(Object Sender, RoutedEventArgs e)
		{
			string s = string.Empty;
			int i = 0;
			bool b = false;
			if (net.mIsMetric)
			{
				// Shows the current scale as units per inch (GetScle times 25). The entry is read
				// with bounds 150 to 36000 and divided back by 25 with integer division.
				i = MapPanel1.GetScle() * 25;
				s = GrapHelpUnitUnit.formatDecL(i, 1);
				if (this.InputQuery(SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Meters per Inch", ref s, false))
				{
					i = GrapHelpUnitUnit.GetLong(s, 1, 150, 36000, out b);
					MapPanel1.DoZoomScale(i / 25);
				}
			}
			else
			{
				i = MapPanel1.GetScle() * 25;
				s = GrapHelpUnitUnit.formatDecL(i, 0);
				if (this.InputQuery(SynNetworkSModel.AppTitle(), "Scale Map.  Enter Number of Feet per Inch", ref s, false))
				{
					// Imperial entries are read with bounds 50 to 12000 and no decimals.
					i = GrapHelpUnitUnit.GetLong(s, 0, 50, 12000, out b);
					MapPanel1.DoZoomScale(i / 25);
				}
			}
		}
		public void ZoomWinClick(Object Sender, RoutedEventArgs e)
		{
			MapPanel1.SetLineStat(eLineStat.lsZoom, SynTimeClusterFrmUnit.zeroPt);
		}
		void AddToList(int i, bool bToggle)
		{
			bool[] brgAlreadyUsed = new bool[7] { false, false, false, false, false, false, false };
			bool bColorAlreadyUsed = false;
			int j = 0;
			int k = 0;
			TCNode n;
			// A node that is already a member is removed only when toggling is allowed, and its
			// colour is reset to opaque white.
			if (nodes.IntegerValueListIndex(i) >= 0)
			{
				if (bToggle)
				{
					nodes.RemoveAt(nodes.IntegerValueListIndex(i));
					PaintTimingClusterMap();
					n = net.NetNode(i);
					n.reprColor = new SynchroColor(255, 255, 255, 255);
					FillListBox();
				}
			}
			else
			{
				// A new member keeps its colour unless another member already has the same one. In
				// that case it gets the first of the seven pastels that no other member uses. For
				// example, if members use pastels 0 and 1 and one of them matches, the node gets
				// pastel 2. If all seven are taken, the colour does not change.
				nodes.AddIntegerValueToList(i);
				n = net.NetNode(i);
				bColorAlreadyUsed = false;
				for (j = 0; j < 7; j++)
				{
					brgAlreadyUsed[j] = false;
				}
				for (k = 0; k <= (nodes.Len() - 1); k++)
				{
					if (nodes.GetListIntegerValue(k) != i)
					{
						if (net.NetNode(nodes.GetListIntegerValue(k)).reprColor == n.reprColor)
						{
							bColorAlreadyUsed = true;
						}
						for (j = 0; j < 7; j++)
						{
							if (net.NetNode(nodes.GetListIntegerValue(k)).reprColor == SynTimeClusterFrmUnit.pastels[j])
							{
								brgAlreadyUsed[j] = true;
							}
						}
					}
				}
				if (bColorAlreadyUsed)
				{
					for (j = 0; j < 7; j++)
					{
						if (!brgAlreadyUsed[j])
						{
							// The transaction, the undo snapshot and the style-change flag make
							// the recolouring undoable and mark it for redraw.
							net.BeginTrans(true);
							n.SaveForUndo();
							n.reprColor = SynTimeClusterFrmUnit.pastels[j];
							SetOf<ChangeEnumsSetEnum> changes = new SetOf<ChangeEnumsSetEnum>();
							changes.Add(ChangeEnumsSetEnum.nfStyleRelatedProperty);
							n.AddToNodeCurrentChanges(changes);
							net.EndTrans();
							break;
						}
					}
				}
				PaintTimingClusterMap();
				FillListBox();
			}
		}
		void FillListBox()
		{
			TCNode n;
			int i = 0;
			// Sorting first keeps row positions aligned with nodes indices for the list handlers.
			nodes.Sort();
			ListBox1.Items.Clear();
			for (i = 0; i <= (nodes.Len() - 1); i++)
			{
				n = net.NetNode(nodes.GetListIntegerValue(i));
				ListBox1.Items.Add(n.GetIntNameEx(true));
			}
		}
		void paintHighlights(WorldInfo wi)
		{
			int i = 0;
			RectInfo r;
			r = new RectInfo();
			int j = 0;
			// The highlight radius is 1.5 times the intersection radius in integer maths, so a
			// radius of 20 gives 30.
			i = net.mInrtersectionRadius * 3 / 2;
			wi.mWorldOutputHandle.penSize = 0f;
			for (j = 0; j <= (nodes.Len() - 1); j++)
			{
				TCNode n;
				n = net.NetNode(nodes.GetListIntegerValue(j));
				wi.mWorldOutputHandle.brush = n.reprColor.ToWindowsMediaColor();
				r.L = n.mCNodePoint.x - i;
				// World y grows upward, so the top edge is the centre plus the radius.
				r.t = n.mCNodePoint.y + i;
				r.r = n.mCNodePoint.x + i;
				r.b = n.mCNodePoint.y - i;
				LineCalcGraphics.DrawWorldEllipse(wi, r);
			}
		}
		void PaintTimingClusterMap()
		{
			WorldInfo wInfo;
			wInfo = new WorldInfo();
			WorldInfo wInfo2;
			wInfo2 = new WorldInfo();
			Rect rect;
			rect = new Rect();

			Direct2DImage canvas = MapPanel1.direct2DCanvas;

			MapPanel1.SetWorldToScreenMapping(ref wInfo2);
			wInfo2.mWorldOutputHandle.canvas = canvas;

			paintHighlights(wInfo2);

			rect.X = 0;
			rect.Y = 0;
			rect.Width = MapPanel1.mMapPanelImage.Width;
			rect.Height = MapPanel1.mMapPanelImage.Height;

			canvas.D2dContext.Clear(Direct2DImage.ColorToRawColor(SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(NetManagerHelper.gNetManager.mNetTerrainItemsColors[0, 0])));

			// The network scene is created on demand if it does not exist yet.
			if (NetManagerHelper.gNetManager.NetworkScene == null)
			{
				NetManagerHelper.gNetManager.CreateScene(false);
			}
			if ((NetManagerHelper.gNetManager.NetworkScene != null))
			{
                wInfo = wInfo2;
				// The scene is painted with the divisor and the world edges all multiplied by ten.
				wInfo.mWorldToOutputDiv *= 10;
				wInfo.mWorldLeft = (int)System.Math.Round(Convert.ToDouble((wInfo2.mWorldLeft * 10)));
				wInfo.mWorldRight = (int)System.Math.Round(Convert.ToDouble((wInfo2.mWorldRight * 10)));
				wInfo.mWorldTop = (int)System.Math.Round(Convert.ToDouble((wInfo2.mWorldTop * 10)));
				wInfo.mWorldBottom = (int)System.Math.Round(Convert.ToDouble((wInfo2.mWorldBottom * 10)));

				NetManagerHelper.gNetManager.NetworkScene.PaintScene(wInfo, canvas, eViewType.sceneTimingCluster, Colors.Transparent);
			}
			// Highlights are drawn after the scene so the cluster colours appear on top of it.
			paintHighlights(wInfo2);
			MapPanel1.FinishDraw();
			MapPanel1.Invalid = false;
		}
		void SetColor(int i, Point pt)
		{
			Color cl = Colors.Transparent;
			TCNode n = net.NetNode(i);
			cl = n.reprColor.ToWindowsMediaColor();
			colsel = new TColorSel();
			// The node changes only if the selector returns true; the chosen alpha is kept.
			if (colsel.Show2(ref cl, TGridOrdering.soByPost, pt))
			{
				net.BeginTrans(true);
				n.SaveForUndo();
				n.reprColor = new SynchroColor(cl.A, cl.R, cl.G, cl.B);
				SetOf<ChangeEnumsSetEnum> changes = new SetOf<ChangeEnumsSetEnum>();
				changes.Add(ChangeEnumsSetEnum.nfStyleRelatedProperty);
				n.AddToNodeCurrentChanges(changes);
				net.EndTrans();
				PaintTimingClusterMap();
				FillListBox();
			}
		}
		public void Show(TSTimePlan a_tp)
		{
			int k = 0;
			int m = 0;
			int l = 0;
			TCTimePlan termp;
			TCTimePlan v;
			bool b = false;
			int r = 0;
			int ui = 0;
			int minx = 0;
			int maxx = 0;
			int miny = 0;
			int maxy = 0;
			int re = 0;
			PointInfo point;
			point = new PointInfo();
			RectInfo extents;
			extents = new RectInfo();
			TCNode n;

			this.tp = a_tp;
			nodes.Clear();
			this.jumpNode = 0;
			// Starts the editing set from the plan's current nodes; jumpNode is cleared so a
			// previous jump is not reused.
			for (ui = 0; ui <= (this.tp.FNodeCount - 1); ui++)
			{
				nodes.AddIntegerValueToList(tp.FNodeIDs[ui]);
			}

			this.net = (TSNetwork)this.tp.GetTimePlanNet();
			minx = 0;
			maxx = 0;
			miny = 0;
			maxy = 0;
			// Finds the bounding box of the cluster nodes; with no nodes the box stays at 0,0.
			for (ui = 0; ui <= (nodes.Len() - 1); ui++)
			{
				n = this.net.NetNode(nodes.GetListIntegerValue(ui));
				if (ui == 0)
				{
					minx = n.mCNodePoint.x;
					maxx = n.mCNodePoint.x;
					miny = n.mCNodePoint.y;
					maxy = n.mCNodePoint.y;
				}
				else
				{
					minx = Math.Min(minx, n.mCNodePoint.x);
					maxx = Math.Max(maxx, n.mCNodePoint.x);
					miny = Math.Min(miny, n.mCNodePoint.y);
					maxy = Math.Max(maxy, n.mCNodePoint.y);
				}
			}
			// Adds a margin around the box: 3000 for metric networks, 1000 otherwise.
			if (net.mIsMetric)
			{
				r = 3000;
			}
			else r = 1000;
			point.x = minx - r;
			point.y = maxy + r;
			// Picks the larger of the two axis scales, about extent times 4 divided by panel size,
			// so the padded box fits both ways. For example, a 4000-wide padded box on an 800-wide
			// panel gives 20.
			re = Math.Max(DelphiFunctions.MulDiv(maxx - minx + (r * 2), 4, (int)MapPanel1.Width), DelphiFunctions.MulDiv(maxy - miny + (r * 2), 4, (int)MapPanel1.Height));
			extents.L = net.mNetMinX;
			extents.r = net.mNetMaxX;
			extents.t = net.mNetMaxY;
			extents.b = net.mNetMinY;
			MapPanel1.SetPos(point, re);
			MapPanel1.SetRange(extents);
            FillListBox();
			PaintTimingClusterMap();
			// The dialog returns true only through OK or Jump; any other close skips all
			// regrouping.
			if (this.ShowDialog().GetValueOrDefault())
			{
				if (!CommonLicensingUnit.NotAllowedForVersionMessage(true))
				{
					// check for locked timings in cluster
					for (ui = 0; ui <= (nodes.Len() - 1); ui++)
					{
						n = net.NetNode(nodes.GetListIntegerValue(ui));
						TCTimePlan selectedTiming = n.GetTimePlan();
						if (selectedTiming.timePlanScenario.mTimePlanIsLocked)
						{
							SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Cluster", "One of the timings is locked, cant continue.");
							this.Close();
							return;
						}
                    }
					// An empty selection changes nothing.
					if (nodes.Len() == 0)
					{
						this.Close();
						return;
					}
					net.BeginTrans(true);
					// A single selected node that shares this plan with other nodes is split off
					// into its own plan.
					if (nodes.Len() == 1)
					{
						if (this.tp.FNodeCount > 1)
						{
							if (this.tp.iSNodePart(nodes.GetListIntegerValue(0)))
							{
								this.tp.MakeUnique(nodes.GetListIntegerValue(0));
							}
						}
					}
					else
					{
						// b is true only when the selection is a strict subset of this plan's
						// nodes.
						b = false;
						if (nodes.Len() < tp.FNodeCount)
						{
							b = true;
							for (ui = 0; ui <= (nodes.Len() - 1); ui++)
							{
								if (!this.tp.iSNodePart(nodes.GetListIntegerValue(ui)))
								{
									b = false;
								}
							}
						}
						if (b)
						{
							// Every plan node left out is split off. The loop walks from the end,
							// which keeps unvisited indices valid if MakeUnique removes entries.
							for (ui = (this.tp.FNodeCount - 1); ui >= 0; ui--)
							{
								if (nodes.IntegerValueListIndex(this.tp.FNodeIDs[ui]) < 0)
								{
									this.tp.MakeUnique(this.tp.FNodeIDs[ui]);
								}
							}
						}
						else
						{
							// Otherwise it picks the host plan. A selected node's plan replaces
							// the current choice if it has more nodes than l and more selected
							// members than l. For example, if this plan has 2 nodes and another
							// has 5 nodes with 3 selected, that plan becomes the host with l = 3.
							termp = this.tp;
							l = this.tp.FNodeCount;
							for (ui = 0; ui <= (nodes.Len() - 1); ui++)
							{
								if (!this.tp.iSNodePart(nodes.GetListIntegerValue(ui)))
								{
									n = net.NetNode(nodes.GetListIntegerValue(ui));
									v = n.GetTimePlan();
									if (v.FNodeCount > l)
									{
										m = 0;
										for (k = 0; k <= (v.FNodeCount - 1); k++)
										{
											if (nodes.IntegerValueListIndex(v.FNodeIDs[k]) >= 0)
											{
												m = m + 1;
											}
										}
										if (m > l)
										{
											termp = v;
											l = m;
										}
									}
								}
							}
							// The host adopts every selected node it lacks, then splits off its
							// own nodes that were not selected.
							for (ui = 0; ui <= (nodes.Len() - 1); ui++)
							{
								if (!termp.iSNodePart(nodes.GetListIntegerValue(ui)))
									((TSTimePlan)termp).Adopt(nodes.GetListIntegerValue(ui));
							}
							for (ui = (termp.FNodeCount - 1); ui >= 0; ui--)
							{
								if (nodes.IntegerValueListIndex(termp.FNodeIDs[ui]) < 0)
								{
									termp.MakeUnique(termp.FNodeIDs[ui]);
								}
							}
						}
					}
					net.EndTrans();
					// The jump happens only after the transaction closes, so the form shows the
					// regrouped timing.
					if (jumpNode > 0)
					{
						SynMainFrmModel.frmSynchroMain.DoOpenPropertyForm(SynMainFrmModel.frmSynchroMain.DoGetCurFormType(), jumpNode, 0, false, TFormView.synTimingMap);
					}
				}
			}
			this.Close();
		}
		private void MapPanel1_Loaded(object sender, RoutedEventArgs e)
		{
			// First paint happens once the panel is loaded and has a size.
			this.PaintTimingClusterMap();
		}

		private void OK_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			this.Close();
		}
	}
}
