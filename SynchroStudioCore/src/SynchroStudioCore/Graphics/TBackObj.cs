/*
 * Holds one background layer of the network map, such as a JPEG image or a shape file, with its
 * rectangle, scale per pixel, colour, hide flag and two optional lat/lon pins. The constructor
 * registers the object with the project's back-objects manager and Dispose removes it, so each
 * instance, copies included, needs disposing. Position is set directly, loaded from a
 * semicolon-separated settings entry that WriteToSTX produces and ReadFromSTX parses, or derived
 * for pinned images from a world file and the network's anchors. Changing the bitmap, or the
 * colour of a shape, asks the manager to destroy the object's image.
 */
using System;
using System.IO;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Graphics
{
    public class TBackObj : IDisposable
    {
        /// <summary>
        /// These properties read and write the public m-prefixed fields below, so both routes share
        /// the same storage.
        /// </summary>
        public double BackObjBottom
        {
            get { return mBackObjBottom; }
            set { mBackObjBottom = value; }
        }

        public int BackObjID
        {
            get { return mBackObjID; }
            set { mBackObjID = value; }
        }

        public double BackObjLeft
        {
            get { return mBackObjLeft; }
            set { mBackObjLeft = value; }
        }

        public double BackObjRight
        {
            get { return mBackObjRight; }
            set { mBackObjRight = value; }
        }

        public double BackObjTop
        {
            get { return mBackObjTop; }
            set { mBackObjTop = value; }
        }

        public double FeetPerPixelX
        {
            get { return mFeetPerPixelX; }
            set { mFeetPerPixelX = value; }
        }

        public double FeetPerPixelY
        {
            get { return mFeetPerPixelY; }
            set { mFeetPerPixelY = value; }
        }

        public SynchroColor mBackObjColor = SynchroColor.Black;

        public string mBackObjFilename = string.Empty;

        public double mBackObjLeft;

        public double mBackObjTop;

        public double mBackObjRight;

        public double mBackObjBottom;

        public double mFeetPerPixelX;

        public double mFeetPerPixelY;

        /// <summary>
        /// The pin fields start as SIM_INVALID_LAT_LON in the constructor, and IsBing and
        /// GetBackObjBitmapLocation treat that value as unset.
        /// </summary>
        public double mBackObjPoint1Lon;

        public double mBackObjPoint1Lat;

        public double mBackObjPoint2Lon;

        public double mBackObjPoint2Lat;

        /// <summary>
        /// Only ReadFromSTX and WriteToSTX touch this flag here. duplicate does not copy it and
        /// IsChanged does not compare it.
        /// </summary>
        public bool IsResizedByUser { get; set; }
        
        public int mBackObjID;

        public bool mBackObjHide;

        public eBackType mBackObjType;

        /// <summary>
        /// Registration runs before the fields below are reset, and is skipped when the project has
        /// no BackObjectsManager. Dispose, SetBackObjBitmap and SetColor make the same null check.
        /// </summary>
        public TBackObj(SynchroProjectModel synchroProjectModel)
        {
            _synchroProjectModel = synchroProjectModel;
            _synchroProjectModel.BackObjectsManager?.CreateGraphicsBackObject(this);
            mBackObjHide = false;
            mBackObjColor = SynchroColor.Black;
            mBackObjLeft = 0.0;
            mBackObjTop = 0.0;
            mBackObjRight = 0.0;
            mBackObjBottom = 0.0;
            mFeetPerPixelX = 0.0;
            mFeetPerPixelY = 0.0;
            mBackObjPoint1Lon = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            mBackObjPoint1Lat = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            mBackObjPoint2Lon = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            mBackObjPoint2Lat = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
        }

        private bool disposedValue = false;
        private SynchroProjectModel _synchroProjectModel;

        /// <summary>
        /// The manager is told to remove the object only on the explicit Dispose path.
        /// disposedValue turns any later call into a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    _synchroProjectModel.BackObjectsManager?.RemoveGraphicsBackObject(this);
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the stored pin as is, which may still be SIM_INVALID_LAT_LON.
        /// </summary>
        public double BackObjPoint1Lat()
        {
            return mBackObjPoint1Lat;
        }

        public double BackObjPoint1Lon()
        {
            return mBackObjPoint1Lon;
        }

        public double BackObjPoint2Lat()
        {
            return mBackObjPoint2Lat;
        }

        public double BackObjPoint2Lon()
        {
            return mBackObjPoint2Lon;
        }


        /// <summary>
        /// The copy is built through the constructor, so it is registered with the same manager and
        /// must be disposed on its own. mBackObjID and IsResizedByUser are not copied and keep
        /// their defaults.
        /// </summary>
        public TBackObj duplicate()
        {
            TBackObj duplicate = new (_synchroProjectModel);
            duplicate.mBackObjType = mBackObjType;
            duplicate.mBackObjFilename = mBackObjFilename;
            duplicate.mBackObjLeft = mBackObjLeft;
            duplicate.mBackObjTop = mBackObjTop;
            duplicate.mBackObjRight = mBackObjRight;
            duplicate.mBackObjBottom = mBackObjBottom;
            duplicate.mFeetPerPixelX = mFeetPerPixelX;
            duplicate.mFeetPerPixelY = mFeetPerPixelY;
            duplicate.mBackObjColor = mBackObjColor;
            duplicate.mBackObjHide = mBackObjHide;
            duplicate.mBackObjPoint1Lon = mBackObjPoint1Lon;
            duplicate.mBackObjPoint1Lat = mBackObjPoint1Lat;
            duplicate.mBackObjPoint2Lon = mBackObjPoint2Lon;
            duplicate.mBackObjPoint2Lat = mBackObjPoint2Lat;

            return duplicate;
        }

        /// <summary>
        /// Computes the map rectangle of a pinned bitmap and returns it through the ref outputs. It
        /// reads scale, left, top and the two pins from the world file, then measures the pin
        /// corners from the network's Bing anchor and applies those distances to the map anchor.
        /// The object's own fields are not changed. On false, right and bottom are 0, and scale,
        /// left, top and the pins hold whatever the world file gave.
        /// </summary>
        public bool GetBackObjBitmapLocation(TCNetwork network, ref double feet_per_pixel_x, ref double feet_per_pixel_y, ref double object_left, ref double object_top, ref double object_right, ref double object_bottom, ref double object_p1_lat, ref double object_p1_lon, ref double object_p2_lat, ref double object_p2_lon)
        {
            bool GetBackObjBitmapLocationRet = false;
            double object_bottom_bd_m = 0;
            double object_bottom_bd = 0;

            LatLon object_right_bottom = new();
            LatLon object_P1 = new();
            LatLon object_P2 = new();

            double object_left_bd_m = 0;
            double object_left_bd = 0;

            double object_right_bd_m = 0;
            double object_right_bd = 0;

            double object_top_bd_m = 0;
            double object_top_bd = 0;
            // Resetting before the file read means an empty filename or an unopened world file
            // still leaves zeros and invalid pins in the outputs.
            GetBackObjBitmapLocationRet = false;
            object_left = 0;
            object_top = 0;
            object_right = 0;
            object_bottom = 0;
            feet_per_pixel_x = 0;
            feet_per_pixel_y = 0;
            object_p1_lat = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            object_p1_lon = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            object_p2_lat = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            object_p2_lon = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            ReadBackObjBitmapLocation(network.mIsMetric, ref feet_per_pixel_x, ref feet_per_pixel_y, ref object_left, ref object_top, ref object_p1_lat, ref object_p1_lon, ref object_p2_lat, ref object_p2_lon);
            // When the network has no Bing anchor latitude, the anchor saved in the current
            // project is copied into NetManager. If that is invalid too, the method fails.
            if (_synchroProjectModel.NetManager.GetBingAnchor().Latitude == GrapHelpUnitUnit.SIM_INVALID_LAT_LON)
            {
                if (_synchroProjectModel.CurrentProject.saveBingAnchorLatLon.Latitude == GrapHelpUnitUnit.SIM_INVALID_LAT_LON)
                {
                    return GetBackObjBitmapLocationRet;
                }

                _synchroProjectModel.NetManager.SetBingAnchor(_synchroProjectModel.CurrentProject.saveBingAnchorLatLon);
            }

            // Same fallback, applied when the longitude is missing.
            if (_synchroProjectModel.NetManager.GetBingAnchor().Longitude == GrapHelpUnitUnit.SIM_INVALID_LAT_LON)
            {
                if (_synchroProjectModel.CurrentProject.saveBingAnchorLatLon.Longitude == GrapHelpUnitUnit.SIM_INVALID_LAT_LON)
                {
                    return GetBackObjBitmapLocationRet;
                }

                _synchroProjectModel.NetManager.SetBingAnchor(_synchroProjectModel.CurrentProject.saveBingAnchorLatLon);
            }

            // The map anchor is the point in network coordinates that the distances are applied
            // to, so both X and Y must be set.
            if (_synchroProjectModel.NetManager.GetMapAnchor().X == GrapHelpUnitUnit.SIM_INVALID_INTEGER)
            {
                return GetBackObjBitmapLocationRet;
            }

            if (_synchroProjectModel.NetManager.GetMapAnchor().Y == GrapHelpUnitUnit.SIM_INVALID_INTEGER)
            {
                return GetBackObjBitmapLocationRet;
            }

            // Both pins must come from the world file; one missing coordinate is enough to fail.
            if (object_p1_lat == GrapHelpUnitUnit.SIM_INVALID_LAT_LON || object_p1_lon == GrapHelpUnitUnit.SIM_INVALID_LAT_LON)
            {
                return GetBackObjBitmapLocationRet;
            }

            if (object_p2_lat == GrapHelpUnitUnit.SIM_INVALID_LAT_LON || object_p2_lon == GrapHelpUnitUnit.SIM_INVALID_LAT_LON)
            {
                return GetBackObjBitmapLocationRet;
            }


            object_P1.Latitude = object_p1_lat;
            object_P1.Longitude = object_p1_lon;
            object_P2.Latitude = object_p2_lat;
            object_P2.Longitude = object_p2_lon;
            // The opposite corner takes, per axis, the pin coordinate that the top-left corner did
            // not use. With pins (10, 20) and (11, 19), a top-left of (11, 19) gives bottom-right
            // (10, 20), and a top-left of (11, 20) gives (10, 19).
            LatLon object_left_top = GrapHelpUnitUnit.GetTopLeftLatLon(object_P1, object_P2);
            if (object_left_top.Latitude == object_p1_lat)
            {
                object_right_bottom.Latitude = object_p2_lat;
            }
            else
            {
                object_right_bottom.Latitude = object_p1_lat;
            }

            if (object_left_top.Longitude == object_p1_lon)
            {
                object_right_bottom.Longitude = object_p2_lon;
            }
            else
            {
                object_right_bottom.Longitude = object_p1_lon;
            }


            // Each corner's distances come back as the vertical one first, then the horizontal
            // one.
            GrapHelpUnitUnit.GetDistanceToAnchor(object_left_top, _synchroProjectModel.NetManager.GetBingAnchor(), ref object_top_bd, ref object_left_bd);
            GrapHelpUnitUnit.GetDistanceToAnchor(object_right_bottom, _synchroProjectModel.NetManager.GetBingAnchor(), ref object_bottom_bd, ref object_right_bd);

            // Each distance is scaled by 1000, then by 10 in metric mode or by METER_TO_FEET
            // otherwise. A distance of 0.5 becomes 5000 in metric mode.
            if (network.mIsMetric)
            {
                object_left_bd_m = object_left_bd * 1000 * 10;
                object_top_bd_m = object_top_bd * 1000 * 10;
                object_right_bd_m = object_right_bd * 1000 * 10;
                object_bottom_bd_m = object_bottom_bd * 1000 * 10;
            }
            else
            {
                object_left_bd_m = object_left_bd * 1000 * GrapHelpUnitUnit.METER_TO_FEET;
                object_top_bd_m = object_top_bd * 1000 * GrapHelpUnitUnit.METER_TO_FEET;
                object_right_bd_m = object_right_bd * 1000 * GrapHelpUnitUnit.METER_TO_FEET;
                object_bottom_bd_m = object_bottom_bd * 1000 * GrapHelpUnitUnit.METER_TO_FEET;
            }

            // X subtracts and Y adds the scaled distance, so the sign GetDistanceToAnchor returns
            // decides the side of the anchor. Anchor X 1000 with a left distance of 5000 gives
            // left -4000.
            object_left = _synchroProjectModel.NetManager.GetMapAnchor().X - object_left_bd_m;
            object_top = _synchroProjectModel.NetManager.GetMapAnchor().Y + object_top_bd_m;
            object_right = _synchroProjectModel.NetManager.GetMapAnchor().X - object_right_bd_m;
            object_bottom = _synchroProjectModel.NetManager.GetMapAnchor().Y + object_bottom_bd_m;
            GetBackObjBitmapLocationRet = true;
            return GetBackObjBitmapLocationRet;
        }

        /// <summary>
        /// True only when the filename has no extension and at least one pin differs from
        /// SIM_INVALID_LAT_LON. Path.GetExtension is empty for "map" but not for "map.jpg", so a
        /// file with any extension is never counted even with pins set.
        /// </summary>
        public bool IsBing()
        {
            bool IsBingRet = false;
            IsBingRet = false;
            if (Path.GetExtension(mBackObjFilename).Length < 1)
            {
                if (mBackObjPoint1Lon != GrapHelpUnitUnit.SIM_INVALID_LAT_LON || mBackObjPoint1Lat != GrapHelpUnitUnit.SIM_INVALID_LAT_LON || mBackObjPoint2Lon != GrapHelpUnitUnit.SIM_INVALID_LAT_LON || mBackObjPoint2Lat != GrapHelpUnitUnit.SIM_INVALID_LAT_LON)
                {
                    IsBingRet = true;
                }
            }

            return IsBingRet;
        }

        /// <summary>
        /// Makes the object a JPEG background, has the manager destroy its current image, and
        /// stores the rectangle and the scale with signs dropped, so -0.5 becomes 0.5. The pin
        /// parameters default to invalid, so a call without them clears any earlier pins.
        /// </summary>
        public void SetBackObjBitmap(double back_object_left, double back_object_top, double back_object_right, double back_object_bottom, double feet_per_pixel_x, double feet_per_pixel_y,
            double back_object_p1_lat = GrapHelpUnitUnit.SIM_INVALID_LAT_LON, double back_object_p1_lon = GrapHelpUnitUnit.SIM_INVALID_LAT_LON, double back_object_p2_lat = GrapHelpUnitUnit.SIM_INVALID_LAT_LON, double back_object_p2_lon = GrapHelpUnitUnit.SIM_INVALID_LAT_LON)
        {
            mBackObjType = eBackType.btJPEG;
            _synchroProjectModel.BackObjectsManager?.DestroyImage(this);
            mBackObjLeft = back_object_left;
            mBackObjTop = back_object_top;
            mBackObjRight = back_object_right;
            mBackObjBottom = back_object_bottom;
            mFeetPerPixelX = feet_per_pixel_x;
            if (mFeetPerPixelX < 0.0)
            {
                mFeetPerPixelX = -mFeetPerPixelX;
            }

            mFeetPerPixelY = feet_per_pixel_y;
            if (mFeetPerPixelY < 0.0)
            {
                mFeetPerPixelY = -mFeetPerPixelY;
            }

            mBackObjPoint1Lon = back_object_p1_lon;
            mBackObjPoint1Lat = back_object_p1_lat;
            mBackObjPoint2Lon = back_object_p2_lon;
            mBackObjPoint2Lat = back_object_p2_lat;
        }

        /// <summary>
        /// Right and bottom are derived from the picture size, and bottom ends up below top in
        /// value. Left 100, top 500, 0.5 per pixel and a 200 by 100 picture give right 200 and
        /// bottom 450. Type, pins and the manager's image are left alone.
        /// </summary>
        public void SetBackObjPosition(double back_obj_left, double back_obj_top, int picture_width, int picture_height, double feet_per_pixel_x, double feet_per_pixel_y)
        {
            mBackObjLeft = back_obj_left;
            mBackObjTop = back_obj_top;
            mFeetPerPixelX = feet_per_pixel_x;
            if (mFeetPerPixelX < 0.0)
            {
                mFeetPerPixelX = -mFeetPerPixelX;
            }

            mFeetPerPixelY = feet_per_pixel_y;
            if (mFeetPerPixelY < 0.0)
            {
                mFeetPerPixelY = -mFeetPerPixelY;
            }

            mBackObjRight = mBackObjLeft + mFeetPerPixelX * picture_width;
            mBackObjBottom = mBackObjTop - mFeetPerPixelY * picture_height;
        }

        /// <summary>
        /// Only a btSHP object whose colour really changes gets its image destroyed; other types
        /// just store the new colour.
        /// </summary>
        public void SetColor(SynchroColor clr)
        {
            if (mBackObjType == eBackType.btSHP)
            {
                if (clr != mBackObjColor)
                {
                    _synchroProjectModel.BackObjectsManager?.DestroyImage(this);
                }
            }

            mBackObjColor = clr;
        }

        /// <summary>
        /// Returns the stored path if that file exists, else path plus the stored file name if that
        /// exists, else the stored path unchanged. path is joined by plain concatenation, so it
        /// must end with a directory separator.
        /// </summary>
        public string GetFName(string path)
        {
            string GetFNameRet = string.Empty;
            GetFNameRet = mBackObjFilename;
            if (!File.Exists(mBackObjFilename))
            {
                path += Path.GetFileName(mBackObjFilename);
                if (File.Exists(path))
                {
                    GetFNameRet = path;
                }
            }

            return GetFNameRet;
        }

        /// <summary>
        /// Returns true at the first difference in type, filename, rectangle, scale, colour or hide
        /// flag. Doubles are compared exactly, and pins, mBackObjID and IsResizedByUser are not
        /// compared.
        /// </summary>
        public bool IsChanged(TBackObj src)
        {
            bool IsChangedRet = false;
            IsChangedRet = true;
            if (mBackObjType != src.mBackObjType)
            {
                return IsChangedRet;
            }

            if (mBackObjFilename != Convert.ToString(src.mBackObjFilename))
            {
                return IsChangedRet;
            }

            if (mBackObjLeft != src.mBackObjLeft)
            {
                return IsChangedRet;
            }

            if (mBackObjTop != src.mBackObjTop)
            {
                return IsChangedRet;
            }

            if (mBackObjRight != src.mBackObjRight)
            {
                return IsChangedRet;
            }

            if (mBackObjBottom != src.mBackObjBottom)
            {
                return IsChangedRet;
            }

            if (mFeetPerPixelX != src.mFeetPerPixelX)
            {
                return IsChangedRet;
            }

            if (mFeetPerPixelY != src.mFeetPerPixelY)
            {
                return IsChangedRet;
            }

            if (mBackObjColor != src.mBackObjColor)
            {
                return IsChangedRet;
            }

            if (mBackObjHide != src.mBackObjHide)
            {
                return IsChangedRet;
            }

            IsChangedRet = false;
            return IsChangedRet;
        }

        /// <summary>
        /// Reads a world file with the image's name and a .jgw extension. It reads x scale from the
        /// first line and y scale from the fourth, skipping the second and third. Left and top come
        /// from the fifth and sixth, and up to four optional lines give pin 1 lat, pin 1 lon, pin 2
        /// lat and pin 2 lon.
        /// </summary>
        private void ReadBackObjBitmapLocation(bool is_metric, ref double feet_per_pixel_x, ref double feet_per_pixel_y, ref double bitmap_left, ref double bitmap_top, ref double pin1_lat, ref double pin1_lon, ref double pin2_lat, ref double pin2_lon)
        {
            DBufferedFile bitmapFile;
            string rowBuffer = string.Empty;
            int CvtToMeters = 0;
            string fileName = string.Empty;
            // An empty filename returns before any output is touched, leaving the caller's values.
            if (mBackObjFilename == string.Empty)
            {
                return;
            }

            fileName = Path.ChangeExtension(Convert.ToString(mBackObjFilename), ".jgw");
            bitmapFile = new DBufferedFile(_synchroProjectModel);
            feet_per_pixel_x = 0;
            feet_per_pixel_y = 0;
            pin1_lat = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            pin1_lon = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            pin2_lat = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            pin2_lon = GrapHelpUnitUnit.SIM_INVALID_LAT_LON;
            // OpenRead returning 0 is taken as success. If it fails, scale stays 0, the pins stay
            // invalid, and left and top keep the caller's values.
            if (bitmapFile.OpenRead(fileName) == 0)
            {
                CvtToMeters = 1;
                bitmapFile.ReadLine(ref rowBuffer);
                feet_per_pixel_x = GrapHelpUnitUnit.StrToDouble(rowBuffer) * CvtToMeters;
                bitmapFile.ReadLine(ref rowBuffer);
                bitmapFile.ReadLine(ref rowBuffer);
                bitmapFile.ReadLine(ref rowBuffer);
                feet_per_pixel_y = GrapHelpUnitUnit.StrToDouble(rowBuffer) * CvtToMeters;
                bitmapFile.ReadLine(ref rowBuffer);
                bitmap_left = GrapHelpUnitUnit.StrToDouble(rowBuffer) * CvtToMeters;
                bitmapFile.ReadLine(ref rowBuffer);
                bitmap_top = GrapHelpUnitUnit.StrToDouble(rowBuffer) * CvtToMeters;
                // A pin whose ReadLine result is not above 0 stays SIM_INVALID_LAT_LON.
                if (bitmapFile.ReadLine(ref rowBuffer) > 0)
                {
                    pin1_lat = GrapHelpUnitUnit.StrToDouble(rowBuffer) * CvtToMeters;
                }

                if (bitmapFile.ReadLine(ref rowBuffer) > 0)
                {
                    pin1_lon = GrapHelpUnitUnit.StrToDouble(rowBuffer) * CvtToMeters;
                }

                if (bitmapFile.ReadLine(ref rowBuffer) > 0)
                {
                    pin2_lat = GrapHelpUnitUnit.StrToDouble(rowBuffer) * CvtToMeters;
                }

                if (bitmapFile.ReadLine(ref rowBuffer) > 0)
                {
                    pin2_lon = GrapHelpUnitUnit.StrToDouble(rowBuffer) * CvtToMeters;
                }

                bitmapFile.Close();
            }

            // Close runs only after a successful open, but Dispose runs either way.
            bitmapFile.Dispose();
        }

        /// <summary>
        /// Parses the "BackInfo" entry numbered i in section sect as ';'-separated fields, in the
        /// order WriteToSTX writes them. They are type, filename, left, top, right, bottom, x
        /// scale, y scale, BGR colour and hide flag, followed by the optional pins and resize flag.
        /// </summary>
        public void ReadFromSTX(ISimSettings stxFile, string sect, int i)
        {
            string str = string.Empty;
            string s = string.Empty;
            str = stxFile.ReadString(sect, "BackInfo" + GrapHelpUnitUnit.dStr(i), string.Empty);
            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            mBackObjType = (eBackType)GrapHelpUnitUnit.dVal(s);
            GrapHelpUnitUnit.Tok(ref str, ref mBackObjFilename, ";");
            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            mBackObjLeft = GrapHelpUnitUnit.StrToDouble(s);
            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            mBackObjTop = GrapHelpUnitUnit.StrToDouble(s);
            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            mBackObjRight = GrapHelpUnitUnit.StrToDouble(s);
            // A right edge left of the left edge is mirrored about left, which keeps the width:
            // left 100 and right 60 become right 140.
            if (mBackObjRight < mBackObjLeft)
            {
                mBackObjRight = 2.0 * mBackObjLeft - mBackObjRight;
            }

            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            mBackObjBottom = GrapHelpUnitUnit.StrToDouble(s);
            // A bottom above top is likewise mirrored about top: top 500 and bottom 520 become
            // bottom 480.
            if (mBackObjBottom > mBackObjTop)
            {
                mBackObjBottom = 2.0 * mBackObjTop - mBackObjBottom;
            }

            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            mFeetPerPixelX = GrapHelpUnitUnit.StrToDouble(s);
            // The scale is made positive, then any value above MAX_FEET_PER_PIXEL is replaced by
            // 1. The y scale below gets the same treatment.
            if (mFeetPerPixelX < 0.0)
            {
                mFeetPerPixelX = -mFeetPerPixelX;
            }

            if (mFeetPerPixelX > CommonConstants.MAX_FEET_PER_PIXEL)
            {
                mFeetPerPixelX = 1;
            }

            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            mFeetPerPixelY = GrapHelpUnitUnit.StrToDouble(s);
            if (mFeetPerPixelY < 0.0)
            {
                mFeetPerPixelY = -mFeetPerPixelY;
            }

            if (mFeetPerPixelY > CommonConstants.MAX_FEET_PER_PIXEL)
            {
                mFeetPerPixelY = 1;
            }

            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            // FromIntBGR reads the integer that WriteToSTX writes with ToInt, and the hide flag is
            // nonzero for true.
            mBackObjColor = SynchroColor.FromIntBGR(GrapHelpUnitUnit.dVal(s));
            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            mBackObjHide = Convert.ToBoolean(GrapHelpUnitUnit.dVal(s));
            GrapHelpUnitUnit.Tok(ref str, ref s, ";");
            // Pins are read only when a field follows the hide flag, and otherwise keep their
            // current values. The resize flag is read only when pins were present and one more
            // field follows.
            if (s != string.Empty)
            {
                mBackObjPoint1Lat = GrapHelpUnitUnit.StrToDouble(s);
                GrapHelpUnitUnit.Tok(ref str, ref s, ";");
                mBackObjPoint1Lon = GrapHelpUnitUnit.StrToDouble(s);
                GrapHelpUnitUnit.Tok(ref str, ref s, ";");
                mBackObjPoint2Lat = GrapHelpUnitUnit.StrToDouble(s);
                GrapHelpUnitUnit.Tok(ref str, ref s, ";");
                mBackObjPoint2Lon = GrapHelpUnitUnit.StrToDouble(s);
                GrapHelpUnitUnit.Tok(ref str, ref s, ";");
                if (s != string.Empty)
                {
                    IsResizedByUser = Convert.ToBoolean(GrapHelpUnitUnit.dVal(s));
                }
            }
        }

        /// <summary>
        /// Writes the entry ReadFromSTX parses, always including all four pins, even invalid ones,
        /// and the resize flag, with each field followed by ';'. The rectangle goes through
        /// FormatFloatE with 2 and the scales with 7. The pins use Convert.ToString, which follows
        /// the current culture's number format.
        /// </summary>
        public void WriteToSTX(ISimSettings stxFile, string sect, int i)
        {
            string str = string.Empty;
            str = GrapHelpUnitUnit.dStr((int)mBackObjType) + ";" + mBackObjFilename + ";";
            str = str + GrapHelpUnitUnit.FormatFloatE(mBackObjLeft, 2) + ";" + GrapHelpUnitUnit.FormatFloatE(mBackObjTop, 2) + ";";
            str = str + GrapHelpUnitUnit.FormatFloatE(mBackObjRight, 2) + ";" + GrapHelpUnitUnit.FormatFloatE(mBackObjBottom, 2) + ";";
            str = str + GrapHelpUnitUnit.FormatFloatE(mFeetPerPixelX, 7) + ";" + GrapHelpUnitUnit.FormatFloatE(mFeetPerPixelY, 7) + ";";
            str = str + GrapHelpUnitUnit.dStr(mBackObjColor.ToInt()) + ";" + GrapHelpUnitUnit.dStr(Convert.ToInt32(mBackObjHide)) + ";";
            str = str + Convert.ToString(mBackObjPoint1Lat) + ";";
            str = str + Convert.ToString(mBackObjPoint1Lon) + ";";
            str = str + Convert.ToString(mBackObjPoint2Lat) + ";";
            str = str + Convert.ToString(mBackObjPoint2Lon) + ";";
            str = str + GrapHelpUnitUnit.dStr(Convert.ToInt32(IsResizedByUser)) + ";";
            stxFile.WriteString(sect, "BackInfo" + GrapHelpUnitUnit.dStr(i), str);
        }
    }
}
