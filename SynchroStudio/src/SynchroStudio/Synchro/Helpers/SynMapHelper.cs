/*
 * Merges a template file into the active network once the licensing check passes and the options
 * dialog is accepted. The chosen checkboxes add lane, volume and timing options to an ID-based
 * merge set. The merge then runs once per selected node, or once for the current frame node when
 * nothing is selected.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Synchro.Structs;
using SynchroStudio.Synchro.Views;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudio.Synchro.Helpers
{
    /// <summary>
    /// Responsible for helping with Map and Template Dialogs Events Presentation Logic
    /// </summary>
    public static class SynMapHelper
    {
        public static void MergeTemplate(SynTemplateOptFrm fOptions, TIntegerValuesList SelectedNodeIdList, SynProject LoadedProject)
        {
            if (CommonLicensingUnit.NotAllowedForLightMessage(true))
            {
                return;
            }

            // ShowDialog returns a nullable bool; GetValueOrDefault treats null the same as
            // Cancel.
            if (fOptions.ShowDialog().GetValueOrDefault())
            {
                var eMergeOptions = new SetOf<sMergeOptionsEnum>(
                                            sMergeOptionsEnum.moByID,
                                            sMergeOptionsEnum.moByID);
                if (fOptions.IsLanes)
                {
                    eMergeOptions += new SetOf<sMergeOptionsEnum>(sMergeOptionsEnum.moLane);
                }

                if (fOptions.IsVolumes)
                {
                    eMergeOptions += new SetOf<sMergeOptionsEnum>(sMergeOptionsEnum.moVolume);
                }

                if (fOptions.IsTimings)
                {
                    eMergeOptions += new SetOf<sMergeOptionsEnum>(sMergeOptionsEnum.moTiming);
                }

                var tmpNodeIlst = new TIntegerValuesList();
                tmpNodeIlst.Assign(SelectedNodeIdList);
                if (tmpNodeIlst.Count > 0)
                {
                    // Each pass sets the main form's FrameNodeId before merging, so after the loop
                    // it holds the last selected node ID. For example, selection [4, 9] merges at
                    // 4, then at 9, and leaves 9.
                    for (var i = 0; i <= tmpNodeIlst.Count - 1; i++)
                    {
                        SynMainFrmModel.frmSynchroMain.FrameNodeId = tmpNodeIlst.GetListIntegerValue(i);
                        LoadedProject.ActiveNetwork.MergeFile(fOptions.FileName, eMergeOptions, System.Guid.Empty, SynMainFrmModel.frmSynchroMain.FrameNodeId,
                            CommonInterfacesInit.MainView.GetCurrentD());
                    }
                }
                else
                {
                    // With no selection, the merge targets whatever FrameNodeId already holds.
                    LoadedProject.ActiveNetwork.MergeFile(fOptions.FileName, eMergeOptions, System.Guid.Empty, SynMainFrmModel.frmSynchroMain.FrameNodeId, CommonInterfacesInit.MainView.GetCurrentD());
                }
            }
        }
    }
}
