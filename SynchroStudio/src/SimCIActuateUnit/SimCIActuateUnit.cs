/*
 * Drives a signal controller whose state lives in an unmanaged buffer shared with an external
 * interface, which the public constructor starts. Each tick, IncrementControllerTime calls
 * UpdateControlDetectors, which clears old call bits, lets the controlled signalized nodes refresh
 * their detectors, and writes one vehicle and one pedestrian call byte per detector into the
 * buffer. It then reads the whole data record back and counts how long each of 16 channels has
 * held its state. Lane detectors reach the controller through PlaceDetectorCall and PedCall, and
 * the query methods answer from the last record read. History records save and restore the channel
 * states, calls and clocks.
 */
using SimChronoUnit;
using System;
using System.Data.Odbc;
using System.Runtime.InteropServices;

namespace SimCIActuateUnit
{
    public class TActuatedCI : SimActuateUnit.TActuatedController, IDisposable
    {
        /// <summary>
        /// Pointer to the unmanaged buffer returned by start_testbox_ci_interface; it stays
        /// IntPtr.Zero when the protected constructor is used, and every Marshal read and write in
        /// this class goes through it.
        /// </summary>
        protected IntPtr mExternalCIData = IntPtr.Zero;
        /// <summary>
        /// Channel states from the previous tick, compared against mActuatedCIData in
        /// IncrementControllerTime to decide whether each channel clock advances or resets.
        /// </summary>
        protected SimCommonRecords.TActuatedCIData mPrevActuatedCIData =
            new SimCommonRecords.TActuatedCIData()
            {
                mChannelsState = new byte[64],
                pedCall = new byte[64],
                phaseCall = new byte[64]
            };

        /// <summary>
        /// Latest record read from the external buffer; indexes 0 to 15 of mChannelsState and
        /// phaseCall hold channels or phases 1 to 16.
        /// </summary>
        protected SimCommonRecords.TActuatedCIData mActuatedCIData =
            new SimCommonRecords.TActuatedCIData()
            {
                mChannelsState = new byte[64],
                pedCall = new byte[64],
                phaseCall = new byte[64]
            };
        /// <summary>
        /// Ticks each channel has held its state, indexed 1 to 16 so that phase numbers index it
        /// directly; it is capped at 30000, which fits the Int16 used in history records.
        /// </summary>
        protected int[] mActuatedControllerPhaseClocks = new int[17];

        // Previous state of input detectors (for detecting calls)
        protected DetectData[] mControllerDetectors =
            new DetectData[CommonConstants.CommonConstantsUnit.maxDetect + 1];

        // Active call detection
        protected SimHistoryUnit.SIM_DynamicPhaseStateEnum[] priorityCalls =
            new SimHistoryUnit.SIM_DynamicPhaseStateEnum[CommonConstants.CommonConstantsUnit.maxPriorityCall + 1];

        /// <summary>
        /// Builds the controller without starting the external interface, so mExternalCIData stays
        /// zero.
        /// </summary>
        protected TActuatedCI(SynchroStudio.Models.V12.Core.TCNode node) : base(node)
        {
            Initialize();
        }

        public TActuatedCI(SynchroStudio.Models.V12.Core.TCNode node,int ci_record_id,Int32 ci_type, Int32 ci_map) :
            base(node)
        {
            Initialize();
            mExternalCIData = SimCIActuateUnitUnit.start_testbox_ci_interface(ci_record_id, node.mNodeId,ci_type,ci_map);
        }

        /// <summary>
        /// Sets every priority call to zero and gives every detector slot, including index 0, a
        /// fresh DetectData with no current or previous calls.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < priorityCalls.Length; i++)
                priorityCalls[i] = 0;
            for(int i=0; i < mControllerDetectors.Length; i++)
            {
                mControllerDetectors[i] = 
                    new DetectData()
                    {
                        mDetectorCalls = 0,
                        mPrevDetectorCalls = 0
                    };
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Writes a zero 32-bit value at byte offset 20 of the external buffer;
                    // disposedValue makes this happen at most once.
                    Marshal.WriteInt32(mExternalCIData, 20, 0);
                }
                base.Dispose(disposing);
                disposedValue = true;
            }
        }

        /// <summary>
        /// Returns true only when every detector of the lane has the vehicle call bit set on its
        /// controller detector. A detector with a direct channel is checked through that channel;
        /// otherwise up to four extend-phase entries are checked, stopping at the first zero.
        /// Example: with two detectors where the first has a call and the second does not, the loop
        /// returns false at the second. A lane with no detectors returns true.
        /// </summary>
        public override bool CallsPlaced(LinkLaneUnit.LaneDetectInfo ldi)
        {
            bool cp = false;
            for (int i = 0; i <= ldi.mDetectorsNumber - 1; i++)
            {
                if (ldi.mDetectors[i].channels[0] > 0)
                {
                    int det = ldi.mDetectors[i].channels[0];
                    if ((mControllerDetectors[det].mDetectorCalls & SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpVehCall)
                        != SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpVehCall)
                    {
                        return cp;
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    for (int x = 0; x <= 3; x++)
                    {
                        int det = ldi.mDetectorExtendPhases[x];
                        if (det == 0)
                        {
                            break;
                        }
                        if ((mControllerDetectors[det].mDetectorCalls & SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpVehCall)
                            != SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpVehCall)
                        {
                            return cp;
                        }
                    }//end of for
                }
            }//end of i loop
            cp = true;
            return cp;
        }

        /// <summary>
        /// Walk is shown when the channel state is 0, the same value the indication methods treat
        /// as green. Pedestrian phases 2, 4, 6 and 8 are read from channels 13 to 16, and any other
        /// positive p reads its own channel, so p = 4 checks mChannelsState[13] and p = 5 checks
        /// mChannelsState[4]. A p of zero or less returns true.
        /// </summary>
        public override bool ControllerPedestrianWalkSignal(int p)
        {
            if (p > 0)
            {
                int v = p;
                switch(p)
                {
                    case 2: v = 13; break;
                    case 4: v = 14; break;
                    case 6: v = 15; break;
                    case 8: v = 16; break;
                    default:break;
                }
                if (mActuatedCIData.mChannelsState[v - 1] == 0)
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
        /// State 0 maps to green and 1 to yellow, both with duration set to the channel's clock;
        /// any other state gives blank red with duration 0. phase_id is 1-based, and is_next is
        /// left unchanged.
        /// </summary>
        public override GrapHelpUnit.SIM_SignalIndicationEnum GetIndicationForLights(int phase_id, ref int duration, ref bool is_next)
        {
            if (mActuatedCIData.mChannelsState[phase_id - 1] == 0)
            {
                duration = mActuatedControllerPhaseClocks[phase_id];
                return GrapHelpUnit.SIM_SignalIndicationEnum.INDICATION_GREEN;
            }
            else if(mActuatedCIData.mChannelsState[phase_id-1] == 1)
            {
                duration = mActuatedControllerPhaseClocks[phase_id];
                return GrapHelpUnit.SIM_SignalIndicationEnum.INDICATION_YELLOW;
            }
            duration = 0;
            return GrapHelpUnit.SIM_SignalIndicationEnum.INDICATION_BLANK_RED;
        }

        /// <summary>
        /// Same mapping as GetIndicationForLights, read from the same channel state.
        /// </summary>
        public override GrapHelpUnit.SIM_SignalIndicationEnum GetIndicationForVehicles(int phase_id, ref int duration, ref bool is_next)
        {
            if (mActuatedCIData.mChannelsState[phase_id - 1] == 0)
            {
                duration = mActuatedControllerPhaseClocks[phase_id];
                return GrapHelpUnit.SIM_SignalIndicationEnum.INDICATION_GREEN;
            }
            else if (mActuatedCIData.mChannelsState[phase_id - 1] == 1)
            {
                duration = mActuatedControllerPhaseClocks[phase_id];
                return GrapHelpUnit.SIM_SignalIndicationEnum.INDICATION_YELLOW;
            }
            duration = 0;
            return GrapHelpUnit.SIM_SignalIndicationEnum.INDICATION_BLANK_RED;
        }

        /// <summary>
        /// Sets the vehicle call bit on the detector's controller detectors, then reports through
        /// CallsPlaced whether the whole lane now has calls. For extend phases the result is that
        /// of the last CallsPlaced run; if the first entry is zero, nothing is set and false is
        /// returned.
        /// </summary>
        public override bool PlaceDetectorCall(LinkLaneUnit.LaneDetectInfo ldi, int dt)
        {
            bool cp = false;

            if (ldi.mDetectors[dt].channels[0] > 0)
            {
                //direct detector call.
                int det = ldi.mDetectors[dt].channels[0];
                mControllerDetectors[det].mDetectorCalls = mControllerDetectors[det].mDetectorCalls | SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpVehCall;
                cp = CallsPlaced(ldi);
                return cp;
            }
            else
            {
                for (int x = 0; x <= 3; x++)
                {
                    int det = ldi.mDetectorExtendPhases[x];
                    if (det == 0)
                    {
                        break;
                    }
                    mControllerDetectors[det].mDetectorCalls = mControllerDetectors[det].mDetectorCalls | SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpVehCall;
                    cp = CallsPlaced(ldi);
                }//end of for

            }//end of if
            return cp;
        }

        /// <summary>
        /// Packs phase calls for phases 1 to 16 into bits 0 to 15 of ss.calls, and pedestrian calls
        /// for phases 1 to 8 into ss.pedCalls; a call on phase 3 sets bit 2, adding 4. Channel
        /// states are copied 1-based into ss.ciState.
        /// </summary>
        public override void GetSigStat(ref SignalControllerUnit.TActStat ss, int i)
        {
            int j = 0;

            ss.calls = 0;
            ss.bActuated = true;
            ss.pedCalls = 0;
            j = 1;
            while (j <= 16)
            {
                if (mActuatedCIData.phaseCall[j - 1] > 0)
                {
                    ss.calls = ss.calls | (1 << (j - 1));
                }
                if (j <= 8)
                {
                    if (mActuatedCIData.pedCall[j - 1] > 0)
                        ss.pedCalls = ss.pedCalls | (1 << (j - 1));

                }
                ss.ciState[j] = mActuatedCIData.mChannelsState[j - 1];
                j = j + 1;
            }
        }

        /// <summary>
        /// Detector calls are pushed into the buffer before the record is read back, because the
        /// read replaces mActuatedCIData with the buffer's current contents.
        /// </summary>
        public override void IncrementControllerTime()
        {
            int i = 0;
            UpdateControlDetectors();
            mActuatedCIData = Marshal.PtrToStructure<SimCommonRecords.TActuatedCIData> (mExternalCIData);
            i = 1;
            while (i <= 16)
            {
                // An unchanged channel advances its clock and any change resets it to 0, so the
                // clock counts ticks since the last state change.
                if (mPrevActuatedCIData.mChannelsState[i-1] == mActuatedCIData.mChannelsState[i-1])
                {
                    mActuatedControllerPhaseClocks[i]++;
                    if (mActuatedControllerPhaseClocks[i] > 30000)
                    {
                        //Do not count our coutner up for ever....
                        mActuatedControllerPhaseClocks[i] = 30000;
                    }
                }
                else
                    mActuatedControllerPhaseClocks[i] = 0;

                i = i + 1;
            }
            // The record just read becomes the baseline for the next tick's comparison.
            mPrevActuatedCIData = mActuatedCIData;
        }

        /// <summary>
        /// Sets the pedestrian call bit on detector p; UpdateControlDetectors writes a 1 for it
        /// into the buffer if the bit is still set after its clearing step.
        /// </summary>
        public override void PedCall(int p)
        {
            mControllerDetectors[p].mDetectorCalls =
                mControllerDetectors[p].mDetectorCalls
                | SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpPedCall;
        }
        /// <summary>
        /// For a CI controller record, unpacks the struct at offset ptr of rawData and copies its
        /// 1-based arrays into the 0-based live arrays; other tags go to the base class.
        /// </summary>
        public override void ReadControllerHistoryRecord(GrapHelpUnit.SIM_HistoryRecordType tag, byte[] rawData, int ptr)
        {
            int iPhase = 0;
            SimCommonRecords.TActuatedCIHist sigHist;
            sigHist = new SimCommonRecords.TActuatedCIHist();
            if (tag == GrapHelpUnit.SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD)
            {
                sigHist = AdditionalClasses.MarshalHelper.BytesToStruct<SimCommonRecords.TActuatedCIHist>(rawData, ptr);
                iPhase = 1;
                while (iPhase <= 16)
                {
                    mActuatedCIData.mChannelsState[iPhase - 1]  = sigHist.mPhasesState[iPhase];
                    mActuatedCIData.phaseCall[iPhase - 1] = sigHist.PhaseCalls[iPhase];
                    mActuatedControllerPhaseClocks[iPhase - 1] = sigHist.clks[iPhase];
                    if(iPhase < 8)
                    {
                        mActuatedCIData.pedCall[iPhase - 1] = sigHist.pedCalls[iPhase];
                    }
                    iPhase = iPhase + 1;
                } //while
                return;
            }
            base.ReadControllerHistoryRecord(tag, rawData, ptr);
        }
        public override void SetControllerTime(int t)
        {
        }

        /// <summary>
        /// Order matters: old call bits are cleared first, the controlled signalized nodes then
        /// refresh their detectors, and only afterwards are the remaining vehicle and pedestrian
        /// bits written into the external buffer, one byte per detector.
        /// </summary>
        public override void UpdateControlDetectors()
        {
            int i = 0;
            int j = 0;
            i = 1;
            while (i <= CommonConstants.CommonConstantsUnit.maxDetect)
            {
                //Remove 'present' bit and 'set' bit for all detectors.
                mControllerDetectors[i].mDetectorCalls = mControllerDetectors[i].mDetectorCalls & (SimHistoryUnit.SIM_DynamicPhaseStateEnum)(-4);
                i = i + 1;
            }
            i = 1;
            while (i <= CommonConstants.CommonConstantsUnit.maxPriorityCall)
            {
                // -3 has every bit set except bit 1, so only that bit is cleared; the -4 mask
                // above clears bits 0 and 1.
                priorityCalls[i] = priorityCalls[i] & (SimHistoryUnit.SIM_DynamicPhaseStateEnum)(-3);
                i = i + 1;
            }
            j = 0;
            // Each node listed in mSignalControllerNodeIds, up to mControllerNodeNumber, is looked
            // up in the network manager and refreshes its detectors.
            while (j <= mControllerNodeNumber - 1)
            {
                ((SignalUnit.TSignalized)NetManagerUnit.NetManagerUnitUnit.gNetManager.mNodes[mSignalControllerNodeIds[j]]).UpdateNodeDetectors();
                j = j + 1;
            }
            i = 1;
            while (i <= CommonConstants.CommonConstantsUnit.maxDetect)
            {
                // Detector i maps to byte 88 + i - 1, so detector 1 is written at offset 88; the
                // value is 1 when the vehicle call bit is set, else 0.
                if((mControllerDetectors[i].mDetectorCalls & SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpVehCall) == SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpVehCall)
                    Marshal.WriteByte(mExternalCIData, 88 + i - 1, (Byte)1);
                else
                    Marshal.WriteByte(mExternalCIData, 88 + i - 1, (Byte)0);
                i = i + 1;
            }
            i = 1;
            while (i <= CommonConstants.CommonConstantsUnit.maxDetect)
            {
                // Pedestrian calls use the same layout, starting at offset 152.
                if ((mControllerDetectors[i].mDetectorCalls & SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpPedCall) == SimHistoryUnit.SIM_DynamicPhaseStateEnum.dpPedCall)
                    Marshal.WriteByte(mExternalCIData, 152 + i - 1, (Byte)1);
                else
                    Marshal.WriteByte(mExternalCIData, 152 + i - 1, (Byte)0);
                i = i + 1;
            }
        }

        /// <summary>
        /// Nothing is written when b3d is true. Otherwise the shared sigHist record is filled with
        /// the first controlled node's id and the channel states, calls and clocks, then serialized
        /// and stored under the tag that ReadControllerHistoryRecord unpacks.
        /// </summary>
        public override void WriteControllerHistoryRecord(SimHistoryUnit.TTrafHistoryManager hist,bool b3d)
        {
            int iPhase = 0;
            if (b3d)
                return;

            SimCIActuateUnitUnit.sigHist.node = (short)mSignalControllerNodeIds[0];
            iPhase = 1;
            while (iPhase <= 16)
            {
                SimCIActuateUnitUnit.sigHist.mPhasesState[iPhase] = mActuatedCIData.mChannelsState[iPhase-1];
                SimCIActuateUnitUnit.sigHist.PhaseCalls[iPhase] = mActuatedCIData.phaseCall[iPhase-1];
                SimCIActuateUnitUnit.sigHist.clks[iPhase] = (Int16)(mActuatedControllerPhaseClocks[iPhase - 1]);
                if (iPhase < 8)
                {
                    SimCIActuateUnitUnit.sigHist.pedCalls[iPhase] = mActuatedCIData.pedCall[iPhase-1];
                }
                iPhase = iPhase + 1;
            }//while
            byte[] b = AdditionalClasses.MarshalHelper.StructToBytes<SimCommonRecords.TActuatedCIHist>(SimCIActuateUnitUnit.sigHist);
            hist.AddRecord(b, GrapHelpUnit.SIM_HistoryRecordType.SIM_CI_CONTROLLER_RECORD);

        }
    }
}
