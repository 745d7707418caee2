using System.Linq;
using System.Reflection;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    // Members that the main window calls and no other file of the program's version holds. The ribbon's
    // split buttons (HCM list, link, node, lane/movement, HCM results) show the item chosen in their popup;
    // SetGridInfoBtns and DoUpdateSplitButton set them through these.
    public partial class SynMainFrm
    {
        /// <summary>The split button shows no chosen item.</summary>
        private void ResetSplitButton(BarSplitCheckItem aSplitButton, ref BarCheckItem aFSplitButton)
        {
            DoClearSplitButton(aSplitButton, ref aFSplitButton);
        }

        /// <summary>The split button shows aActualButton (when it is checked, or always when aOnlyIfChecked is false); none when there is no such item.</summary>
        private void AssignSplitButton(BarSplitCheckItem aSplitButton, BarCheckItem aActualButton, ref BarCheckItem aFSplitButton, bool aOnlyIfChecked)
        {
            if (aActualButton == null)
                DoClearSplitButton(aSplitButton, ref aFSplitButton);
            else
                DoCopySplitButton(aSplitButton, aActualButton, ref aFSplitButton, aOnlyIfChecked);
        }

        /// <summary>
        /// Checks the network for errors and warnings (after the older main window's ErrorCheckClick, on the program's
        /// SynchroValidationProcessor) and lists what it found in a log window of its own.
        /// </summary>
        public void ErrorCheckClick(object Sender, ItemClickEventArgs e)
        {
            SynchroValidationProcessor errorCheck = new SynchroValidationProcessor("Synchro Check: Errors and Warnings", "", true);
            DoFrameSaveData();
            errorCheck.CheckSynchroForErrors(LoadedProject.ActiveNetwork, SynchroValidationProcessor.chkAll, 0, "%any%");
            new ErrorActivityLogWindow(errorCheck, errorCheck.ProjectSessionId) { Owner = this, Title = errorCheck.Title }.Show();
        }

        // The width a ribbon item takes as a large button; small items with text stack three to a column of this width.
        private const double RibbonLargeItemWidth = 64;

        /// <summary>The items of the ribbon's selected page show as large buttons while they all fit in aWidth, else small with text.</summary>
        private void AlignRibbonItems(double aWidth)
        {
            RibbonPage page = dxRibbonMain?.SelectedPage;
            if (page == null)
                return;
            BarItem[] items = page.Groups.SelectMany(group => group.Items).ToArray();
            RibbonItemStyles style = items.Length * RibbonLargeItemWidth <= aWidth ? RibbonItemStyles.Large : RibbonItemStyles.SmallWithText;
            foreach (BarItem item in items)
                item.RibbonStyle = style;
        }

        private void SetSplitButtonSelection(BarSplitCheckItem aSplitButton, BarCheckItem aSender, ref BarCheckItem aFSplitButton, bool aOnlyIfChecked)
        {
            DoCopySplitButton(aSplitButton, aSender, ref aFSplitButton, aOnlyIfChecked);
        }

        /// <summary>
        /// Each element of the window takes the name of its field, as x:Name gives it in a window's XAML: the handlers
        /// tell the report, template and combined-file items apart by their Name.
        /// </summary>
        private void NameElements()
        {
            foreach (FieldInfo field in typeof(SynMainFrm).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.Name.Contains('<'))
                    continue; // a property's backing field, not an element of the window
                object element = field.GetValue(this);
                if (element is FrameworkElement frameworkElement && string.IsNullOrEmpty(frameworkElement.Name))
                    frameworkElement.Name = field.Name;
                else if (element is FrameworkContentElement contentElement && string.IsNullOrEmpty(contentElement.Name))
                    contentElement.Name = field.Name;
            }
        }

        /// <summary>
        /// Whether the open volume, lane, simulation or timing window adds U-turns on the approach aGivenApproachID (its
        /// view model's ToAddUTurns; after the older main window, which asked the property forms the same).
        /// </summary>
        private bool DoGetValueAddUTurns(int aGivenApproachID)
        {
            bool addUTurns = false;
            foreach (eChildWindow childWindow in new[] { eChildWindow.cwVolume, eChildWindow.cwLane, eChildWindow.cwSimulate, eChildWindow.cwTiming })
            {
                if (FChildForms[(int)childWindow] is PropertyForm form && form.PropertyFormViewModel != null)
                    addUTurns = form.PropertyFormViewModel.ToAddUTurns[aGivenApproachID];
            }
            return addUTurns;
        }
    }
}
