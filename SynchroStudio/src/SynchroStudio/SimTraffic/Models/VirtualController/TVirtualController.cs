/*
 * Supplies a controller that opens no external interface. It uses TActuatedCI's protected
 * constructor, turns off the per-step work and keeps its own per-channel state instead. Signal
 * head setup and reading or writing the project file are handed to VirtualControllerData under
 * this node's id, and its history records carry only the channel states.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;
using SynchroStudioCore.Models.V12.Core;
// using SynchroStudioPresentation.BingMaps;   (no such namespace)

namespace SynchroStudio.SimTraffic.Models.VirtualController
{
    public class TVirtualController : TActuatedCI
    {
        #region Fields
        public int mVirtualControllerNodeId;
        public VirtualControllerData mVirtualControllerData = new VirtualControllerData();
        /// <summary>
        /// Channel states indexed 1 to VC_MAX_CHANNELS_NUMBER with slot 0 unused; in this class
        /// only history playback changes them.
        /// </summary>
        public byte[] mVirtualControllerChannelState = new byte[SimConstants.VC_MAX_CHANNELS_NUMBER + 1];
        #endregion
        public TVirtualController(CoreNode node) : base(node)
        {
            mVirtualControllerNodeId = node.mNodeId;
            mVirtualControllerData = new VirtualControllerData();
            for(int i = 1; i <= SimConstants.VC_MAX_CHANNELS_NUMBER; i++)
            {
                mVirtualControllerChannelState[i] = 0;
            }
        }

        /// <summary>
        /// Both persistence methods pass this controller's node id to the data object and return
        /// its success flag.
        /// </summary>
        public bool WriteVirtualController(string proj_file_name)
        {
            return mVirtualControllerData.WriteVirtualControllerData(proj_file_name, mVirtualControllerNodeId);
        }

        public bool ReadVirtualController(string proj_file_name)
        {
            return mVirtualControllerData.ReadVirtualControllerData(proj_file_name, mVirtualControllerNodeId);
        }

        /// <summary>
        /// Empty: the inherited version reads through mExternalCIData, which the protected
        /// constructor leaves at zero, so this controller gets no external snapshot and no clock
        /// updates.
        /// </summary>
        public override void IncrementControllerTime()
        {

        }

        public override void SetControllerTime(int t)
        {
            
        }

        /// <summary>
        /// Forwards to VirtualControllerData; the second and third directions default to 0, and the
        /// data object supplies the returned id.
        /// </summary>
        public int AddSignalsHead
            (int node_id,
             SIM_SignalsBoxType signal_head_type,
             int approach_id,
             DirectionEnum prime_direction, 
             DirectionEnum second_direction = 0, 
             DirectionEnum third_direction = 0,
             bool to_draw = true)
        {
            return mVirtualControllerData.AddSignalsHead(node_id,
                                                         signal_head_type,
                                                         approach_id,
                                                         prime_direction,
                                                         second_direction,
                                                         third_direction,
                                                         to_draw);
        }

        /// <summary>
        /// Returns -1 without doing anything; the two channel queries below return false and leave
        /// their ref arguments unchanged.
        /// </summary>
        public int InitTWAPI()
        {
            return -1;
        }

        public bool GetHeadChannelValues(int head_id, ref byte[] channel_values)
        {
            return false;
        }

        public bool GetCrosswalkChannelValue(int crosswalk_id, ref byte channel_value)
        {
            return false;
        }

        public override void ReadControllerHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            var vc_ch_number = 0;

            if (tag == SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD)
            {
                // Restores channel states 1 to VC_MAX_CHANNELS_NUMBER from the record's phase
                // states. CI records never reach the inherited handler, so mActuatedCIData and the
                // phase clocks are not restored.
                TActuatedCIHist hist_record = MarshalHelper.BytesToStruct<TActuatedCIHist>(rawData, ptr);
                for (vc_ch_number = 1; vc_ch_number <= SimConstants.VC_MAX_CHANNELS_NUMBER; vc_ch_number++)
                {
                    mVirtualControllerChannelState[vc_ch_number] = hist_record.mPhasesState[vc_ch_number - 1];
                }
            }
            else
            {
                base.ReadControllerHistoryRecord(tag, rawData, ptr);
            }
        }

        public override void WriteControllerHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
            var vc_ch_number = 0;
            if (b3d == true)
            {
                return;
            }

            // Builds a new record with 16-slot arrays rather than the shared
            // SimMainHelper.sigHist, so VC_MAX_CHANNELS_NUMBER must not exceed 16; clocks and
            // calls stay zero and only channel states are filled.
            TActuatedCIHist sigHist = new TActuatedCIHist()
            {
                mActuatedCIHistTag = SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD,
                node = (short)mVirtualControllerNodeId,
                mPhasesState = new byte[16],
                clks = new short[16],
                PedCalls = new byte[8],
                PhaseCalls = new byte[16]
            };

            for (vc_ch_number = 1; vc_ch_number <= SimConstants.VC_MAX_CHANNELS_NUMBER; vc_ch_number++)
            {
                sigHist.mPhasesState[vc_ch_number - 1] = mVirtualControllerChannelState[vc_ch_number];
            }

            var raw = MarshalHelper.StructToBytes(sigHist);
            hist.AddRecord(raw, SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD);
        }

        /// <summary>
        /// Empty, so no detector calls are cleared or written to an external block.
        /// </summary>
        public override void UpdateControlDetectors()
        {

        }
    }
}
