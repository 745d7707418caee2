/*
 * Keeps a most-recent-first list of sample file paths in the first group of a DevExpress gallery
 * and saves it, with a pinned flag for each entry, to the SampleFiles section of an INI file.
 * Adding a path either creates a gallery item or moves the matching item to the top; items are
 * matched by their Hint, ignoring case. Loading replays the saved entries in reverse through the
 * same step, so the saved order comes back.
 */
namespace SynchroStudio.Common.SupportClasses
{
    using System;
    using System.Windows.Controls;
    using DevExpress.Xpf.Bars;
    using SynchroStudioCore.Common.SupportClasses;

    public class TdxRibbonSampleFilesController : TFileListController
    {
        internal Gallery FSampleFiles;
        internal ItemsControl FImageList;

        /// <summary>
        /// Scans the items in order and compares each item's Hint text with AValue after
        /// lower-casing both. It returns the first match, or null when the path is not yet listed.
        /// </summary>
        private GalleryItem GetItemByValue(GalleryItemGroup AGroup, string AValue)
        {
            GalleryItem result = null;
            int i = 0;

            result = null;

            for (i = 0; i <= AGroup.Items.Count - 1; i++)
            {
                if (AGroup.Items[i].Hint.ToString().ToLowerInvariant() == AValue.ToLowerInvariant())
                {
                    result = AGroup.Items[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Every path ends up at index 0, and a duplicate path moves to the top instead of being
        /// listed twice. Example: C:\Samples\a.txt gets the caption a.txt and the description C: »
        /// Samples » a.txt. Its glyph is the image-list entry at the group's Tag, which must hold
        /// an int for the cast to succeed.
        /// </summary>
        private GalleryItem InternalAdd(GalleryItemGroup AGroup, string AValue)
        {
            GalleryItem curr = GetItemByValue(AGroup, AValue);

            if (curr == null)
            {
                curr = new GalleryItem();
                curr.Caption = System.IO.Path.GetFileName(AValue);
                curr.Hint = AValue;
                curr.Description = AValue.Replace("\\", " » ");
                curr.Glyph = (System.Windows.Media.ImageSource)(this.FImageList.Items[(int)AGroup.Tag]);
            }
            else
            {
                AGroup.Items.Remove(curr);
            }

            AGroup.Items.Insert(0, curr);

            return curr;
        }

        private void InternalLoad(GalleryItemGroup AGroup, IniFile AIniFile, string ASection)
        {
            int i = 0;

            AGroup.Items.Clear();

            // Counts down from the last saved index because each InternalAdd puts its item first.
            // With Count 3, entries 2, 1 and 0 are added in turn, which leaves entry 0 at the top,
            // as it was when saved.
            i = AIniFile.ReadInteger(ASection, "Count", 0) - 1;
            while (i >= 0)
            {
                this.InternalAdd(AGroup, AIniFile.ReadString(ASection, Convert.ToString(i), string.Empty)).IsChecked = AIniFile.ReadBool(ASection, Convert.ToString(i) + "Pinned", false);
                i--;
            }
        }

        private void InternalSave(GalleryItemGroup AGroup, IniFile AIniFile, string ASection)
        {
            GalleryItem child;
            int i = 0;

            // The section is erased first so that keys beyond the new Count, left by an earlier
            // and longer list, do not remain.
            AIniFile.EraseSection(ASection);
            AIniFile.WriteInteger(ASection, "Count", AGroup.Items.Count);

            for (i = 0; i <= AGroup.Items.Count - 1; i++)
            {
                child = AGroup.Items[i];

                AIniFile.WriteString(ASection, Convert.ToString(i), child.Hint.ToString());
                AIniFile.WriteBool(ASection, Convert.ToString(i) + "Pinned", child.IsChecked);
            }
        }

        protected override void DoLoad(IniFile AConfig)
        {
            this.InternalLoad(this.FSampleFiles.Groups[0], AConfig, "SampleFiles");
        }

         protected override void DoSave(IniFile AConfig)
        {
            this.InternalSave(this.FSampleFiles.Groups[0], AConfig, "SampleFiles");
        }

        public TdxRibbonSampleFilesController(Gallery ASampleFiles, ItemsControl imageList)
        {
            this.FSampleFiles = ASampleFiles;
            this.FImageList = imageList;

            // The gallery's Tag is copied onto the new group so that InternalAdd can use it as the
            // glyph index.
            var val = new GalleryItemGroup();

            this.FSampleFiles.Groups.Add(val);
            this.FSampleFiles.Groups[this.FSampleFiles.Groups.Count - 1].Tag = ASampleFiles.Tag;
        }

        public override void Add(string AFileName)
        {
            this.InternalAdd(this.FSampleFiles.Groups[0], AFileName);
        }

        public override void Insert(string AFileName)
        {
            this.InternalAdd(this.FSampleFiles.Groups[0], AFileName);
        }
    }
}
