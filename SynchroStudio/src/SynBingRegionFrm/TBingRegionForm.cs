/*
 * Runs a WPF wizard window in which the user draws a rectangular region on a Bing map, drops a
 * reference pushpin, and then saves the region and downloads its tiles. Mouse handlers on the map
 * feed the drag corners into UpdateBox, which redraws one polygon, while the MapMode setter
 * switches the map between panning, box drawing and pin dropping by changing scrolling, cursor and
 * map style. PageControl.TabIndex serves as the step counter: 0 for the box, 1 for the pin, 2
 * while saving. NextClick and BackClick move between steps, and a left mouse release after drawing
 * a box advances on its own. The reference point is shared with the global net manager through the
 * BingMapReferencePoint setter, and SaveBingRegion copies it into the project before asking the
 * Bing interaction form to store and download the region.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using SynBackgroundFrm;
using SynMapAnchorFrm;
using System.Net.Http;

using linecalc6;
using BingTileMapUnit;
using AdditionalClasses;
using DevExpress.Xpf.Map;
using DevExpress.Xpf.Map.Service.Native;
using System.Net;
using GrapHelpUnit;
using SynchroStudio;

namespace SynBingRegionFrm
{
    public partial class TBingRegionForm : System.Windows.Window
    {
            
        /// <summary>
        /// Set in FormCreate from the system proxy settings or, failing that, the custom proxy
        /// settings; stays null when neither is enabled, and then map tile requests keep their
        /// default proxy.
        /// </summary>
        private System.Net.WebProxy _proxy;
     
        public Microsoft.Win32.OpenFileDialog OpenDialog1;
        internal int mTileColumnsNumber;
        internal int mTileRowsNumber;
        /// <summary>
        /// Backing field of MapMode; writing the property instead of this field also changes
        /// scrolling, cursor and map style.
        /// </summary>
        internal eMapMode FMapMode;
        /// <summary>
        /// True between a left press and a left release in box-drawing mode; MouseMove only redraws
        /// the box while it is set.
        /// </summary>
        internal bool FDrawingBox;
        /// <summary>
        /// Corner where the box drag started. A latitude or longitude of exactly 0 is read by
        /// ValidBoxCoords as "not drawn".
        /// </summary>
        internal linecalc6.SIM_LatLon FDrawSourceCoords;
        /// <summary>
        /// Opposite corner of the box, updated on every mouse move during a drag.
        /// </summary>
        internal linecalc6.SIM_LatLon FDrawDestCoords;
      
        /// <summary>
        /// Makes the first successful geocoding result zoom to level 10 instead of 13, and makes
        /// FormActivate fit the map to existing regions once. Whichever of the two runs first
        /// clears it, so only one of them applies the first zoom.
        /// </summary>
        internal bool FInitialSearch;
        /// <summary>
        /// Guard used by MapControlZoomLevelChanging so that the zoom it starts itself is let
        /// through instead of being blocked again.
        /// </summary>
        internal bool FZooming;
        public System.Collections.Generic.List<TBingMapRegion> FExistingRegions;
        /// <summary>
        /// Last text sent to geocoding. Search skips a request whose text equals this value, so
        /// repeating the same search does not query again.
        /// </summary>
        internal string FSearchText = string.Empty;
        /// <summary>
        /// Reference pin location. Stays at latitude 0 and longitude 0 unless existing regions
        /// supply a point or the user drops a pin; other code treats 0,0 as "not set".
        /// </summary>
        internal DevExpress.Xpf.Map.GeoPoint FBingMapReferencePoint = new DevExpress.Xpf.Map.GeoPoint();
        public DevExpress.Xpf.Map.GeoPoint OldPoint = new DevExpress.Xpf.Map.GeoPoint();
        /// <summary>
        /// Index of the project region slot that this wizard fills; picked in FormCreate and passed
        /// to the save and download calls.
        /// </summary>
        public int tmp_region_id;
        /// <summary>
        /// True once the user has dropped a pin in this session; NextClick then asks for the map
        /// anchor before saving instead of reusing the existing reference point.
        /// </summary>
        internal bool FNewPin;
        public TBingRegionForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Left press in box mode starts a drag at the cursor; left press in pin mode replaces the
        /// pin at the cursor. Other buttons do nothing here.
        /// </summary>
        public void dxMapControl1MouseDown(object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Point MousePosition;
            MousePosition = new System.Windows.Point();
            DevExpress.Xpf.Map.GeoPoint NewPoint = new DevExpress.Xpf.Map.GeoPoint();
            MousePosition.X = System.Windows.Input.Mouse.GetPosition(MapControl).X;
            MousePosition.Y = System.Windows.Input.Mouse.GetPosition(MapControl).Y;
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left) 
            {
                if (this.MapMode == eMapMode.mmDrawBox)
                {
                    pnlNext.Visibility = System.Windows.Visibility.Hidden;
                    MapControl.ZoomTrackbarOptions.Visible = true;
                    MapControl.ScrollButtonsOptions.Visible = true;
                    MapControl.ZoomTrackbarOptions.Visible = true;
                  
                    MousePosition.X = System.Windows.Input.Mouse.GetPosition(MapControl).X;
                    MousePosition.Y = System.Windows.Input.Mouse.GetPosition(MapControl).Y;
                    // Presses outside the control's own width and height are ignored, so a drag
                    // cannot start off the map.
                    if (MousePosition.X < 0 || MousePosition.X > MapControl.Width || MousePosition.Y < 0 || MousePosition.Y > MapControl.Height)
                        return ;
                    this.FDrawingBox = true;
                    this.FDrawSourceCoords.Latitude = this.BingRegionLayer.ScreenToGeoPoint(MousePosition).Latitude;
                    this.FDrawSourceCoords.Longitude  = this.BingRegionLayer.ScreenToGeoPoint(MousePosition).Longitude;

                }
                else if (this.MapMode == eMapMode.mmDropPin) 
                {
                    // Only one pin exists at a time: the old one is removed before the new one is
                    // placed. CreatePushpinAtPoint also stores the point as the reference point.
                    this.ClearMapItems();
                    this.FNewPin = true;
                    NewPoint.Latitude = this.BingRegionLayer.ScreenToGeoPoint (MousePosition).Latitude;
                    NewPoint.Longitude = this.BingRegionLayer.ScreenToGeoPoint (MousePosition).Longitude;
                    this.CreatePushpinAtPoint (NewPoint);
                    Next.IsEnabled = true;
                }

                
            }
          
        }
        /// <summary>
        /// First refreshes the step-2 hint labels from the current reference point, with 0,0
        /// counted as unset. Then a left release ends any drag; in box mode it also triggers
        /// NextClick, which checks the box and moves to the pin step. A right release works as a
        /// mode toggle: box or pin mode goes to panning, and panning goes back to box mode on step
        /// 0 or to pin mode on step 1.
        /// </summary>
        public void dxMapControl1MouseUp(object Sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.BingMapReferencePoint == null || (this.BingMapReferencePoint.Latitude == 0 && this.BingMapReferencePoint.Longitude == 0))
            {
                lblStatus1.Content = "Set a reference point.";
                lblStatus1.Margin = new System.Windows.Thickness(lblStatus1.Margin.Left, 12, lblStatus1.Margin.Right, lblStatus1.Margin.Bottom);
                lblStatus1.Visibility = System.Windows.Visibility.Visible;
                lblStatus2.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                lblStatus2.Visibility = System.Windows.Visibility.Visible;
                lblStatus1.Content = "Click to change the reference point or";
                lblStatus1.Margin = new System.Windows.Thickness(lblStatus1.Margin.Left, 2, lblStatus1.Margin.Right, lblStatus1.Margin.Bottom);
            }
        
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                if (this.MapMode == eMapMode.mmDrawBox)
                {
                    (this.BingTileLayer.DataProvider as BingMapDataProvider).Kind = DevExpress.Xpf.Map.BingMapKind.Road;
                    pnlNext.Visibility = System.Windows.Visibility.Visible;
                  
                    MapControl.ZoomTrackbarOptions.Visible = false;
                    MapControl.ScrollButtonsOptions.Visible = false;
                    MapControl.ZoomTrackbarOptions.Visible = false;

              
                    // The Next panel gets a fixed height of 55 and spans the map width minus 2.
                    pnlNext.Height = 55;
                    pnlNext.Width = MapControl.Width - 2;

                    // Advancing right away means a valid box moves straight to the pin step; an
                    // invalid one is cleared and a message is shown.
                    NextClick(Next, new RoutedEventArgs());


                }

                // Cleared on every left release, in every mode, so a drag never continues after
                // the button comes up.
                this.FDrawingBox = false;
            }
            else if (e.ChangedButton == System.Windows.Input.MouseButton.Right)
            {
                if (this.MapMode == eMapMode.mmDrawBox)
                {      
                    cxbPanClick(this.cxbPan, new RoutedEventArgs());
                    cxbPan.IsChecked = true;
                }
                else if (this.MapMode == eMapMode.mmDrag)
                {                 
                    if (this.PageControl.TabIndex == 0)
                    {
                        cxbDrawBoxClick(this.cxbDrawBox, new RoutedEventArgs());
                        cxbDrawBox.IsChecked = true;
                    }
                    else if (this.PageControl.TabIndex == 1 )
                    {
                        this.MapMode = eMapMode.mmDropPin;
                        cxbPan.IsChecked = false;
                    }
                }
                else if (this.MapMode == eMapMode.mmDropPin)
                {
                    cxbPanClick(this.cxbPan, new RoutedEventArgs());
                    cxbPan.IsChecked = true;
                }
            }

        }
        /// <summary>
        /// Stretches the box while dragging: the start corner stays fixed and the cursor gives the
        /// opposite corner. Moves outside the control bounds are ignored, so the box keeps its last
        /// size inside the map.
        /// </summary>
        public void dxMapControl1MouseMove(object Sender, System.Windows.Input.MouseEventArgs e)
        {
            System.Windows.Point MousePosition;

            MousePosition = new System.Windows.Point();

            if (this.MapMode == eMapMode.mmDrawBox)
            {
                if (this.FDrawingBox == true)
                {
                    MousePosition.X = System.Windows.Input.Mouse.GetPosition(MapControl).X;
                    MousePosition.Y = System.Windows.Input.Mouse.GetPosition(MapControl).Y;
                    if (MousePosition.X < 0 || MousePosition.X > MapControl.Width || MousePosition.Y < 0 || MousePosition.Y > MapControl.Height)
                        return;
                    // Alpha 50 of 255 gives an orange fill of about one fifth opacity, with an
                    // opaque outline of the same colour; the highlight brushes match so hovering
                    // does not change the look.
                    var Fill = new SolidColorBrush(Color.FromArgb(50, 234, 162, 33));
                    var Stroke = new SolidColorBrush(Color.FromArgb(255, 234, 162, 33));
                    this.BingRegion.Fill = Fill;
                    this.BingRegion.Stroke = Stroke;
                    this.BingRegion.StrokeStyle = new StrokeStyle { Thickness = 3 };
                    this.BingRegion.HighlightFill = Fill;
                    this.BingRegion.HighlightStroke = Stroke;
                    this.BingRegion.HighlightStrokeStyle = new StrokeStyle { Thickness = 3 };

                    this.FDrawDestCoords.Latitude = this.BingRegionLayer.ScreenToGeoPoint(MousePosition).Latitude;
                    this.FDrawDestCoords.Longitude = this.BingRegionLayer.ScreenToGeoPoint(MousePosition).Longitude;

                    this.UpdateBox(this.FDrawSourceCoords, this.FDrawDestCoords);
                }

            }


        }
        public void cxbPanClick(object Sender, RoutedEventArgs e)
        {
            this.MapMode = eMapMode.mmDrag;
        }
        public void cxButton1Click(object Sender, RoutedEventArgs e)
        {
            this.MapControl.ZoomLevel = this.MapControl.ZoomLevel + 1;
        }
        public void cxButton2Click(object Sender, RoutedEventArgs e)
        {
            this.MapControl.ZoomLevel = this.MapControl.ZoomLevel - 1;
        }
        /// <summary>
        /// Applies the proxy chosen in FormCreate to each tile request of the map data provider.
        /// </summary>
        private void BingMapDataProvider_WebRequest(object sender, DevExpress.Xpf.Map.MapWebRequestEventArgs e)
        {
            if (_proxy != null)
            {
                e.Proxy = this._proxy;
            }
        }
        /// <summary>
        /// Must run after Owner is set and after FExistingRegions is assigned, since it reads both.
        /// It sizes the window from the owner, for example an owner of 1500 by 1000 gives 1200 by
        /// 900. It then picks a proxy, copies the saved project anchor into the net manager,
        /// chooses a free region slot, and either centres the map on the live anchor, centres it by
        /// network location, or draws the existing regions with their reference pin.
        /// </summary>
        public void FormCreate(object Sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Window OwnerForm;

            OwnerForm = this.Owner;
            this.Width = (int)Math.Truncate(OwnerForm.Width * 0.8);
            this.Height = (int)Math.Truncate(OwnerForm.Height * 0.9);
           
 
            this.MapControl.Cursor = System.Windows.Input.Cursors.Hand;
            this.FMapMode = eMapMode.mmDrag;
            this.FInitialSearch = true;

            // The system proxy wins over the custom proxy; with neither enabled _proxy stays null.
            if (CommonNet.CommonNetUnit.IsProxyEnabled())
            {
                this._proxy = new WebProxy(CommonNet.CommonNetUnit.GetProxyServer(), (int)CommonNet.CommonNetUnit.GetProxyPort());
                
            }
            else if (CommonNet.CommonNetUnit.IsCustomProxyEnabled())
            {
                this._proxy = new WebProxy(CommonNet.CommonNetUnit.GetCustomProxyServer(), (int)CommonNet.CommonNetUnit.GetCustomProxyPort());
            }

            this.PageControl.TabIndex = 0;
          
            this.FDrawSourceCoords.Latitude = 0;
            this.FDrawSourceCoords.Longitude = 0;
            this.FDrawDestCoords.Latitude = 0;
            this.FDrawDestCoords.Longitude = 0;

            
            this.FZooming = false;

            SynBingRegionFrmUnit.Net = (SynchroStudio.Models.V12.Core.TCNetwork)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet();
            //use gNetManager Bing Anchor point instead of the net project one
            NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapAnchorLatLon = SynBingRegionFrmUnit.Net.project.saveBingAnchorLatLon;
            NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapAnchorPoint = SynBingRegionFrmUnit.Net.project.saveBingAnchorPoint;

            tmp_region_id = 0;
            // Takes the first slot whose Used flag is false, checking at most slots 0 to 8; if
            // slots 0 and 1 are used the id is 2 and the name is "Region 3". When slots 0 to 8 are
            // all used the loop stops at 9 without looking at that slot.
            while (SynBingRegionFrmUnit.Net.project.BingRegions[tmp_region_id].Used && tmp_region_id < 9)
                tmp_region_id++;
            this.edtRegionName.Text = "Region " + Convert.ToString(tmp_region_id + 1);
           
            if (FExistingRegions.Count == 0)
            {
                // The live anchor is sent as "latitude,longitude" text formatted with the
                // invariant culture so the decimal separator is always a dot; the geocoding
                // response handler then centres and zooms the map.
                if (SynBingRegionFrmUnit.Net.project.IsLiveBingAnchorSet())
                    MapControlBingMapGeoCodingDataProvider1.Search(Convert.ToString(SynBingRegionFrmUnit.Net.project.LiveBingAnchorLatLon.Latitude, System.Globalization.CultureInfo.InvariantCulture) + "," +
                                                               Convert.ToString(SynBingRegionFrmUnit.Net.project.LiveBingAnchorLatLon.Longitude, System.Globalization.CultureInfo.InvariantCulture));
                else
                     this.DoCenterMapToCurrentLocation();
            }
            else
            {

                // With existing regions the map does not search; the regions are drawn and the
                // stored reference point gets its pin, which CreatePushpinAtPoint also writes back
                // to the net manager.
                this.SetupExistingRegions();
                if (this.FBingMapReferencePoint!=null)
                    this.CreatePushpinAtPoint(this.FBingMapReferencePoint);

            }
        }
        /// <summary>
        /// Constructor used by callers that pass the regions already saved. The reference point is
        /// copied only when that list is not empty; otherwise it stays at 0,0 and is read as unset.
        /// </summary>
        public TBingRegionForm(System.Windows.Controls.Control aOwner, System.Collections.Generic.List<TBingMapRegion> aExistingRegions, linecalc6.SIM_LatLon aExistingReferencePOint)
        {
            InitializeComponent();
             
            this.FExistingRegions = aExistingRegions;
            if(aExistingRegions.Count > 0)
            {
                this.FBingMapReferencePoint.Latitude = aExistingReferencePOint.Latitude;
                this.FBingMapReferencePoint.Longitude = aExistingReferencePOint.Longitude;
            }
            this.FNewPin = false;
        }
        /// <summary>
        /// Wheel zoom is applied here only while the map control is disabled.
        /// </summary>
        public void FormMouseWheelDown(object Sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if(!MapControl.IsEnabled)
                this.MapControl.ZoomLevel = this.MapControl.ZoomLevel - 1;
        }
        public void FormMouseWheelUp(object Sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if(!MapControl.IsEnabled)
                this.MapControl.ZoomLevel = this.MapControl.ZoomLevel + 1;
        }
        
        /// <summary>
        /// Puts the wizard back on step 0 in box mode. The MapMode setter also clears the corners
        /// and collapses the drawn box.
        /// </summary>
        public void cxbDrawBoxClick(object Sender, System.Windows.RoutedEventArgs e)
        {
            this.MapMode = eMapMode.mmDrawBox;
           
            MapControl.ZoomTrackbarOptions.Visible = false;
            MapControl.ScrollButtonsOptions.Visible = false;
            MapControl.ZoomTrackbarOptions.Visible = false;

            this.PageControl.TabIndex = 0;
            pnlNext.Visibility = System.Windows.Visibility.Hidden;

        }
        /// <summary>
        /// The first search result decides the new centre. The first successful response after
        /// opening zooms to level 10, later ones to 13. A failed or empty search leaves the map
        /// where it is and writes a status message.
        /// </summary>
        public void MapControlBingMapGeoCodingDataProvider1Response(object Sender, DevExpress.Xpf.Map.BingSearchCompletedEventArgs e)
        {
            if (e.RequestResult.ResultCode == DevExpress.Xpf.Map.RequestResultCode.Success && e.RequestResult.SearchResults.Count > 0)
            {
                this.MapControl.CenterPoint = e.RequestResult.SearchResults[0].Location;

                if (this.FInitialSearch == true)
                {
                    this.FInitialSearch = false;
                    this.MapControl.ZoomLevel = 10;
                }
                else
                    this.MapControl.ZoomLevel = 13;


            }
            else
                StatusBarItem.Content = "Location not found.";
        }
        public void cxbSearchClick(object Sender, RoutedEventArgs e)
        {
            this.Search(edSearch.Text);
        }

        /// <summary>
        /// Step 0 checks the box and moves to step 1 in pin mode; Next is enabled there only when a
        /// pin is already shown. Step 1 moves to step 2 and saves. A new pin first opens the anchor
        /// window, and cancelling that returns to step 1. A kept pin is saved directly. Setting
        /// DialogResult to true ends the dialog.
        /// </summary>
        public void NextClick(object Sender, RoutedEventArgs e)
        {
            if (this.PageControl.TabIndex == 0)
            {
                if (this.ValidBoxCoords() == true)
                {
                    this.PageControl.TabIndex = 1;
                    this.MapMode = eMapMode.mmDropPin;
                    if (this.BingMapReferencePoint == null || (this.BingMapReferencePoint.Latitude == 0 && this.BingMapReferencePoint.Longitude == 0))
                    {
                        lblStatus1.Content = "Set a reference point.";
                        lblStatus1.Margin = new System.Windows.Thickness(lblStatus1.Margin.Left, 12, lblStatus1.Margin.Right, lblStatus1.Margin.Bottom);
                        lblStatus2.Visibility = System.Windows.Visibility.Hidden;
                    }
                    else
                    {
                        lblStatus2.Visibility = System.Windows.Visibility.Visible;
                        lblStatus1.Content = "Click to change the reference point or";
                        lblStatus1.Margin = new System.Windows.Thickness(lblStatus1.Margin.Left, 2, lblStatus1.Margin.Right, lblStatus1.Margin.Bottom);
                    }
                    Next.IsEnabled = PinLayer.Data!=null  &&(PinLayer.Data.DisplayItems.Count() > 0);
                    Back.IsEnabled = true;
                 }
                else
                {
                    // An invalid box is reset to all zeros and redrawn, which collapses the
                    // polygon to a point, before the message asks for a region.
                    this.FDrawSourceCoords.Latitude = 0;
                    this.FDrawSourceCoords.Longitude = 0;
                    this.FDrawDestCoords.Latitude = 0;
                    this.FDrawDestCoords.Longitude = 0;
                    this.UpdateBox(this.FDrawDestCoords, this.FDrawSourceCoords);

                    MessageBox.Show("Select a region before proceeding.", "Information", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                }
            }
            else if (this.PageControl.TabIndex == 1)
            {
                this.PageControl.TabIndex = 2;
                // Lets queued UI work run so the step change is shown before the blocking anchor
                // window or download starts.
                AdditionalClasses.ApplicationExtensions.DoEvents(System.Windows.Application.Current);

                if (this.FNewPin == true)
                {
                    if (this.SetSynchroReferencePoint() == true)
                    {
                        this.SaveBingRegion();
                        // Goes through the setter, so the net manager's anchor latitude and
                        // longitude are updated and marked dirty.
                        this.BingMapReferencePoint = this.FBingMapReferencePoint;
                        this.DialogResult = true;
                    }
                    else
                    {
                        this.PageControl.TabIndex = 1;
                        return;
                    }
                }
                else 
                {
                    // Without a new pin the save goes ahead only when a reference point object
                    // exists.
                    if (this.BingMapReferencePoint != null)
                    {
                        this.SaveBingRegion();
                        this.BingMapReferencePoint = this.FBingMapReferencePoint;
                        this.DialogResult = true;
                    }
                    else
                        MessageBox.Show("Click on the map to select a reference point.","Information",System.Windows.MessageBoxButton.OK,System.Windows.MessageBoxImage.Asterisk);
                }
            }
        }
        
        
        public void cxbClearClick(object Sender, RoutedEventArgs e)
        {
            this.edSearch.Text = string.Empty;

        }
        public void edSearchKeyPress(object Sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.Search(edSearch.Text);
            }

        }
        /// <summary>
        /// From step 1 it goes back to box drawing with Next and Back disabled until a new box is
        /// drawn; from step 2 it only goes back to step 1. On step 0 it does nothing.
        /// </summary>
        public void BackClick(object Sender, RoutedEventArgs e)
        {
            if (this.PageControl.TabIndex == 1)
            {
                this.cxbDrawBox.IsEnabled = true;
                this.PageControl.TabIndex = 0;
                this.MapControl.Cursor = System.Windows.Input.Cursors.Arrow;
                this.MapMode = eMapMode.mmDrawBox;
                // The MapMode setter just before this line has already cleared the corners; this
                // repeats it for the stored values.
                this.ClearBoxCoords();
                this.Next.IsEnabled = false;
                this.Back.IsEnabled = false;

                MapControl.ZoomTrackbarOptions.Visible = true;
                MapControl.ScrollButtonsOptions.Visible = true;
                MapControl.ZoomTrackbarOptions.Visible = true;
            }
            else if (this.PageControl.TabIndex == 2)
            {
                this.PageControl.TabIndex = 1;
                AdditionalClasses.ApplicationExtensions.DoEvents(System.Windows.Application.Current);

            }
        }
        /// <summary>
        /// After a zoom the pin is rebuilt at the reference point, but only when a pin is selected.
        /// </summary>
        public void MapControlZoomLevelChanged(object Sender)
        {

            if (this.PinLayer.SelectedItems.Count > 0)
            {
                this.ClearMapItems();
                this.CreatePushpinAtPoint(this.FBingMapReferencePoint);
            }
        }
        /// <summary>
        /// The first request is blocked, and the same level is then applied through MapControl.Zoom
        /// with FZooming set. If Zoom raises this event again, that nested call sees the flag and
        /// is allowed, so the target level is reached through Zoom rather than the direct change.
        /// </summary>
        public void MapControlZoomLevelChanging(object Sender, double ANewZoomLevel, ref bool AAllow)
        {
            if (this.FZooming == false)
            {
                AAllow = false;
                this.FZooming = true;
                this.MapControl.Zoom(ANewZoomLevel);
                this.FZooming = false;
            }
            else
                AAllow = true;
        }
        /// <summary>
        /// Every viewport change rebuilds the pin from the stored geographic point while a pin
        /// layer exists; this also writes the point to the net manager again through the setter.
        /// </summary>
        private void BingTileLayer_ViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            if (PinLayer.Data != null)
            {
                this.ClearMapItems();
                this.CreatePushpinAtPoint(this.FBingMapReferencePoint);
            }


        }

        public void Button1Click(object Sender)
        {
            this.ZoomRegions();
        }
        /// <summary>
        /// On the first activation while FInitialSearch is still set, the map is fitted to the
        /// existing regions and the flag is cleared, so the first geocoding response, if any, uses
        /// zoom 13.
        /// </summary>
        public void FormActivate(object sender, EventArgs e)
        {
            if (FInitialSearch==true)
            {
                this.ZoomRegions();
                FInitialSearch = false;
            }
        }

        /// <summary>
        /// Reading returns the current mode; writing goes through SetMapMode, which also changes
        /// scrolling, cursor and map style.
        /// </summary>
        public eMapMode MapMode
        {
            get { return GetMapMode(); }
            set { SetMapMode(value); }
        }
        /// <summary>
        /// Writing also copies the latitude and longitude into the global net manager and marks it
        /// dirty, so every pin placement changes shared state.
        /// </summary>
        public DevExpress.Xpf.Map.GeoPoint BingMapReferencePoint
        {
            get { return GetBingMapReferencePoint(); }
            set { SetBingMapReferencePoint(value); }
        }

        #region procedures

        private void ClearMapItems()
        {
            this.PinLayer.Data = null;
        }
        /// <summary>
        /// Replaces the pin layer's data with a new storage holding only this pin, so any earlier
        /// pin disappears. The marker look comes from the window resource "pushpin".
        /// </summary>
        private DevExpress.Xpf.Map.MapPushpin CreatePushpin()
        {
            DevExpress.Xpf.Map.MapItemStorage Storage = new DevExpress.Xpf.Map.MapItemStorage();
            DevExpress.Xpf.Map.MapPushpin Pushpin = new DevExpress.Xpf.Map.MapPushpin();
            Pushpin.MarkerTemplate = (DataTemplate)this.Resources["pushpin"];


            Storage.Items.Add(Pushpin);
            PinLayer.Data = Storage;
            return Pushpin;
        }
        /// <summary>
        /// Finds the current city and country from two web requests sent at the same time through
        /// the configured proxy, and geocodes "city, country". Any failure, including one while
        /// setting up or reading the responses, ends in the catch block, which zooms out to level 3
        /// instead. The calls block the UI thread until both answers arrive.
        /// </summary>
        private void DoCenterMapToCurrentLocation()
        {
            HttpClientHandler handler = new HttpClientHandler();

            HttpClient client = null;
            string city = string.Empty;
            string countryCode = string.Empty;

            try
            {
                try
                {
                    if (CommonNet.CommonNetUnit.IsProxyEnabled())
                    {
                        handler.UseProxy = true;
                        handler.Proxy = new WebProxy(CommonNet.CommonNetUnit.GetProxyServer(), (int)CommonNet.CommonNetUnit.GetProxyPort());
                    }
                    else if (CommonNet.CommonNetUnit.IsCustomProxyEnabled())
                    {
                        handler.UseProxy = true;
                        handler.Proxy = new WebProxy(CommonNet.CommonNetUnit.GetCustomProxyServer(), (int)CommonNet.CommonNetUnit.GetCustomProxyPort());
                    }

                    handler.AllowAutoRedirect = true;

                    client = new HttpClient(handler);

                    // Each continuation returns the body-reading task, so the outer task finishes
                    // when headers arrive; Result.Result further down waits for the body itself.
                    System.Threading.Tasks.Task<System.Threading.Tasks.Task<string>> cityTask = client.GetAsync("https://ipapi.co/city").ContinueWith((x) => x.Result.Content.ReadAsStringAsync());
                    System.Threading.Tasks.Task<System.Threading.Tasks.Task<string>> countryTask = client.GetAsync("https://ipapi.co/country").ContinueWith((x) => x.Result.Content.ReadAsStringAsync());
                    cityTask.Wait();
                    countryTask.Wait();

                    if (cityTask.IsFaulted)
                        throw cityTask.Exception;

                    if (countryTask.IsFaulted)
                        throw countryTask.Exception;

                    city = cityTask.Result.Result;
                    countryCode = countryTask.Result.Result;

                    // Storing the text in FSearchText also means a later user search with exactly
                    // this text is skipped by Search.
                    FSearchText = city + ", " + countryCode;
                    if (FSearchText != string.Empty)
                    {
                        this.MapControlBingMapGeoCodingDataProvider1.Search(FSearchText);
                    }
                }
                finally
                {
                    // The handler's proxy settings go with this client; disposing it in finally
                    // releases the connections whether the requests succeed or not.
                    client.Dispose();
                }
            }
            catch (Exception e)
            {
                this.MapControl.ZoomLevel = 3;
            }
        }
        /// <summary>
        /// Builds a rectangle from two opposite corners, for example (10,20) and (12,25) give
        /// (10,20), (10,25), (12,25), (12,20), and sets it on the first item of the region layer.
        /// That item must already exist and be a polygon. All-zero corners collapse the box to one
        /// point.
        /// </summary>
        private void UpdateBox(linecalc6.SIM_LatLon aSource, linecalc6.SIM_LatLon aDest)
        {
            DevExpress.Xpf.Map.CoordPointCollection PointCollection = new DevExpress.Xpf.Map.CoordPointCollection();

            PointCollection.Add(new DevExpress.Xpf.Map.GeoPoint(aSource.Latitude, aSource.Longitude));
            PointCollection.Add(new DevExpress.Xpf.Map.GeoPoint(aSource.Latitude, aDest.Longitude));
            PointCollection.Add(new DevExpress.Xpf.Map.GeoPoint(aDest.Latitude, aDest.Longitude));
            PointCollection.Add(new DevExpress.Xpf.Map.GeoPoint(aDest.Latitude, aSource.Longitude));

            (((DevExpress.Xpf.Map.MapDependencyObjectCollectionBase<DevExpress.Xpf.Map.MapItem>)(this.BingRegionLayer.Data as DevExpress.Xpf.Map.MapItemStorage).Items)[0] as DevExpress.Xpf.Map.MapPolygon).Points = PointCollection;
        }
        public void StatusText(string txt)
        {
            this.StatusBarItem.Content = txt;
        }
        private void ClearBoxCoords()
        {
            this.FDrawSourceCoords.Latitude = 0;
            this.FDrawSourceCoords.Longitude = 0;
            this.FDrawDestCoords.Latitude = 0;
            this.FDrawDestCoords.Longitude = 0;
        }
        /// <summary>
        /// A box is valid only when no corner coordinate is exactly 0 and both sides span more than
        /// 0.0002 degrees; latitudes 40.0000 and 40.0001 differ by 0.0001 and so are rejected.
        /// </summary>
        private bool ValidBoxCoords()
        {
            bool ValidBoxCoordsResult = false;

            ValidBoxCoordsResult = true;
            if ((this.FDrawSourceCoords.Latitude == 0) || (this.FDrawSourceCoords.Longitude == 0) || (this.FDrawDestCoords.Latitude == 0) || (this.FDrawDestCoords.Longitude == 0))
                ValidBoxCoordsResult = false;
            if ((Math.Abs(this.FDrawSourceCoords.Latitude - this.FDrawDestCoords.Latitude) <= 0.0002) || (Math.Abs(this.FDrawSourceCoords.Longitude - this.FDrawDestCoords.Longitude) <= 0.0002))
                ValidBoxCoordsResult = false;

            return ValidBoxCoordsResult;
        }
        /// <summary>
        /// Stores the point as the reference point, with the net manager side effect, then creates
        /// a fresh orange pushpin. The pin's location is found by converting the point to screen
        /// coordinates and back through the region layer.
        /// </summary>
        private void CreatePushpinAtPoint(DevExpress.Xpf.Map.GeoPoint aPoint)
        {

            Console.WriteLine(aPoint.ToString());
            DevExpress.Xpf.Map.GeoPoint ScreenPoint = new DevExpress.Xpf.Map.GeoPoint();
            System.Windows.Point MyPoint;


            MyPoint = new System.Windows.Point();

            BingMapReferencePoint = aPoint;
            DevExpress.Xpf.Map.MapPushpin Pushpin = CreatePushpin();
            Pushpin.Brush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(254, 172, 13));

            ScreenPoint = aPoint;

            MyPoint = this.BingRegionLayer.GeoToScreenPoint(aPoint);
            MyPoint.Y = MyPoint.Y;
            MyPoint.X = MyPoint.X;
            ScreenPoint.Latitude = this.BingRegionLayer.ScreenToGeoPoint(MyPoint).Latitude;
            ScreenPoint.Longitude = this.BingRegionLayer.ScreenToGeoPoint(MyPoint).Longitude;
            Pushpin.Visible = true;
            Pushpin.Location = ScreenPoint;
        }
        /// <summary>
        /// A new, different text cancels any pending geocoding request and starts one unless the
        /// text is empty; an empty text only cancels. The clear button is shown whenever the search
        /// box has text.
        /// </summary>
        private void Search(string aSearchText)
        {
            if (FSearchText != aSearchText)
            {
                FSearchText = aSearchText;
                this.MapControlBingMapGeoCodingDataProvider1.Cancel();
                if (FSearchText != string.Empty)
                {
                    this.MapControlBingMapGeoCodingDataProvider1.Search(FSearchText);
                }
            }
            if (this.edSearch.Text != string.Empty)
                this.cxbClear.Visibility = System.Windows.Visibility.Visible;
            else
                this.cxbClear.Visibility = System.Windows.Visibility.Hidden;

        }
        private eMapMode GetMapMode()
        {
            return this.FMapMode;
        }
        /// <summary>
        /// Each mode sets its own map behaviour: panning scrolls with a hand cursor on the hybrid
        /// map; box drawing locks scrolling, shows a cross cursor, clears and collapses the box and
        /// hides the Next panel; pin mode locks scrolling on the road map. Values other than these
        /// three change nothing.
        /// </summary>
        private void SetMapMode(eMapMode aValue)
        {
            if (aValue == eMapMode.mmDrag)
            {
                this.FMapMode = eMapMode.mmDrag;
                this.MapControl.EnableScrolling = true;
                this.MapControl.Cursor = System.Windows.Input.Cursors.Hand;
                (this.BingTileLayer.DataProvider as BingMapDataProvider).Kind = DevExpress.Xpf.Map.BingMapKind.Hybrid;
            }
            else if (aValue == eMapMode.mmDrawBox)
            {
                this.FMapMode = eMapMode.mmDrawBox;
                this.MapControl.EnableScrolling = false;
                this.MapControl.Cursor = System.Windows.Input.Cursors.Cross;
                (this.BingTileLayer.DataProvider as BingMapDataProvider).Kind = DevExpress.Xpf.Map.BingMapKind.Hybrid;
                this.FDrawingBox = false;
                this.ClearBoxCoords();
                this.UpdateBox(this.FDrawSourceCoords, this.FDrawDestCoords);
                pnlNext.Visibility = System.Windows.Visibility.Hidden;
                MapControl.Visibility = Visibility.Visible;
                              
            }
            else if (aValue == eMapMode.mmDropPin)
            {
                this.FMapMode = eMapMode.mmDropPin;
                this.MapControl.EnableScrolling = false;
                (this.BingTileLayer.DataProvider as BingMapDataProvider).Kind = DevExpress.Xpf.Map.BingMapKind.Road;
                this.FDrawingBox = false;
            }
        }
        private DevExpress.Xpf.Map.GeoPoint GetBingMapReferencePoint()
        {
            DevExpress.Xpf.Map.GeoPoint Result = new DevExpress.Xpf.Map.GeoPoint();
            Result = this.FBingMapReferencePoint;
            return this.FBingMapReferencePoint;
        }
        /// <summary>
        /// Keeps the form field and the global net manager anchor in step and marks the manager
        /// dirty so the change counts as unsaved.
        /// </summary>
        private void SetBingMapReferencePoint(DevExpress.Xpf.Map.GeoPoint aValue)
        {
            this.FBingMapReferencePoint = aValue;
            NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapAnchorLatLon.Latitude = aValue.Latitude;
            NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapAnchorLatLon.Longitude = aValue.Longitude;
            NetManagerUnit.NetManagerUnitUnit.gNetManager.bDirty = true;
        }
        /// <summary>
        /// Looks through the open WPF windows for the first background window and opens the anchor
        /// window for that window's network, owned by this form. Returns true only when that
        /// window's Show returns true.
        /// </summary>
        private bool SetSynchroReferencePoint()
        {
            var windowsObject = PresentationSource.CurrentSources.OfType<HwndSource>().Select(h => h.RootVisual);
            var backgroundWindow = windowsObject.OfType<TBackgroundWnd>().FirstOrDefault();
            TSIM_SetMapAnchorWnd SetAnchorForm = new TSIM_SetMapAnchorWnd();
            SetAnchorForm.Owner = this;
            if (SetAnchorForm.Show(backgroundWindow.BackgroundWndNet()) == true)
                return true;
            return false;
        }
        /// <summary>
        /// Stops with a message while the manager anchor is 0,0. Otherwise it copies the anchor
        /// into the project's saved and live fields, stores the region at zoom 19 and downloads its
        /// tiles. An empty error string means success. On "Aborted" the region is stored again with
        /// the last flag false; other errors are logged. The wait cursor is restored in finally,
        /// including on the early return after an error.
        /// </summary>
        private void SaveBingRegion()
        {
            if (NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapAnchorLatLon.Latitude == 0 && NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapAnchorLatLon.Longitude == 0)
            {
                MessageBox.Show("The Bing reference point must be set before you can save a Bing region.");
                return;
            }
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                string DownloadError;

                SynBingRegionFrmUnit.Net = (SynchroStudio.Models.V12.Core.TCNetwork)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet();
                SynBingRegionFrmUnit.Net.project.saveBingAnchorLatLon = NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapAnchorLatLon;
                SynBingRegionFrmUnit.Net.project.saveBingAnchorPoint = NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapAnchorPoint;

                SynBingRegionFrmUnit.Net.project.LiveBingAnchorLatLon = SynBingRegionFrmUnit.Net.project.saveBingAnchorLatLon;
                SynBingRegionFrmUnit.Net.project.LiveBingAnchorPoint = SynBingRegionFrmUnit.Net.project.saveBingAnchorPoint;

                short Zoom = 19;

                this.StatusText("Acquiring Bing tiles for this region. This may take a few minutes.");
                BingInteractionFrm.BingInteractionFrmUnit.frmBing.SaveRegion(tmp_region_id, FDrawSourceCoords, FDrawDestCoords, edtRegionName.Text,Zoom,false,true);
                DownloadError = BingInteractionFrm.BingInteractionFrmUnit.frmBing.DownloadNewRegion(tmp_region_id,true);
                if (DownloadError != string.Empty)
                {
                    if (DownloadError == "Aborted")
                    {
                        BingInteractionFrm.BingInteractionFrmUnit.frmBing.SaveRegion(tmp_region_id, FDrawSourceCoords, FDrawDestCoords, edtRegionName.Text,Zoom,false, false);
                        this.StatusText("Bing download process was aborted.");
                    }
                    else
                    {
                        ErrorLogFrm.ErrorLogFrmUnit.AddError("Error", DownloadError);
                        this.StatusText("Error in downloading Bing graphics.");
                    }

                    return;
                }
                else
                {
                    this.StatusText("Selected region has been saved.");
                }
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }



        }
        /// <summary>
        /// Fits the map to the bounding box of all existing region corners. For example, regions
        /// (10,20)-(12,25) and (11,18)-(14,22) give latitudes 10 to 14 and longitudes 18 to 25, so
        /// the corners passed are (14,18) and (10,25), the north-west and south-east ones. With no
        /// regions all bounds stay 0.
        /// </summary>
        private void ZoomRegions()
        {

            int i = 0;
            double MaxLatitude = 0;
            double MaxLongitude = 0;
            double MinLatitude = 0;
            double MinLongitude = 0;

            MaxLatitude = 0;
            MinLatitude = 0;
            MaxLongitude = 0;
            MinLongitude = 0;
            
            for (i = 0; i <= this.FExistingRegions.Count - 1; i++)
            {
                // The first region sets the bounds from both of its corners; later regions can
                // only widen them.
                if (i == 0)
                {
                    MaxLatitude = Math.Max(this.FExistingRegions [i].Point1.Latitude, this.FExistingRegions [i].Point2.Latitude);
                    MinLatitude = Math.Min(this.FExistingRegions [i].Point1.Latitude, this.FExistingRegions [i].Point2.Latitude);
                    MaxLongitude = Math.Max(this.FExistingRegions [i].Point1.Longitude, this.FExistingRegions [i].Point2.Longitude);
                    MinLongitude = Math.Min(this.FExistingRegions [i].Point1.Longitude, this.FExistingRegions [i].Point2.Longitude);
                }
                else
                {
                    if (MinLatitude > this.FExistingRegions [i].Point1.Latitude)
                        MinLatitude = this.FExistingRegions [i].Point1.Latitude;
                    if (MinLongitude > this.FExistingRegions [i].Point1.Longitude)
                        MinLongitude = this.FExistingRegions [i].Point1.Longitude;
                    if (MaxLatitude < this.FExistingRegions [i].Point1.Latitude)
                        MaxLatitude = this.FExistingRegions [i].Point1.Latitude;
                    if (MaxLongitude < this.FExistingRegions [i].Point1.Longitude)
                        MaxLongitude = this.FExistingRegions [i].Point1.Longitude;
                    if (MinLatitude > this.FExistingRegions [i].Point2.Latitude)
                        MinLatitude = this.FExistingRegions [i].Point2.Latitude;
                    if (MinLongitude > this.FExistingRegions [i].Point2.Longitude)
                        MinLongitude = this.FExistingRegions [i].Point2.Longitude;
                    if (MaxLatitude < this.FExistingRegions [i].Point2.Latitude)
                        MaxLatitude = this.FExistingRegions [i].Point2.Latitude;
                    if (MaxLongitude < this.FExistingRegions [i].Point2.Longitude)
                        MaxLongitude = this.FExistingRegions [i].Point2.Longitude;
                }
            }
            this.MapControl.ZoomToRegion(new DevExpress.Xpf.Map.GeoPoint(MaxLatitude, MinLongitude), new DevExpress.Xpf.Map.GeoPoint(MinLatitude, MaxLongitude), true, 0.5);
        }
        /// <summary>
        /// Draws every existing region as a blue polygon in a new storage on its own layer,
        /// labelled with the region name through the "Name" attribute and the
        /// "ExistingRegionTitleTemplate" resource. One fill brush and one stroke brush are shared
        /// by all polygons.
        /// </summary>
        private void SetupExistingRegions()
        {
            int i = 0;
            DevExpress.Xpf.Map.MapPolygon NewRegion;
            DevExpress.Xpf.Map.MapItemStorage Storage = new DevExpress.Xpf.Map.MapItemStorage();

            
            this.BingExistingRegionsLayer.Data = Storage;

            var Fill = new SolidColorBrush(Color.FromArgb(44, 19, 135, 184));
            var Stroke = new SolidColorBrush(Color.FromArgb(255, 19, 135, 184));

            for (i = 0; i <= this.FExistingRegions.Count - 1; i++)
            {
                NewRegion = new DevExpress.Xpf.Map.MapPolygon();
                NewRegion.Fill = Fill;
                NewRegion.Stroke = Stroke;
                NewRegion.StrokeStyle = new StrokeStyle { Thickness = 2 };
                NewRegion.HighlightFill = Fill;
                NewRegion.HighlightStroke = Stroke;
                NewRegion.HighlightStrokeStyle = new StrokeStyle { Thickness = 2 };
                NewRegion.TitleOptions = new DevExpress.Xpf.Map.ShapeTitleOptions();
                NewRegion.TitleOptions.Pattern = "{}{Name}";
                NewRegion.TitleOptions.Template = (System.Windows.DataTemplate)this.Resources["ExistingRegionTitleTemplate"];

                NewRegion.Attributes.Add(new DevExpress.Xpf.Map.MapItemAttribute { Name = "Name", Value = FExistingRegions[i].RegionName });

                // Corners follow the same order as UpdateBox, so saved regions and the box being
                // drawn trace their rectangles the same way.
                NewRegion.Points.Add(new DevExpress.Xpf.Map.GeoPoint(FExistingRegions[i].Point1.Latitude, FExistingRegions[i].Point1.Longitude));
                NewRegion.Points.Add(new DevExpress.Xpf.Map.GeoPoint(FExistingRegions[i].Point1.Latitude, FExistingRegions[i].Point2.Longitude));
                NewRegion.Points.Add(new DevExpress.Xpf.Map.GeoPoint(FExistingRegions[i].Point2.Latitude, FExistingRegions[i].Point2.Longitude));
                NewRegion.Points.Add(new DevExpress.Xpf.Map.GeoPoint(FExistingRegions[i].Point2.Latitude, FExistingRegions[i].Point1.Longitude));

                Storage.Items.Add(NewRegion);
             

            }

        }
        #endregion
    }
}
