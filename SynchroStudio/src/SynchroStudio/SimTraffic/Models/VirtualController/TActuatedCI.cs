/*
 * Drives a simulated signalized node from an external controller reached through the native
 * testbox_ci interface, which shares a block of unmanaged memory with it. Each step,
 * IncrementControllerTime first runs UpdateControlDetectors. That method clears the call flags,
 * asks the controlled nodes to update their detectors and writes the calls as bytes into the
 * block. IncrementControllerTime then copies the controller's output into mActuatedCIData and
 * advances per-phase clocks. Indication and status queries read only that snapshot, and the
 * history methods save and restore it with the clocks for replay.
 */
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Graphics;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Structs;
// using SynchroStudioCore.Models.Interfaces.SimTraffic;   (no such namespace)
using SynchroStudioCore.Models.V12.Core;
// using SynchroStudioPresentation.BingMaps;   (no such namespace)
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SynchroStudio.SimTraffic.Models.VirtualController
{
    public class TActuatedCI : TActuatedController, IDisposable
    {
        /// <summary>
        /// Phases 1 to 32 are read from the controller, and only phases 1 to 8 carry pedestrian
        /// calls; both bound the loops over the 64-byte arrays below.
        /// </summary>
        public const int MAX_SUPPORTED_PHASES = 32;
        public const int MAX_SUPPORTED_PED_PHASES = 8;

        #region Fields

        /// <summary>
        /// Holds the pointer returned by start_testbox_ci_interface; it stays IntPtr.Zero when the
        /// protected constructor is used, and Dispose checks for that.
        /// </summary>
        protected IntPtr mExternalCIData = new IntPtr();
        /// <summary>
        /// Latest controller snapshot; the preallocated arrays let queries run before the first
        /// read replaces it.
        /// </summary>
        protected TActuatedCIData mActuatedCIData = new TActuatedCIData
        {
            mChannelsState = new byte[64],
            pedCall = new byte[64],
            phaseCall = new byte[64]
        };

        /// <summary>
        /// Counts the steps since each phase's channel state last changed, indexed 1 to 32 with
        /// slot 0 unused.
        /// </summary>
        protected int[] mActuatedControllerPhaseClocks = new int[MAX_SUPPORTED_PHASES + 1];
        /// <summary>
        /// Call flags per detector channel, indexed 1 to maxDetect; the clearing and writing loops
        /// skip slot 0.
        /// </summary>
        protected DetectData[] mControllerDetectors = new DetectData[CommonConstants.maxDetect + 1];
        /// <summary>
        /// Snapshot from the previous step, compared with the new one to decide whether each phase
        /// clock advances or restarts.
        /// </summary>
        protected TActuatedCIData mPrevActuatedCIData = new TActuatedCIData
        {
            mChannelsState = new byte[64],
            pedCall = new byte[64],
            phaseCall = new byte[64]
        };
        protected SIM_DynamicPhaseStateEnum[] priorityCalls =
            new SIM_DynamicPhaseStateEnum[CommonConstants.maxPriorityCall + 1];

        #endregion
        /// <summary>
        /// Leaves mExternalCIData at zero, so no external interface is started; TVirtualController
        /// builds on this constructor.
        /// </summary>
        protected TActuatedCI(CoreNode node) : base(node)
        {
            Initialize();
        }

        public TActuatedCI(CoreNode node, int ci_record_id, int ci_type, int ci_map) : base(node)
        {
            Initialize();
            // Starts the external interface for this node with the configured record id, type and
            // map, passing true as isVirtual.
            mExternalCIData = SimCIActuateConfigHelper.start_testbox_ci_interface(ci_record_id, node.mNodeId, ci_type, ci_map, true);
        }

        /// <summary>
        /// Resets every priority call to psNone and gives every detector slot, slot 0 included, an
        /// entry whose current and previous call flags are psNone.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < priorityCalls.Length; i++)
            {
                priorityCalls[i] = SIM_DynamicPhaseStateEnum.psNone;
            }

            for (int i = 0; i < mControllerDetectors.Length; i++)
            {
                mControllerDetectors[i] = new DetectData
                {
                    mDetectorCalls = SIM_DynamicPhaseStateEnum.psNone,
                    mPrevDetectorCalls = SIM_DynamicPhaseStateEnum.psNone
                };
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mExternalCIData != IntPtr.Zero)
                    {
                        // Sets byte offset 20 of the shared block to 0 before base disposal;
                        // disposedValue makes a second Dispose do nothing.
                        Marshal.WriteInt32(mExternalCIData, 20, 0);
                    }
                }
                base.Dispose(disposing);
                disposedValue = true;
            }
        }

        /// <summary>
        /// Returns true only if every detector on the lane has a vehicle call. A detector with its
        /// own channel checks that channel. A detector without one needs calls on each of the
        /// lane's extend-phase channels, read up to four and stopping at the first 0. Example:
        /// detectors on channels 3 and 5 with only channel 3 called give false; a lane with no
        /// detectors gives true.
        /// </summary>
        public override bool CallsPlaced(LaneDetectInfo ldi)
        {
            var result = false;
            for (var j = 0; j <= ldi.mDetectorsNumber - 1; j++)
            {
                int detectorChannel;
                if (ldi.mDetectors[j].channels[0] > 0)
                {
                    detectorChannel = (int)ldi.mDetectors[j].channels[0];
                    if ((mControllerDetectors[detectorChannel].mDetectorCalls & SIM_DynamicPhaseStateEnum.dpVehCall) == SIM_DynamicPhaseStateEnum.dpVehCall)
                    {
                        continue;
                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    for (var k = 0; k <= 3; k++)
                    {
                        detectorChannel = ldi.mDetectorExtendPhases[k];
                        if (detectorChannel == 0)
                        {
                            break;
                        }
                        else
                        {
                            if ((mControllerDetectors[detectorChannel].mDetectorCalls & SIM_DynamicPhaseStateEnum.dpVehCall) != SIM_DynamicPhaseStateEnum.dpVehCall)
                            {
                                return result;
                            }
                        }
                    }
                }
            }

            result = true;
            return result;
        }

        public override bool ControllerPedestrianWalkSignal(int p)
        {
            if (p > 0)
            {
                // Pedestrian phases 2, 4, 6 and 8 read channels 13 to 16, and any other positive
                // phase reads its own channel. Example: p = 4 reads mChannelsState[13], which is
                // channel 14.
                int state = p;
                switch (p)
                {
                    case 2:
                        state = 13;
                        break;
                    case 4:
                        state = 14;
                        break;
                    case 6:
                        state = 15;
                        break;
                    case 8:
                        state = 16;
                        break;
                }

                // Walk is shown when the channel state is 0, the same value the indication methods
                // treat as green.
                if (mActuatedCIData.mChannelsState[state - 1] == 0)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// State 0 gives green and state 1 gives yellow, each with the steps since the channel last
        /// changed as duration; any other state gives red with duration 0. phase_id is 1-based and
        /// must be at most 32 for the clock lookup; is_next is left unchanged.
        /// </summary>
        public override SIM_SignalIndicationEnum GetIndicationForLights
            (int phase_id, ref int duration, ref bool is_next)
        {
            if (mActuatedCIData.mChannelsState[phase_id - 1] == 0)
            {
                duration = mActuatedControllerPhaseClocks[phase_id];
                return SIM_SignalIndicationEnum.INDICATION_GREEN;
            }

            if (mActuatedCIData.mChannelsState[phase_id - 1] == 1)
            {
                duration = mActuatedControllerPhaseClocks[phase_id];
                return SIM_SignalIndicationEnum.INDICATION_YELLOW;
            }

            duration = 0;
            return SIM_SignalIndicationEnum.INDICATION_RED;
        }

        /// <summary>
        /// Uses the same state-to-indication mapping as GetIndicationForLights.
        /// </summary>
        public override SIM_SignalIndicationEnum GetIndicationForVehicles
            (int phase_id, ref int duration, ref bool is_next)
        {
            if (mActuatedCIData.mChannelsState[phase_id - 1] == 0)
            {
                duration = mActuatedControllerPhaseClocks[phase_id];
                return SIM_SignalIndicationEnum.INDICATION_GREEN;
            }

            if (mActuatedCIData.mChannelsState[phase_id - 1] == 1)
            {
                duration = mActuatedControllerPhaseClocks[phase_id];
                return SIM_SignalIndicationEnum.INDICATION_YELLOW;
            }

            duration = 0;
            return SIM_SignalIndicationEnum.INDICATION_RED;
        }

        /// <summary>
        /// Sets a vehicle call on the detector's own channel, or else on each extend-phase channel
        /// up to the first 0, then uses CallsPlaced to report whether the whole lane is called. If
        /// the first extend-phase entry is 0, nothing is set and the result is false.
        /// </summary>
        public override bool PlaceDetectorCall(LaneDetectInfo ldi, int dt)
        {
            var result = false;
            int detectorChannel;
            if (ldi.mDetectors[dt].channels[0] > 0)
            {
                detectorChannel = (int)ldi.mDetectors[dt].channels[0];
                mControllerDetectors[detectorChannel].mDetectorCalls |=
                    SIM_DynamicPhaseStateEnum.dpVehCall;

                result = CallsPlaced(ldi);
                return result;
            }

            for (var j = 0; j <= 3; j++)
            {
                detectorChannel = ldi.mDetectorExtendPhases[j];
                if (detectorChannel == 0)
                {
                    break;
                }

                mControllerDetectors[detectorChannel].mDetectorCalls |=
                    SIM_DynamicPhaseStateEnum.dpVehCall;

                result = CallsPlaced(ldi);
            }

            return result;
        }

        /// <summary>
        /// Packs calls into bit masks in which bit n-1 stands for phase n, and copies channel
        /// states into ciState slots 1 to 32. Example: calls on phases 1 and 4 give calls = 1 + 8 =
        /// 9.
        /// </summary>
        public override void GetSigStat(ref TActStat ss, int i)
        {
            var bit_position = 0;
            ss.calls = 0;
            ss.bActuated = true;
            ss.pedCalls = 0;
            for (bit_position = 1; bit_position <= MAX_SUPPORTED_PHASES; bit_position++)
            {
                if (mActuatedCIData.phaseCall[bit_position - 1] > 0)
                {
                    ss.calls = ss.calls | (1 << (bit_position - 1));
                }

                if (bit_position <= MAX_SUPPORTED_PED_PHASES &&
                    mActuatedCIData.pedCall[bit_position - 1] > 0)
                {
                    ss.pedCalls = ss.pedCalls | (1 << (bit_position - 1));
                }

                ss.ciState[bit_position] = mActuatedCIData.mChannelsState[bit_position - 1];
            }
        }

        public override void IncrementControllerTime()
        {
            var phase_number = 0;

            // Detector calls are written to the shared block before the controller output is read
            // back in the same step.
            UpdateControlDetectors();
            // read data from the ci (or test box) signal controller
            mActuatedCIData = Marshal.PtrToStructure<TActuatedCIData>(mExternalCIData);

            for (phase_number = 1; phase_number <= MAX_SUPPORTED_PHASES; phase_number++)
            {
                // A clock counts steps while its channel keeps the same state and restarts at 0 on
                // a change. It is capped at 30000 so it still fits the short written to history.
                // Example: a channel that turns green reads 0 on that step, then 1 and 2.
                if (mPrevActuatedCIData.mChannelsState[phase_number - 1] ==
                    mActuatedCIData.mChannelsState[phase_number - 1])
                {
                    mActuatedControllerPhaseClocks[phase_number]++;
                    if (mActuatedControllerPhaseClocks[phase_number] > 30000)
                    {
                        mActuatedControllerPhaseClocks[phase_number] = 30000;
                    }
                }
                else
                {
                    mActuatedControllerPhaseClocks[phase_number] = 0;
                }
            }

            mPrevActuatedCIData = mActuatedCIData; //save state of the controller
        }

        /// <summary>
        /// UpdateControlDetectors clears this flag before its write loops, so only flags set
        /// between its clearing loop and write loops reach byte 152 + (p - 1).
        /// </summary>
        public override void PedCall(int p)
        {
            mControllerDetectors[p].mDetectorCalls |= SIM_DynamicPhaseStateEnum.dpPedCall;
        }

        public override void ReadControllerHistoryRecord(SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            var phase_number = 0;

            if (tag == SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD)
            {
                // CI records restore phase states, phase calls and clocks for phases 1 to 32, and
                // pedestrian calls for phases 1 to 8; other record types go to the base
                // controller.
                TActuatedCIHist hist_record = MarshalHelper.BytesToStruct<TActuatedCIHist>(rawData, ptr);
                for (phase_number = 1; phase_number <= MAX_SUPPORTED_PHASES; phase_number++)
                {
                    mActuatedCIData.mChannelsState[phase_number - 1] = hist_record.mPhasesState[phase_number - 1];
                    mActuatedCIData.phaseCall[phase_number - 1] = hist_record.PhaseCalls[phase_number - 1];
                    mActuatedControllerPhaseClocks[phase_number] = hist_record.clks[phase_number - 1];
                    if (phase_number <= MAX_SUPPORTED_PED_PHASES)
                    {
                        mActuatedCIData.pedCall[phase_number - 1] = hist_record.PedCalls[phase_number - 1];
                    }
                }
            }
            else
            {
                base.ReadControllerHistoryRecord(tag, rawData, ptr);
            }
        }

        /// <summary>
        /// Does nothing, so phase clocks change only through IncrementControllerTime or history
        /// playback.
        /// </summary>
        public override void SetControllerTime(int t)
        {
        }

        public override void UpdateControlDetectors()
        {
            var detector_index = 0;
            var controller_index = 0;
            // Clears only the vehicle and pedestrian bits and keeps any other flags, before the
            // controlled nodes update their detectors.
            for (detector_index = 1; detector_index <= CommonConstants.maxDetect; detector_index++)
            {
                mControllerDetectors[detector_index].mDetectorCalls &= ~SIM_DynamicPhaseStateEnum.dpVehCall &
                                                            ~SIM_DynamicPhaseStateEnum.dpPedCall;
            }

            for (detector_index = 1; detector_index <= CommonConstants.maxPriorityCall; detector_index++)
            {
                priorityCalls[detector_index] &= ~SIM_DynamicPhaseStateEnum.dpVehCall;
            }

            // Each of the mControllerNodeNumber ids is looked up in the global net manager and
            // must be a TSignalized.
            for (controller_index = 0; controller_index <= mControllerNodeNumber - 1; controller_index++)
            {
                var node =
                    (TSignalized)NetManagerHelper.gNetManager
                        .mNodes[mSignalControllerNodeIds[controller_index]];
                node.UpdateNodeDetectors();
            }

            // Writes one byte per detector, 1 for a call and 0 otherwise: vehicle calls start at
            // offset 88 and pedestrian calls at offset 152. Example: a vehicle call on detector 5
            // sets byte 92.
            for (detector_index = 1; detector_index <= CommonConstants.maxDetect; detector_index++)
            {
                if ((mControllerDetectors[detector_index].mDetectorCalls &
                     SIM_DynamicPhaseStateEnum.dpVehCall) ==
                    SIM_DynamicPhaseStateEnum.dpVehCall)
                {
                    Marshal.WriteByte(mExternalCIData, 88 + (detector_index - 1), 1);
                }
                else
                {
                    Marshal.WriteByte(mExternalCIData, 88 + (detector_index - 1), 0);
                }
            }

            for (detector_index = 1; detector_index <= CommonConstants.maxDetect; detector_index++)
            {
                if ((mControllerDetectors[detector_index].mDetectorCalls &
                     SIM_DynamicPhaseStateEnum.dpPedCall) ==
                    SIM_DynamicPhaseStateEnum.dpPedCall)
                {
                    Marshal.WriteByte(mExternalCIData, 152 + (detector_index - 1), 1);
                }
                else
                {
                    Marshal.WriteByte(mExternalCIData, 152 + (detector_index - 1), 0);
                }
            }
        }

        public override void WriteControllerHistoryRecord(TTrafHistoryManager hist, bool b3d)
        {
            var phase_id = 0;
            // When b3d is true, no record is written.
            if (b3d == true)
            {
                return;
            }

            // Fills the static SimMainHelper.sigHist record, stamped with the first controlled
            // node id, then serializes it and adds it under the CI tag.
            SimMainHelper.sigHist.node = (short)mSignalControllerNodeIds[0];
            for (phase_id = 1; phase_id <= MAX_SUPPORTED_PHASES; phase_id++)
            {
                SimMainHelper.sigHist.mPhasesState[phase_id - 1] = mActuatedCIData.mChannelsState[phase_id - 1];
                SimMainHelper.sigHist.PhaseCalls[phase_id - 1] = mActuatedCIData.phaseCall[phase_id - 1];
                // Clocks fit this short cast because IncrementControllerTime caps them at 30000.
                SimMainHelper.sigHist.clks[phase_id - 1] = (short)mActuatedControllerPhaseClocks[phase_id];
                if (phase_id <= MAX_SUPPORTED_PED_PHASES == true)
                {
                    SimMainHelper.sigHist.PedCalls[phase_id - 1] = mActuatedCIData.pedCall[phase_id - 1];
                }
            }

            var raw = MarshalHelper.StructToBytes(SimMainHelper.sigHist);
            hist.AddRecord(raw, SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD);
        }
    }
}
