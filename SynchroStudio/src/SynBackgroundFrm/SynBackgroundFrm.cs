/*
 * Lets the user manage a network's background layers: imported files (DXF, shapefile, bitmap,
 * JPEG) and up to ten Bing map regions, each shown in its own grid. Show must run first, because
 * it stores the network in mBackgroundWndNet, opens a transaction, and saves the background object
 * list under the "backtemp:" key so that Cancel can restore it. The button and grid handlers
 * change mBackgroundWndNet.mNetBackObjList or project.BingRegions directly. They then call
 * RebuildBackObjectList, which drops the Bing objects, renumbers the rest and asks for the regions
 * to be downloaded again, followed by FillGrid or FillBingGrid to redraw. When the dialog closes,
 * Show records the network changes and ends the transaction.
 */
using Microsoft.Win32;
using SynBitmapFrm;
using SynchroStudio.Models.V12.Core;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace SynBackgroundFrm
{
    public partial class TBackgroundWnd : Window
    {
        /// <summary>
        /// Display names for the map source combo box. The position of each name is the
        /// eBackgroundMapType value, and also the combo index that Show reads and writes, so the
        /// order must match the enum.
        /// </summary>
        public static readonly string[] BACKGROUND_MAP_TYPES = new string[] { "Bing", "Offline", "None" };
        /// <summary>
        /// Set by btnCancelClick and reset by Show. The long per-file loops in btnConvertClick and
        /// CompressClick check it after pumping messages and stop early when it is set.
        /// </summary>
        internal bool bCancelled;
        /// <summary>
        /// The network being edited. Show assigns it, and every handler reads it without a null
        /// check, so no handler may run before Show.
        /// </summary>
        internal SynNetworkSUnit.TSNetwork mBackgroundWndNet;
        /// <summary>
        /// Used by AddFilesClick to choose files to import as background layers.
        /// </summary>
        public OpenFileDialog OpenDialog1 = new OpenFileDialog()
        {
            DefaultExt = "image",
            Filter = "DXF,GIS,Bitmap or JPEG File (*.dxf,*.bmp,*.jpg,*.jpeg,*.shp)|*.dxf;*.bmp;*.jpg;*.jpeg;*.shp",
            CheckFileExists = true,
            CheckPathExists = true,
            Title = "Open File"
        };

        /// <summary>
        /// Used by CompressClick. Its filter matches OpenDialog1, but it is a separate instance, so
        /// its folder and file name are kept apart.
        /// </summary>
        public OpenFileDialog OpenDialog3 = new OpenFileDialog()
        {
            DefaultExt = "image",
            Filter = "DXF,GIS,Bitmap or JPEG File (*.dxf,*.bmp,*.jpg,*.jpeg,*.shp)|*.dxf;*.bmp;*.jpg;*.jpeg;*.shp",
            CheckFileExists = true,
            CheckPathExists = true,
            Title = "Open File"
        };
        /// <summary>
        /// Used by btnConvertClick. MrSID is the first filter, so .sid files are offered by
        /// default. DXF and images can still be picked, but the converter skips them.
        /// </summary>
        public OpenFileDialog OpenDialog2 = new OpenFileDialog()
        {
            DefaultExt = "image",
            Filter = "MrSID File (*.sid)|*.sid|DXF,GIS,Bitmap or JPEG File (*.dxf,*.bmp,*.jpg,*.jpeg,*.shp)|*.dxf;*.bmp;*.jpg;*.jpeg;*.shp",
            CheckFileExists = true,
            CheckPathExists = true,
            Title = "Open File"
        };
        /// <summary>
        /// Sets the headers of the eleven file-grid columns. The indices 0 to 10 must match the
        /// column order defined in the XAML, because the click handlers and FormResize address
        /// columns by the same positions.
        /// </summary>
        public TBackgroundWnd()
        {
            InitializeComponent();
            mBackFilesGrid.Columns[0].Header = "Filename";
            mBackFilesGrid.Columns[1].Header = "Type";
            mBackFilesGrid.Columns[2].Header = "X";
            mBackFilesGrid.Columns[3].Header = "Y";
            mBackFilesGrid.Columns[4].Header = "X2";
            mBackFilesGrid.Columns[5].Header = "Y2";
            mBackFilesGrid.Columns[6].Header = "X Sc";
            mBackFilesGrid.Columns[7].Header = "Y Sc";
            mBackFilesGrid.Columns[8].Header = "Color";
            mBackFilesGrid.Columns[9].Header = "Hide";
            mBackFilesGrid.Columns[10].Header = "Remove";
        }

        /// <summary>
        /// One row of the Bing region grid. ID holds the region's slot index in project.BingRegions
        /// (0 to 9), not its row number, so rows map back to slots even when unused slots are
        /// skipped.
        /// </summary>
        public struct BingGridItem
        {
            public string RegionName { get; set; }
            public string Pt1Lat { get; set; }
            public string Pt1Lon { get; set; }
            public string Pt2Lat { get; set; }
            public string Pt2Lon { get; set; }
            public bool Hide { get; set; }
            public string Refresh { get; set; }
            public string Remove { get; set; }
            public string ID { get; set; }
        }

        /// <summary>
        /// One row of the background file grid. ID is the object's BackObjID, which
        /// RebuildBackObjectList keeps equal to its position in mNetBackObjList, so the click
        /// handlers use it directly as a list index.
        /// </summary>
        public class BackFilesGridItem
        {
            public string ObjFileName { get; set; }
            public string ObjType { get; set; }
            public string X { get; set; }
            public string Y { get; set; }
            public string X2 { get; set; }
            public string Y2 { get; set; }
            public string XSc { get; set; }
            public string YSc { get; set; }
            public System.Windows.Media.Brush Color { get; set; }
            public bool Hide { get; set; }
            public string Remove { get; set; }
            public string ID { get; set; }
        }
        /// <summary>
        /// Fills the map source combo from BACKGROUND_MAP_TYPES, casting each enum value from
        /// bmtLive up to 2 to an array index. This gives three entries in enum order.
        /// </summary>
        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            GrapHelpUnit.eBackgroundMapType i = GrapHelpUnit.eBackgroundMapType.bmtLive;
            for (i = GrapHelpUnit.eBackgroundMapType.bmtLive; (int)i <= 2; i = (GrapHelpUnit.eBackgroundMapType)((int)i + 1))
            {
                cboMapSelection.Items.Add(BACKGROUND_MAP_TYPES[(int)i]);
            }
        }

        public SynNetworkSUnit.TSNetwork BackgroundWndNet()
        {
            return mBackgroundWndNet;
        }

        /// <summary>
        /// Imports each chosen file through AddBackgroundFile. That call may reject a file for its
        /// size, or open the scale dialog, before the next file is handled.
        /// </summary>
        public void AddFilesClick(object Sender, RoutedEventArgs e)
        {
            string FileNameNum = string.Empty;
            OpenDialog2.FileName = mBackgroundWndNet.BitmapFilename();
            if (OpenDialog1.ShowDialog(this) == true)
            {
                for (int i = 0; i <= OpenDialog1.FileNames.Count() - 1; i++)
                {
                    StatusText(0, "Processing file " + GrapHelpUnit.GrapHelpUnitUnit.dStr(i + 1) + " of " + GrapHelpUnit.GrapHelpUnitUnit.dStr(OpenDialog1.FileNames.Count()));
                    FileNameNum = OpenDialog1.FileNames[i];
                    AddBackgroundFile(FileNameNum);
                }
                StatusClear(0);
            }
        }

        /// <summary>
        /// Marks all ten region slots hidden, whether used or not. It then rebuilds the Bing
        /// objects without a progress bar and redraws the region grid.
        /// </summary>
        public void btnBingHideAllClick(object Sender, RoutedEventArgs e)
        {
            for (int i = 0; i <= 9; i++)
            {
                mBackgroundWndNet.project.BingRegions[i].Hidden = true;
            }
            RebuildBackObjectList(false);
            FillBingGrid();
        }

        /// <summary>
        /// Frees all ten region slots by clearing Used. The rebuild then creates no Bing objects,
        /// and FillBingGrid shows no rows.
        /// </summary>
        public void btnBingRemoveAllClick(object Sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(@"Deleting all defined regions. Are you sure?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                for (int i = 0; i <= 9; i++)
                {
                    mBackgroundWndNet.project.BingRegions[i].Used = false;
                }
                RebuildBackObjectList(false);
                FillBingGrid();
            }
        }

        /// <summary>
        /// The opposite of btnBingHideAllClick: it clears Hidden on every slot and then rebuilds
        /// and redraws.
        /// </summary>
        public void btnBingShowAllClick(object Sender, RoutedEventArgs e)
        {
            for (int i = 0; i <= 9; i++)
            {
                mBackgroundWndNet.project.BingRegions[i].Hidden = false;
            }
            RebuildBackObjectList(false);
            FillBingGrid();
        }

        /// <summary>
        /// After confirmation, strips every Bing object from the list and renumbers the rest so
        /// BackObjID matches position again. It then walks the Bing cache folder, deletes the paths
        /// collected in SList that exist, and finally rebuilds with a progress bar.
        /// </summary>
        public void btnClearClick(object Sender, RoutedEventArgs e)
        {
            AdditionalClasses.TStringList SList = null;
            string BingCachePath = string.Empty;
            AdditionalClasses.External.WIN32_FIND_DATA cFile;
            cFile = new AdditionalClasses.External.WIN32_FIND_DATA();
            string FindFile = string.Empty;
            if (MessageBox.Show("This will remove the cached Bing Aerials for all Synchro files. Required images will be automatically downloaded as needed.    Are you sure?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                // Walks backwards, so a RemoveAt does not shift an item that has not been checked
                // yet.
                for (int i = mBackgroundWndNet.mNetBackObjList.Count - 1; i >= 0; i--)
                {
                    if (mBackgroundWndNet.mNetBackObjList.GetBackObj(i).IsBing())
                    {
                        mBackgroundWndNet.mNetBackObjList.RemoveAt(i);
                    }
                }
                for (int i = 0; i <= mBackgroundWndNet.mNetBackObjList.Count - 1; i++)
                {
                    mBackgroundWndNet.mNetBackObjList.GetBackObj(i).BackObjID = i;
                }
                BingCachePath = CommonConstants.CommonConstantsUnit.BingCacheFolder();
                SList = new AdditionalClasses.TStringList();
                try
                {
                    SList.Clear();
                    // Uses the Win32 find API with the pattern "*.*" appended to the cache folder.
                    // This assumes BingCacheFolder returns a path ending in a separator.
                    System.IntPtr handle = AdditionalClasses.External.FindFirstFile(BingCachePath + "*.*", out cFile);
                    if (handle != AdditionalClasses.External.INVALID_HANDLE_VALUE)
                    {
                        do
                        {

                        } while (AdditionalClasses.External.FindNextFile(handle, out cFile));

                        // The find handle is opened and closed only when the first search
                        // succeeded. With an invalid handle the loop is skipped entirely.
                        AdditionalClasses.External.FindClose(handle);
                    }
                    // Deletes from the end of the list and checks that each file still exists, so
                    // a file removed in the meantime is not reported as a failure.
                    for (int i = SList.Count - 1; i >= 0; i--)
                    {
                        if (System.IO.File.Exists(SList.Get(i)))
                        {
                            AdditionalClasses.DelphiFunctions.DeleteFile(SList.Get(i));
                        }
                    }
                }
                finally
                {
                    SList = null;
                }
                // Passing true shows a progress bar, because every region will now be downloaded
                // again.
                RebuildBackObjectList(true);
                pgcGridPage.TabIndex = 0;
            }
        }

        /// <summary>
        /// Converts each selected MrSID file into a JPEG next to it by running mrsiddecode.exe from
        /// the program folder. It waits for each conversion to finish and keeps the window
        /// responsive while it waits. Files without a .sid extension are passed over silently.
        /// </summary>
        public void btnConvertClick(object Sender, RoutedEventArgs e)
        {
            string Filename = string.Empty;
            AdditionalClasses.External.PROCESS_INFORMATION PI;
            string Params = string.Empty;
            string Appname = string.Empty;
            AdditionalClasses.External.STARTUPINFO SI;
            if (OpenDialog2.ShowDialog(this) == true)
            {
                for (int i = 0; i <= OpenDialog2.FileNames.Count() - 1; i++)
                {
                    StatusText(0, "Processing file " + System.Convert.ToString(GrapHelpUnit.GrapHelpUnitUnit.dStr(i + 1)) + " of " + System.Convert.ToString(GrapHelpUnit.GrapHelpUnitUnit.dStr(OpenDialog2.FileNames.Count())));
                    Filename = OpenDialog2.FileNames[i];
                    if (System.IO.Path.GetExtension(Filename).ToLower() == ".sid")
                    {
                        Appname = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\mrsiddecode.exe";

                        // For example, C:\maps\site.sid produces the arguments -quiet -i
                        // "C:\maps\site.sid" -o "C:\maps\site.jpg" -wf. The quotes keep paths that
                        // contain spaces intact.
                        Params = "-quiet -i \"" + Filename + "\" -o \"" + System.IO.Path.ChangeExtension(Filename, ".jpg") + "\" -wf";
                        // The scale option is added only for a positive value. It is written with
                        // the invariant culture so a comma-decimal locale still produces "0.5"
                        // rather than "0,5".
                        if (GrapHelpUnit.GrapHelpUnitUnit.StrToDouble(scale.Text) > 0)
                        {
                            Params = Params + " -s " + GrapHelpUnit.GrapHelpUnitUnit.StrToDouble(scale.Text).ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        SI = new AdditionalClasses.External.STARTUPINFO();
                        // wShowWindow 0 asks for the decoder to run without a visible window, and
                        // cb must hold the struct size for CreateProcess to accept it.
                        SI.wShowWindow = 0;
                        SI.cb = Marshal.SizeOf(typeof(AdditionalClasses.External.STARTUPINFO));
                        PI = new AdditionalClasses.External.PROCESS_INFORMATION();
                        if (AdditionalClasses.External.CreateProcess(Appname.ToString(), Params.ToString(), 0, 0, false, 0, new System.IntPtr(0), null, ref SI, out PI))
                        {

                            // 258 is WAIT_TIMEOUT. The loop polls every 500 ms while the decoder
                            // is still running and pumps UI messages between polls, so the Cancel
                            // button can set bCancelled.
                            while (AdditionalClasses.External.waitforsingleobject(PI.hProcess, 500) == 258)
                            {
                                AdditionalClasses.ApplicationExtensions.DoEvents(System.Windows.Application.Current);
                                if (bCancelled)
                                {
                                    // Returning here skips StatusClear and leaves the decoder
                                    // running in the background.
                                    return;
                                }
                            }
                        }
                        else
                        {
                            ErrorLogFrm.ErrorLogFrmUnit.AddError("MRSID", "mrsiddecode.exe not found");
                            // A failed launch is logged once and stops the remaining files, since
                            // the decoder would fail for each of them too.
                            break;
                        }
                    }
                    if (bCancelled)
                    {
                        return;
                    }
                }
                StatusClear(0);
            }
        }

        /// <summary>
        /// Hides only user images. Bing objects in the same list are left alone because their
        /// visibility comes from the region slots.
        /// </summary>
        public void btnImageHideAllClick(object Sender, RoutedEventArgs e)
        {
            for (int i = 0; i <= mBackgroundWndNet.mNetBackObjList.Count - 1; i++)
            {
                if (!mBackgroundWndNet.mNetBackObjList.GetBackObj(i).IsBing())
                {
                    mBackgroundWndNet.mNetBackObjList.GetBackObj(i).mBackObjHide = true;
                }
            }
            RebuildBackObjectList(false);
            FillGrid();
        }

        /// <summary>
        /// After confirmation, removes every non-Bing object, walking backwards so the removals do
        /// not shift items that have not been checked yet.
        /// </summary>
        public void btnImageRemoveAllClick(object Sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Removing all user images from map. Are you sure?", MessageBoxImage.Question.ToString(), MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                for (int i = mBackgroundWndNet.mNetBackObjList.Count - 1; i >= 0; i--)
                {
                    if (!mBackgroundWndNet.mNetBackObjList.GetBackObj(i).IsBing())
                    {
                        mBackgroundWndNet.mNetBackObjList.Remove(i);
                    }
                }
                RebuildBackObjectList(false);
                FillGrid();
            }
        }

        /// <summary>
        /// Clears the hide flag on every user image, leaving Bing objects untouched, and then
        /// rebuilds and redraws.
        /// </summary>
        public void btnImageShowAllClick(object Sender, RoutedEventArgs e)
        {
            for (int i = 0; i <= mBackgroundWndNet.mNetBackObjList.Count - 1; i++)
            {
                if (!mBackgroundWndNet.mNetBackObjList.GetBackObj(i).IsBing())
                {
                    mBackgroundWndNet.mNetBackObjList.GetBackObj(i).mBackObjHide = false;
                }
            }
            RebuildBackObjectList(false);
            FillGrid();
        }

        /// <summary>
        /// Restores the background object list from the snapshot that Show saved under "backtemp:",
        /// which undoes adds, removals and edits made in this window. It also sets bCancelled so
        /// any running conversion or compression loop stops.
        /// </summary>
        public void btnCancelClick(object Sender, RoutedEventArgs e)
        {
            mBackgroundWndNet.mNetBackObjList.ReadFromSTX(mBackgroundWndNet.project.CreateNetIniFileObject(), "backtemp:");
            bCancelled = true;
        }

        /// <summary>
        /// Recompresses each chosen image in place as a JPEG at quality 20. The new data is written
        /// to a temp file first and then copied over the original, so any failed copy is logged and
        /// the original is kept. The file keeps its name and extension even when the source was a
        /// BMP.
        /// </summary>
        public void CompressClick(object Sender, RoutedEventArgs e)
        {
            System.Windows.Media.DrawingVisual drawingContext = new System.Windows.Media.DrawingVisual();
            string path = string.Empty;
            System.Windows.Media.Imaging.BitmapImage bitmapSource = new System.Windows.Media.Imaging.BitmapImage();

            if (OpenDialog3.ShowDialog(this) == true)
            {
                for (int i = 0; i <= OpenDialog3.FileNames.Count() - 1; i++)
                {
                    StatusText(0, "Processing file " + GrapHelpUnit.GrapHelpUnitUnit.dStr(i + 1) + " of " + GrapHelpUnit.GrapHelpUnitUnit.dStr(OpenDialog3.FileNames.Count()));
                    path = OpenDialog3.FileNames[i];

                    // The limit is in megabytes, converted to bytes with 1,000,000 per MB. For
                    // example, a limit of 10 rejects files over 10,000,000 bytes.
                    if (GrapHelpUnit.GrapHelpUnitUnit.ReadFileSize(path) > BackgroundObjectUnit.BackgroundObjectUnitUnit.SIM_MAX_BACK_FILE_SIZE * 1000000)
                    {
                        ErrorLogFrm.ErrorLogFrmUnit.AddError("JPG", "File size limit is " + System.Convert.ToString(BackgroundObjectUnit.BackgroundObjectUnitUnit.SIM_MAX_BACK_FILE_SIZE) + " MB, file skipped. " + path);
                    }
                    else
                    {
                        bitmapSource = new System.Windows.Media.Imaging.BitmapImage();
                        bitmapSource.BeginInit();
                        bitmapSource.UriSource = new System.Uri(path);
                        // OnLoad reads the whole image at EndInit and releases the file. Without
                        // it, the source would stay open and File.Copy could not overwrite it.
                        bitmapSource.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                        bitmapSource.EndInit();
                        System.Windows.Media.Imaging.JpegBitmapEncoder encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
                        encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bitmapSource));
                        // JpegBitmapEncoder takes a quality from 1 to 100, so 20 trades detail for
                        // a much smaller file.
                        encoder.QualityLevel = 20;
                        // A GUID file name in the temp folder avoids colliding with other files or
                        // with earlier runs.
                        string filePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString());

                        using (FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                        {
                            encoder.Save(fileStream);
                        }
                        bitmapSource = null;

                        try
                        {
                            File.Copy(filePath, path, true);
                        }
                        catch (IOException e1)
                        {
                            ErrorLogFrm.ErrorLogFrmUnit.AddError("JPG", e1.Message + " " + path);
                        }

                        // Runs after both a successful copy and a logged IOException, so the temp
                        // file does not pile up in either case.
                        File.Delete(filePath);

                        AdditionalClasses.ApplicationExtensions.DoEvents(System.Windows.Application.Current);
                        if (bCancelled)
                        {
                            return;
                        }

                    }

                }

                bitmapSource = null;
                StatusClear(0);
            }
        }

        public void edNameEnter(object Sender, RoutedEventArgs e)
        {
            StatusText(0, "Edit region name. (Maximum characters is 20)");
        }

        /// <summary>
        /// Writes the edited name back to the region slot stored in the row's ID. Ids outside 0 to
        /// 9 are ignored, and the grid is redrawn in both cases.
        /// </summary>
        public void edNameExit(object Sender, RoutedEventArgs e)
        {
            int id = 0;
            if (mBingRegionGrid.CurrentCell.Item is BingGridItem)
            {
                id = System.Convert.ToInt32(((BingGridItem)mBingRegionGrid.CurrentCell.Item).ID);
                if (id >= 0 && id <= 9)
                {
                    mBackgroundWndNet.project.BingRegions[id].Name = edName.Text;
                }
                StatusText(0, string.Empty);
                FillBingGrid();
            }
        }

        public void FormActivate(object Sender, RoutedEventArgs e)
        {
            pgcGridPage.TabIndex = 0;
        }

        /// <summary>
        /// On closing, with Offline selected (index 1), rebuilds the Bing objects from the region
        /// slots under a wait cursor. The finally block restores the cursor even if the rebuild
        /// throws.
        /// </summary>
        public void FormClose(object Sender, System.EventArgs e)
        {
            System.Windows.Input.Cursor tempCursor = System.Windows.Input.Cursors.Arrow;
            StatusText(0, "Reviewing all Bing images and user background images.");
            // Pumps messages so the status change is drawn before the cursor switches and the
            // rebuild blocks the UI.
            AdditionalClasses.ApplicationExtensions.DoEvents(System.Windows.Application.Current);
            tempCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;
            try
            {
                if (cboMapSelection.SelectedIndex == 1)
                {
                    RebuildBackObjectList(false);
                }
            }
            finally
            {
                this.Cursor = tempCursor;
            }
            StatusText(0, string.Empty);
        }

        /// <summary>
        /// Splits each grid's width, less 12 pixels of margin, between a wide first column, fixed
        /// 60-pixel button columns and equal data columns. The remainder of the division goes to
        /// the first column.
        /// </summary>
        public void FormResize(object Sender, RoutedEventArgs e)
        {
            int W = 60, RegionWidth = 140, tdWidth = 0, tNumber = 0;
            tdWidth = (int)mBackFilesGrid.Width - 12;
            // For example, a files grid 1000 wide gives tdWidth 988 and tNumber (988 - 140 - 60) /
            // 9 = 87. RegionWidth is then 988 - 783 - 60 = 145.
            tNumber = (tdWidth - RegionWidth - W) / 9;
            RegionWidth = tdWidth - tNumber * 9 - W;
            mBackFilesGrid.Columns[0].Width = RegionWidth;
            mBackFilesGrid.Columns[10].Width = W;
            for (int i = 1; i <= 9; i++)
            {
                mBackFilesGrid.Columns[i].Width = tNumber;
            }

            W = 60;
            RegionWidth = 140;
            tdWidth = (int)(mBingRegionGrid.Width - 12);
            // Two 60-pixel button columns, Refresh and Remove. A region grid 1000 wide gives
            // tNumber (988 - 140 - 120) / 5 = 145 and RegionWidth 988 - 725 - 120 = 143.
            tNumber = (tdWidth - RegionWidth - (2 * W)) / 5;
            RegionWidth = tdWidth - tNumber * 5 - 2 * W;
            mBingRegionGrid.Columns[0].Width = RegionWidth;
            mBingRegionGrid.Columns[6].Width = W;
            mBingRegionGrid.Columns[7].Width = W;
            for (int i = 1; i <= 5; i++)
            {
                mBingRegionGrid.Columns[i].Width = tNumber;
            }
            // Column 8 is bound to the ID, which the click handlers need but the user should not
            // see.
            mBingRegionGrid.Columns[8].Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Passes the corner points and names of the used region slots to the Bing region form. If
        /// that form ends with OK, this window closes with a true result so Show commits. Otherwise
        /// both grids are redrawn to show any changes it made.
        /// </summary>
        public void GetMapButtonClick(object Sender, RoutedEventArgs e)
        {
            SynBingRegionFrm.TBingMapRegion SomeRegion;
            SomeRegion = new SynBingRegionFrm.TBingMapRegion();
            List<SynBingRegionFrm.TBingMapRegion> BingRegionList = new List<SynBingRegionFrm.TBingMapRegion>();

            int i;
            for (i = 0; i <= 9; i++)
            {
                if (mBackgroundWndNet.project.BingRegions[i].Used)
                {
                    SomeRegion.Point1 = mBackgroundWndNet.project.BingRegions[i].MapPt1;
                    SomeRegion.Point2 = mBackgroundWndNet.project.BingRegions[i].MapPt2;
                    SomeRegion.RegionName = mBackgroundWndNet.project.BingRegions[i].Name;
                    BingRegionList.Add(SomeRegion);
                }
            }
            SynBingRegionFrm.TBingRegionForm BingForm = new SynBingRegionFrm.TBingRegionForm(this, BingRegionList, NetManagerUnit.NetManagerUnitUnit.gNetManager.mBingMapAnchorLatLon);
            BingForm.Owner = this;
            BingForm.ShowDialog();
            if (BingForm.DialogResult == true)
            {
                DialogResult = true;
                this.Close();
                return;
            }
            FillGrid();
            FillBingGrid();
        }

        /// <summary>
        /// Acts on the clicked cell of the files grid, by display position: 8 picks a colour
        /// (shapefiles only), 9 toggles Hide and 10 removes the row. The row's ID is used both for
        /// FindBackObj and as a list index, which works because the IDs equal list positions.
        /// </summary>
        public void mBackFilesGridClick(object Sender, System.EventArgs e)
        {
            BackgroundObjectUnit.TBackObj tmpNewBackObj = new BackgroundObjectUnit.TBackObj();
            System.Windows.Media.Color someColor;
            someColor = new System.Windows.Media.Color();
            SynColorSelFrm.TColorSel ColorFrm = new SynColorSelFrm.TColorSel();
            int id = 0;
            System.Windows.Point point;
            point = new System.Windows.Point();
            System.Windows.Rect rect;
            rect = new System.Windows.Rect();
            object CurrentCellItem = mBackFilesGrid.CurrentCell.Item;
            if (CurrentCellItem is BackFilesGridItem == false)
            {
                return;
            }
            id = System.Convert.ToInt32(((BackFilesGridItem)CurrentCellItem).ID);
            tmpNewBackObj = FindBackObj(id);
            // FindBackObj returns null when no object has this ID, and this line would then throw
            // before the switch.
            StatusText(0, "File Name : " + System.Convert.ToString(tmpNewBackObj.mBackObjFilename));
            switch (mBackFilesGrid.CurrentCell.Column.DisplayIndex)
            {
                case 8:
                    if (mBackgroundWndNet.mNetBackObjList.GetBackObj(id).mBackObjType == BackgroundObjectUnit.eBackType.btSHP)
                    {
                        ColorFrm = new SynColorSelFrm.TColorSel();
                        someColor = AdditionalClasses.DelphiFunctions.IntToColor(GrapHelpUnit.GrapHelpUnitUnit.dVal(System.Convert.ToString(mBackFilesGrid.CurrentCell.Item)));
                        DataGridCellInfo dgCell = mBackFilesGrid.CurrentCell;
                        DataGridCell dg = (DataGridCell)dgCell.Column.GetCellContent(dgCell.Item).Parent;
                        point = dg.PointToScreen(new System.Windows.Point(0, 0));
                        rect.X = point.X;
                        rect.Y = point.Y;
                        rect.Width = dg.ActualWidth;
                        rect.Height = dg.ActualHeight;
                        ColorFrm.SetGridOrdering(SynColorSelFrm.TGridOrdering.go25x48);
                        point.X = rect.Width;
                        // Places the colour picker at the cell's right edge, vertically centred on
                        // it, converted to screen coordinates.
                        point.Y = rect.Height - ColorFrm.Height / 2;
                        point = this.PointToScreen(point);
                        // If the picker would run past the right edge of the work area, it is
                        // moved to the left of that point by its own width.
                        if (point.X + ColorFrm.Width > System.Windows.SystemParameters.WorkArea.Width)
                        {
                            point.X = rect.Width - ColorFrm.Width;
                            point.Y = rect.Height - ColorFrm.Height / 2;
                            point = this.PointToScreen(point);
                        }

                        if (ColorFrm.Show2(ref someColor, SynColorSelFrm.TGridOrdering.go25x48, point))
                        {
                            ((BackFilesGridItem)CurrentCellItem).Color = new System.Windows.Media.SolidColorBrush(someColor);
                            mBackgroundWndNet.mNetBackObjList.GetBackObj(id).SetColor(someColor);
                            FillGrid();
                        }

                        ColorFrm = null;
                    }
                    break;
                case 9:
                    mBackgroundWndNet.mNetBackObjList.GetBackObj(id).mBackObjHide = !mBackgroundWndNet.mNetBackObjList.GetBackObj(id).mBackObjHide;
                    FillGrid();
                    break;
                case 10:
                    // RemoveAt uses the ID as a position. The IDs after it are not renumbered
                    // until the next RebuildBackObjectList.
                    mBackgroundWndNet.mNetBackObjList.RemoveAt(id);
                    FillGrid();
                    break;
            }
        }

        /// <summary>
        /// Double-clicking a coordinate or scale column (2 to 7) of a JPEG row opens the bitmap
        /// scale dialog for that object and then redraws. Double clicks on the first row are
        /// ignored.
        /// </summary>
        public void mBackFilesGridDblClick(object Sender, RoutedEventArgs e)
        {
            int N = 0;
            if (mBackFilesGrid.Items.IndexOf(mBackFilesGrid.CurrentCell.Item) == 0)
            {
                return;
            }
            int ColumnIndex = mBackFilesGrid.Columns.IndexOf(mBackFilesGrid.CurrentCell.Column);
            if ((ColumnIndex >= 2 && ColumnIndex <= 7))
            {
                mBackFilesGrid.Items.IndexOf(mBackFilesGrid.CurrentCell.Item);
                // The object index is parsed from the header text of column 11.
                N = System.Convert.ToInt32(System.Convert.ToString(mBackFilesGrid.Columns[11].Header));
                if (mBackgroundWndNet.mNetBackObjList.GetBackObj(N).mBackObjType == BackgroundObjectUnit.eBackType.btJPEG)
                {
                    SynBitmapFrm.TBitmapScale scale = new SynBitmapFrm.TBitmapScale();
                    scale.Show(mBackgroundWndNet, mBackgroundWndNet.mNetBackObjList.GetBackObj(N));
                    FillGrid();
                }
            }
        }

        /// <summary>
        /// Shows the name editor for the clicked region and acts on the column. 5 toggles Hide, 6
        /// erases the cached tiles and downloads them again with a progress bar, and 7 frees the
        /// slot after confirmation. Clicking outside a region row hides the editor.
        /// </summary>
        public void mBingRegionGridClick(object sender, System.EventArgs e)
        {
            int id = 0;
            if (mBingRegionGrid.CurrentCell.Item is BingGridItem == false)
            {
                edName.Visibility = Visibility.Hidden;
                return;
            }
            edName.Visibility = Visibility.Visible;
            id = System.Convert.ToInt32(((BingGridItem)mBingRegionGrid.CurrentCell.Item).ID);
            // The ID is used as a slot index without a range check here, unlike edNameExit.
            edName.Text = System.Convert.ToString(mBackgroundWndNet.project.BingRegions[id].Name);
            switch (mBingRegionGrid.Columns.IndexOf(mBingRegionGrid.CurrentCell.Column))
            {
                case 5:
                    mBackgroundWndNet.project.BingRegions[id].Hidden = !mBackgroundWndNet.project.BingRegions[id].Hidden;
                    RebuildBackObjectList(false);
                    FillBingGrid();
                    break;
                case 6:
                    Refresh(id);
                    RebuildBackObjectList(true);
                    FillBingGrid();
                    break;
                case 7:
                    if (MessageBox.Show("Are you sure you want to remove the Bing region named " + System.Convert.ToString(mBackgroundWndNet.project.BingRegions[id].Name) + "?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                    {
                        mBackgroundWndNet.project.BingRegions[id].Used = false;
                        RebuildBackObjectList(false);
                        FillBingGrid();
                    }
                    break;
            }
            pgcGridPage.TabIndex = 0;
        }

        public void pgcGridPageChange(object Sender, RoutedEventArgs e)
        {
            StatusText(0, string.Empty);
        }

        /// <summary>
        /// Shows the Bing panel for index 0 and the offline panel for index 1. "None" and any other
        /// index hide both.
        /// </summary>
        public void cboMapSelectionPropertiesEditValueChanged(object Sender, RoutedEventArgs e)
        {
            switch (cboMapSelection.SelectedIndex)
            {
                case 0:
                    pnlLiveMap.Visibility = Visibility.Visible;
                    pnlOfflineMap.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    pnlLiveMap.Visibility = Visibility.Hidden;
                    pnlOfflineMap.Visibility = Visibility.Visible;
                    break;
                case 2:
                    pnlLiveMap.Visibility = Visibility.Hidden;
                    pnlOfflineMap.Visibility = Visibility.Hidden;
                    break;
                default:
                    pnlLiveMap.Visibility = Visibility.Hidden;
                    pnlOfflineMap.Visibility = Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Scans the whole list and returns the last object whose BackObjID equals id, or null when
        /// none match.
        /// </summary>
        private BackgroundObjectUnit.TBackObj FindBackObj(int id)
        {
            BackgroundObjectUnit.TBackObj Result = null;
            int i = 0;
            BackgroundObjectUnit.TBackObj tmpNewBackObj;
            for (i = 1; i <= mBackgroundWndNet.mNetBackObjList.Count; i++)
            {
                tmpNewBackObj = mBackgroundWndNet.mNetBackObjList.GetBackObj(i - 1);
                if (tmpNewBackObj.BackObjID == id)
                {
                    Result = tmpNewBackObj;
                }
            }
            return Result;
        }

        /// <summary>
        /// Adds or reuses the list entry for fname and loads its geometry. A zero scale on either
        /// axis means unknown, so the object tries to find its own location. If it cannot, the
        /// scale dialog is shown, and cancelling that dialog removes the entry again.
        /// </summary>
        private void AddBackgroundFile(string fname, double feet_per_pixel_x = 0.0, double feet_per_pixel_y = 0.0, double object_left = 0.0, double object_top = 0.0, double object_right = 0.0, double object_bottom = 0.0
                               , double pin1_lat = 1000.0, double pin1_lon = 1000.0, double pin2_lat = 1000.0, double pin2_lon = 1000.0)
        {
            BackgroundObjectUnit.TBackObj tmpNewBackObj = new BackgroundObjectUnit.TBackObj();
            SynBitmapFrm.TBitmapScale bitmapscale = new SynBitmapFrm.TBitmapScale();
            long Sz = GrapHelpUnit.GrapHelpUnitUnit.ReadFileSize(fname);
            bool GotLocation = false;
            bool Result = true;
            // Files over the size limit, and empty or missing files (size 0), are logged and
            // skipped before anything is added to the list.
            if (Sz > BackgroundObjectUnit.BackgroundObjectUnitUnit.SIM_MAX_BACK_FILE_SIZE * 1000000)
            {
                ErrorLogFrm.ErrorLogFrmUnit.AddError("Back", "File size is more than " + System.Convert.ToString(BackgroundObjectUnit.BackgroundObjectUnitUnit.SIM_MAX_BACK_FILE_SIZE) + " MB, skipped: " + fname);
                return;
            }
            if (Sz == 0)
            {
                ErrorLogFrm.ErrorLogFrmUnit.AddError("Back", "File is empty or does not exist, skipped: " + fname);
                return;
            }

            tmpNewBackObj = mBackgroundWndNet.mNetBackObjList.GetOrAddBackObj(fname);
            // Count is read after GetOrAddBackObj. When the file was appended at the end, ID - 1
            // is its position, which the failure branch below relies on.
            tmpNewBackObj.BackObjID = mBackgroundWndNet.mNetBackObjList.Count;
            if (System.IO.Path.GetExtension(tmpNewBackObj.mBackObjFilename).ToLower() == ".dxf")
            {
                tmpNewBackObj.ReadBackObjFromDXF(mBackgroundWndNet.mIsMetric);
            }
            else if (System.IO.Path.GetExtension(tmpNewBackObj.mBackObjFilename).ToLower() == ".shp")
            {
                tmpNewBackObj.ReadBackObjFromSHP(mBackgroundWndNet.mIsMetric);
            }
            else
            {
                // The location lookup fills the scale, extent and pin values through ref. When
                // both scales were given by the caller, they and the extent are used as passed.
                if (feet_per_pixel_x == 0 || feet_per_pixel_y == 0)
                {
                    GotLocation = tmpNewBackObj.GetBackObjBitmapLocation(mBackgroundWndNet.mIsMetric, ref feet_per_pixel_x, ref feet_per_pixel_y, ref object_left, ref object_top, ref object_right, ref object_bottom
                                                            , ref pin1_lat, ref pin1_lon, ref pin2_lat, ref pin2_lon);
                }
                else
                {
                    GotLocation = true;
                }
                tmpNewBackObj.SetBackObjBitmap(object_left, object_top, object_right, object_bottom, feet_per_pixel_x, feet_per_pixel_y
                            , pin1_lat, pin1_lon, pin2_lat, pin2_lon);
                if (GotLocation == false)
                {
                    SynBitmapFrm.TBitmapScale bmpScale = new SynBitmapFrm.TBitmapScale();
                    Result = bmpScale.Show(mBackgroundWndNet, tmpNewBackObj);
                }
            }
            // Result is false only when the scale dialog was shown and declined. DXF and shapefile
            // imports always take the success branch.
            if (Result == true)
            {
                RebuildBackObjectList(false);
                FillGrid();
            }
            else
            {
                mBackgroundWndNet.mNetBackObjList.Remove(tmpNewBackObj.BackObjID - 1);
            }
        }

        /// <summary>
        /// Lists the used region slots, keeping the previous selection when it is still in range.
        /// Coordinates are shown with 4 decimal places, and each row's ID holds its slot index. For
        /// example, with slots 0 and 3 used, the rows get IDs "0" and "3".
        /// </summary>
        private void FillBingGrid()
        {
                  int regioncounter = 0;
            int FillGridIndex = -1;
            FillGridIndex = mBingRegionGrid.Items.IndexOf(mBingRegionGrid.CurrentCell.Item);
            mBingRegionGrid.Items.Clear();
            for (int i = 0; i <= 9; i++)
            {
                if (mBackgroundWndNet.project.BingRegions[i].Used)
                {
                    mBingRegionGrid.Items.Add(new BingGridItem
                    {
                        RegionName = mBackgroundWndNet.project.BingRegions[i].Name,
                        Pt1Lat = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(mBackgroundWndNet.project.BingRegions[i].MapPt1.Latitude, 4),
                        Pt1Lon = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(mBackgroundWndNet.project.BingRegions[i].MapPt1.Longitude, 4),
                        Pt2Lat = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(mBackgroundWndNet.project.BingRegions[i].MapPt2.Latitude, 4),
                        Pt2Lon = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(mBackgroundWndNet.project.BingRegions[i].MapPt2.Longitude, 4),
                        Hide = AdditionalClasses.DelphiFunctions.checkIfBool(GrapHelpUnit.GrapHelpUnitUnit.dStr(System.Convert.ToInt32(mBackgroundWndNet.project.BingRegions[i].Hidden))),
                        Refresh = "Refresh",
                        Remove = "Remove",
                        ID = i.ToString()
                    });
                }
                regioncounter++;
            }
            // Row 0, and any index that is now past the end, fall back to selecting the first row.
            if (FillGridIndex < mBingRegionGrid.Items.Count && FillGridIndex > 0)
            {
                mBingRegionGrid.SelectedIndex = FillGridIndex;
            }
            else
            {
                mBingRegionGrid.SelectedIndex = 0;
            }
            StatusText(0, string.Empty);
        }

        /// <summary>
        /// Lists every non-Bing background object. In metric networks, coordinates and scales are
        /// divided by 10 before being formatted: coordinates with no decimal places and scales with
        /// 4.
        /// </summary>
        private void FillGrid()
        {
            BackgroundObjectUnit.TBackObj tmpNewBackObj = new BackgroundObjectUnit.TBackObj();
            int multiplier = 1;
            if (mBackgroundWndNet.mIsMetric)
            {
                multiplier = 10;
            }
            mBackFilesGrid.Items.Clear();
            for (int i = 0; i <= mBackgroundWndNet.mNetBackObjList.Count - 1; i++)
            {
                tmpNewBackObj = mBackgroundWndNet.mNetBackObjList.GetBackObj(i);
                if (!tmpNewBackObj.IsBing())
                {
                    var item = new BackFilesGridItem();
                    // The item is a class instance, so the properties set after adding it belong
                    // to the same object the grid holds.
                    mBackFilesGrid.Items.Add(item);
                    item.ObjFileName = System.Convert.ToString(System.IO.Path.GetFileName(tmpNewBackObj.mBackObjFilename));
                    item.ObjType = SynBackgroundFrmUnit.backtypes[(int)tmpNewBackObj.mBackObjType];
                    item.X = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(tmpNewBackObj.BackObjLeft / multiplier, 0);
                    item.Y = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(tmpNewBackObj.BackObjTop / multiplier, 0);
                    item.X2 = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(tmpNewBackObj.BackObjRight / multiplier, 0);
                    item.Y2 = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(tmpNewBackObj.BackObjBottom / multiplier, 0);
                    item.XSc = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(tmpNewBackObj.FeetPerPixelX / multiplier, 4);
                    item.YSc = GrapHelpUnit.GrapHelpUnitUnit.ConvertFtoS(tmpNewBackObj.FeetPerPixelY / multiplier, 4);
                    item.Color = new System.Windows.Media.SolidColorBrush(tmpNewBackObj.mBackObjColor);
                    item.Hide = tmpNewBackObj.mBackObjHide;
                    item.Remove = "Remove";
                    item.ID = System.Convert.ToString(tmpNewBackObj.BackObjID);
                }
            }
            StatusText(0, string.Empty);
        }

        /// <summary>
        /// Keeps the list valid for the grids. It removes every Bing object (walking backwards so
        /// removals do not shift unchecked items) and renumbers the rest so BackObjID equals list
        /// position. It then asks the main view to download all regions again, which re-adds their
        /// objects, and showbar controls whether a progress bar appears.
        /// </summary>
        private void RebuildBackObjectList(bool showbar)
        {
            int i = 0;
            for (i = mBackgroundWndNet.mNetBackObjList.Count - 1; i >= 0; i--)
            {
                if (mBackgroundWndNet.mNetBackObjList.GetBackObj(i).IsBing())
                {
                    mBackgroundWndNet.mNetBackObjList.RemoveAt(i);
                }
            }

            for (i = 0; i <= mBackgroundWndNet.mNetBackObjList.Count - 1; i++)
            {
                mBackgroundWndNet.mNetBackObjList.GetBackObj(i).BackObjID = i;
            }

            CommonConstants.CommonConstantsUnit.MainView.BingInteraction().DownloadAllRegions(showbar);
        }

        /// <summary>
        /// Erases the cached tiles within the region's two corners at its zoom level. The caller
        /// rebuilds afterwards so the tiles are downloaded again.
        /// </summary>
        private void Refresh(int id)
        {
            CommonConstants.CommonConstantsUnit.MainView.BingInteraction().EraseTiles(mBackgroundWndNet.project.BingRegions[id].MapPt1, mBackgroundWndNet.project.BingRegions[id].MapPt2, mBackgroundWndNet.project.BingRegions[id].zoom_level, id);
            pgcGridPage.TabIndex = 0;
        }

        private void StatusClear(int i)
        {
            stbBackObj.Items.Clear();
        }

        /// <summary>
        /// Clears the status bar items.
        /// </summary>
        private void StatusText(int i, string txt)
        {
            stbBackObj.Items.Clear();
        }

        /// <summary>
        /// Runs the dialog modally on a_net inside a transaction and returns true when it was
        /// accepted. On acceptance it always flags the attached-files change, and it also saves an
        /// undo step and flags a settings change for the map type or label option if they differ.
        /// EndTrans is called whether the dialog was accepted or not.
        /// </summary>
        public bool Show(SynNetworkSUnit.TSNetwork a_net)
        {
            bool Result = false;
            AdditionalClasses.SetOf<CommonConstants.NetworkChangeEnumsSetEnum> Changes;
            mBackgroundWndNet = a_net;
            mBackgroundWndNet.BeginTrans(true);
            // A snapshot of the background list that btnCancelClick reads back to undo this
            // session's edits.
            mBackgroundWndNet.mNetBackObjList.WriteToSTX(mBackgroundWndNet.project.CreateNetIniFileObject(), "backtemp:");
            FillGrid();
            cboMapSelection.SelectedIndex = (int)mBackgroundWndNet.project.BackgroundMapType;
            chkShowMapLabel.IsChecked = !mBackgroundWndNet.project.LiveBingLabelInvisible;
            FillBingGrid();
            Result = false;
            bCancelled = false;
            // Both file dialogs start in the project's folder. An unsaved project leaves the
            // initial folder empty.
            OpenDialog2.InitialDirectory = string.IsNullOrEmpty(a_net.project.FileName) ? "" : Path.GetDirectoryName(a_net.project.FileName);
            OpenDialog1.InitialDirectory = string.IsNullOrEmpty(a_net.project.FileName) ? "" : Path.GetDirectoryName(a_net.project.FileName);
            // Getting new map regions is allowed only when the main window reports valid support,
            // and the warning label is shown when it does not.
            GetMapButton.IsEnabled = SynMainFrm.SynMainFrmUnit.frmSynchroMain.IsSupportValid;
            lblSupportWarning.Visibility = SynMainFrm.SynMainFrmUnit.frmSynchroMain.IsSupportValid ? Visibility.Hidden : Visibility.Visible;
            if (ShowDialog() != false)
            {
                Changes = new AdditionalClasses.SetOf<CommonConstants.NetworkChangeEnumsSetEnum>();
                Changes.Add(CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_ATTACHED_DXF);
                mBackgroundWndNet.AddToNetworkCurChanges(Changes);
                if (cboMapSelection.SelectedIndex != (int)mBackgroundWndNet.project.BackgroundMapType)
                {
                    (mBackgroundWndNet.project as SynchroStudio.Synchro.TSProject).SaveForUndo(mBackgroundWndNet);
                    mBackgroundWndNet.project.BackgroundMapType = (GrapHelpUnit.eBackgroundMapType)cboMapSelection.SelectedIndex;
                    Changes = new AdditionalClasses.SetOf<CommonConstants.NetworkChangeEnumsSetEnum>();
                    Changes.Add(CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                    mBackgroundWndNet.AddToNetworkCurChanges(Changes);
                }
                // The check box means "labels visible", the stored flag means "invisible", so
                // equal values mean the user changed it. For example, stored false and unchecked
                // gives false == false, and the flag becomes true.
                if (chkShowMapLabel.IsChecked == mBackgroundWndNet.project.LiveBingLabelInvisible)
                {
                    (mBackgroundWndNet.project as SynchroStudio.Synchro.TSProject).SaveForUndo(mBackgroundWndNet);
                    mBackgroundWndNet.project.LiveBingLabelInvisible = !(chkShowMapLabel.IsChecked ?? false);
                    Changes = new AdditionalClasses.SetOf<CommonConstants.NetworkChangeEnumsSetEnum>();
                    Changes.Add(CommonConstants.NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
                    mBackgroundWndNet.AddToNetworkCurChanges(Changes);
                }
                Result = true;
            }
            mBackgroundWndNet.EndTrans(new AdditionalClasses.SetOf<SynchroStudio.Models.V12.Core.EFlagsEnum>());
            return Result;
        }

        /// <summary>
        /// Setting DialogResult to true closes the window and makes ShowDialog in Show return true,
        /// so the changes are committed.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
    }
}
