/*
 * Keeps the list of background objects for a network: it rebuilds the list from an STX settings
 * section, saves it back, draws the objects, and measures their combined extents. ReadFromSTX
 * loads each BackInfo entry through TBackObj.ReadFromSTX. It drops an entry when its file is found
 * neither at the stored path nor beside the current project file. WriteToSTX writes Bing objects
 * before all others. PaintBackObjList draws JPEG objects and then BMP and GIF objects while adding
 * up their file sizes, and sets each object's mBackObjHide flag once the total passes the limit;
 * FindExts later skips objects with that flag. Assign and IsChanged copy and compare whole lists
 * element by element in index order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Resources;

using GrapHelpUnit;
using AdditionalClasses;
using ErrorLogFrm;
using linecalc6;
using NetManagerUnit;
using SynchroStudio.Models.V12.Core;

namespace BackgroundObjectUnit
{
    // <summary>
    // SIM_BackObjList class
    // Container class of background object list
    // </summary>
    public class SIM_BackObjList : List<object>
    {

        public SIM_BackObjList() : base()
        {
        }

        // Read background objects from stx file
        public void ReadFromSTX(IniFile stxFile, string sect)
        {
            int i = 0;
            int number = 0;
            // num_deleted counts the objects kept so far, so it is also the index of the object
            // most recently appended by AddBackObj. It serves both as that object's BackObjID and
            // as the index removed when its file is missing.
            int num_deleted = 0;
            TBackObj backObj = new TBackObj();
            string fName = string.Empty;
            string line = string.Empty;
            string infoStr = string.Empty;

            // Clearing first makes loading replace the current contents instead of appending to
            // them.
            Clear();
            // A missing Number key reads as "0" and skips the loop; a non-numeric value makes
            // Convert.ToInt32 throw FormatException.
            number = Convert.ToInt32(stxFile.ReadString(sect, "Number", 0.ToString()));
            for (i = 0; i <= number - 1; i++)
            {
                fName = string.Empty;
                line = stxFile.ReadString(sect, "BackInfo" + GrapHelpUnitUnit.dStr(i), string.Empty);
                GrapHelpUnitUnit.Tok(ref line, ref infoStr, ";");
                // fName, filled by the second Tok call, is used here only to decide whether to
                // load the entry; the object then reads its own settings by index through
                // backObj.ReadFromSTX.
                GrapHelpUnitUnit.Tok(ref line, ref fName, ";");
                // GetExtension includes the dot, so "map.jpg" gives ".jpg" (length 4) and is
                // loaded. A name with no extension, such as "map", gives an empty string and the
                // entry is skipped without any error message.
                var name_len = Path.GetExtension(Convert.ToString(fName)).Length;
                if (name_len > 1)
                {
                    backObj = AddBackObj();
                    backObj.ReadFromSTX(stxFile, sect, i);
                    // Kept objects receive consecutive BackObjID values 0, 1, 2 and so on, even
                    // when earlier entries were dropped.
                    backObj.BackObjID = num_deleted;
                    // A file that exists at the stored path keeps that path unchanged.
                    if (File.Exists(Convert.ToString(backObj.mBackObjFilename)))
                    {
                        num_deleted += 1;
                    }
                    else
                    {
                        // Otherwise the bare file name is looked for in the project file's folder.
                        // For example, stored C:\old\a.jpg with project D:\p\net.syn gives
                        // D:\p\a.jpg. With no project file name, the bare name is used and
                        // resolves against the working directory.
                        fName = (string.IsNullOrEmpty(((TCNetwork)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).project.FileName) ? "" : Path.GetDirectoryName(((TCNetwork)NetManagerUnit.NetManagerUnitUnit.gNetManager.GetNet()).project.FileName) + "\\") + Path.GetFileName(Convert.ToString(backObj.mBackObjFilename));
                        if (File.Exists(fName.ToString()))
                        {
                            // The found path replaces the stored one, so a later WriteToSTX saves
                            // the new location.
                            backObj.mBackObjFilename = fName;
                            num_deleted += 1;
                        }
                        else
                        {
                            ErrorLogFrm.ErrorLogFrmUnit.AddError("Back", "Background file " + backObj.mBackObjFilename + " not found.");
                            // The object just added sits at index num_deleted, which equals Count
                            // - 1, so only that object is removed and earlier objects keep their
                            // IDs.
                            RemoveAt(num_deleted);
                        }
                    }

                }
            }

        }

        public void WriteToSTX(IniFile stxFile, string sect)
        {
            int i = 0;
            int n = 0;
            //list of non-bing background objects which will be written to the end of section
            List<TBackObj> offlineBingLinklist;
            var backgroundObject = new TBackObj();

            // Erasing the section first removes BackInfo keys left over from a longer list saved
            // earlier.
            stxFile.EraseSection(Convert.ToString(sect));
            // Number is written before the early return, so an empty list still saves an explicit
            // 0.
            stxFile.WriteString(sect, "Number", Count.ToString());
            if (Count == 0)
            {
                return;
            }

            offlineBingLinklist = new List<TBackObj>();
            n = 0;
            // Bing objects take the lowest key indices, in list order, and the rest are written
            // after them. The saved order can therefore differ from the in-memory order, and a
            // reload comes back Bing-first.
            for (i = 0; i <= Count - 1; i++)
            {
                backgroundObject = GetBackObj(i);
                if (backgroundObject.IsBing())
                {
                    backgroundObject.WriteToSTX(stxFile, sect, n);
                    n += 1;
                }
                else
                {
                    offlineBingLinklist.Add(backgroundObject);
                }
            }

            foreach(var backgroundObject1 in offlineBingLinklist)
            {
                backgroundObject = backgroundObject1;
                backgroundObject.WriteToSTX(stxFile, sect, n);
                n += 1;
            }

            offlineBingLinklist = null;

        }

        public TBackObj GetBackObj(int ind)
        {
            TBackObj return_value = new TBackObj();

            // The cast throws InvalidCastException if a non-TBackObj item was added through the
            // inherited List<object> methods; an out-of-range ind throws
            // ArgumentOutOfRangeException.
            return_value = (TBackObj)this[ind];

            return return_value;
        }

        public TBackObj AddBackObj()
        {
            TBackObj return_value = new TBackObj();

            // The object is appended, so its index afterwards is Count - 1; ReadFromSTX relies on
            // this.
            this.Add(return_value);
          
            return return_value;
        }

        public TBackObj GetOrAddBackObj(string name)
        {
            TBackObj return_value = new TBackObj();
            var i = 0;
            return_value = null;
            // The search is linear with an exact, case-sensitive comparison; the first match wins,
            // so later duplicates are never returned.
            for (i = 0; i <= Count - 1; i++)
            {
                if (GetBackObj(i).mBackObjFilename == name)
                {
                    return_value = (TBackObj)this[i];
                    return return_value;
                }
            }

            // When nothing matches, a new object is appended with only its file name set.
            return_value = AddBackObj();
            return_value.mBackObjFilename = name;

            return return_value;

        }

        public void PaintBackObjList(DrawingGroup canv, WorldInfo wi, bool isMetric, string path, bool isOfflineBingEnabled, bool isImageEnabled, ref bool isOfflineBingPainted)
        {
            var isHide = false;
            long size_tally = 0;
            var i = 0;
            var backObj = new TBackObj();
            // The out flag is reset so that it reports only whether this call drew a Bing object.
            isOfflineBingPainted = false;

            size_tally = 0;
            isHide = false;
            List<TBackObj> backObjsToBePainted = new List<TBackObj>();
            // The first pass handles only btJPEG objects. The size total carries over into the
            // BMP/GIF pass, so JPEG files count against the limit first.
            for (i = 0; i <= Count - 1; i++)
            {
                if(GetBackObj(i).mBackObjType == eBackType.btJPEG)
                {
                    // Once the limit has been passed, each later object of a handled type is
                    // flagged hidden without its size being read.
                    if (isHide)
                    {
                        GetBackObj(i).mBackObjHide = true;
                    }
                    else
                    {
                        // Objects already hidden, including those hidden by an earlier call, add
                        // nothing to the total and are not drawn; this method never clears the
                        // flag.
                        if (!GetBackObj(i).mBackObjHide)
                        {
                            size_tally = (long)(size_tally + GrapHelpUnit.GrapHelpUnitUnit.ReadFileSize(GetBackObj(i).GetFName(path)));
                            // The running sum from ReadFileSize is compared with
                            // SIM_MAX_TOTAL_BACK_FILES_SIZE times 10000000. The object that
                            // crosses that threshold is hidden and not drawn.
                            if (size_tally > BackgroundObjectUnitUnit.SIM_MAX_TOTAL_BACK_FILES_SIZE * 10000000.0)
                            {
                                ErrorLogFrm.ErrorLogFrmUnit.AddError("Back", "Total size of back files exceeds " + Convert.ToString(BackgroundObjectUnitUnit.SIM_MAX_TOTAL_BACK_FILES_SIZE) + " MB, remaining files will be hidden.");
                                GetBackObj(i).mBackObjHide = true;
                                isHide = true;
                            }
                            else
                            {
                                if (GetBackObj(i).IsBing())
                                {
                                    // Bing JPEGs are drawn immediately, and only when offline Bing
                                    // is enabled; when it is disabled they still count toward the
                                    // size total.
                                    if (isOfflineBingEnabled)
                                    {
                                        isOfflineBingPainted = true;
                                        GetBackObj(i).PaintBackObj(canv, wi, isMetric, path);
                                    }
                                }
                                else if (isImageEnabled)
                                {
                                    // painting jpg and bmp images must come after bing
                                    // bing maps use wpf media geometry which are relative to screen pixels
                                    backObjsToBePainted.Add(GetBackObj(i));
                                }
                            }
                            
                            
                        }
                    }
                }
            }
            // to speed up processing, process jpg here
            foreach (var backObjToBePainted in backObjsToBePainted)
            {
                // Non-Bing JPEGs are drawn after every Bing object, in list order.
                backObjToBePainted.PaintBackObj(canv, wi, isMetric, path);

            }

            backObjsToBePainted = null;

            // BMP and GIF objects are handled only when images are enabled; otherwise they are
            // neither measured nor flagged.
            if (isImageEnabled)
            {
                for (i = 0; i <= Count - 1; i++)
                {
                    eBackType backType = GetBackObj(i).mBackObjType;
                    if (backType == eBackType.btBMP || backType == eBackType.btGIF)
                    {
                        if (isHide)
                        {
                            GetBackObj(i).mBackObjHide = true;
                        }
                        else
                        {
                            if (!GetBackObj(i).mBackObjHide)
                            { 
                                size_tally = (long)(size_tally + GrapHelpUnit.GrapHelpUnitUnit.ReadFileSize(GetBackObj(i).GetFName(path)));
                                if (size_tally > BackgroundObjectUnitUnit.SIM_MAX_TOTAL_BACK_FILES_SIZE * 10000000.0)
                                {
                                    ErrorLogFrm.ErrorLogFrmUnit.AddError("Back", "Total size of back files exceeds " + Convert.ToString(BackgroundObjectUnitUnit.SIM_MAX_TOTAL_BACK_FILES_SIZE) + " MB, remaining files will be hidden.");
                                    GetBackObj(i).mBackObjHide = true;
                                    isHide = true;
                                }
                                // Unlike in the JPEG pass, this call is also made for the object
                                // that has just crossed the limit, after it has been flagged
                                // hidden.
                                GetBackObj(i).PaintBackObj(canv, wi, isMetric, path);
                            }
                        }
                    }
                }
            }
        }

        public void FindExts(ref RectInfo ri)
        {
            var first_object = false;
            int i = 0;
            RectInfo backObjectExts;
            backObjectExts = new RectInfo();

            first_object = false;

            for (i = 0; i <= Count - 1; i++)
            {
                if (!GetBackObj(i).mBackObjHide)
                {
                    // The first visible object writes its extents directly into ri, so whatever ri
                    // held on entry is discarded. If no object is visible, ri is returned
                    // unchanged.
                    if (!first_object)
                    {
                        GetBackObj(i).FindExts(ref ri);
                        first_object = true;
                    }
                    else
                    {
                        GetBackObj(i).FindExts(ref backObjectExts);
                        // Later objects widen the box: left and bottom take the minimum, right and
                        // top the maximum, so t is the larger vertical value. For example,
                        // L=0,r=10,t=5,b=0 merged with L=-2,r=8,t=7,b=1 gives L=-2,r=10,t=7,b=0.
                        ri.L = Math.Min(ri.L, backObjectExts.L);
                        ri.r = Math.Max(ri.r, backObjectExts.r);
                        ri.t = Math.Max(ri.t, backObjectExts.t);
                        ri.b = Math.Min(ri.b, backObjectExts.b);
                    }
                }
            }
        }

        public void Assign(SIM_BackObjList src)
        {
            TBackObj backObj = new TBackObj();
            var i = 0;

            // Clear runs before src is read, so passing this same list as src leaves it empty.
            Clear();

            for (i = 0; i <= src.Count - 1; i++)
            {
                // Each element is copied through duplicate() rather than shared, so later edits to
                // one list's objects do not go through the other list's references.
                backObj = src.GetBackObj(i).duplicate();
                this.Add(backObj);
            }
        }

        public bool IsChanged(SIM_BackObjList src)
        {
           var return_value = false;

            int i = 0;

            return_value = true;
            // A different count alone counts as a change; no elements are compared in that case.
            if (Count != src.Count)
            {
                return return_value;
            }
            for (i = 0; i <= Count - 1; i++)
            {
                // Comparison is positional, so the same objects in a different order count as
                // changed.
                if (GetBackObj(i).IsChanged((TBackObj)src[i]))
                {
                    return return_value;
                }
            }


            return_value = false;

            return return_value;
        }
    }
}
