/*
 * Lets the user edit a project network's background: user image files (DXF, shapefile, bitmap or
 * JPEG) held in the project's mNetBackObjList, and the Bing map regions held in the project's
 * BingRegions slots 0 to 9. Show binds the network, opens an undo transaction, writes a
 * "backtemp:" snapshot of the object list, fills both grids and runs the window modally. On accept
 * it records change flags and the chosen map type and label setting; cancel reads the snapshot
 * back. The grid and button handlers change the shared project state, then call
 * RebuildBackObjectList and FillGrid or FillBingGrid. Show must run first, because every handler
 * dereferences mBackgroundWndNet, which Show assigns.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Graphics;
using SynchroStudioCore.Synchro;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using System.Windows.Media;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views
{
    public partial class TBackgroundWnd
    {
        /// <summary>
        /// Dialog used by AddFilesClick. The three dialogs share the same filter for DXF, BMP, JPEG
        /// and SHP files.
        /// </summary>
        public OpenFileDialog OpenDialog1 = new OpenFileDialog() { DefaultExt = "image", Filter = "DXF,GIS,Bitmap or JPEG File (*.dxf,*.bmp,*.jpg,*.jpeg,*.shp)|*.dxf;*.bmp;*.jpg;*.jpeg;*.shp", CheckFileExists = true, CheckPathExists = true, Title = "Open File" };
        /// <summary>
        /// Dialog used by CompressClick.
        /// </summary>
        public OpenFileDialog OpenDialog3 = new OpenFileDialog() { DefaultExt = "image", Filter = "DXF,GIS,Bitmap or JPEG File (*.dxf,*.bmp,*.jpg,*.jpeg,*.shp)|*.dxf;*.bmp;*.jpg;*.jpeg;*.shp", CheckFileExists = true, CheckPathExists = true, Title = "Open File" };
        /// <summary>
        /// Dialog used by btnConvertClick. Show sets its InitialDirectory to the project's folder,
        /// or to an empty string when the project has no file name.
        /// </summary>
        public OpenFileDialog OpenDialog2 = new OpenFileDialog() { DefaultExt = "image", Filter = "DXF,GIS,Bitmap or JPEG File (*.dxf,*.bmp,*.jpg,*.jpeg,*.shp)|*.dxf;*.bmp;*.jpg;*.jpeg;*.shp", CheckFileExists = true, CheckPathExists = true, Title = "Open File" };

        /// <summary>
        /// Show resets this to false before the dialog opens, and each editing handler sets it.
        /// When the dialog is accepted, Show turns it into a NET_CHANGED_BMP change on the network.
        /// </summary>
        private bool _isBackgroundImageChanged = false;
        /// <summary>
        /// btnCancelClick sets this, and Show resets it. The file loops in btnConvertClick and
        /// CompressClick check it after each DoEvents so they can stop between files.
        /// </summary>
        internal bool bCancelled;
        /// <summary>
        /// Assigned only by Show.
        /// </summary>
        internal TSNetwork mBackgroundWndNet;
        /// <summary>
        /// Order matters. FormCreate adds these in this order, so a combo index equals the value
        /// that Show casts to eBackgroundMapType, and FormClose compares it against bmtOffline.
        /// </summary>
        public static readonly string[] BACKGROUND_MAP_TYPES = new string[] { "Bing", "Offline", "None" };

        /// <summary>
        /// Headers are set by position, so the XAML grid must define at least eleven columns in the
        /// BackFilesGridItem property order. mBackFilesGridClick relies on positions 8, 9 and 10
        /// for Color, Hide and Remove.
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
        /// Fills the combo in array order, so each item's index matches its map type.
        /// </summary>
        public void FormCreate(object Sender, RoutedEventArgs e)
        {
            for (var i = 0; i <= BACKGROUND_MAP_TYPES.Length - 1; i++)
            {
                this.cboMapSelection.Items.Add(BACKGROUND_MAP_TYPES[i]);
            }
        }

        public TSNetwork BackgroundWndNet()
        {
            return mBackgroundWndNet;
        }

        /// <summary>
        /// One row per used Bing region slot. ID holds the slot index (0 to 9) as text, and
        /// edNameExit and mBingRegionGridClick parse it back. Column positions follow this property
        /// order: Hide is 5, Refresh is 6, Remove is 7 and the hidden ID is 8.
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
            public string ID { get; set; } //not visible
        }

        /// <summary>
        /// One row per non-Bing background object. ID holds the object's BackObjID as text, and
        /// FindBackObj uses it to find the object again.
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
            public string ID { get; set; } //not visible
        }

        /// <summary>
        /// Runs each selected file through AddBackgroundFile, which may open a scaling dialog per
        /// file. The status counter reads, for example, "Processing file 2 of 3".
        /// </summary>
        public void AddFilesClick(object Sender, RoutedEventArgs e)
        {
            OpenDialog2.FileName = mBackgroundWndNet.BitmapFilename();
            if (OpenDialog1.ShowDialog(this).GetValueOrDefault())
            {
                var cnt = OpenDialog1.FileNames.Count();
                for (int i = 0; i <= cnt - 1; i++)
                {
                    StatusText(0, "Processing file " + GrapHelpUnitUnit.dStr(i + 1) + " of " + GrapHelpUnitUnit.dStr(OpenDialog1.FileNames.Count()));
                    var fn = OpenDialog1.FileNames[i];
                    AddBackgroundFile(fn);

                }
                StatusClear(0);
                // Set after the loop whether or not any file was actually added.
                _isBackgroundImageChanged = true;
            }
        }

        /// <summary>
        /// Marks all ten slots hidden, including unused ones. RebuildBackObjectList(false) drops
        /// the Bing objects and re-downloads the regions without a progress bar, then the grid is
        /// redrawn from the slots.
        /// </summary>
        public void btnBingHideAllClick(object Sender, RoutedEventArgs e)
        {
            for (var i = 0; i <= 9; i++)
            {
                mBackgroundWndNet.project.BingRegions[i].Hidden = true;
            }
            RebuildBackObjectList(false);
            this.FillBingGrid();
            _isBackgroundImageChanged = true;
        }

        /// <summary>
        /// Only after a Yes answer, clears Used on all ten slots, so FillBingGrid lists no rows.
        /// </summary>
        public void btnBingRemoveAllClick(object Sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Deleting all defined regions. Are you sure?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                for (var i = 0; i <= 9; i++)
                {
                    mBackgroundWndNet.project.BingRegions[i].Used = false;
                }
                RebuildBackObjectList(false);
                this.FillBingGrid();
                _isBackgroundImageChanged = true;
            }
        }

        /// <summary>
        /// Clears Hidden on all ten slots, then rebuilds and redraws as Hide All does.
        /// </summary>
        public void btnBingShowAllClick(object Sender, RoutedEventArgs e)
        {
            for (var i = 0; i <= 9; i++)
            {
                mBackgroundWndNet.project.BingRegions[i].Hidden = false;
            }
            RebuildBackObjectList(false);
            this.FillBingGrid();
            _isBackgroundImageChanged = true;
        }

        /// <summary>
        /// Strips Bing objects from the list and renumbers IDs, deletes every file in the shared
        /// Bing cache folder, then calls RebuildBackObjectList(true) so the regions download again
        /// with a progress bar.
        /// </summary>
        public void btnClearClick(object Sender, RoutedEventArgs e)
        {
            TStringList fls = null;
            string mapfolder = string.Empty;

            if (MessageBox.Show("This will remove the cached Bing Aerials for all Synchro files. Required images will be automatically downloaded as needed.    Are you sure?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
            {
                //remove back objs reference
                for (int op = mBackgroundWndNet.project.mNetBackObjList.Count - 1; op >= 0; op--)
                {
                    // The loop runs backwards so RemoveAt never shifts an index not yet visited.
                    // With three objects, removing index 1 leaves index 0 in place for the next
                    // step.
                    if (mBackgroundWndNet.project.mNetBackObjList.GetBackObj(op).IsBing())
                    {
                        mBackgroundWndNet.project.mNetBackObjList.RemoveAt(op);
                    }
                }
                for (int op = 0; op <= mBackgroundWndNet.project.mNetBackObjList.Count - 1; op++)
                {
                    // Renumbers IDs to match list positions, so IDs stay 0 to Count-1 after
                    // removals.
                    mBackgroundWndNet.project.mNetBackObjList.GetBackObj(op).BackObjID = op;
                }

                mapfolder = CommonFolders.BingCacheFolder();
                fls = new TStringList();
                try
                {
                    fls.Clear();
                    // If the folder is missing, the list stays empty and nothing is deleted.
                    if (Directory.Exists(mapfolder))
                    {
                        foreach (string fl in Directory.GetFiles(mapfolder, "*.*"))
                        {
                            fls.Add(fl);
                        }
                    }
                    for (int i = fls.Count - 1; i >= 0; i--)
                    {
                        // Each path is checked again just before deletion.
                        if (System.IO.File.Exists(fls.Get(i)))
                        {
                            DelphiFunctions.DeleteFile(fls.Get(i));
                        }
                    }
                }
                finally
                {
                    fls = null;
                }

                RebuildBackObjectList(true);
                this.pgcGridPage.TabIndex = 0;
                _isBackgroundImageChanged = true;
            }
        }

        /// <summary>
        /// For each selected file with a .sid extension (compared in lower case), runs
        /// mrsiddecode.exe to write a JPEG with the same name next to the source. For example,
        /// C:\maps\a.sid becomes C:\maps\a.jpg. Files with other extensions produce no work.
        /// </summary>
        public void btnConvertClick(object Sender, RoutedEventArgs e)
        {
            string x, sparam, szprogram;
            if ((OpenDialog2.ShowDialog(this)).GetValueOrDefault())
            {
                var cnt = OpenDialog2.FileNames.Count();
                for (int i = 0; i <= cnt - 1; i++)
                {
                    StatusText(0, "Processing file " + Convert.ToString(GrapHelpUnitUnit.dStr(i + 1)) + " of " + Convert.ToString(GrapHelpUnitUnit.dStr(OpenDialog2.FileNames.Count())));
                    x = OpenDialog2.FileNames[i];

                    if (System.IO.Path.GetExtension(x).ToLower() == ".sid")
                    {
                        // The decoder is looked up beside the running assembly, not on the PATH.
                        szprogram = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\" + @"mrsiddecode.exe";
                        sparam = "-quiet -i \"" + x + "\" -o \"" + Path.ChangeExtension(x, ".jpg") + "\" -wf";

                        // Appends -s only for a positive scale, formatted with the invariant
                        // culture so 0.5 is always written "0.5" regardless of locale.
                        if (GrapHelpUnitUnit.StrToDouble(this.scale.Text) > 0) { sparam = sparam + " -s " + GrapHelpUnitUnit.StrToDouble(this.scale.Text).ToString(System.Globalization.CultureInfo.InvariantCulture); }

                        Process p = new Process();
                        p.StartInfo = new ProcessStartInfo()
                        {
                            FileName = szprogram,
                            Arguments = sparam,
                            WindowStyle = ProcessWindowStyle.Hidden
                        };
                        try
                        {
                            p.Start();
                        }
                        catch
                        {
                            // If the process cannot start, the error is logged and break skips all
                            // remaining files. StatusClear still runs after the loop.
                            SynchroDesktopSession.ProjectModel.ErrorLog.AddError("MRSID", "mrsiddecode.exe not found");
                            break;
                        }

                        // Waits in 500 ms slices, pumping the UI with DoEvents so a Cancel click
                        // can be handled. On cancel it returns without waiting further and without
                        // clearing the status.
                        while (!p.WaitForExit(500))
                        {
                            Application.Current.DoEvents();
                            if (bCancelled)
                            {
                                return;
                            }
                        }
                    }
                    // Also checked for non-.sid files, so cancel stops the loop at the next file
                    // either way.
                    if (bCancelled)
                    {
                        return;
                    }
                }
                StatusClear(0);
            }
        }

        /// <summary>
        /// Hides only user images; Bing objects in the same list keep their flag.
        /// </summary>
        public void btnImageHideAllClick(object Sender, RoutedEventArgs e)
        {
            for (var i = 0; i <= mBackgroundWndNet.project.mNetBackObjList.Count - 1; i++)
            {
                if (!mBackgroundWndNet.project.mNetBackObjList.GetBackObj(i).IsBing())
                {
                    mBackgroundWndNet.project.mNetBackObjList.GetBackObj(i).mBackObjHide = true;
                }
            }
            RebuildBackObjectList(false);
            this.FillGrid();
            _isBackgroundImageChanged = true;
        }

        public void btnImageRemoveAllClick(object Sender, RoutedEventArgs e)
        {
            // The caption is the enum name, so it reads "Question".
            if (MessageBox.Show("Removing all user images from map. Are you sure?", MessageBoxImage.Question.ToString(), MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.Yes)
            {
                // Removes non-Bing objects, iterating backwards so removals don't skip entries.
                // RebuildBackObjectList then renumbers the remaining IDs.
                for (var i = mBackgroundWndNet.project.mNetBackObjList.Count - 1; i >= 0; i--)
                {
                    if (!mBackgroundWndNet.project.mNetBackObjList.GetBackObj(i).IsBing())
                    {
                        mBackgroundWndNet.project.mNetBackObjList.RemoveAt(i);
                    }
                }
                RebuildBackObjectList(false);
                this.FillGrid();
                _isBackgroundImageChanged = true;
            }
        }

        /// <summary>
        /// Clears the hide flag on user images only, leaving Bing objects as they are.
        /// </summary>
        public void btnImageShowAllClick(object Sender, RoutedEventArgs e)
        {
            for (var i = 0; i <= mBackgroundWndNet.project.mNetBackObjList.Count - 1; i++)
            {
                if (!mBackgroundWndNet.project.mNetBackObjList.GetBackObj(i).IsBing())
                {
                    mBackgroundWndNet.project.mNetBackObjList.GetBackObj(i).mBackObjHide = false;
                }
            }
            RebuildBackObjectList(false);
            this.FillGrid();
            _isBackgroundImageChanged = true;
        }

        /// <summary>
        /// Restores the object list from the "backtemp:" snapshot that Show wrote, discarding image
        /// edits made in this window. It also sets bCancelled so running file loops stop.
        /// </summary>
        public void btnCancelClick(object Sender, RoutedEventArgs e)
        {
            using (var st = mBackgroundWndNet.project.CreateNetIniFileObject())
            {
                mBackgroundWndNet.project.mNetBackObjList.ReadFromSTX(st, "backtemp:");
            }
            bCancelled = true;
        }

        /// <summary>
        /// Re-encodes each selected image as a JPEG at quality 20 and overwrites the original file.
        /// Files over SIM_MAX_BACK_FILE_SIZE are skipped and logged.
        /// </summary>
        public void CompressClick(object Sender, RoutedEventArgs e)
        {
            string fn = string.Empty;
            BitmapImage myBitmapImage = new BitmapImage();

            if ((OpenDialog3.ShowDialog(this)).GetValueOrDefault())
            {
                var cnt = OpenDialog3.FileNames.Count();
                for (int i = 0; i <= cnt - 1; i++)
                {
                    StatusText(0, "Processing file " + GrapHelpUnitUnit.dStr(i + 1) + " of " + GrapHelpUnitUnit.dStr(OpenDialog3.FileNames.Count()));
                    fn = OpenDialog3.FileNames[i];
                    // The limit is in megabytes as 1,000,000 bytes each, so a limit of N allows up
                    // to N × 1,000,000 bytes.
                    if (GrapHelpUnitUnit.ReadFileSize(fn) > GraphicsConstants.SIM_MAX_BACK_FILE_SIZE * 1000000)
                    {
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("JPG", "File size limit is " + Convert.ToString(GraphicsConstants.SIM_MAX_BACK_FILE_SIZE) + " MB, file skipped. " + fn);
                        continue;
                    }
                    myBitmapImage = new BitmapImage();
                    myBitmapImage.BeginInit();
                    myBitmapImage.UriSource = new Uri(fn);
                    // OnLoad reads the whole image during EndInit, so WPF does not keep the source
                    // file open. This lets File.Copy overwrite it later in the same loop pass.
                    myBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    myBitmapImage.EndInit();
                    JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(myBitmapImage));
                    encoder.QualityLevel = 20; // 1 for smallest possible size / 100 for largest size

                    // The encoder first writes to a uniquely named temp file, and only the
                    // finished file is copied over the original.
                    string path = Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString());
                    using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
                    {
                        encoder.Save(fileStream);
                    }

                    myBitmapImage = null;
                    try
                    {
                        // An IOException is logged and the loop goes on. The temp file is deleted
                        // in both cases.
                        File.Copy(path, fn, true);
                    }
                    catch (IOException e1)
                    {
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("JPG", e1.Message + " " + fn);
                    }

                    File.Delete(path);
                    // Pumps the UI so a Cancel click can set bCancelled before the next file.
                    Application.Current.DoEvents();
                    if (bCancelled)
                    {
                        return;
                    }
                }
                myBitmapImage = null;
                StatusClear(0);
            }

        }

        public void edNameEnter(object Sender, RoutedEventArgs e)
        {
            StatusText(0, "Edit region name. (Maximum characters is 20)");
        }

        /// <summary>
        /// Writes the edit box text into the region slot named by the current row's ID. The 0 to 9
        /// check keeps the index inside the slots. FillBingGrid then rebuilds the rows so the new
        /// name shows.
        /// </summary>
        public void edNameExit(object Sender, RoutedEventArgs e)
        {
            int i;
            if (mBingRegionGrid.Items.IndexOf(mBingRegionGrid.CurrentCell.Item) >= 0)
            {
                // The row is a struct, so this cast unboxes a copy that is only read for its ID.
                i = Convert.ToInt32(((BingGridItem)mBingRegionGrid.CurrentCell.Item).ID);
                if (i >= 0 && i <= 9)
                {
                    mBackgroundWndNet.project.BingRegions[i].Name = edName.Text;
                }
                StatusText(0, string.Empty);
                FillBingGrid();
                _isBackgroundImageChanged = true;
            }
        }

        public void FormActivate(object Sender, RoutedEventArgs e)
        {
            pgcGridPage.TabIndex = 0;
        }

        /// <summary>
        /// While the offline map type is selected, rebuilds the object list under a wait cursor.
        /// The finally block restores the cursor even if the rebuild throws.
        /// </summary>
        public void FormClose(object Sender, EventArgs e)
        {
            Cursor old = Cursors.Arrow;

            StatusText(0, "Reviewing all Bing images and user background images.");
            Application.Current.DoEvents();
            old = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                if (cboMapSelection.SelectedIndex == (int)eBackgroundMapType.bmtOffline)
                {
                    RebuildBackObjectList(false);
                }
            }
            finally
            {
                this.Cursor = old;
            }
            StatusText(0, string.Empty);
        }


        /// <summary>
        /// Files grid: column 10 is fixed at 60, columns 1 to 9 share the space equally, and column
        /// 0 takes the rest. For a Width of 757, width is 745, wid = (745-140-60)/9 = 60, and
        /// width1 = 745-540-60 = 145. Integer division leftovers go to the filename column.
        /// </summary>
        public void FormResize(object Sender, RoutedEventArgs e)
        {
            int length1 = 60;
            int width1 = 140;

            int width = (int)mBackFilesGrid.Width - 12;
            int wid = (width - width1 - length1) / 9;
            width1 = width - (wid * 9) - length1;
            //Adjust grid colm width*************************************
            mBackFilesGrid.Columns[0].Width = width1;
            mBackFilesGrid.Columns[10].Width = length1;

            for (var i = 1; i <= 9; i++)
            {
                mBackFilesGrid.Columns[i].Width = wid;
            }

            //BING GRID*************************************************
            var ln1 = 60;
            var wd1 = 140;

            // Bing grid: columns 6 and 7 are fixed at 60, columns 1 to 5 share equally, and column
            // 0 takes the rest. For a Width of 612, wd is 600, w = (600-140-120)/5 = 68, and wd1 =
            // 600-340-120 = 140.
            var wd = (int)(mBingRegionGrid.Width - 12);
            var w = (wd - wd1 - ln1 - ln1) / 5;
            wd1 = wd - (w * 5) - ln1 - ln1;
            //Adjust grid colm width*************************************
            mBingRegionGrid.Columns[0].Width = wd1;
            mBingRegionGrid.Columns[6].Width = ln1;
            mBingRegionGrid.Columns[7].Width = ln1;

            for (var i = 1; i <= 5; i++)
            {
                mBingRegionGrid.Columns[i].Width = w;
            }

            // Column 8 holds the slot ID, which is collapsed here so it never shows.
            mBingRegionGrid.Columns[8].Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Collects the used region slots, each with its two corner points and name, and opens the
        /// region editor anchored at the network manager's Bing anchor.
        /// </summary>
        public void GetMapButtonClick(object Sender, RoutedEventArgs e)
        {
            TBingMapRegion r;
            r = default(TBingMapRegion);
            List<TBingMapRegion> regions = new List<TBingMapRegion>();
            for (int i = 0; i <= 9; i++)
            {

                if (mBackgroundWndNet.project.BingRegions[i].Used)
                {
                    r.Point1 = mBackgroundWndNet.project.BingRegions[i].MapPt1;
                    r.Point2 = mBackgroundWndNet.project.BingRegions[i].MapPt2;
                    r.RegionName = mBackgroundWndNet.project.BingRegions[i].Name;
                    regions.Add(r);
                }
            }
            SynBingRegionFrm BingRegionForm = new SynBingRegionFrm(this, regions, NetManagerHelper.gNetManager.mBingMapAnchorLatLon)
            {
                Owner = this
            };
            BingRegionForm.ShowDialog();
            // If the region editor was accepted, this window closes with DialogResult true and the
            // changed flag set, so Show applies the changes. Otherwise both grids reload to show
            // any edits made in the editor.
            if ((BingRegionForm.DialogResult.GetValueOrDefault() ? 1 : 2) == 1)
            {
                this.DialogResult = true;
                _isBackgroundImageChanged = true;
                Close();
            }
            else
            {
                this.FillGrid();
                this.FillBingGrid();
            }
        }

        /// <summary>
        /// Acts on the clicked cell's display column: 8 picks a color (JPEG objects only), 9
        /// toggles Hide and 10 removes the object. Other columns only update the status.
        /// </summary>
        public void mBackFilesGridClick(object Sender, EventArgs e)
        {
            System.Windows.Media.Color newcolor = new System.Windows.Media.Color();
            SynColorSelFrm colorform = new SynColorSelFrm();
            Point p = new Point();
            Rect r = new Rect();

            var item = mBackFilesGrid.CurrentCell.Item;

            // Clicks that do not land on a data row carry no BackFilesGridItem and are ignored.
            if (!(item is BackFilesGridItem))
            {
                return;
            }

            var backObjId = Convert.ToInt32(((BackFilesGridItem)item).ID);
            TBackObj bkobj = FindBackObj(backObjId);

            StatusText(0, "File Name : " + Convert.ToString(bkobj.mBackObjFilename));
            switch (mBackFilesGrid.CurrentCell.Column.DisplayIndex)
            {

                case 8:    //Background color
                    {
                        if (bkobj.mBackObjType == eBackType.btJPEG)
                        {
                            colorform = new SynColorSelFrm();
                            newcolor = SynchroStudio.Common.SupportClasses.ColorExtensions.IntToColor(GrapHelpUnitUnit.dVal(Convert.ToString(mBackFilesGrid.CurrentCell.Item)));

                            DataGridCellInfo cellInfo = this.mBackFilesGrid.CurrentCell;
                            DataGridCell c = (DataGridCell)cellInfo.Column.GetCellContent(cellInfo.Item).Parent;
                            Point relativePoint = c.PointToScreen(new Point(0, 0));
                            r.X = relativePoint.X;
                            r.Y = relativePoint.Y;
                            r.Width = c.ActualWidth;
                            r.Height = c.ActualHeight;

                            // The picker's position comes from the cell's size, converted from
                            // window to screen coordinates. If it would extend past the right edge
                            // of the work area, it is moved left by its own width.
                            colorform.SetGridOrdering(TGridOrdering.go25x48);
                            p.X = r.Width;
                            p.Y = r.Height - (colorform.Height / 2);
                            p = this.PointToScreen(p);

                            if (p.X + colorform.Width > (SystemParameters.WorkArea).Width)
                            {
                                p.X = r.Width - colorform.Width;
                                p.Y = r.Height - (colorform.Height / 2);
                                p = this.PointToScreen(p);
                            }

                            // Show2 returns true when a color was chosen and updates newcolor by
                            // reference. The color is stored on the object as ARGB, and the grid
                            // is rebuilt.
                            if (colorform.Show2(ref newcolor, TGridOrdering.go25x48, p))
                            {
                                ((BackFilesGridItem)item).Color = new SolidColorBrush(newcolor);
                                bkobj.SetColor(new SynchroStudioCore.Common.SynchroColor(newcolor.A, newcolor.R, newcolor.G, newcolor.B));
                                this.FillGrid();
                                _isBackgroundImageChanged = true;
                            }
                            colorform = null;
                        }
                        break;
                    }
                case 9:    //Hide
                    {
                        bkobj.mBackObjHide = !bkobj.mBackObjHide;
                        this.FillGrid();
                        _isBackgroundImageChanged = true;
                        break;
                    }

                case 10:    //Remove
                    {
                        // IDs are not renumbered here. FindBackObj matches by ID rather than
                        // position, so gaps left by the removal do not affect lookups.
                        mBackgroundWndNet.project.mNetBackObjList.Remove(bkobj);
                        this.FillGrid();
                        _isBackgroundImageChanged = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// A double-click on columns 2 to 7 (X, Y, X2, Y2 and the two scales) opens SynBitmapFrm to
        /// edit that object's placement, then redraws the grid. The column is found by collection
        /// position, while single clicks use DisplayIndex.
        /// </summary>
        public void mBackFilesGridDblClick(object Sender, RoutedEventArgs e)
        {
            if (!(mBackFilesGrid.CurrentCell.Item is BackFilesGridItem item))
            {
                return;
            }

            var Cx = mBackFilesGrid.Columns.IndexOf(mBackFilesGrid.CurrentCell.Column);
            if (Cx >= 2 && Cx <= 7)
            {
                var backObjId = Convert.ToInt32(item.ID);
                TBackObj bkobj = this.FindBackObj(backObjId);

                SynBitmapFrm TBitmapScaleForm = new SynBitmapFrm();
                TBitmapScaleForm.Show(this.mBackgroundWndNet, bkobj);
                FillGrid();
                this._isBackgroundImageChanged = true;
            }
        }

        /// <summary>
        /// Any click on a row shows the name editor filled from that row's slot. Columns 5, 6 and 7
        /// toggle Hide, refresh the tiles or remove the region.
        /// </summary>
        public void mBingRegionGridClick(object sender, EventArgs e)
        {

            if (!(mBingRegionGrid.CurrentCell.Item is BingGridItem item))
            {
                edName.Visibility = Visibility.Hidden;
                return;
            }

            edName.Visibility = Visibility.Visible;
            var id = Convert.ToInt32(((BingGridItem)mBingRegionGrid.CurrentCell.Item).ID);
            edName.Text = Convert.ToString(mBackgroundWndNet.project.BingRegions[id].Name);

            switch (mBingRegionGrid.Columns.IndexOf(mBingRegionGrid.CurrentCell.Column))
            {
                case 5:
                    {   //Hide
                        mBackgroundWndNet.project.BingRegions[id].Hidden = !mBackgroundWndNet.project.BingRegions[id].Hidden;

                        RebuildBackObjectList(false);
                        this.FillBingGrid();
                        _isBackgroundImageChanged = true;
                        break;
                    }

                case 6:
                    {   //Refresh
                        // Erases the region's cached tiles first, so RebuildBackObjectList(true)
                        // downloads them again with a progress bar.
                        this.Refresh(id);

                        RebuildBackObjectList(true);
                        this.FillBingGrid();
                        _isBackgroundImageChanged = true;
                        break;
                    }

                case 7:
                    {   //Remove
                        if (MessageBox.Show("Are you sure you want to remove the Bing region named " + Convert.ToString(mBackgroundWndNet.project.BingRegions[id].Name) + "?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                        {
                            // Clearing Used keeps the slot's other data but drops it from the grid
                            // and from GetMapButtonClick's list.
                            mBackgroundWndNet.project.BingRegions[id].Used = false;
                            RebuildBackObjectList(false);
                            this.FillBingGrid();
                            _isBackgroundImageChanged = true;
                        }
                        break;
                    }
            }
            this.pgcGridPage.TabIndex = 0;
        }

        public void pgcGridPageChange(object Sender, RoutedEventArgs e)
        {
            StatusText(0, string.Empty);
        }

        /// <summary>
        /// Index 0 shows the live map panel and index 1 the offline panel. Index 2, or no
        /// selection, hides both.
        /// </summary>
        public void cboMapSelectionPropertiesEditValueChanged(object Sender, RoutedEventArgs e)
        {
            switch (this.cboMapSelection.SelectedIndex)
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
        /// Scans the whole list without stopping early, so if several objects share an ID the last
        /// one is returned. It returns null when none matches.
        /// </summary>
        private TBackObj FindBackObj(int id)
        {
            TBackObj bkobj = null;
            TBackObj x;
            for (int i = 1; i <= mBackgroundWndNet.project.mNetBackObjList.Count; i++)
            {
                x = mBackgroundWndNet.project.mNetBackObjList.GetBackObj(i - 1);
                if (x.BackObjID == id)
                {
                    bkobj = x;
                }
            }
            return bkobj;
        }

        /// <summary>
        /// Every caller in this window passes only the file name, so both scales are 0 and JPEG or
        /// bitmap files go through the location lookup. If the user dismisses the placement dialog,
        /// which makes autoshow false, the object is removed from the list again.
        /// </summary>
        private void AddBackgroundFile(string fname, double feet_per_pixel_x = 0, double feet_per_pixel_y = 0, double object_left = 0, double object_top = 0, double object_right = 0, double object_bottom = 0, double pin1_lat = 1000, double pin1_lon = 1000, double pin2_lat = 1000, double pin2_lon = 1000)
        {
            TBackObj bkobj;

            SynBitmapFrm TBitmapScaleForm = new SynBitmapFrm();
            long x = GrapHelpUnitUnit.ReadFileSize(fname);
            bool result = false, autoshow = true;

            // ReadFileSize returning 0 is logged as an empty or missing file. Both checks return
            // before anything is added to the list.
            if (x > GraphicsConstants.SIM_MAX_BACK_FILE_SIZE * 1000000)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Back", "File size is more than " + Convert.ToString(GraphicsConstants.SIM_MAX_BACK_FILE_SIZE) + " MB, skipped: " + fname);
                return;
            }
            else if (x == 0)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("Back", "File is empty or does not exist, skipped: " + fname);
                return;
            }

            bkobj = mBackgroundWndNet.project.mNetBackObjList.GetOrAddBackObj(fname);
            // The ID is set to the list Count right after GetOrAddBackObj. RebuildBackObjectList
            // later renumbers all IDs to their positions.
            bkobj.BackObjID = mBackgroundWndNet.project.mNetBackObjList.Count;

            if (Path.GetExtension(bkobj.mBackObjFilename).ToLower() == ".dxf")    //Autocad DXF
            {
                // DXF and shapefile data are read through the back object manager, which is
                // skipped if the manager is null. SynBitmapFrm's result then decides whether the
                // object is kept.
                SynchroDesktopSession.ProjectModel.BackObjectsManager?.GetGraphicsObject(bkobj).ReadBackObjFromDXF(mBackgroundWndNet.mIsMetric);
                var sdf = new SynBitmapFrm();
                autoshow = sdf.Show(mBackgroundWndNet, bkobj);
            }

            else if (Path.GetExtension(bkobj.mBackObjFilename).ToLower() == ".shp")   //Geographic (ESRI Shapefile ...)
            {
                SynchroDesktopSession.ProjectModel.BackObjectsManager?.GetGraphicsObject(bkobj).ReadBackObjFromSHP(mBackgroundWndNet.mIsMetric);
                SynBitmapFrm sdf = new SynBitmapFrm();
                autoshow = sdf.Show(mBackgroundWndNet, bkobj);
            }
            else //Ordinary types are JPEG or Bitmap
            {
                // If either scale is 0, GetBackObjBitmapLocation fills the scales, bounds and pins
                // by reference. It returns false when it cannot, and the placement dialog then
                // opens.
                if (feet_per_pixel_x == 0 || feet_per_pixel_y == 0)
                {
                    result = bkobj.GetBackObjBitmapLocation(mBackgroundWndNet, ref feet_per_pixel_x, ref feet_per_pixel_y, ref object_left, ref object_top, ref object_right, ref object_bottom, ref pin1_lat, ref pin1_lon, ref pin2_lat, ref pin2_lon);
                }
                else
                {
                    result = true;
                }

                bkobj.SetBackObjBitmap(object_left, object_top, object_right, object_bottom, feet_per_pixel_x, feet_per_pixel_y, pin1_lat, pin1_lon, pin2_lat, pin2_lon);

                if (!result)
                {
                    SynBitmapFrm f = new SynBitmapFrm();
                    autoshow = f.Show(mBackgroundWndNet, bkobj);
                }
            }

            if (autoshow)
            {
                this.RebuildBackObjectList(false);
                this.FillGrid();
                _isBackgroundImageChanged = true;
            }
            else
            {
                mBackgroundWndNet.project.mNetBackObjList.Remove(bkobj);
            }
        }

        /// <summary>
        /// The row position (not the slot ID) is saved, the rows are rebuilt from the used slots
        /// and the selection is restored. With only slots 0 and 2 used, the rows are 0 and 1 with
        /// IDs "0" and "2".
        /// </summary>
        private void FillBingGrid()
        {
            int id = mBingRegionGrid.Items.IndexOf(mBingRegionGrid.CurrentCell.Item);

            this.mBingRegionGrid.Items.Clear();

            for (var i = 0; i <= 9; i++)
            {
                if (mBackgroundWndNet.project.BingRegions[i].Used)
                {
                    this.mBingRegionGrid.Items.Add(new BingGridItem()
                    {
                        RegionName = mBackgroundWndNet.project.BingRegions[i].Name,
                        Pt1Lat = GrapHelpUnitUnit.ConvertFtoS(mBackgroundWndNet.project.BingRegions[i].MapPt1.Latitude, 4),
                        Pt1Lon = GrapHelpUnitUnit.ConvertFtoS(mBackgroundWndNet.project.BingRegions[i].MapPt1.Longitude, 4),
                        Pt2Lat = GrapHelpUnitUnit.ConvertFtoS(mBackgroundWndNet.project.BingRegions[i].MapPt2.Latitude, 4),
                        Pt2Lon = GrapHelpUnitUnit.ConvertFtoS(mBackgroundWndNet.project.BingRegions[i].MapPt2.Longitude, 4),
                        Hide = DelphiFunctions.checkIfBool(GrapHelpUnitUnit.dStr(Convert.ToInt32(mBackgroundWndNet.project.BingRegions[i].Hidden))),
                        Refresh = "Refresh",
                        Remove = "Remove",
                        ID = i.ToString()
                    });
                }
            }

            // Only a saved position above 0 and within the new row count is restored. Row 0, no
            // current cell (-1) or a position past the end all select row 0.
            if (id < mBingRegionGrid.Items.Count && id > 0)
            {
                mBingRegionGrid.SelectedIndex = id;
            }
            else
            {
                mBingRegionGrid.SelectedIndex = 0;
            }

            StatusText(0, string.Empty);
        }

        /// <summary>
        /// Lists only non-Bing objects. On metric networks, positions and scales are divided by 10
        /// before formatting; for example, a BackObjLeft of 12345 becomes 1234.5, formatted with 0
        /// decimals. Scales use 4 decimals.
        /// </summary>
        private void FillGrid()
        {
            TBackObj bkobj;
            int unitFactor = 1;

            if (mBackgroundWndNet.mIsMetric)
            {
                unitFactor = 10;
            }
            mBackFilesGrid.Items.Clear();
            for (int i = 0; i <= mBackgroundWndNet.project.mNetBackObjList.Count - 1; i++)
            {
                bkobj = mBackgroundWndNet.project.mNetBackObjList.GetBackObj(i);
                if (!bkobj.IsBing())
                {
                    BackFilesGridItem BackFilesItem = new BackFilesGridItem();
                    mBackFilesGrid.Items.Add(BackFilesItem);

                    BackFilesItem.ObjFileName = Convert.ToString(Path.GetFileName(bkobj.mBackObjFilename));
                    // backtypes is indexed by the numeric value of the object's type.
                    BackFilesItem.ObjType = SynBackgroundFrmUnit.backtypes[(int)bkobj.mBackObjType];
                    BackFilesItem.X = GrapHelpUnitUnit.ConvertFtoS(bkobj.BackObjLeft / unitFactor, 0);
                    BackFilesItem.Y = GrapHelpUnitUnit.ConvertFtoS(bkobj.BackObjTop / unitFactor, 0);
                    BackFilesItem.X2 = GrapHelpUnitUnit.ConvertFtoS(bkobj.BackObjRight / unitFactor, 0);
                    BackFilesItem.Y2 = GrapHelpUnitUnit.ConvertFtoS(bkobj.BackObjBottom / unitFactor, 0);
                    BackFilesItem.XSc = GrapHelpUnitUnit.ConvertFtoS(bkobj.FeetPerPixelX / unitFactor, 4);
                    BackFilesItem.YSc = GrapHelpUnitUnit.ConvertFtoS(bkobj.FeetPerPixelY / unitFactor, 4);
                    BackFilesItem.Color = new SolidColorBrush(bkobj.mBackObjColor.ToWindowsMediaColor());
                    BackFilesItem.Hide = bkobj.mBackObjHide;
                    BackFilesItem.Remove = "Remove";
                    BackFilesItem.ID = Convert.ToString(bkobj.BackObjID);
                }
            }
            StatusText(0, string.Empty);
        }

        /// <summary>
        /// Removes all Bing objects (backwards, so indexes stay valid), renumbers the remaining IDs
        /// 0 to Count-1 and asks the main view's Bing interaction to download all regions. showbar
        /// is passed through to that call.
        /// </summary>
        private void RebuildBackObjectList(bool showbar)
        {
            //remove back objs reference
            for (int op = mBackgroundWndNet.project.mNetBackObjList.Count - 1; op >= 0; op--)
            {
                if (mBackgroundWndNet.project.mNetBackObjList.GetBackObj(op).IsBing())
                {
                    mBackgroundWndNet.project.mNetBackObjList.RemoveAt(op);
                }
            }

            for (int op = 0; op <= mBackgroundWndNet.project.mNetBackObjList.Count - 1; op++)
            {
                mBackgroundWndNet.project.mNetBackObjList.GetBackObj(op).BackObjID = op;
            }

            CommonInterfacesInit.MainView.BingInteraction().DownloadAllRegions(showbar);
        }

        /// <summary>
        /// Erases the cached tiles for the slot's two corner points at its zoom level. The slot
        /// index is passed along as well.
        /// </summary>
        private void Refresh(int id)
        {
            CommonInterfacesInit.MainView.BingInteraction().EraseTiles(mBackgroundWndNet.project.BingRegions[id].MapPt1, mBackgroundWndNet.project.BingRegions[id].MapPt2, mBackgroundWndNet.project.BingRegions[id].zoom_level, id);

            pgcGridPage.TabIndex = 0;
        }

        private void StatusClear(int i)
        {
            stbBackObj.Items.Clear();
        }

        private void StatusText(int i, string txt)
        {
            stbBackObj.Items.Clear();
        }

        /// <summary>
        /// The order matters: BeginTrans opens an undo transaction, and the snapshot is written
        /// before any edits. The controls are then loaded from the project, and the changed flag is
        /// reset just before the modal dialog opens. EndTrans runs on both the accept and the
        /// cancel path.
        /// </summary>
        public bool Show(TSNetwork a_net)
        {
            bool result = false;
            mBackgroundWndNet = a_net;
            mBackgroundWndNet.BeginTrans(true);// <-- UNDO Area 1
            using (var st = mBackgroundWndNet.project.CreateNetIniFileObject())
            {
                mBackgroundWndNet.project.mNetBackObjList.WriteToSTX(st, "backtemp:");
            }
            FillGrid();
            this.cboMapSelection.SelectedIndex = (int)mBackgroundWndNet.project.BackgroundMapType;
            this.chkShowMapLabel.IsChecked = !mBackgroundWndNet.project.LiveBingLabelInvisible;

            this.FillBingGrid();
            result = false;
            this.bCancelled = false;
            this.OpenDialog2.InitialDirectory = string.IsNullOrEmpty(a_net.project.FileName) ? "" : Path.GetDirectoryName(a_net.project.FileName);
            this.OpenDialog1.InitialDirectory = string.IsNullOrEmpty(a_net.project.FileName) ? "" : Path.GetDirectoryName(a_net.project.FileName);
            // Getting new map regions, and hiding the warning label, both depend on the main
            // form's IsSupportValid.
            GetMapButton.IsEnabled = SynMainFrmModel.frmSynchroMain.IsSupportValid;

            lblSupportWarning.Visibility = SynMainFrmModel.frmSynchroMain.IsSupportValid ? Visibility.Hidden : Visibility.Visible;
            _isBackgroundImageChanged = false;

            // ShowDialog returns bool?, so both true and null count as accepted.
            if (ShowDialog() != false)
            {
                if (_isBackgroundImageChanged)
                {
                    mBackgroundWndNet.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_BMP });
                }

                // The old state is saved for undo before the map type changes, and both settings
                // and background changes are flagged.
                if ((int)this.mBackgroundWndNet.project.BackgroundMapType != this.cboMapSelection.SelectedIndex)
                {
                    mBackgroundWndNet.project.SaveForUndo(mBackgroundWndNet);
                    mBackgroundWndNet.project.BackgroundMapType = (eBackgroundMapType)this.cboMapSelection.SelectedIndex;
                    mBackgroundWndNet.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS, NetworkChangeEnumsSetEnum.NET_CHANGED_BMP });
                }

                // The checkbox shows the inverse of LiveBingLabelInvisible, so equality means the
                // user toggled it. If invisible was false, the box starts checked; unchecking it
                // makes false == false true, and the flag becomes true. A null IsChecked never
                // equals a bool here, so nothing changes.
                if (this.chkShowMapLabel.IsChecked == this.mBackgroundWndNet.project.LiveBingLabelInvisible)
                {
                    mBackgroundWndNet.project.SaveForUndo(mBackgroundWndNet);
                    mBackgroundWndNet.project.LiveBingLabelInvisible = !this.chkShowMapLabel.IsChecked.GetValueOrDefault();
                    mBackgroundWndNet.AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
                }

                result = true;
            }


            mBackgroundWndNet.EndTrans();// <-- UNDO Area 2
            return result;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

    }

}
