/*
 * Keeps a ribbon split button in step with the check item chosen from its drop-down, and removes a
 * per-process data folder when the main form is asked to close. The split-button helpers copy the
 * chosen item's glyphs and checked state onto the split button and store that item through a ref
 * parameter, so the caller's field names the item currently shown, or null after clearing.
 * FormCloseQuery deletes the files, then the folder, named after the current process ID under the
 * roaming application-data path.
 */
#region Imports

using DevExpress.Xpf.Bars;
using System;
using System.Collections.Generic;
using System.IO;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro.Interfaces;

#endregion

namespace SynchroStudio.Synchro.Views
{
    public partial class SynMainFrm : ISynMainView, IMainView
    {
        /// <summary>
        /// Delegate types for local helper lambdas, each named after its host method and helper;
        /// FormCloseQuery uses the CustomDeleteFolder and DoDeleteAppDataDirectoryWithProcessID
        /// types.
        /// </summary>
        private delegate int DoAddToViewport_DoGetViewportNumber();
        private delegate bool DoDisplayUTurn_DoGetValueAddUTurns(int DoGetValueAddUTurns_aApproachID);
        private delegate void DoOpenPropertyForm_DoInitChild(eChildWindow DoInitChild_cw);
        private delegate void DoOpenPropertyForm_DoValidateFormType();
        private delegate void DoSetSplitButtonDefault_DoSetSplitButton(BarButtonItem aSplitButton, int aImageIndex, int aLargeImageIndex);
        private delegate void FormCloseQuery_CustomDeleteFolder(string DirName);
        private delegate void FormCloseQuery_DoDeleteAppDataDirectoryWithProcessID(object DoDeleteAppDataDirectoryWithProcessID_Sender, ref bool DoDeleteAppDataDirectoryWithProcessID_CanClose);
        private delegate void GridInfoBtn_DoApplyGridInfoToNetwork(eGridInfo aTG);
        private delegate void SaveAs_DoSetTimeTrackerNotAvalable(object DoSetTimeTrackerNotAvalable_Sender, Guid DoSetTimeTrackerNotAvalable_aScenarioID, bool DoSetTimeTrackerNotAvalable_aSaveDown);
        private delegate string SaveCurrentProcessListForConcurrentUsersMetric_GetProcessCountFromListItem(string aListItem);
        private delegate void SplitButtonClick_DoClickSplitButton(BarButtonItem aFSplitButton);

        void IMainView.Close()
        {
            base.Close();
        }

        /// <summary>
        /// Sets the drop-down item's checked state and mirrors it onto the split button in
        /// icon-only style; unlike DoCopySplitButton it copies whatever state the item had before.
        /// </summary>
        internal static void DoCheckSplitButton(BarSplitCheckItem aSplitButton, BarCheckItem aCopyButton, ref BarCheckItem aFSplitButton, bool isChecked = true)
        {
            aCopyButton.IsChecked = isChecked;
            aSplitButton.Glyph = aCopyButton.Glyph;
            aSplitButton.LargeGlyph = aCopyButton.LargeGlyph;
            aSplitButton.IsChecked = aCopyButton.IsChecked;
            aSplitButton.RibbonStyle = RibbonItemStyles.SmallWithoutText;
            aFSplitButton = aCopyButton;
        }

        /// <summary>
        /// Leaves the split button unchecked with its text visible and the transparent large icon
        /// in place of a glyph; the ref field becomes null, so no item counts as selected.
        /// </summary>
        private void DoClearSplitButton(BarSplitCheckItem aSplitButton, ref BarCheckItem aFSplitButton)
        {
            aSplitButton.Glyph = null;
            aSplitButton.LargeGlyph = _largeTransparentIcon;
            aSplitButton.IsChecked = false;
            aSplitButton.RibbonStyle = RibbonItemStyles.SmallWithText;
            aFSplitButton = null;
        }

        private void DoCopySplitButton(BarSplitCheckItem aSplitButton
                , BarCheckItem aCopyButton
                , ref BarCheckItem aFSplitButton
                , bool onlyIfChecked = true)
        {
            // With onlyIfChecked false the item is copied even when unchecked; a null IsChecked
            // counts as unchecked and takes the default branch.
            if (!onlyIfChecked || aCopyButton.IsChecked.GetValueOrDefault())
            {
                aSplitButton.Glyph = aCopyButton.Glyph;
                aSplitButton.LargeGlyph = aCopyButton.LargeGlyph;
                aSplitButton.IsChecked = aCopyButton.IsChecked;
                aSplitButton.RibbonStyle = RibbonItemStyles.SmallWithoutText;
                aFSplitButton = aCopyButton;
            }
            else
            {
                DoSetSplitButtonDefault(aSplitButton);
            }
        }

        /// <summary>
        /// Returns the lowest number from 1 to 5 that FViewPorts.Find does not report, e.g. with
        /// "1" and "2" present it fails on "3" and returns 3; if 1 through 5 are all found it
        /// returns the index from the last lookup plus one, and with no list it returns 1.
        /// </summary>
        private int DoGetViewportNumber()
        {
            if (FViewPorts == null)
                return 1;

            int viewportNumber = 0;
            int index = 0;
            bool found;

            do
            {
                viewportNumber++;
                found = FViewPorts.Find(Convert.ToString(viewportNumber), ref index);
            } while (found && viewportNumber <= 4);

            return found ? index + 1 : viewportNumber;
        }

        public void FormCloseQuery(object sender, EventArgs s, ref bool CanClose)
        {
            // CanClose is passed by ref but never changed, so this handler does not block the
            // close.
            FormCloseQuery_DoDeleteAppDataDirectoryWithProcessID DoDeleteAppDataDirectoryWithProcessID =
                (object DoDeleteAppDataDirectoryWithProcessID_Sender, ref bool DoDeleteAppDataDirectoryWithProcessID_CanClose) =>
                {
                    FormCloseQuery_CustomDeleteFolder CustomDeleteFolder = DirName =>
                    {
                        // A trailing separator is added so the folder and a file name join into a
                        // full path; the caller always passes a non-empty path here.
                        if (DirName[DirName.Length - 1] != Path.DirectorySeparatorChar)
                            DirName += Path.DirectorySeparatorChar;
                        IEnumerable<string> DirPath = Directory.EnumerateFiles(DirName, "*.*");

                        foreach (string f in DirPath)
                        {
                            if (DirName + Path.GetFileName(f) != "." && DirName + Path.GetFileName(f) != "..")
                            {
                                SynchroStudioCore.Common.SupportClasses.DelphiFunctions.DeleteFile(DirName + Path.GetFileName(f));
                            }
                        }

                        // Only files are enumerated and removed, so this non-recursive delete
                        // succeeds only if the folder holds no subfolders.
                        Directory.Delete(DirName);
                    };

                    string DeleteFolderWithProcessID = Convert.ToString(System.Diagnostics.Process.GetCurrentProcess().Id);
                    // The folder is named by process ID, e.g. process 4321 removes
                    // ...\TIAData\4321, so only this instance's folder is touched.
                    string MyDirectory = Environment.GetEnvironmentVariable("Appdata") + "\\Syrolio\\Synchro Studio 12\\TIAData\\" + DeleteFolderWithProcessID;

                    if (Directory.Exists(MyDirectory))
                    {
                        CustomDeleteFolder(MyDirectory);
                    }
                };

            DoDeleteAppDataDirectoryWithProcessID(sender, ref CanClose);
        }
    }
}
