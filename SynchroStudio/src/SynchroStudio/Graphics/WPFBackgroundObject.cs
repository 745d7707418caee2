/*
 * Wraps a background-layer model (TBackObj) in either a WPF bitmap or a vector BackScene read from
 * a DXF file, a shapefile or a buffered stream. The model's bounds follow the scene: every reader
 * ends by calling ExtendBackObjToBackScene, which copies the scene's extent into the model.
 * Loading a picture fills BackObjPicture and, when a size or pixel limit is exceeded, marks the
 * model hidden instead. Positioning first moves the scene, then updates the model, then re-reads
 * the extent, so BackObjScene must already hold a scene before WriteDXF, scene positioning or
 * ScaleAndMoveBackObject is used.
 */
namespace SynchroStudio.Graphics
{
    using SynchroStudio.Common.SupportClasses;
    using SynchroStudioCore.Common.Constants;
    using SynchroStudioCore.Common.Interfaces;
    using SynchroStudioCore.Common.SupportClasses;
    using SynchroStudioCore.Graphics;
    using System;
    using System.IO;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public class WPFBackgroundObject : IBackgroundObject
    {
        public BitmapSource BackObjPicture { get; private set; }
        public BackScene BackObjScene { get; set; }
       
        public TBackObj Model { get; private set; }

        public WPFBackgroundObject(TBackObj model)
        {
            Model = model;
        }
     

        public void ExtendBackObjToBackScene(bool isMetric)
        {
            RectInfo ri = new RectInfo();
            // With no scene the model bounds are left as they are.
            if (BackObjScene == null)
                return;
            // The cached extent is used only when all four low bits of the flag are set (value
            // 15); otherwise FindSceneExtent computes it into ri.
            if (BackObjScene.mSceneExtentKnownFlag == (0x8 + 0x4 + 0x2 + 0x1))
                ri = BackObjScene.mSceneKnownExtent;
            else
                BackObjScene.FindSceneExtent(ref ri);
            Model.mBackObjLeft = ri.L;
            Model.mBackObjTop = ri.t;
            Model.mBackObjRight = ri.r;
            Model.mBackObjBottom = ri.b;
        }
     
        public void LoadBackObjPicture(string defaultFolder)
        {
            string file_name = string.Empty;

            BackObjPicture = null;
            file_name = Model.mBackObjFilename;
            // The fallback joins defaultFolder and the bare file name by plain concatenation, so
            // the folder needs a trailing separator: "D:\maps\" plus "site.jpg" from
            // "C:\old\site.jpg" gives "D:\maps\site.jpg".
            if ((!File.Exists(file_name)) && (defaultFolder != string.Empty))
                file_name = defaultFolder + Path.GetFileName(file_name);

            // The limit is in megabytes of 1,000,000 bytes, so a limit of N compares against N ×
            // 1,000,000 bytes; an oversized file is never decoded and the model is marked hidden.
            if (GrapHelpUnitUnit.ReadFileSize(file_name) > GraphicsConstants.SIM_MAX_BACK_FILE_SIZE * 1000000)
            {
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("JPG", "File size limit is " + Convert.ToString(GraphicsConstants.SIM_MAX_BACK_FILE_SIZE) +
                   " MB. " + file_name);
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("JPG", "Image will be hidden. " + file_name);
                Model.mBackObjHide = true;
                return;
            }

            CommonInterfacesInit.MainView.SetStatus("Loading bitmap " + file_name, CommonConstants.TEMP_BLUE_COLOR.ToInt());

            if (File.Exists(file_name))
            {
                try
                {
                    var img = new BitmapImage();
                    img.BeginInit();
                    img.UriSource = new Uri(file_name);
                    // OnLoad decodes the whole image during EndInit, so the image does not keep
                    // reading from the file after loading.
                    img.CacheOption = BitmapCacheOption.OnLoad;
                    img.EndInit();
                    // Converts to premultiplied 32-bit BGRA whatever the source format.
                    BackObjPicture = new FormatConvertedBitmap(img, PixelFormats.Pbgra32, null, 0);
                    // The long cast keeps width × height from overflowing int on very large
                    // images.
                    if ((long)BackObjPicture.PixelWidth * BackObjPicture.PixelHeight > GraphicsConstants.SIM_MAX_BACK_FILE_PIX_SIZE)
                    {
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("JPG", "Maximum image pixel size is " +
                             Convert.ToString(GraphicsConstants.SIM_MAX_BACK_FILE_PIX_SIZE));
                        SynchroDesktopSession.ProjectModel.ErrorLog.AddError("JPG", "Image will be hidden. " + file_name);
                        Model.mBackObjHide = true;
                        BackObjPicture = null;
                    }
                }
                catch (Exception)
                {
                    BackObjPicture = null;
                }
            }
        }

        public void ReadBackObjFromDXF(bool isMetric)
        {
            int lUnits = 0;
            Model.mBackObjType = eBackType.btDXF;

            BackObjScene = new BackScene();
            lUnits = 0;
            if (isMetric == true)
                lUnits = 1;
            // A nonzero return is logged, but the extent is still applied from whatever the scene
            // holds.
            if (BackObjScene.DXFIn(Model.mBackObjFilename, lUnits) != 0)
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("DXF", "Error reading file " + Model.mBackObjFilename);
            ExtendBackObjToBackScene(isMetric);
        }
     
        public void ReadBackObjFromSHP(bool isMetric)
        {
            int lUnits;
            Model.mBackObjType = eBackType.btSHP;
            BackObjScene = new BackScene();
            lUnits = 1;
            // The shapefile reader gets unit code 1, or 10 when metric, unlike the 0 or 1 passed
            // to the DXF reader.
            if (isMetric == true)
                lUnits = 10;
            if (BackObjScene.GISIn(Model.mBackObjFilename, lUnits, Model.mBackObjColor) != 0)
                SynchroDesktopSession.ProjectModel.ErrorLog.AddError("SHP", "Error reading file " + Model.mBackObjFilename);
            ExtendBackObjToBackScene(isMetric);    
        } 
    
        public void ReadDXFObjectFromBuffer(DBufferedFile bf, bool isMetric, string dxfFile)
        {
            Model.mBackObjType = eBackType.btDXF;

            BackObjScene = new BackScene();
            BackObjScene.ReadScene(bf);
            ExtendBackObjToBackScene(isMetric);
            // The file name is recorded only after the scene is read, so a later WriteDXF or
            // reload can use it.
            Model.mBackObjFilename = dxfFile;
         
        }
   
        public void WriteDXF(string dxfFile, int nPrec)
        {
            BackObjScene.DXFOut(dxfFile, nPrec);
        }
     
        public void FindExts(ref RectInfo ri)
        {
            // Rounds half to even: 2.5 becomes 2 and 3.5 becomes 4.
            ri.L = (int)Math.Round(Model.BackObjLeft, MidpointRounding.ToEven);
            ri.t = (int)Math.Round(Model.BackObjTop, MidpointRounding.ToEven);
            ri.r = (int)Math.Round(Model.BackObjRight, MidpointRounding.ToEven);
            ri.b = (int)Math.Round(Model.BackObjBottom, MidpointRounding.ToEven);
        }
        public void SetBackObjPosition(double back_obj_left, double back_obj_top, int picture_width, int picture_height,
           double feet_per_pixel_x, double feet_per_pixel_y, bool isMetric)
        {
            if ((Model.mBackObjType == eBackType.btDXF) || (Model.mBackObjType == eBackType.btSHP))
            {
                // The offset uses the model's old bounds, so this must run before
                // Model.SetBackObjPosition changes them; only feet_per_pixel_x scales the scene.
                // Example: left 50 at 2 feet per pixel with old left 80 gives x offset 20.
                BackObjScene.ScaleAndMove(feet_per_pixel_x, new PointInfo {
                     x = (int)(back_obj_left), y = (int)(back_obj_top) },
                new PointInfo { x = (int)(back_obj_left * feet_per_pixel_x - Model.mBackObjLeft),
                y = (int)(back_obj_top * feet_per_pixel_x - Model.mBackObjTop) });
                Model.SetBackObjPosition(back_obj_left, back_obj_top, picture_width, picture_height,
                   feet_per_pixel_x, feet_per_pixel_y);
                // Re-reading the extent replaces the bounds just set with the moved scene's real
                // extent, and the resized flag lets ScaleAndMoveBackObject repeat the move later.
                ExtendBackObjToBackScene(isMetric);
                Model.IsResizedByUser = true;
            }
            else
            {
                Model.SetBackObjPosition(back_obj_left, back_obj_top, picture_width, picture_height,
                  feet_per_pixel_x, feet_per_pixel_y);
            }
            
          
        }
        /// <summary>
        /// For a user-resized vector scene, saves the model's position, re-reads the scene extent,
        /// then shifts the scene by the difference. Example: saved left 100 with scene left 40
        /// gives offset 60, and the second extent read stores the result.
        /// </summary>
        public void ScaleAndMoveBackObject(bool isMetric)
        {
            double prev_back_obj_left; double prev_back_obj_top;
            if (Model.IsResizedByUser)
            {
                prev_back_obj_left = Model.mBackObjLeft;
                prev_back_obj_top = Model.mBackObjTop;
                ExtendBackObjToBackScene(isMetric);
                BackObjScene.ScaleAndMove(Model.mFeetPerPixelX,
                    new PointInfo { x = (int)Model.mBackObjLeft, y = (int)Model.mBackObjTop },
                    new PointInfo { x = (int)(prev_back_obj_left - Model.mBackObjLeft),
                    y = (int)(prev_back_obj_top - Model.mBackObjTop) });
                ExtendBackObjToBackScene(isMetric);
            }
        }
    
        /// <summary>
        /// Drops both representations; scene methods need a new read afterwards.
        /// </summary>
        public void DestroyBackgroundImage()
        {
            BackObjScene = null;
            BackObjPicture = null;
        }
    }
}
