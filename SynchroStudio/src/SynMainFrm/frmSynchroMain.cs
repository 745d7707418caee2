/*
 * Holds the ribbon split-button helpers of the main window and a static unit of shared constants
 * and state. Each helper either copies a chosen check item's glyphs and checked state onto a split
 * button or resets the button. It records the chosen item through a ref parameter so later code
 * can get it back. The unit also finds a top-level window of another process by title prefix. It
 * also lists the child-form types the main window works with.
 */
using System;
using System.Diagnostics;
using System.Text;
using AdditionalClasses;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using MainViewInterface;
using SynMainViewInterface;

namespace SynMainFrm
{
	public partial class TfrmSynchroMain : ThemedWindow, ISynMainView
	{
        #region Interface Members

        /// <summary>
        /// An explicit implementation, reachable only through an IMainView reference, that closes
        /// this window by forwarding to the base ThemedWindow.Close.
        /// </summary>
        void IMainView.Close()
        {
            base.Close();
        }
        #endregion

        #region static methods

        /// <summary>
        /// Checks or unchecks aCopyButton and then mirrors it onto the split button. Its glyphs and
        /// checked state are copied, and the style changes to an icon without a caption. Passing
        /// aFSplitButton by ref lets the caller's field point at aCopyButton afterwards.
        /// </summary>
        internal static void SetSplitButtonChecked(BarSplitCheckItem aSplitButton, BarCheckItem aCopyButton, ref BarCheckItem aFSplitButton, bool isChecked)
        {
            aCopyButton.IsChecked = isChecked;
            // copy the images of the checkbox to the split button and update the style
            aSplitButton.Glyph = aCopyButton.Glyph;
            aSplitButton.LargeGlyph = aCopyButton.LargeGlyph;
            aSplitButton.IsChecked = aCopyButton.IsChecked;
            aSplitButton.RibbonStyle = RibbonItemStyles.SmallWithoutText;
            //we need to keep the checked button in the FSplitButton for later access.
            aFSplitButton = aCopyButton;
        }
        #endregion

        private void SetSplitButtonOff(BarSplitCheckItem aSplitButton, ref BarCheckItem aFSplitButton)
        {
            // Clearing Glyph while assigning the transparent large icon, with the style switched
            // back to SmallWithText, leaves the button showing its caption instead of a chosen
            // item's image.
            aSplitButton.Glyph = null;
            aSplitButton.LargeGlyph = _largeTransparentIcon;
            aSplitButton.IsChecked = false;
            aSplitButton.RibbonStyle = RibbonItemStyles.SmallWithText;
            // Setting the ref target to null records that no item is currently selected for this
            // split button.
            aFSplitButton = null;
        }

        private void SetCheckSplitButton(BarSplitCheckItem aSplitButton, BarCheckItem aCopyButton, ref BarCheckItem aFSplitButton, bool onlyIfChecked)
        {
            // IsChecked is bool?, so both unchecked (false) and indeterminate (null) count as not
            // checked. In that case the button goes back to its default look, and aFSplitButton is
            // left as it was.
            if (onlyIfChecked && aCopyButton.IsChecked != true)
            {
                DoSetSplitButtonDefault(aSplitButton);
                return;
            }
            // copy the images of the button to the split button
            aSplitButton.Glyph = aCopyButton.Glyph;
            aSplitButton.LargeGlyph = aCopyButton.LargeGlyph;
            aSplitButton.IsChecked = aCopyButton.IsChecked;
            aSplitButton.RibbonStyle = RibbonItemStyles.SmallWithoutText;
            // also copy the button to the FSplitButton for later access
            aFSplitButton = aCopyButton;
        }

        private delegate int DoAddToViewport_DoGetViewportNumber();
        private delegate bool DoDisplayUTurn_DoGetValueAddUTurns(int DoGetValueAddUTurns_aApproachID);
        private delegate void DoOpenPropertyForm_DoInitChild(SynChildFormUnit.eChildWindow DoInitChild_cw);
        private delegate void DoOpenPropertyForm_DoValidateFormType();
        private delegate void DoSetSplitButtonDefault_DoSetSplitButton(BarButtonItem aSplitButton, int aImageIndex, int aLargeImageIndex);
        private delegate void FormCloseQuery_CustomDeleteFolder(string DirName);
        /// <summary>
        /// The ref bool parameter lets a method of this shape write a CanClose result back into the
        /// caller's variable.
        /// </summary>
        private delegate void FormCloseQuery_DoDeleteAppDataDirectoryWithProcessID(object DoDeleteAppDataDirectoryWithProcessID_Sender, ref bool DoDeleteAppDataDirectoryWithProcessID_CanClose);
        private delegate void FormCreate_DoToolbarFixRegistry();
        private delegate void GridInfoBtn_DoApplyGridInfoToNetwork(SynchroStudio.Models.V12.Core.eGridInfo aTG);
        private delegate void SaveAs_DoSetTimeTrackerNotAvalable(object DoSetTimeTrackerNotAvalable_Sender, Guid DoSetTimeTrackerNotAvalable_aScenarioID, bool DoSetTimeTrackerNotAvalable_aSaveDown);
        private delegate string SaveCurrentProcessListForConcurrentUsersMetric_GetProcessCountFromListItem(string aListItem);
        private delegate void SplitButtonClick_DoClickSplitButton(BarButtonItem aFSplitButton);
    }

    public class SynMainFrmUnit
    {
        /// <summary>
        /// It has no initializer, so it stays null until it is assigned.
        /// </summary>
        public static TfrmSynchroMain frmSynchroMain { get; set; }

        public static IntPtr FindWindowEx(string rootName)
        {
            // IntPtr.Zero is returned when no window matches.
            var aFoundWindow = IntPtr.Zero;
            // One buffer is reused for every enumerated window, and at most Capacity - 1 (255)
            // characters are requested per title.
            var aWindowText = new StringBuilder(256);
            var aSynchroProcessId = Process.GetCurrentProcess().Id;
            // Enumerating the desktop window's children walks the top-level windows. The callback
            // returns true to keep going and false to stop at the first match.
            External.EnumChildWindows(External.GetDesktopWindow(), new External.EnumWindowsProc((hwnd, lParam) =>
            {
                int aWindowProcessId;
                External.GetWindowThreadProcessId(hwnd, out aWindowProcessId);
                // Windows owned by this process are skipped, so only another running process's
                // window can match.
                if (aWindowProcessId == aSynchroProcessId)
                    return true;
                External.GetWindowText(hwnd, aWindowText, aWindowText.Capacity - 1);
                // IndexOf == 0 is a prefix test: with rootName "Synchro", the title "Synchro 12 -
                // net.syn" matches but "My Synchro" does not. An empty rootName matches the first
                // window from another process that is checked.
                if (aWindowText.ToString().IndexOf(rootName) == 0)
                {
                    aFoundWindow = hwnd;
                    return false;
                }
                return true;
            }), IntPtr.Zero);
            return aFoundWindow;
        }

        public static readonly int NodeIntersectionPanelWidth = 465;
        public static readonly int NodeIntersectionPanelTop = 0;
        public static readonly int NodeIntersectionPanelHeight = 25;
        /// <summary>
        /// RightOverlayFormTop equals NodeIntersectionPanelTop plus NodeIntersectionPanelHeight (0
        /// + 25), and both widths are 465.
        /// </summary>
        public static readonly int RightOverlayFormTop = 25;
        public static readonly int RightOverlayFormWidth = 465;
        public static readonly int CM_CHECKFORUPDATES = 1125;
        public static readonly int CM_ATMSBUCKETUPDATED = 1126;
        public static readonly int BING_APP_ID = 1;

        /// <summary>
        /// Both start as empty strings rather than null.
        /// </summary>
        public static string sFileFromParameters { get; set; } = string.Empty;
        public static string sScenarioFromParameters { get; set; } = string.Empty;

        public static readonly int PIC_WIDTH = 24;
        public static readonly int PIC_HEIGHT = 24;
        public static readonly double SPLIT_PIC_SCALE = 0.8;
        /// <summary>
        /// The cast truncates: 36 × 0.8 = 28.8, so both split picture sizes are 28.
        /// </summary>
        public static readonly int SPLIT_PIC_WIDTH = (int)(36d * SPLIT_PIC_SCALE);
        public static readonly int SPLIT_PIC_HEIGHT = (int)(36d * SPLIT_PIC_SCALE);
        public static readonly int MAXVIEWPORTS = 4;
        public static readonly int LIVE_MAP_ON_IMAGE_INDEX = 121;
        public static readonly int LIVE_MAP_OFF_IMAGE_INDEX = 122;

        /// <summary>
        /// The HCM 2010, 6th and 7th entries each list the same fourteen form kinds in the same
        /// order. Those kinds run from the main, node, pedestrian and bicycle forms through the
        /// roundabout, AWSC and TWSC forms.
        /// </summary>
        public static readonly Type[] arChildFormTypes = new Type[]
        {
            typeof(SynMapFrm.TMapWnd),
            typeof(SynMapQuickAccessFrm.TMapQuickAccessFrm),
            typeof(viewScenarioManager.TviewScenarioManagerForm),
            typeof(SynPropLaneFrm.TPropLaneWnd),
            typeof(SynVolumeFrm.TVolumeWnd),
            typeof(SynTimingFrm.TTimingWnd),
            typeof(SynPhaseWindFrm.TPhaseWnd),
            typeof(HCM2010Form.THCM2010Form),
            typeof(HCM2010NodeEdit.THCM2010NodeForm),
            typeof(HCM2010PedForm.THCM2010PedForm),
            typeof(HCM2010PedNodeForm.THCM2010PedNodeForm),
            typeof(HCM2010BicycleForm.THCM2010BicycleForm),
            typeof(HCM2010BicycleNodeForm.THCM2010BicycleNodeForm),
            typeof(HCM2010RoundaboutForm.THCM2010RoundaboutForm),
            typeof(HCM2010RoundaboutNodeEdit.THCM2010RoundaboutNodeForm),
            typeof(HCM2010AWSC.THCM2010AWSCForm),
            typeof(HCM2010AWSCNodeEdit.THCM2010AWSCNodeForm),
            typeof(HCM2010AWSCLane.THCM2010AWSCLaneForm),
            typeof(HCM2010TWSC.THCM2010TWSCForm),
            typeof(HCM2010TWSCLane.THCM2010TWSCLaneForm),
            typeof(HCM2010TWSCPedForm.THCM2010TWSCPed),
            typeof(HCM6thForm.THCM6thForm),
            typeof(HCM6thNodeEdit.THCM6thNodeForm),
            typeof(HCM6thPedForm.THCM6thPedForm),
            typeof(HCM6thPedNodeForm.THCM6thPedNodeForm),
            typeof(HCM6thBicycleForm.THCM6thBicycleForm),
            typeof(HCM6thBicycleNodeForm.THCM6thBicycleNodeForm),
            typeof(HCM6thRoundaboutForm.THCM6thRoundaboutForm),
            typeof(HCM6thRoundaboutNodeEdit.THCM6thRoundaboutNodeForm),
            typeof(HCM6thAWSC.THCM6thAWSCForm),
            typeof(HCM6thAWSCNodeEdit.THCM6thAWSCNodeForm),
            typeof(HCM6thAWSCLane.THCM6thAWSCLaneForm),
            typeof(HCM6thTWSC.THCM6thTWSCForm),
            typeof(HCM6thTWSCLane.THCM6thTWSCLaneForm),
            typeof(HCM6thTWSCPedForm.THCM6thTWSCPed),
            typeof(HCM7thForm.THCM7thForm),
            typeof(HCM7thNodeEdit.THCM7thNodeForm),
            typeof(HCM7thPedForm.THCM7thPedForm),
            typeof(HCM7thPedNodeForm.THCM7thPedNodeForm),
            typeof(HCM7thBicycleForm.THCM7thBicycleForm),
            typeof(HCM7thBicycleNodeForm.THCM7thBicycleNodeForm),
            typeof(HCM7thRoundaboutForm.THCM7thRoundaboutForm),
            typeof(HCM7thRoundaboutNodeEdit.THCM7thRoundaboutNodeForm),
            typeof(HCM7thAWSC.THCM7thAWSCForm),
            typeof(HCM7thAWSCNodeEdit.THCM7thAWSCNodeForm),
            typeof(HCM7thAWSCLane.THCM7thAWSCLaneForm),
            typeof(HCM7thTWSC.THCM7thTWSCForm),
            typeof(HCM7thTWSCLane.THCM7thTWSCLaneForm),
            typeof(HCM7thTWSCPedForm.THCM7thTWSCPed),
            typeof(SynVirtualControllerFrm.TmVirtControllerForm),
            typeof(SynOverlapFrm.TOverlapWnd),
            typeof(SynSimulateFrm.TSimulateWnd),
            typeof(SynDetectFrm.TDetectorWnd),
            typeof(SynTimeSpaceDiagramFrm.TTimeSpaceWnd),
            typeof(SynNodeEditFrm.TNodeEditWnd),
            typeof(SynVolBalanceFrm.TVolumeBalance)
        };
    }
}
