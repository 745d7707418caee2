/*
 * Downloads Bing map tiles for the project's Bing regions through a component created from
 * CLASS_Synchro, and registers each tile image as a positioned background object of the network.
 * DownloadAllRegions and DownloadNewRegion first count tiles with GetNumTiles and lower the zoom
 * while the count is too large. They then call DownloadRegion, which polls the component while
 * updating ggBar and ggBarText, and which calls BuildList to copy rows of a CSV tile list in the
 * TEMP folder into TileLst. ReadTileList turns those rows into background objects. bAborted,
 * TileLst and the two tile counters are shared across these calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using Synchro.BingMaps.Com;
namespace SynchroStudio.Common
{
    public partial class TfrmBing: Window, IBingInteraction
    {
        /// <summary>
        /// Network whose project holds the Bing regions, the saved anchor and the background object
        /// list. Only the two-argument constructor sets it; the parameterless constructor leaves it
        /// null.
        /// </summary>
        internal CoreNetwork net;
        /// <summary>
        /// Set by the abort button and by FormClose, and reset at the start of each download.
        /// DownloadRegion checks it on every poll, and the public download methods use it to skip
        /// or undo work.
        /// </summary>
        internal bool bAborted;
        /// <summary>
        /// Expected tile total, used as the progress denominator. DownloadRegion and EraseTiles do
        /// nothing while it is zero or less.
        /// </summary>
        internal int TotalTilesToProcess;
        /// <summary>
        /// Tiles finished by earlier DownloadRegion calls. It is added to the component's current
        /// tile so that progress keeps rising across regions.
        /// </summary>
        internal int TotalTilesProcessed;
        /// <summary>
        /// One CSV row per downloaded tile, each paired with the index of its Bing region as the
        /// attached object. ReadTileList consumes these rows.
        /// </summary>
        internal TStringList TileLst;
        
        public TfrmBing()
        {
            InitializeComponent();
        }
        public TfrmBing(CoreNetwork aNetwork, Window aOwner)
        {
            InitializeComponent();
            net = aNetwork;
            Owner = aOwner;
        }
        /// <summary>
        /// Only raises the flag; the loop in DownloadRegion sees it within one 100 ms poll and
        /// stops.
        /// </summary>
        public void btnAbortClick(object Sender, RoutedEventArgs e)
        {
            bAborted = true;
            new WindowInteropHelper(this).Handle.ProcessAllPaintMessages();
        }
        /// <summary>
        /// Closing the window counts as an abort, so an active download loop ends.
        /// </summary>
        public void FormClose(object Sender, EventArgs e)
        {
            bAborted = true;
            new WindowInteropHelper(this).Handle.ProcessAllPaintMessages();
        }
        /// <summary>
        /// Each operation creates its own component from this type with Activator.CreateInstance,
        /// and releases it with Marshal.ReleaseComObject when it is a COM object.
        /// </summary>
        public static readonly Type CLASS_Synchro = typeof(global::Synchro.BingMaps.Com.SynchroBing);
        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            TileLst = new TStringList();
            TileLst.Clear();
        }
        /// <summary>
        /// Downloads one region on the UI thread and returns the component's message, "Aborted", or
        /// empty. Zoom must be 2 to 19 and TotalTilesToProcess positive, or it returns empty at
        /// once. An empty string from BuildImage means the build is running, so the method polls
        /// it. A non-empty string is returned after the tile list is read as it stands. Exceptions
        /// are logged to the project error log, not thrown.
        /// </summary>
        private string DownloadRegion(LatLon Pin1, LatLon Pin2, short mZoom, int id, string aPath, string aFileName)
        {
            string result = string.Empty;
            bool bComplete = false;
            int percent = 0;
            bAborted = false;
            if ((mZoom <= 1) || (mZoom >= 20) || (TotalTilesToProcess <= 0))
            {
                return result;
            }
            ISynchroBing locBing = Activator.CreateInstance(CLASS_Synchro) as ISynchroBing;
            try
            {
                if (System.IO.File.Exists(aFileName))
                {
                    // Removes any list left by an earlier call before the component handles this
                    // region.
                    DelphiFunctions.DeleteFile(aFileName);
                }
                // Passes the folder without its final character. An empty aPath makes Remove
                // throw, and the catch below logs it.
                locBing?.SetImageTempFolder(aPath.Remove(aPath.Length - 1));
                locBing?.SetExpiredDays(0);
                ggBarText.Text = Convert.ToString(net.project.BingRegions[id].Name);
                result = locBing?.BuildImage(Pin1.Latitude, Pin1.Longitude, Pin2.Latitude, Pin2.Longitude, mZoom, aFileName);
                if (result == string.Empty)
                {
                    do
                    {
                        int currTile = locBing.CurrentTile();
                        // Progress over all regions: with 120 tiles done before, current tile 30
                        // and 300 expected, 100 * 150 / 300 gives 50. Values outside 0 to 100 show
                        // as 100.
                        percent = (int)Math.Truncate(100 * ((TotalTilesProcessed + currTile) / (double)TotalTilesToProcess));
                        if ((percent >= 0) && (percent <= 100))
                        {
                            ggBar.Value = percent;
                        }
                        else
                        {
                            ggBar.Value = 100;
                        }
                        SynchroStudio.Common.SupportClasses.ApplicationExtensions.ProcessAllPaintMessages((new System.Windows.Interop.WindowInteropHelper(this)).Handle);
                        // Invoking an empty delegate at Background priority lets queued input and
                        // rendering run first, which is how the abort button can be clicked during
                        // this loop.
                        Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
                        bComplete = locBing.IsComplete();
                        if (bAborted)
                        {
                            result = "Aborted";
                        }
                        System.Threading.Thread.Sleep(100);
                    } while (!((TotalTilesProcessed + locBing.CurrentTile() == TotalTilesToProcess) || bAborted || bComplete));
                    // The component's tile count is added before Cancel, so the next region's
                    // progress starts where this one ended.
                    TotalTilesProcessed += locBing.CurrentTile();
                    locBing.Cancel();
                    if (!bAborted)
                    {
                        // An aborted region adds nothing to TileLst.
                        BuildList(id, aFileName);
                    }
                }
                else
                {
                    BuildList(id, aFileName);
                }
            }
            catch (Exception ex)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Bing", ex.Message);
            }
            finally
            {
                // Released in finally, so the component is freed on success, abort and error
                // alike.
                if ((locBing != null) && Marshal.IsComObject(locBing))
                {
                    Marshal.ReleaseComObject(locBing);
                }
                locBing = null;
            }
            return result;
        }
        /// <summary>
        /// Asks a fresh component how many tiles the rectangle needs at mZoom, and returns 0 for
        /// zoom outside 2 to 19. DownloadAllRegions reads aFileName with GetNumTilesToDownLoad
        /// right after this call.
        /// </summary>
        private int GetNumTiles(LatLon Pin1, LatLon Pin2, short mZoom, string aPath, string aFileName)
        {
            int result = 0;
            if ((mZoom <= 1) || (mZoom > 19))
            {
                return result;
            }
            ISynchroBing locBing = Activator.CreateInstance(CLASS_Synchro) as ISynchroBing;
            locBing?.SetImageTempFolder(aPath);
            result = locBing.NumberTiles(Pin1.Latitude, Pin1.Longitude, Pin2.Latitude, Pin2.Longitude, mZoom, aFileName);
            if (Marshal.IsComObject(locBing))
            {
                Marshal.ReleaseComObject(locBing);
            }
            return result;
        }
        /// <summary>
        /// Counts the rows of the CSV list whose sixth field equals FALSE, ignoring case, and skips
        /// the first line as a header. The file is read one byte at a time, with each byte taken as
        /// one character, and a line ends at '\n'. CRLF pairs are stripped before the line is split
        /// on commas with StrictDelimiter, so spaces stay inside fields.
        /// </summary>
        private int GetNumTilesToDownLoad(int id, string aFileName)
        {
            int result = 0;
            int c = 0;
            TStringList strLst = null;
            string locString = string.Empty;
            strLst = new TStringList();
            strLst.StrictDelimiter = true;
            strLst.Delimiter = ',';
            System.IO.FileInfo fi = new System.IO.FileInfo(aFileName);
            using (System.IO.FileStream fs = fi.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
            {
                locString = string.Empty;
                while ((c != -1) && (0 > locString.IndexOf("\n", StringComparison.Ordinal)))
                {
                    c = fs.ReadByte();
                    if (c == -1)
                    {
                        break;
                    }
                    locString += Convert.ToString((char)c);
                }
                locString = locString.Replace("\r\n", string.Empty);
                // Reads one byte and steps back, to test for end of file without consuming the
                // first byte of the next row.
                c = fs.ReadByte();
                fs.Position--;
                while (c != -1)
                {
                    locString = string.Empty;
                    while ((c != -1) && (0 > locString.IndexOf("\n", StringComparison.Ordinal)))
                    {
                        c = fs.ReadByte();
                        if (c == -1)
                        {
                            break;
                        }
                        locString += Convert.ToString((char)c);
                    }
                    locString = locString.Replace("\r\n", string.Empty);
                    strLst.CommaText = locString;
                    if (strLst.Get(5).ToString().ToUpper() == "FALSE")
                    {
                        result++;
                    }
                }
                fs.Dispose();
                fs.Close();
            }
            return result;
        }
        /// <summary>
        /// Copies each line after the first line of the list file into TileLst with the region
        /// index attached, so ReadTileList can look up that region's Hidden flag. Read errors are
        /// logged, and lines already added stay in TileLst.
        /// </summary>
        private void BuildList(int id, string aFileName)
        {
            try
            {
                string strr = string.Empty;
                System.IO.FileInfo fi = new System.IO.FileInfo(aFileName);
                using (System.IO.StreamReader stream = fi.OpenText())
                {
                    strr = stream.ReadLine();
                    while (!stream.EndOfStream)
                    {
                        strr = stream.ReadLine();
                        TileLst.AddObject(Convert.ToString(strr), id);
                    }
                }
            }
            catch (Exception ex)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Bing", ex.Message);
            }
        }
        /// <summary>
        /// Turns every TileLst row into a background object. It returns a message about tiles whose
        /// image file is missing, or empty when all exist. Fields 0 to 4 of a row are the image
        /// path, then the latitude and longitude of two corner points, LatLon2 and latlon1. These
        /// are parsed with invariant culture, so '.' is the decimal mark on every system.
        /// </summary>
        private string ReadTileList()
        {
            double Lat1offset = 0;
            LatLon tmpLatLon = default(LatLon);
            double top1offset = default;
            Point topLeftPt = default(Point);
            LatLon latlon1 = default(LatLon);
            double latInFeet = default(double);
            double latPixSiz;
            double longInFeet;
            double longPixSiz;
            int BackMapId;
            int iNextID;
            int bMissing = default(int);
            double iImageWide;
            double iImageHigh;
            double llatY2;
            double llonX1;
            double lonX2;
            double lonXdist;
            double latYdist;
            double lat1YOffset;
            double lon1XOffset;
            TStringList strLst;
            Image valbit = new();
            Image tb_bit = new();
            string filen = string.Empty;
            double lat2offset = 0;
            LatLon LatLon2 = default(LatLon);
            int itm;
            string result = string.Empty;
            TBackObj bbj;
            
            strLst = new TStringList();
            strLst.StrictDelimiter = true;
            strLst.Delimiter = ',';
            try
            {
                // New objects get consecutive BackObjID values, starting at the list's current
                // count.
                iNextID = net.project.mNetBackObjList.Count;
                ggBar.Value = 100;
                ggBarText.Text = "Registering Bing Tiles";
                bMissing = 0;
                for (itm = 0; itm <= (TileLst.Count - 1); itm++)
                {
                    strLst.CommaText = TileLst.Get(itm);
                    BackMapId = Convert.ToInt32(TileLst.Objects[itm].Value);
                    filen = strLst.Get(0);
                    if (System.IO.File.Exists(filen))
                    {
                        BitmapImage bitImage = new BitmapImage();
                        bitImage.BeginInit();
                        // OnLoad reads the whole image during EndInit, so the file is not held
                        // open after its size is taken.
                        bitImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitImage.UriSource = new Uri(filen);
                        bitImage.EndInit();
                        iImageWide = bitImage.Width;
                        iImageHigh = bitImage.Height;
                        LatLon2.Latitude = Convert.ToDouble(strLst.Get(1), System.Globalization.CultureInfo.InvariantCulture);
                        LatLon2.Longitude = Convert.ToDouble(strLst.Get(2), System.Globalization.CultureInfo.InvariantCulture);
                        latlon1.Latitude = Convert.ToDouble(strLst.Get(3), System.Globalization.CultureInfo.InvariantCulture);
                        latlon1.Longitude = Convert.ToDouble(strLst.Get(4), System.Globalization.CultureInfo.InvariantCulture);
                        // Ground distances between the tile's two corner points. Divided by the
                        // pixel width or height below, they give the size per pixel.
                        lat1YOffset = GrapHelpUnitUnit.GetLatitudeDist(LatLon2, latlon1);
                        lon1XOffset = GrapHelpUnitUnit.GetLongitudeDist(LatLon2, latlon1);
                        //calculate scale
                        tmpLatLon = net.project.saveBingAnchorLatLon;
                        topLeftPt = new Point(net.project.saveBingAnchorPoint.X, net.project.saveBingAnchorPoint.Y);
                        // Offsets of the LatLon2 corner from the saved anchor, whose drawing
                        // position is in saveBingAnchorPoint.
                        GrapHelpUnitUnit.GetDistanceToAnchor(LatLon2, tmpLatLon,ref Lat1offset, ref top1offset);
                        // Both branches scale by 1000 and then either by 10 or by METER_TO_FEET.
                        // They apply the same factor to the per-pixel sizes and to the anchor
                        // offsets, so all of them share one drawing unit.
                        if (net.mIsMetric)
                        {
                            longInFeet = Math.Abs(lon1XOffset * 1000 * 10 / iImageWide);
                            latInFeet = Math.Abs(lat1YOffset * 1000 * 10 / iImageHigh);
                            longPixSiz = (top1offset * 1000) * 10;
                            latPixSiz = (Lat1offset * 1000) * 10;
                        }
                        else
                        {
                            longInFeet = Math.Abs(lon1XOffset * 1000 * GrapHelpUnitUnit.METER_TO_FEET / iImageWide);
                            latInFeet = Math.Abs(lat1YOffset * 1000 * GrapHelpUnitUnit.METER_TO_FEET / iImageHigh);
                            longPixSiz = (top1offset * 1000) * GrapHelpUnitUnit.METER_TO_FEET;
                            latPixSiz = (Lat1offset * 1000) * GrapHelpUnitUnit.METER_TO_FEET;
                        }
                        lonXdist = longInFeet * iImageWide;
                        latYdist = latInFeet * iImageHigh;
                        // Places the bitmap relative to the anchor point. With anchor (1000,
                        // 2000), offsets 300 and 400, and extents 500 by 600, the left edge is
                        // 700, the right edge 1200, and the vertical edges 2400 and 1800.
                        llonX1 = topLeftPt.X - longPixSiz;
                        llatY2 = topLeftPt.Y + latPixSiz;
                        lonX2 = llonX1 + lonXdist;
                        lat2offset = llatY2 - latYdist;
                        bbj = net.project.mNetBackObjList.GetOrAddBackObj(filen);
                        bbj.SetBackObjBitmap(llonX1, llatY2, lonX2, lat2offset, longInFeet, latInFeet, LatLon2.Latitude, LatLon2.Longitude, latlon1.Latitude, latlon1.Longitude);
                        // The Hidden flag comes from the region whose index BuildList attached to
                        // this row.
                        bbj.mBackObjHide = net.project.BingRegions[BackMapId].Hidden;
                        bbj.BackObjID = iNextID;
                        iNextID += 1;
                    }
                    else
                    {
                        // A missing file is counted but not registered, and the count is only
                        // reported through the result.
                        bMissing += 1;
                    }
                    strLst.Clear();
                }
                // One missing tile gets singular wording; more than one gets the count.
                if (bMissing == 1)
                {
                    result = "There is a missing tile.";
                }
                else if (bMissing != 0)
                {
                    result = $"There are {bMissing} missing tiles.";
                }
            }
            finally
            {
                strLst = null;
            }
            return result;
        }
        /// <summary>
        /// Recounts and downloads every used, visible region among indexes 0 to 9, so BingRegions
        /// needs at least ten entries. It returns the last region's DownloadRegion result. The
        /// missing tile message from ReadTileList goes to the error log instead.
        /// </summary>
        public string DownloadAllRegions(bool ShowForm)
        {
            string result = string.Empty;
            TileLst = new TStringList();
            string returnString = string.Empty;
            string fileName;
            int iNumTempTiles = 0;
            int iNumTiles = 0;
            int iRegion1 = 0;
            string tmpPath = string.Empty;
            int zoomLevelAlter = 0;
            int iZoom = 0;
            TileLst.Clear();
            bAborted = false;
            // Every method in this class uses this same list file in the TEMP folder.
            fileName = Environment.GetEnvironmentVariable("TEMP") + "\\$binglist.csv";
            tmpPath = CommonFolders.BingCacheFolder();
            ggBar.Value = 0;
            ggBarText.Text = "Evaluating Bing Regions";
            if (ShowForm)
            {
                Show();
            }
            try
            {
                zoomLevelAlter = 0;
                //estimate the total number of tiles and possibly adjust the zoom level
                //to keep things managable
                TotalTilesToProcess = 0;
                // Each pass lowers every region's zoom by zoomLevelAlter, floored at 2, and sums
                // the rows that GetNumTilesToDownLoad counts. A sum of 500 or more adds one more
                // level and repeats. The loop ends once zoomLevelAlter passes 5, so the downloads
                // below use a reduction of at most 6.
                do
                {
                    iNumTempTiles = 0;
                    for (iRegion1 = 0; iRegion1 <= 9; iRegion1++)
                    {
                        if ((net.project.BingRegions[iRegion1].Used) && (!net.project.BingRegions[iRegion1].Hidden))
                        {
                            iZoom = net.project.BingRegions[iRegion1].zoom_level - zoomLevelAlter;
                            if (iZoom < 2)
                            {
                                iZoom = 2;
                            }
                            iNumTiles = GetNumTiles(net.project.BingRegions[iRegion1].MapPt1, net.project.BingRegions[iRegion1].MapPt2, (short)iZoom, tmpPath, fileName);
                            var a = GetNumTilesToDownLoad(iRegion1, fileName);
                            iNumTempTiles += a;
                            TotalTilesToProcess += iNumTiles;
                        }
                    }
                    if (iNumTempTiles >= 500)
                    {
                        zoomLevelAlter += 1;
                    }
                } while (iNumTempTiles >= 500 && zoomLevelAlter <= 5);
                ggBarText.Text = "Checking connection to Bing Maps";
                //Download the tiles and build the list
                for (iRegion1 = 0; iRegion1 <= 9; iRegion1++)
                {
                    new WindowInteropHelper(this).Handle.ProcessAllPaintMessages();
                    // After an abort the remaining regions are skipped, and returnString keeps the
                    // result of the last region downloaded.
                    if ((net.project.BingRegions[iRegion1].Used) && (!net.project.BingRegions[iRegion1].Hidden) && (!bAborted))
                    {
                        iZoom = net.project.BingRegions[iRegion1].zoom_level - zoomLevelAlter;
                        if (iZoom < 2)
                        {
                            iZoom = 2;
                        }
                        returnString = DownloadRegion(net.project.BingRegions[iRegion1].MapPt1, net.project.BingRegions[iRegion1].MapPt2, (short)iZoom, iRegion1, tmpPath, fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Bing", ex.Message);
            }
            if (bAborted)
            {
                // After an abort every Bing background object is removed. The walk goes backwards
                // so that RemoveAt does not shift entries not yet checked.
                for (iNumTempTiles = net.project.mNetBackObjList.Count - 1; iNumTempTiles >= 0; iNumTempTiles += -1)
                {
                    if (net.project.mNetBackObjList.GetBackObj(iNumTempTiles).IsBing())
                    {
                        net.project.mNetBackObjList.RemoveAt(iNumTempTiles);
                    }
                }
            }
            else
            {
                new WindowInteropHelper(this).Handle.ProcessAllPaintMessages();
                result = ReadTileList();
                if (result != "")
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Bing", result);
                }
            }
            Hide();
            return returnString;
        }
        /// <summary>
        /// Downloads the single region id at its stored zoom. It returns the DownloadRegion result,
        /// or empty if the region is unused or the user cancels. TotalTilesProcessed is reset, so
        /// progress covers only this region.
        /// </summary>
        public string DownloadNewRegion(int id, bool ShowForm)
        {
            string result = string.Empty;
            string locString = string.Empty;
            string fileName1;
            string tmpPath = string.Empty;
            if (!net.project.BingRegions[id].Used)
            {
                return locString;
            }
            // the window's FormCreate (Loaded) has not run when it was never shown before
            TileLst ??= new TStringList();
            if (TileLst != null)
            {
                TileLst.Clear();
            }
            bAborted = false;
            fileName1 = Environment.GetEnvironmentVariable("TEMP") + "\\$binglist.csv";
            tmpPath = CommonFolders.BingCacheFolder();
            ggBar.Value = 0;
            TotalTilesToProcess = GetNumTiles(net.project.BingRegions[id].MapPt1, net.project.BingRegions[id].MapPt2, net.project.BingRegions[id].zoom_level, tmpPath, fileName1);
            if (TotalTilesToProcess > 500)
            {
                // Each lower zoom level is taken to halve the tile count: 1800 tiles become 900
                // and then 450, so zoom_level drops by 2. The reduced zoom is written into the
                // region before the user is asked.
                while (TotalTilesToProcess > 500)
                {
                    net.project.BingRegions[id].zoom_level -= 1;
                    TotalTilesToProcess = (int)Math.Floor(TotalTilesToProcess / 2.0);
                }
                if (MessageBox.Show("Background image resolution must be reduced for area selected. Select [OK] to automatically reduce resolution and save selected area, or select [Cancel] to redefine area selected.", "Confirmation", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                {
                    // Cancel returns before the window is shown or anything is downloaded.
                    return locString;
                }
            }
            if (ShowForm)
            {
                Show();
            }
            try
            {
                TotalTilesProcessed = 0;
                locString = DownloadRegion(net.project.BingRegions[id].MapPt1, net.project.BingRegions[id].MapPt2, net.project.BingRegions[id].zoom_level, id, tmpPath, fileName1);
            }
            catch (Exception ex)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Bing", ex.Message);
            }
            ggBar.Value = 100;
            if (bAborted)
            {
                // An aborted new region is marked unused instead of being registered.
                net.project.BingRegions[id].Used = false;
            }
            else
            {
                new WindowInteropHelper(this).Handle.ProcessAllPaintMessages();
                result = ReadTileList();
                if (result != "")
                {
                    SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Bing", result);
                }
            }

            Hide();
            return locString;
        }
        /// <summary>
        /// Asks the component for the rectangle's tile list at mZoom in the TEMP list file. It then
        /// deletes the image file named in the first field of each row after the header. Like
        /// DownloadRegion, it needs zoom 2 to 19 and a positive TotalTilesToProcess.
        /// </summary>
        public void EraseTiles(LatLon Pin1, LatLon Pin2, short mZoom, int id)
        {
            string fileName;
            System.IO.FileStream fs = null;
            int c = 0;
            TStringList strLst = null;
            string locString = string.Empty;
            strLst = new TStringList();
            strLst.StrictDelimiter = true;
            strLst.Delimiter = ',';
            
            if ((mZoom <= 1) || (mZoom >= 20) || (TotalTilesToProcess <= 0))
            {
                return;
            }
            fileName = Environment.GetEnvironmentVariable("TEMP") + "\\$binglist.csv";
            if (System.IO.File.Exists(fileName))
            {
                DelphiFunctions.DeleteFile(fileName);
            }
            ISynchroBing locBing = Activator.CreateInstance(CLASS_Synchro) as ISynchroBing;
            locBing?.MakeList(Pin1.Latitude, Pin1.Longitude, Pin2.Latitude, Pin2.Longitude, mZoom, fileName);
            locBing.Cancel();
            if (Marshal.IsComObject(locBing))
            {
                Marshal.ReleaseComObject(locBing);
            }
            locBing = null;
            System.IO.FileInfo fi = new System.IO.FileInfo(fileName);
            fs = fi.Open(System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
            locString = string.Empty;
            // The first line is read and dropped as a header.
            while ((c != -1) && (0 > locString.IndexOf("\n", StringComparison.Ordinal)))
            {
                c = fs.ReadByte();
                if (c == -1)
                {
                    break;
                }
                locString += Convert.ToString((char)c);
            }
            locString = locString.Replace("\n", string.Empty);
            c = fs.ReadByte();
            fs.Position--;
            while (c != -1)
            {
                locString = string.Empty;
                while ((c != -1) && (0 > locString.IndexOf("\n", StringComparison.Ordinal)))
                {
                    c = fs.ReadByte();
                    if (c == -1)
                    {
                        break;
                    }
                    locString += Convert.ToString((char)c);
                }
                locString = locString.Replace("\r\n", string.Empty);
                strLst.CommaText = Convert.ToString(locString);
                locString = strLst.Get(0);
                if (locString != string.Empty)
                {
                    // A forced collection and finalizer run let objects awaiting finalization
                    // release any handle on the file before it is deleted.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    DelphiFunctions.DeleteFile(locString);
                }
            }
            fs.Dispose();
            fs.Close();
        }
        /// <summary>
        /// Writes all six region settings into slot id; nothing is downloaded or erased here.
        /// </summary>
        public void SaveRegion(int id, LatLon Pin1, LatLon Pin2, string mName, short mZoom, bool mHidden, bool mUsed)
        {
            net.project.BingRegions[id].Name = mName;
            net.project.BingRegions[id].MapPt1 = Pin1;
            net.project.BingRegions[id].MapPt2 = Pin2;
            net.project.BingRegions[id].zoom_level = mZoom;
            net.project.BingRegions[id].Hidden = mHidden;
            net.project.BingRegions[id].Used = mUsed;
        }

    }

    public class BingInteractionFrmUnit
    {
        /// <summary>
        /// Shared form instance, null until a caller assigns it.
        /// </summary>
        public static TfrmBing frmBing
        {
            get; set;
        } = null;


    }
}
