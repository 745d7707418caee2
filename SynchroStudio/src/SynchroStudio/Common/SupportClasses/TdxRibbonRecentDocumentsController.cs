/*
 * Keeps recent-document and recent-folder lists in DevExpress galleries, plus a current-folder
 * gallery, and saves the first two to an ini config. Each list lives in group 0 of its gallery,
 * which the constructor adds. An item's full path is stored in Hint and compared
 * case-insensitively as its identity. InternalAdd moves an existing entry to the top or creates a
 * new one there, so lists run from most recent to least recent. Loading reads saved entries in
 * reverse so that repeated inserts at the top rebuild the saved order.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Common.SupportClasses
{
    public class TdxRibbonRecentDocumentsController : TFileListController
    {
        internal Gallery FCurrentFolder;
        internal Gallery FRecentDocuments;
        internal Gallery FRecentPaths;
        internal ItemsControl FImageList;

        /// <summary>
        /// This is a linear search by Hint that ignores case. It returns null when no item matches.
        /// </summary>
        private GalleryItem GetItemByValue(GalleryItemGroup AGroup, string AValue)
        {
            GalleryItem local = null;
            int I = 0;
            local = null;
            for (I = 0; I <= AGroup.Items.Count - 1; I++)
            {
                if (Convert.ToString(AGroup.Items[I].Hint).ToLowerInvariant() == AValue.ToLowerInvariant())
                {
                    local = AGroup.Items[I];
                    break;
                }
            }
            return local;
        }

        private GalleryItem InternalAdd(GalleryItemGroup AGroup, string AValue)
        {
         GalleryItem Result = GetItemByValue(AGroup, AValue);
            if (Result == null)
            {
                Result = new GalleryItem();
                Result.Caption = Path.GetFileName(AValue);
                Result.Hint = AValue;
                // The path separators are turned into arrows for display, so C:\Data\x.sft shows
                // as "C: » Data » x.sft".
                Result.Description = AValue.Replace("\\", " » ");
                // The glyph is the image list entry at the group's Tag, which the constructor
                // copies from the gallery's Tag. An untagged group, such as the current-folder
                // group, converts null to 0 and gets the first image.
                Result.Glyph = (ImageSource)FImageList.Items[Convert.ToInt32(AGroup.Tag)];
            }
            else
            {
                // Removing the item and reinserting it at 0 moves it to the top and keeps only one
                // entry per path.
                AGroup.Items.Remove(Result);
            }
            AGroup.Items.Insert(0, Result);
            return Result;
        }

        private void InternalLoad(GalleryItemGroup AGroup, IniFile AIniFile, string ASection)
        {
            int I = 0;
            AGroup.Items.Clear();
            // With a Count of 3, keys 2, 1 and 0 are read in that order. Each is inserted at the
            // top, so the list ends as 0, 1, 2. The "NPinned" key restores IsChecked.
            I = AIniFile.ReadInteger(ASection, "Count", 0) - 1;
            for (; I >= 0; I--)
            {
                InternalAdd(AGroup, AIniFile.ReadString(ASection, Convert.ToString(I), string.Empty)).IsChecked = AIniFile.ReadBool(ASection, Convert.ToString(I) + "Pinned", false);
            }
        }

        private void InternalSave(GalleryItemGroup AGroup, IniFile AIniFile, string ASection)
        {
            GalleryItem Item;
            int I = 0;
            AIniFile.EraseSection(ASection);
            AIniFile.WriteInteger(ASection, "Count", AGroup.Items.Count);
            I = 0;
            for (; I <= AGroup.Items.Count - 1; I++)
            {
                Item = AGroup.Items[I];
                AIniFile.WriteString(ASection, Convert.ToString(I), Convert.ToString(Item.Hint));
                AIniFile.WriteBool(ASection, Convert.ToString(I) + "Pinned", Item.IsChecked);
            }
        }

        protected override void DoLoad(IniFile AConfig)
        {
            // Groups[0] is the group added in the constructor, assuming the gallery started with
            // no groups.
            InternalLoad(FRecentDocuments.Groups[0], AConfig, "RecentDocuments");
            InternalLoad(FRecentPaths.Groups[0], AConfig, "RecentPaths");
        }

        protected override void DoSave(IniFile AConfig)
        {
            InternalSave(FRecentDocuments.Groups[0], AConfig, "RecentDocuments");
            InternalSave(FRecentPaths.Groups[0], AConfig, "RecentPaths");
        }

        public TdxRibbonRecentDocumentsController(Gallery ARecentDocuments, Gallery ARecentPaths, Gallery ACurrentFolder, Gallery ASampleFiles, ItemsControl imageList)
        {
            FImageList = imageList;
            FCurrentFolder = ACurrentFolder;
            FRecentDocuments = ARecentDocuments;
            FRecentDocuments.Groups.Add(new GalleryItemGroup());
            FRecentDocuments.Groups[FRecentDocuments.Groups.Count - 1].Tag = ARecentDocuments.Tag;
            FRecentPaths = ARecentPaths;
            FRecentPaths.Groups.Add(new GalleryItemGroup());
            FRecentPaths.Groups[FRecentPaths.Groups.Count - 1].Tag = ARecentPaths.Tag;
        }

        /// <summary>
        /// Add records both the file and its folder, while Insert below records only the file.
        /// </summary>
        public override void Add(string AFileName)
        {
            InternalAdd(FRecentDocuments.Groups[0], AFileName);
            InternalAdd(FRecentPaths.Groups[0], Path.GetDirectoryName(AFileName));
        }

        public override void Insert(string AFileName)
        {
            InternalAdd(FRecentDocuments.Groups[0], AFileName);
        }

        public override void SetCurrentFileName(string AFileName)
        {
            // The current-folder gallery is rebuilt on every call. A file name with no folder part
            // yields an empty directory string, which leaves the gallery without groups.
            FCurrentFolder.Groups.Clear();
            if (Path.GetDirectoryName(AFileName) != string.Empty)
            {
                GalleryItemGroup Group = new GalleryItemGroup();
                FCurrentFolder.Groups.Add(Group);
                InternalAdd(Group, Path.GetDirectoryName(AFileName));
            }
        }
    } // end TdxRibbonRecentDocumentsController
}
