/*
 * A three-step WPF dialog on a Bing map: the user drags a rectangle, drops a reference pushpin,
 * and the rectangle is then saved as a new region of the current network and its tiles are
 * downloaded. The current step is held in PageControl.TabIndex (0 box, 1 pin, 2 save). How the
 * mouse behaves is held in MapMode, whose setter also switches scrolling, cursor and map kind. The
 * mouse handlers read MapMode and FDrawingBox to decide whether a press, move or release draws the
 * box, places the pin or changes mode. The box corners live in FDrawSourceCoords and
 * FDrawDestCoords, and setting BingMapReferencePoint also writes the anchor into the shared
 * gNetManager, which SaveBingRegion copies into the project.
 */
#pragma warning disable 436,108,114,649,105,169

namespace SynchroStudio.Synchro.Views
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using System.Net.Http;
    using DevExpress.Map;
    using System.Windows.Input;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Map;
    using System.Windows.Markup;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    using DevExpress.XtraReports.UI;
    using Synchro;
    using SynchroStudio.Common;
    using System.Linq;
    using SynchroStudio.Graphics;
    using System.Net;
    using SynchroStudio.Common.SupportClasses;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Common;
    using SynchroStudio.Common.SupportClasses;
    using SynchroStudio.Graphics;
    using SynchroStudioCore.Models.V12.Core;
    using SynchroStudio.Graphics;
    using SynchroStudio;
    using SynchroStudio.Common.SupportClasses;
    using SynchroStudioCore;
    using System.Windows.Threading;
    /// <summary>
    /// Interaction logic for SynBingRegion.xaml
    /// </summary>
    public partial class SynBingRegionFrm : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Proxy handed to each map web request by BingMapDataProvider_WebRequest. FormCreate sets
        /// it from the user settings, and it stays null when neither proxy option is enabled.
        /// </summary>
        private System.Net.WebProxy _proxy;

        public Microsoft.Win32.OpenFileDialog OpenDialog1;

        internal int mTileColumnsNumber;
        internal int mTileRowsNumber;

        /// <summary>
        /// Regions already saved in the project. SetupExistingRegions draws them as outlines and
        /// ZoomRegions frames them. When the list is empty, FormCreate centres the map by a
        /// geocoder search instead.
        /// </summary>
        public List<TBingMapRegion> FExistingRegions;

        /// <summary>
        /// Last text sent to the geocoder. Search skips a request whose text equals this value.
        /// </summary>
        internal string FSearchText = string.Empty;

        /// <summary>
        /// Backing field of MapMode. Writing it directly, as FormCreate does, skips the setter's
        /// scrolling, cursor and map-kind changes.
        /// </summary>
        internal SynchroStudioCore.Common.SupportClasses.eMapMode FMapMode;

        /// <summary>
        /// Backing field of BingMapReferencePoint. A point at latitude 0 and longitude 0 is treated
        /// as "no reference point" by the status texts in the mouse-up handler and in NextClick.
        /// </summary>
        internal DevExpress.Xpf.Map.GeoPoint FBingMapReferencePoint = new DevExpress.Xpf.Map.GeoPoint();

        /// <summary>
        /// Set by a left press in draw-box mode and cleared on release. The mouse-move handler
        /// stretches the box only while it is true.
        /// </summary>
        internal bool FDrawingBox;

        /// <summary>
        /// Corner where the drag started. All-zero corners mean no box, and ValidBoxCoords rejects
        /// any zero coordinate.
        /// </summary>
        internal SynchroStudioCore.Common.SupportClasses.LatLon FDrawSourceCoords;

        /// <summary>
        /// Corner under the cursor during the drag, updated by the mouse-move handler.
        /// </summary>
        internal SynchroStudioCore.Common.SupportClasses.LatLon FDrawDestCoords;

        /// <summary>
        /// Starts true in FormCreate. The first geocoder response zooms to level 10 and later
        /// responses to 13. FormActivate also consumes the flag, so if activation comes first the
        /// response uses 13.
        /// </summary>
        internal bool FInitialSearch;

        /// <summary>
        /// Re-entrancy guard for MapControlZoomLevelChanging.
        /// </summary>
        internal bool FZooming;

        /// <summary>
        /// True once the user drops a pin in this dialog. NextClick then asks for the network
        /// anchor through SetSynchroReferencePoint before saving. Without a new pin, an existing
        /// reference point is saved directly.
        /// </summary>
        internal bool FNewPin;
        /// <summary>
        /// Index of the project region slot that the new region will occupy. It is chosen in
        /// FormCreate and used by SaveBingRegion.
        /// </summary>
        public int tmp_region_id;

        public DevExpress.Xpf.Map.GeoPoint OldPoint = new DevExpress.Xpf.Map.GeoPoint();
        public SynBingRegionFrm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Handles a left press only; other buttons are ignored here. The press position is
        /// measured relative to MapControl and converted to latitude and longitude through
        /// BingRegionLayer.
        /// </summary>
        public void dxMapControl1MouseDown(object Sender, System.Windows.Input.MouseButtonEventArgs e) {
            System.Windows.Point point;
            point = new System.Windows.Point();
            DevExpress.Xpf.Map.GeoPoint geopoint = new DevExpress.Xpf.Map.GeoPoint();
            point.X = System.Windows.Input.Mouse.GetPosition(MapControl).X;
            point.Y = System.Windows.Input.Mouse.GetPosition(MapControl).Y;
            if (e.ChangedButton == MouseButton.Left) {
                if (MapMode == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDrawBox) {
                    pnlNext.Visibility = Visibility.Hidden;
                    MapControl.ZoomTrackbarOptions.Visible = true;
                    MapControl.ScrollButtonsOptions.Visible = true;
                    MapControl.ZoomTrackbarOptions.Visible = true;
                    point.X = System.Windows.Input.Mouse.GetPosition(MapControl).X;
                    point.Y = System.Windows.Input.Mouse.GetPosition(MapControl).Y;
                    // A press outside the control's bounds starts no box, so the start corner
                    // keeps its previous value.
                    if (point.X < 0.0 || point.X > MapControl.Width || point.Y < 0.0 || point.Y > MapControl.Height) {
                        return;
                    }
                    FDrawingBox = true;
                    FDrawSourceCoords.Latitude = BingRegionLayer.ScreenToGeoPoint(point).Latitude;
                    FDrawSourceCoords.Longitude = BingRegionLayer.ScreenToGeoPoint(point).Longitude;
                } else if (MapMode == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDropPin) {
                    // Removes any earlier pin so that only one reference pin is shown, then marks
                    // the pin as new so NextClick asks for the network anchor.
                    ClearMapItems();
                    FNewPin = true;
                    geopoint.Latitude = BingRegionLayer.ScreenToGeoPoint(point).Latitude;
                    geopoint.Longitude = BingRegionLayer.ScreenToGeoPoint(point).Longitude;
                    CreatePushpinAtPoint(geopoint);
                    Next.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// Refreshes the status labels on every release, then acts on the button. A left release in
        /// draw-box mode finishes the box and immediately calls NextClick. Right and other buttons
        /// switch the map mode.
        /// </summary>
        public void dxMapControl1MouseUp(object Sender, System.Windows.Input.MouseButtonEventArgs e) {
            // A reference point at 0,0 counts as unset. The top margin shifts lblStatus1 depending
            // on whether lblStatus2 is shown beside it.
            if (BingMapReferencePoint == null || BingMapReferencePoint.Latitude == 0.0 && BingMapReferencePoint.Longitude == 0.0) {
                lblStatus1.Content = "Set a reference point.";
                lblStatus1.Margin = new System.Windows.Thickness(lblStatus1.Margin.Left, 12.0, lblStatus1.Margin.Right, lblStatus1.Margin.Bottom);
                lblStatus1.Visibility = System.Windows.Visibility.Visible;
                lblStatus2.Visibility = Visibility.Hidden;
            } else {
                lblStatus2.Visibility = System.Windows.Visibility.Visible;
                lblStatus1.Content = "Click to change the reference point or";
                lblStatus1.Margin = new System.Windows.Thickness(lblStatus1.Margin.Left, 2.0, lblStatus1.Margin.Right, lblStatus1.Margin.Bottom);
            }
            if (e.ChangedButton == MouseButton.Left) {
                if (MapMode == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDrawBox) {
                    // Switches the tiles to aerial imagery (Area) as the box is completed.
                    var imageLayer = (BingTileLayer.DataProvider as DevExpress.Xpf.Map.BingMapDataProvider);
                    imageLayer.Kind = BingMapKind.Area;
                    pnlNext.Visibility = System.Windows.Visibility.Visible;
                    MapControl.ZoomTrackbarOptions.Visible = false;
                    MapControl.ScrollButtonsOptions.Visible = false;
                    MapControl.ZoomTrackbarOptions.Visible = false;
                    pnlNext.Height = 55.0;
                    pnlNext.Width = MapControl.Width - 2.0;
                    // Advances to the pin step only if ValidBoxCoords accepts the box. Otherwise
                    // NextClick resets the box and shows a message.
                    NextClick(Next, new System.Windows.RoutedEventArgs());
                }
                // Stops the drag so that later mouse moves no longer stretch the box.
                this.FDrawingBox = false;
                return;
            } else {
                if (e.ChangedButton == MouseButton.Right) {
                    // Right button cycles the modes. Draw-box goes to pan. Pan goes to draw-box on
                    // step 0 or to drop-pin on step 1.
                    if (MapMode == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDrawBox) {
                        cxbPanClick(cxbPan, new System.Windows.RoutedEventArgs());
                        cxbPan.IsChecked = true;
                    } else if (MapMode == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDrag) {
                        if (PageControl.TabIndex == 0) {
                            cxbDrawBoxClick(cxbDrawBox, new System.Windows.RoutedEventArgs());
                            cxbDrawBox.IsChecked = true;
                        } else if (PageControl.TabIndex == 1) {
                            // Sets the mode directly and unchecks the pan button so the toggle
                            // matches the new mode.
                            MapMode = SynchroStudioCore.Common.SupportClasses.eMapMode.mmDropPin;
                            cxbPan.IsChecked = false;
                        }
                    }
                } else if (MapMode == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDropPin) {
                    // Reached for a button other than left or right while in drop-pin mode; it
                    // returns to pan mode.
                    cxbPanClick(cxbPan, new System.Windows.RoutedEventArgs());
                    cxbPan.IsChecked = true;
                }
                return;
            }
        }
        /// <summary>
        /// While a box is being dragged, moves the destination corner to the cursor and redraws the
        /// rectangle. Positions outside the control are ignored, so the box keeps its last
        /// in-bounds corner.
        /// </summary>
        public void dxMapControl1MouseMove(object Sender, System.Windows.Input.MouseEventArgs e) {
            System.Windows.Point point;
            point = new System.Windows.Point();
            if (this.MapMode == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDrawBox && FDrawingBox == true) {
                point.X = System.Windows.Input.Mouse.GetPosition(MapControl).X;
                point.Y = System.Windows.Input.Mouse.GetPosition(MapControl).Y;
                if (point.X < 0.0 || point.X > MapControl.Width || point.Y < 0.0 || point.Y > MapControl.Height) {
                    return;
                }
                // Same colour for fill and outline, with alpha 50 for a see-through fill and 255
                // for an opaque border. The same brushes are used for the highlight state so
                // hovering does not change the look.
                SolidColorBrush solidColorbrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(Convert.ToByte(50), Convert.ToByte(234), Convert.ToByte(162), Convert.ToByte(33)));
                SolidColorBrush solidColorbrush1 = new SolidColorBrush(System.Windows.Media.Color.FromArgb(Convert.ToByte(255), Convert.ToByte(234), Convert.ToByte(162), Convert.ToByte(33)));
                BingRegion.Fill = solidColorbrush;
                BingRegion.Stroke = solidColorbrush1;
                BingRegion.StrokeStyle = new DevExpress.Xpf.Map.StrokeStyle() {
                    Thickness = 3.0
                };
                BingRegion.HighlightFill = solidColorbrush;
                BingRegion.HighlightStroke = solidColorbrush1;
                BingRegion.HighlightStrokeStyle = new DevExpress.Xpf.Map.StrokeStyle() {
                    Thickness = 3.0
                };
                FDrawDestCoords.Latitude = BingRegionLayer.ScreenToGeoPoint(point).Latitude;
                FDrawDestCoords.Longitude = BingRegionLayer.ScreenToGeoPoint(point).Longitude;
                // Rebuilds the polygon from the start corner and the new corner.
                UpdateBox(FDrawSourceCoords, FDrawDestCoords);
            }
        }
        /// <summary>
        /// Switches to pan mode, with scrolling on, a hand cursor and road tiles.
        /// </summary>
        public void cxbPanClick(object Sender, System.Windows.RoutedEventArgs e) {
            MapMode = SynchroStudioCore.Common.SupportClasses.eMapMode.mmDrag;
        }
        /// <summary>
        /// Zooms in by one level.
        /// </summary>
        public void cxButton1Click(object Sender, System.Windows.RoutedEventArgs e) {
            MapControl.ZoomLevel = MapControl.ZoomLevel + 1.0;
        }
        /// <summary>
        /// Zooms out by one level.
        /// </summary>
        public void cxButton2Click(object Sender, System.Windows.RoutedEventArgs e) {
            MapControl.ZoomLevel = MapControl.ZoomLevel - 1.0;
        }
        /// <summary>
        /// Applies the configured proxy to each request the map providers make. Requests go without
        /// a proxy when _proxy is null.
        /// </summary>
        private void BingMapDataProvider_WebRequest(object sender, DevExpress.Xpf.Map.MapWebRequestEventArgs e) {
            if (this._proxy != null) {
                e.Proxy = this._proxy;
            }
        }
        /// <summary>
        /// Initialises the dialog when it loads. It reads Owner for sizing and FExistingRegions,
        /// which only the three-argument constructor sets. For example, an owner of 1000×800 gives
        /// a window of 800×720.
        /// </summary>
        public void FormCreate(object Sender, System.Windows.RoutedEventArgs e) {
            this.Width = (int)Math.Truncate((this.Owner.Width * 0.8));
            this.Height = (int)Math.Truncate((this.Owner.Height * 0.9));
            this.MapControl.Cursor = System.Windows.Input.Cursors.Hand;
            this.FMapMode = SynchroStudioCore.Common.SupportClasses.eMapMode.mmDrag;
            this.FInitialSearch = true;
            // The standard proxy setting takes precedence over the custom one.
            if (SynchroDesktopSession.ProjectModel.UserSettings.IsProxyEnabled()) {
                _proxy = new WebProxy(SynchroDesktopSession.ProjectModel.UserSettings.GetProxyServer(), SynchroDesktopSession.ProjectModel.UserSettings.GetProxyPort());
            } else if (SynchroDesktopSession.ProjectModel.UserSettings.IsCustomProxyEnabled()) {
                _proxy = new WebProxy(SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyServer(), SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyPort());
            }

            PageControl.TabIndex = 0;
            this.FDrawSourceCoords.Latitude = 0.0;
            this.FDrawSourceCoords.Longitude = 0.0;
            this.FDrawDestCoords.Latitude = 0.0;
            this.FDrawDestCoords.Longitude = 0.0;
            this.FZooming = false;
            // Loads the current network into the shared static field. The saved anchor is copied
            // into gNetManager so the session starts from the stored reference point.
            SynBingRegionFrmUnit.Net = SynchroStudio.Graphics.NetManagerHelper.gNetManager.GetNet();
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mBingMapAnchorLatLon = SynBingRegionFrmUnit.Net.project.saveBingAnchorLatLon;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mBingMapAnchorPoint = SynBingRegionFrmUnit.Net.project.saveBingAnchorPoint;
            tmp_region_id = 0;
            // Picks the first slot whose Used flag is false, stopping at index 9 at most, so the
            // id lies between 0 and 9. For example, with slots 0 and 1 used the id is 2 and the
            // suggested name is "Region 3".
            while (SynBingRegionFrmUnit.Net.project.BingRegions[tmp_region_id].Used && tmp_region_id < 9) {
                tmp_region_id += 1;
            }
            edtRegionName.Text = "Region " + Convert.ToString(tmp_region_id + 1);
            if (this.FExistingRegions.Count == 0) {
                if (SynBingRegionFrmUnit.Net.project.IsLiveBingAnchorSet()) {
                    // Centres on the live anchor by geocoding a "latitude,longitude" string. The
                    // invariant culture keeps the decimal separator a dot whatever the user's
                    // locale.
                    this.MapControlBingMapGeoCodingDataProvider1.Search(Convert.ToString(SynBingRegionFrmUnit.Net.project.LiveBingAnchorLatLon.Latitude, System.Globalization.CultureInfo.InvariantCulture) + "," + Convert.ToString(SynBingRegionFrmUnit.Net.project.LiveBingAnchorLatLon.Longitude, System.Globalization.CultureInfo.InvariantCulture));
                } else {
                    // With no live anchor, falls back to locating the user by IP address.
                    this.DoCenterMapToCurrentLocation();
                }
            } else {
                // Draws the saved regions and pins the stored reference point. The pin goes
                // through the BingMapReferencePoint setter, so gNetManager receives that point and
                // is marked dirty.
                this.SetupExistingRegions();
                if (this.FBingMapReferencePoint != null) {
                    this.CreatePushpinAtPoint(this.FBingMapReferencePoint);
                }
            }
        }

        /// <summary>
        /// Keeps a reference to the caller's region list. The reference point is copied only when
        /// regions exist; otherwise it keeps its initial value.
        /// </summary>
        public SynBingRegionFrm(System.Windows.Controls.Control aOwner, List<TBingMapRegion> aExistingRegions, SynchroStudioCore.Common.SupportClasses.LatLon aExistingReferencePOint) {
            this.InitializeComponent();
            this.FExistingRegions = aExistingRegions;
            if (aExistingRegions.Count > 0) {
                this.FBingMapReferencePoint.Latitude = aExistingReferencePOint.Latitude;
                this.FBingMapReferencePoint.Longitude = aExistingReferencePOint.Longitude;
            }
            this.FNewPin = false;
        }
        /// <summary>
        /// Zooms out by one level, but only while MapControl is disabled.
        /// </summary>
        public void FormMouseWheelDown(object Sender, System.Windows.Input.MouseWheelEventArgs e) {
            if (!this.MapControl.IsEnabled) {
                this.MapControl.ZoomLevel = this.MapControl.ZoomLevel - 1.0;
            }
        }
        /// <summary>
        /// Zooms in by one level, but only while MapControl is disabled.
        /// </summary>
        public void FormMouseWheelUp(object Sender, System.Windows.Input.MouseWheelEventArgs e) {
            if (!this.MapControl.IsEnabled) {
                this.MapControl.ZoomLevel = this.MapControl.ZoomLevel + 1.0;
            }
        }
        /// <summary>
        /// Returns to step 0 in draw-box mode. The MapMode setter clears the previous box and hides
        /// the next-step panel.
        /// </summary>
        public void cxbDrawBoxClick(object Sender, System.Windows.RoutedEventArgs e) {
            this.MapMode = eMapMode.mmDrawBox;
            this.MapControl.ZoomTrackbarOptions.Visible = false;
            this.MapControl.ScrollButtonsOptions.Visible = false;
            this.MapControl.ZoomTrackbarOptions.Visible = false;
            this.PageControl.TabIndex = 0;
            pnlNext.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Centres the map on the first geocoder result. A failed request or an empty result list
        /// leaves the view unchanged and shows "Location not found.".
        /// </summary>
        public void MapControlBingMapGeoCodingDataProvider1Response(object Sender, DevExpress.Xpf.Map.BingSearchCompletedEventArgs e) {
            if ((e.RequestResult.ResultCode == DevExpress.Xpf.Map.RequestResultCode.Success && e.RequestResult.SearchResults.Count > 0)) {
                this.MapControl.CenterPoint = e.RequestResult.SearchResults[0].Location;
                if (this.FInitialSearch) {
                    this.FInitialSearch = false;
                    this.MapControl.ZoomLevel = 10.0;
                } else {
                    this.MapControl.ZoomLevel = 13.0;
                }
            } else {
                StatusBarItem.Content = "Location not found.";
            }
        }
        public void cxbSearchClick(object Sender, System.Windows.RoutedEventArgs e) {
            this.Search(this.edSearch.Text);
        }
        /// <summary>
        /// Moves the wizard forward. On step 0 it validates the box and goes to the pin step,
        /// enabling Next only if a pin already exists. On step 1 it shows step 2, saves the region
        /// and closes the dialog with a true result.
        /// </summary>
        public void NextClick(object Sender, System.Windows.RoutedEventArgs e) {
            if (this.PageControl.TabIndex == 0) {
                if (this.ValidBoxCoords()) {
                    this.PageControl.TabIndex = 1;
                    this.MapMode = eMapMode.mmDropPin;
                    if (this.BingMapReferencePoint == null || this.BingMapReferencePoint.Latitude == 0.0 && this.BingMapReferencePoint.Longitude == 0.0) {
                        lblStatus1.Content = "Set a reference point.";
                        lblStatus1.Margin = new System.Windows.Thickness(lblStatus1.Margin.Left, 12.0, lblStatus1.Margin.Right, lblStatus1.Margin.Bottom);
                        lblStatus2.Visibility = Visibility.Hidden;
                    } else {
                        lblStatus2.Visibility = System.Windows.Visibility.Visible;
                        lblStatus1.Content = "Click to change the reference point or";
                        lblStatus1.Margin = new System.Windows.Thickness(lblStatus1.Margin.Left, 2.0, lblStatus1.Margin.Right, lblStatus1.Margin.Bottom);
                    }
                    // Count() is the LINQ extension over the layer's displayed items. A null Data
                    // means no pin has been placed.
                    this.Next.IsEnabled = (this.PinLayer.Data != null && this.PinLayer.Data.DisplayItems.Count() > 0);
                    this.Back.IsEnabled = true;
                } else {
                    this.FDrawSourceCoords.Latitude = 0.0;
                    this.FDrawSourceCoords.Longitude = 0.0;
                    this.FDrawDestCoords.Latitude = 0.0;
                    this.FDrawDestCoords.Longitude = 0.0;
                    // All corners are zero here, so the polygon collapses to a single point at 0,0
                    // and disappears from view.
                    this.UpdateBox(this.FDrawDestCoords, this.FDrawSourceCoords);
                    MessageBox.Show("Select a region before proceeding.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            } else if (this.PageControl.TabIndex == 1) {
                this.PageControl.TabIndex = 2;
                // Pumps pending UI work so that step 2 is drawn before the blocking anchor dialog
                // and tile download start.
                Application.Current.DoEvents();
                if (this.FNewPin) {
                    // The user must confirm the network anchor for a newly dropped pin. If they
                    // decline, the wizard returns to step 1 and nothing is saved.
                    if (this.SetSynchroReferencePoint()) {
                        this.SaveBingRegion();
                        // Reassigning through the setter writes the point into gNetManager again
                        // and marks it dirty. Setting DialogResult closes the dialog.
                        this.BingMapReferencePoint = this.FBingMapReferencePoint;
                        this.DialogResult = true;
                    } else {
                        this.PageControl.TabIndex = 1;
                    }
                } else if (this.BingMapReferencePoint != null) {
                    this.SaveBingRegion();
                    this.BingMapReferencePoint = this.FBingMapReferencePoint;
                    this.DialogResult = true;
                } else {
                    MessageBox.Show("Click on the map to select a reference point.", "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
        }
        public void cxbClearClick(object Sender, System.Windows.RoutedEventArgs e) {
            this.edSearch.Text = string.Empty;
        }
        /// <summary>
        /// Pressing Enter in the search box runs the same search as the search button.
        /// </summary>
        public void edSearchKeyPress(object Sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == Key.Enter) {
                this.Search(this.edSearch.Text);
            }
        }
        /// <summary>
        /// Goes back one step. Leaving step 1 restores draw-box mode, clears the box corners,
        /// disables both navigation buttons and shows the zoom controls again. Leaving step 2 just
        /// returns to step 1.
        /// </summary>
        public void BackClick(object Sender, System.Windows.RoutedEventArgs e) {
            if (this.PageControl.TabIndex != 0) {
                if (this.PageControl.TabIndex == 1) {
                    this.cxbDrawBox.IsEnabled = true;
                    this.PageControl.TabIndex = 0;
                    this.MapControl.Cursor = Cursors.Arrow;
                    this.MapMode = eMapMode.mmDrawBox;
                    ClearBoxCoords();
                    Next.IsEnabled = false;
                    Back.IsEnabled = false;
                    this.MapControl.ZoomTrackbarOptions.Visible = true;
                    this.MapControl.ScrollButtonsOptions.Visible = true;
                    this.MapControl.ZoomTrackbarOptions.Visible = true;
                    
                } else if (this.PageControl.TabIndex == 2) {
                    this.PageControl.TabIndex = 1;
                     Application.Current.DoEvents();
                }
            }
        }
        /// <summary>
        /// After a zoom, if the pin is selected it is rebuilt at the reference point so it stays on
        /// that location.
        /// </summary>
        public void MapControlZoomLevelChanged(object Sender) {
            if (this.PinLayer.SelectedItems.Count > 0) {
                this.ClearMapItems();
                this.CreatePushpinAtPoint(this.FBingMapReferencePoint);
            }
        }
        /// <summary>
        /// The first call vetoes the control's own change and zooms through MapControl.Zoom
        /// instead. A call that arrives while that zoom is running finds FZooming set and is
        /// allowed.
        /// </summary>
        public void MapControlZoomLevelChanging(object Sender, double ANewZoomLevel, ref bool AAllow) {
            if (!this.FZooming) {
                AAllow = false;
                this.FZooming = true;
                this.MapControl.Zoom(ANewZoomLevel);
                this.FZooming = false;
            } else {
                AAllow = true;
            }
        }
        public void Button1Click(object Sender) {
            this.ZoomRegions();
        }
        /// <summary>
        /// On the first activation, frames the existing regions and clears FInitialSearch. An empty
        /// region list zooms onto latitude 0, longitude 0.
        /// </summary>
        public void FormActivate(object sender, System.EventArgs e) {
            if (this.FInitialSearch) {
                this.ZoomRegions();
                this.FInitialSearch = false;
            }
        }
        /// <summary>
        /// Removing the storage deletes every pin in the layer.
        /// </summary>
        private void ClearMapItems() {
            this.PinLayer.Data = null;
        }
        /// <summary>
        /// Each call installs a fresh storage holding only the new pin, replacing whatever the pin
        /// layer held before. The marker look comes from the window resource "pushpin".
        /// </summary>
        private DevExpress.Xpf.Map.MapPushpin CreatePushpin() {
            DevExpress.Xpf.Map.MapItemStorage storage = new DevExpress.Xpf.Map.MapItemStorage();
            DevExpress.Xpf.Map.MapPushpin memoryPushpin = new DevExpress.Xpf.Map.MapPushpin();
            memoryPushpin.MarkerTemplate = (System.Windows.DataTemplate)this.Resources["pushpin"];
            storage.Items.Add(memoryPushpin);
            this.PinLayer.Data = storage;
            return memoryPushpin;
        }
        /// <summary>
        /// Asks an IP-location service for the city and the country in parallel, using the same
        /// proxy choice as FormCreate. It then geocodes "city, country", and the response handler
        /// centres the map. The waits block the UI thread, and any failure zooms the map out to
        /// level 3.
        /// </summary>
        private void DoCenterMapToCurrentLocation() {
            HttpClientHandler handler;
            HttpClient myClient = null;
            string result = string.Empty;
            string resultCountry = string.Empty;

            try {
                try {
                    handler = new HttpClientHandler();

                    // Check if a proxy is enabled
                    if (SynchroDesktopSession.ProjectModel.UserSettings.IsProxyEnabled()) {
                        handler.UseProxy = true;
                        handler.Proxy = new WebProxy(SynchroDesktopSession.ProjectModel.UserSettings.GetProxyServer(), SynchroDesktopSession.ProjectModel.UserSettings.GetProxyPort());
                    } else if (SynchroDesktopSession.ProjectModel.UserSettings.IsCustomProxyEnabled()) {
                        handler.UseProxy = true;
                        handler.Proxy = new WebProxy(SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyServer(), SynchroDesktopSession.ProjectModel.UserSettings.GetCustomProxyPort());
                    }

                    handler.AllowAutoRedirect = true;

                    // Create the HttpClient with the configured handler
                    myClient = new HttpClient(handler);

                    // Make asynchronous HTTP calls
                    var first = myClient.GetAsync("https://ipapi.co/city").ContinueWith(x => x.Result.Content.ReadAsStringAsync());
                    var second = myClient.GetAsync("https://ipapi.co/country").ContinueWith(x => x.Result.Content.ReadAsStringAsync());

                    // Wait for all tasks to complete
                    first.Wait();
                    // Wait rethrows a failed request as an exception, which the outer catch turns
                    // into zoom level 3.
                    second.Wait();

                    // Check if tasks were faulted
                    if (first.IsFaulted) {
                        throw first.Exception;
                    }

                    if (second.IsFaulted) {
                        throw second.Exception;
                    }

                    // Retrieve the results
                    result = first.Result.Result;
                    resultCountry = second.Result.Result;

                    // Construct the search text
                    FSearchText = result + ", " + resultCountry;

                    // Perform the search if the search text is not empty
                    if (FSearchText != string.Empty) {
                        MapControlBingMapGeoCodingDataProvider1.Search(FSearchText);
                    }
                } finally {
                    // Dispose resources
                    myClient.Dispose();
                }
            } catch (Exception) {
                MapControl.ZoomLevel = 3.0;
            }
        }
        /// <summary>
        /// Turns two opposite corners into a latitude/longitude rectangle and assigns it to the
        /// first item of BingRegionLayer's storage, which must be a MapPolygon. For example, source
        /// 10,20 and destination 11,22 give the corners 10,20 then 10,22 then 11,22 then 11,20.
        /// </summary>
        private void UpdateBox(LatLon aSource, LatLon aDest) {
            var coordinates = new CoordPointCollection();

            coordinates.Add(new GeoPoint(aSource.Latitude, aSource.Longitude));
            coordinates.Add(new GeoPoint(aSource.Latitude, aDest.Longitude));
            coordinates.Add(new GeoPoint(aDest.Latitude, aDest.Longitude));
            coordinates.Add(new GeoPoint(aDest.Latitude, aSource.Longitude));

            ((MapPolygon)((DevExpress.Xpf.Map.MapItemStorage)BingRegionLayer.Data).Items[0]).Points = coordinates;
        }
        public void StatusText(string txt) {
            StatusBarItem.Content = txt;
        }
        /// <summary>
        /// All four values at zero is the "no box" state checked by ValidBoxCoords.
        /// </summary>
        private void ClearBoxCoords() {
            this.FDrawSourceCoords.Latitude = 0.0;
            this.FDrawSourceCoords.Longitude = 0.0;
            this.FDrawDestCoords.Latitude = 0.0;
            this.FDrawDestCoords.Longitude = 0.0;
        }
        /// <summary>
        /// Rejects a box if any corner coordinate is exactly 0 or if its height or width is 0.0002
        /// degrees or less. For example, latitudes 51.5000 and 51.5001 differ by 0.0001, so the box
        /// fails. Because zero marks "no box", a corner lying exactly on latitude or longitude 0
        /// also fails.
        /// </summary>
        private bool ValidBoxCoords() {
            bool result = false;
            result = true;
            if (this.FDrawSourceCoords.Latitude == 0.0 || this.FDrawSourceCoords.Longitude == 0.0 || this.FDrawDestCoords.Latitude == 0.0 || this.FDrawDestCoords.Longitude == 0.0) {
                result = false;
            }
            if (Math.Abs((this.FDrawSourceCoords.Latitude - this.FDrawDestCoords.Latitude)) <= 0.0002 || Math.Abs((this.FDrawSourceCoords.Longitude - this.FDrawDestCoords.Longitude)) <= 0.0002) {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Sets BingMapReferencePoint through its setter, which updates gNetManager and marks it
        /// dirty. It then replaces any existing pin with one coloured pin at that point.
        /// </summary>
        private void CreatePushpinAtPoint(DevExpress.Xpf.Map.GeoPoint aPoint) {
            Console.WriteLine((aPoint.ToString()));
            DevExpress.Xpf.Map.GeoPoint geoPoint = new DevExpress.Xpf.Map.GeoPoint();
            System.Windows.Point screenPoint;
            screenPoint = new System.Windows.Point();
            this.BingMapReferencePoint = aPoint;
            DevExpress.Xpf.Map.MapPushpin memoryPushpin = CreatePushpin();
            memoryPushpin.Brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(Convert.ToByte(254), Convert.ToByte(172), Convert.ToByte(13)));
            geoPoint = aPoint;
            // The location passes from geo to screen and back to geo through BingRegionLayer
            // before it is assigned to the pin.
            screenPoint = this.BingRegionLayer.GeoToScreenPoint(aPoint);
            geoPoint.Latitude = this.BingRegionLayer.ScreenToGeoPoint(screenPoint).Latitude;
            geoPoint.Longitude = this.BingRegionLayer.ScreenToGeoPoint(screenPoint).Longitude;
            memoryPushpin.Visible = true;
            memoryPushpin.Location = geoPoint;
        }
        /// <summary>
        /// Sends a new request only when the text differs from the last one, cancelling any pending
        /// request first. Empty text just cancels. The clear button is shown whenever the search
        /// box holds text.
        /// </summary>
        private void Search(string aSearchText) {
            if (this.FSearchText != aSearchText) {
                this.FSearchText = aSearchText;
                this.MapControlBingMapGeoCodingDataProvider1.Cancel();
                if (this.FSearchText != string.Empty) {
                    this.MapControlBingMapGeoCodingDataProvider1.Search(this.FSearchText);
                }

            }
            if (this.edSearch.Text != string.Empty) {
                this.cxbClear.Visibility = System.Windows.Visibility.Visible;
            } else {
                this.cxbClear.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        private SynchroStudioCore.Common.SupportClasses.eMapMode GetMapMode() {
            return this.FMapMode;
        }
        /// <summary>
        /// Each mode sets scrolling and tile kind. Draw-box also resets the drag state, clears the
        /// corners, collapses the polygon and hides the next-step panel. Drop-pin switches to
        /// aerial tiles but leaves the cursor as it was. A value outside these three leaves the
        /// state unchanged.
        /// </summary>
        private void SetMapMode(SynchroStudioCore.Common.SupportClasses.eMapMode aValue) {
            if (aValue == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDrag) {
                this.FMapMode = eMapMode.mmDrag;
                this.MapControl.EnableScrolling = true;
                this.MapControl.Cursor = Cursors.Hand;
                var imageLayer = (BingTileLayer.DataProvider as DevExpress.Xpf.Map.BingMapDataProvider);
                imageLayer.Kind = BingMapKind.Road;
            } else if (aValue == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDrawBox) {
                this.FMapMode = eMapMode.mmDrawBox;
                this.MapControl.EnableScrolling = false;
                this.MapControl.Cursor = System.Windows.Input.Cursors.Cross;
                var imageLayer = (BingTileLayer.DataProvider as DevExpress.Xpf.Map.BingMapDataProvider);
                imageLayer.Kind = BingMapKind.Road;
                this.FDrawingBox = false;
                this.ClearBoxCoords();
                this.UpdateBox(this.FDrawSourceCoords, this.FDrawDestCoords);
                pnlNext.Visibility = Visibility.Hidden;
                MapControl.Visibility = Visibility.Visible;
            } else if (aValue == SynchroStudioCore.Common.SupportClasses.eMapMode.mmDropPin) {
                this.FMapMode = eMapMode.mmDropPin;
                this.MapControl.EnableScrolling = false;
                var imageLayer = (BingTileLayer.DataProvider as DevExpress.Xpf.Map.BingMapDataProvider);
                imageLayer.Kind = BingMapKind.Area;
                this.FDrawingBox = false;
            }
        }
        private DevExpress.Xpf.Map.GeoPoint GetBingMapReferencePoint() {
            return this.FBingMapReferencePoint;
        }
        /// <summary>
        /// Besides storing the point, copies its latitude and longitude into gNetManager's anchor
        /// and marks the net manager dirty so the change is picked up as unsaved.
        /// </summary>
        private void SetBingMapReferencePoint(DevExpress.Xpf.Map.GeoPoint aValue) {
            this.FBingMapReferencePoint = aValue;
            SynchroStudio.Graphics.NetManagerHelper.gNetManager.mBingMapAnchorLatLon.Latitude = aValue.Latitude;
            NetManagerHelper.gNetManager.mBingMapAnchorLatLon.Longitude = aValue.Longitude;
            NetManagerHelper.gNetManager.bDirty = true;
        }
        /// <summary>
        /// Opens the anchor dialog owned by this window and passes it the network of the first open
        /// TBackgroundWnd found among the process's window sources. One must be open, or
        /// FirstOrDefault yields null. The boolean that Show returns tells NextClick whether to
        /// save.
        /// </summary>
        private bool SetSynchroReferencePoint() {
            SynchroStudio.Synchro.Views.SynMapAnchorFrm frmMapAnchor = new SynchroStudio.Synchro.Views.SynMapAnchorFrm();

            frmMapAnchor.Owner = this;
            return frmMapAnchor.Show(System.Windows.PresentationSource.CurrentSources.OfType<System.Windows.Interop.HwndSource>().Select(h => h.RootVisual).OfType<TBackgroundWnd>().FirstOrDefault().BackgroundWndNet());
        }

        /// <summary>
        /// Refuses to save while the anchor is still 0,0. Otherwise it copies the anchor into both
        /// the saved and the live project fields, records the region in slot tmp_region_id, and
        /// downloads its tiles under a wait cursor. The cursor is reset in finally even if a call
        /// throws.
        /// </summary>
        private void SaveBingRegion() {
            if (NetManagerHelper.gNetManager.mBingMapAnchorLatLon.Latitude == 0.0 && NetManagerHelper.gNetManager.mBingMapAnchorLatLon.Longitude == 0.0) {
                MessageBox.Show("The Bing reference point must be set before you can save a Bing region.");
                return;
            }

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try {

                SynBingRegionFrmUnit.Net = NetManagerHelper.gNetManager.GetNet();
                SynBingRegionFrmUnit.Net.project.saveBingAnchorLatLon = NetManagerHelper.gNetManager.mBingMapAnchorLatLon;
                SynBingRegionFrmUnit.Net.project.saveBingAnchorPoint = NetManagerHelper.gNetManager.mBingMapAnchorPoint;
                SynBingRegionFrmUnit.Net.project.LiveBingAnchorLatLon = SynBingRegionFrmUnit.Net.project.saveBingAnchorLatLon;
                SynBingRegionFrmUnit.Net.project.LiveBingAnchorPoint = SynBingRegionFrmUnit.Net.project.saveBingAnchorPoint;

                string err;
                short nZoom = 19;

                this.StatusText("Acquiring Bing tiles for this region. This may take a few minutes.");
                // The region is recorded first, at zoom 19, and then downloaded. If the download
                // returns "Aborted", the region is recorded again with the last flag false.
                SynchroStudio.Common.BingInteractionFrmUnit.frmBing.SaveRegion(tmp_region_id, this.FDrawSourceCoords, this.FDrawDestCoords, edtRegionName.Text, nZoom, false, true);
                err = SynchroStudio.Common.BingInteractionFrmUnit.frmBing.DownloadNewRegion(tmp_region_id, true);
                if (err != string.Empty) {
                    if (err == "Aborted") {
                        SynchroStudio.Common.BingInteractionFrmUnit.frmBing.SaveRegion(tmp_region_id, this.FDrawSourceCoords, this.FDrawDestCoords, edtRegionName.Text, nZoom, false, false);
                        this.StatusText("Bing download process was aborted.");
                    } else {
                        // Any error text other than "Aborted" goes to the project error log; an
                        // empty string means success.
                        SynchroStudio.Common.SupportClasses.SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Error", err);
                        this.StatusText("Error in downloading Bing graphics.");
                    }
                } else {
                    this.StatusText("Selected region has been saved.");
                }
            } finally {
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }
        /// <summary>
        /// Computes one bounding box over Point1 and Point2 of every region, then zooms to it with
        /// padding 0.5. For example, regions 10,20–11,21 and 12,19–12.5,20 give latitudes 10 to
        /// 12.5 and longitudes 19 to 21.
        /// </summary>
        private void ZoomRegions() {
            int c = 0;
            double maxlat = 0.0;
            double maxlon = 0.0;
            double minlat = 0.0;
            double minlon = 0.0;
            maxlat = 0.0;
            minlat = 0.0;
            maxlon = 0.0;
            minlon = 0.0;
            c = 0;
            while (c <= this.FExistingRegions.Count - 1) {
                if (c == 0) {
                    maxlat = Math.Max(this.FExistingRegions[c].Point1.Latitude, this.FExistingRegions[c].Point2.Latitude);
                    minlat = Math.Min(this.FExistingRegions[c].Point1.Latitude, this.FExistingRegions[c].Point2.Latitude);
                    maxlon = Math.Max(this.FExistingRegions[c].Point1.Longitude, this.FExistingRegions[c].Point2.Longitude);
                    minlon = Math.Min(this.FExistingRegions[c].Point1.Longitude, this.FExistingRegions[c].Point2.Longitude);
                } else {
                    if (minlat > this.FExistingRegions[c].Point1.Latitude) {
                        minlat = this.FExistingRegions[c].Point1.Latitude;
                    }
                    if (minlon > this.FExistingRegions[c].Point1.Longitude) {
                        minlon = this.FExistingRegions[c].Point1.Longitude;
                    }

                    if (maxlat < this.FExistingRegions[c].Point1.Latitude) {
                        maxlat = this.FExistingRegions[c].Point1.Latitude;
                    }
                    if (maxlon < this.FExistingRegions[c].Point1.Longitude) {
                        maxlon = this.FExistingRegions[c].Point1.Longitude;
                    }

                    if (minlat > this.FExistingRegions[c].Point2.Latitude) {
                        minlat = this.FExistingRegions[c].Point2.Latitude;
                    }
                    if (minlon > this.FExistingRegions[c].Point2.Longitude) {
                        minlon = this.FExistingRegions[c].Point2.Longitude;
                    }

                    if (maxlat < this.FExistingRegions[c].Point2.Latitude) {
                        maxlat = this.FExistingRegions[c].Point2.Latitude;
                    }
                    if (maxlon < this.FExistingRegions[c].Point2.Longitude) {
                        maxlon = this.FExistingRegions[c].Point2.Longitude;
                    }
                }
                c += 1;
            }
            // The top-left corner is maximum latitude with minimum longitude, and the bottom-right
            // corner is minimum latitude with maximum longitude.
            this.MapControl.ZoomToRegion(new DevExpress.Xpf.Map.GeoPoint(maxlat, minlon), new DevExpress.Xpf.Map.GeoPoint(minlat, maxlon), true, 0.5);
        }
        /// <summary>
        /// Replaces the existing-regions layer with a new storage holding one outlined rectangle
        /// per saved region, using the same corner order as UpdateBox. Each rectangle is labelled
        /// with the region name through its Name attribute and the "ExistingRegionTitleTemplate"
        /// resource.
        /// </summary>
        private void SetupExistingRegions() {
            int eRegions = 0;
            DevExpress.Xpf.Map.MapPolygon Polygon;
            DevExpress.Xpf.Map.MapItemStorage vectorData = new DevExpress.Xpf.Map.MapItemStorage();
            this.BingExistingRegionsLayer.Data = vectorData;
            System.Windows.Media.Brush brus = new SolidColorBrush(System.Windows.Media.Color.FromArgb(Convert.ToByte(44), Convert.ToByte(19), Convert.ToByte(135), Convert.ToByte(184)));
            System.Windows.Media.Brush brus1 = new SolidColorBrush(System.Windows.Media.Color.FromArgb(Convert.ToByte(255), Convert.ToByte(19), Convert.ToByte(135), Convert.ToByte(184)));
            eRegions = 0;
            while (eRegions <= this.FExistingRegions.Count - 1) {
                Polygon = new DevExpress.Xpf.Map.MapPolygon();
                Polygon.Fill = brus;
                Polygon.Stroke = brus1;
                Polygon.StrokeStyle = new DevExpress.Xpf.Map.StrokeStyle() {
                    Thickness = 2.0
                };
                Polygon.HighlightFill = brus;
                Polygon.HighlightStroke = brus1;
                Polygon.HighlightStrokeStyle = new DevExpress.Xpf.Map.StrokeStyle() {
                    Thickness = 2.0
                };
                Polygon.TitleOptions = new DevExpress.Xpf.Map.ShapeTitleOptions();
                Polygon.TitleOptions.Pattern = "{}{Name}";
                Polygon.TitleOptions.Template = (DataTemplate)this.Resources["ExistingRegionTitleTemplate"];
                Polygon.Attributes.Add(new DevExpress.Xpf.Map.MapItemAttribute() {
                    Name = "Name",
                    Value = this.FExistingRegions[eRegions].RegionName
                });
                Polygon.Points.Add(new DevExpress.Xpf.Map.GeoPoint(this.FExistingRegions[eRegions].Point1.Latitude, this.FExistingRegions[eRegions].Point1.Longitude));
                Polygon.Points.Add(new DevExpress.Xpf.Map.GeoPoint(this.FExistingRegions[eRegions].Point1.Latitude, this.FExistingRegions[eRegions].Point2.Longitude));
                Polygon.Points.Add(new DevExpress.Xpf.Map.GeoPoint(this.FExistingRegions[eRegions].Point2.Latitude, this.FExistingRegions[eRegions].Point2.Longitude));
                Polygon.Points.Add(new DevExpress.Xpf.Map.GeoPoint(this.FExistingRegions[eRegions].Point2.Latitude, this.FExistingRegions[eRegions].Point1.Longitude));
                vectorData.Items.Add(Polygon);
                eRegions += 1;
            }
        }
        /// <summary>
        /// Reading goes through GetMapMode and writing through SetMapMode, so every assignment also
        /// changes scrolling, cursor and tile kind.
        /// </summary>
        public SynchroStudioCore.Common.SupportClasses.eMapMode MapMode {
            get {
                return this.GetMapMode();
            }
            set {
                this.SetMapMode(value);
            }
        }
        /// <summary>
        /// Writing goes through SetBingMapReferencePoint, so every assignment also updates
        /// gNetManager's anchor and marks it dirty.
        /// </summary>
        public DevExpress.Xpf.Map.GeoPoint BingMapReferencePoint {
            get {
                return this.GetBingMapReferencePoint();
            }
            set {
                this.SetBingMapReferencePoint(value);
            }
        }

        /// <summary>
        /// When the view moves and a pin exists, rebuilds it at the reference point. This path also
        /// runs the BingMapReferencePoint setter.
        /// </summary>
        private void BingTileLayer_ViewportChanged(object sender, DevExpress.Xpf.Map.ViewportChangedEventArgs e) {
            if (PinLayer.Data != null) {
                ClearMapItems();
                CreatePushpinAtPoint(this.FBingMapReferencePoint);
            }
        }
    }
}
