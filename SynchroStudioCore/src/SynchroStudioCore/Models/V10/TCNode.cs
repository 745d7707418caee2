/*
 * Represents one node of the legacy network with up to nine approaches and offers lookups over
 * them. The file constructor reads the fixed record and the description, then stores the node in
 * the network's nodes array at its own id. writeChildren writes the description, then approaches 1
 * to 9, each of which writes its lane groups. Duplicate and Assign make a copy with duplicated
 * approaches, which the network's undo list keeps; SetNodeData saves such a copy before changing
 * the control type. Approach ids run from 1 to 9, and GetApproach and the loops never use slot 0.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V10
{
    // A legacy (V10) node record: the fields the V10 file stores for every node, in the record order.
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class TCNode : TBaseClass
    {
        public PointInfo OldPnt;
        [MarshalAs(UnmanagedType.I1)] public bool bCBD;
        public int mNodeId;
        /// <summary>
        /// Kept as a fixed 64-character field in the record.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string mNodeZone = string.Empty;
        public int reprColor;
        public ControlTypeEnum mUnsigNodeType;
        public int mCircleInsideRadius;
        public int mCircleOutsideRadius;
        public int mCircleLanesNumber;
        public int circspeed;
        public int inColor;
        public PointInfo mCNodePoint;
        public float mSneakersPerCycleDiff;
        public float mPortionPedsPushingButtonDiff;
        public ushort mCrosswalkElderlyPedPercent;
        public ushort mCrosswalkUpgradeSlopePercent;
        public ushort mNodePedCrosswalkSpeed;
        public ushort mNodeBicyclesSaturationFlowRate;
        [MarshalAs(UnmanagedType.I1)] public bool mHCMUseUpstreamSignal;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010UserApprovedIgnoreUTurns;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM2010UserApprovedOverlapModification;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thUserApprovedIgnoreUTurns;
        [MarshalAs(UnmanagedType.I1)] public bool mHCM6thUserApprovedOverlapModification;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCPedWalkSpeedUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM2010TWSCPedClearanceTimeUserChanged;
        public double dHCM2010TWSCPedWalkSpeed;
        public double dHCM2010TWSCPedClearanceTime;
        public double dHCM6thTWSCPedWalkSpeed;
        public double dHCM6thTWSCPedClearanceTime;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCPedWalkSpeedUserChanged;
        [MarshalAs(UnmanagedType.I1)] public bool bHCM6thTWSCPedClearanceTimeUserChanged;
        public int mControllerPatternNumber;
        public int mControllerSplitNumber;
        public int mATMSControllerID;
        /// <summary>
        /// AddToNodeCurrentChanges merges the same changes into both sets.
        /// </summary>
        public SetOf<ChangeEnumsSetEnum> mNodeCurChanges;
        public SetOf<ChangeEnumsSetEnum> mNodeChangedFlags;
        /// <summary>
        /// EndMarker returns this field's name; the file constructor reads the description after
        /// it, and writeChildren writes that description first.
        /// </summary>
        public int endMark;
        public string description = string.Empty;
        public TBaseClass mNodeNet;

        /// <summary>
        /// Indexed by approach id 1..9; slot 0 can only be reached through SetApprch.
        /// </summary>
        public TCApproach[] mApproachs = new TCApproach[10];

        /// <summary>
        /// Builds an empty node, taking idNum as its node id.
        /// </summary>
        public TCNode(TBaseClass own, TBaseClass a_net, int idNum) : base(own, a_net, idNum)
        {
            mNodeNet = a_net;
            mNodeId = idNum;
        }

        public TCNode(TBaseClass a_net, DBufferedFile bf, int size) : base(a_net, bf, size)
        {
            mNodeNet = a_net;
            CreateFromFileInherited(a_net, bf, size);
            // The description follows the record. The node id just read picks the slot in nodes,
            // replacing any node already there; an id outside the array throws.
            bf.ReadString(ref description);
            ((TCNetwork)a_net).nodes[mNodeId] = this;
        }

        public override eObjType objectType()
        {
            return eObjType.OT_NODE;
        }

        public override string EndMarker()
        {
            return nameof(endMark);
        }

        /// <summary>
        /// A fixed 2 plus the description's length, the same per-string rule that TCNetwork uses.
        /// </summary>
        public override int StringSizeOf()
        {
            return 2 + description.Length;
        }

        // The description, then the approaches (each writes its lane groups).
        public override void writeChildren(DBufferedFile bf)
        {
            bf.WriteStr(description);
            for (int i = 1; i <= 9; i++)
            {
                mApproachs[i]?.WriteToFile(bf);
            }
        }

        public void SetApprch(int approach_id, TCApproach approach)
        {
            // No range check beyond the array's own, so ids 0..9 are accepted.
            mApproachs[approach_id] = approach;
        }

        public TCApproach GetApproach(int approach_id)
        {
            // Null for an id outside 1..9 or for an empty slot.
            return approach_id >= 1 && approach_id <= 9 ? mApproachs[approach_id] : null;
        }

        public TBaseClass GetNodeNet()
        {
            return mNodeNet;
        }

        public virtual TCTimePlan GetTimePlan()
        {
            return null;
        }

        public TCLaneGroup GetLG(int d, DirectionEnum lg)
        {
            TCApproach app = GetApproach(d);
            // lg must lie between LN_U_TURN and LN_RIGHT_TURN_2 in enum order; otherwise, or when
            // there is no approach, the result is null.
            if (app == null || lg < DirectionEnum.LN_U_TURN || lg > DirectionEnum.LN_RIGHT_TURN_2)
            {
                return null;
            }
            return app.lngrps[(int)lg];
        }

        public int GetAdjacentNodeId(int approach_id)
        {
            // 0 when the approach does not exist.
            return GetApproach(approach_id)?.mAppSourceNodeId ?? 0;
        }

        public string GetApproachName(int d)
        {
            return GetApproach(d)?.mApproachName ?? string.Empty;
        }

        public int GetLinkMainLanesNumber(int d, bool bRaw)
        {
            TCApproach app = GetApproach(d);
            if (app == null)
            {
                return 0;
            }
            // bRaw counts all lanes; otherwise ApproachLanesNumberWithoutStorage is used.
            return bRaw ? app.ApproachLanesNumber() : app.ApproachLanesNumberWithoutStorage();
        }

        // The leg a vehicle entering from enter_approach_id goes straight on to: the opposite leg (approach ids
        // 1..8 run round the compass), else a leg within 45 degrees of opposite.
        public virtual int FindClassicThruApproachId(int enter_approach_id)
        {
            // Approach 9 and missing approaches have no straight-on leg.
            if (GetApproach(enter_approach_id) == null || enter_approach_id > 8)
            {
                return 0;
            }
            foreach (int step in new[] { 4, 3, 5 })
            {
                // Steps of 4, 3 and 5 around the eight ids. Entering from 2 tries 6, then 5, then
                // 7; entering from 7 tries 3 first, since (6 + 4) % 8 + 1 = 3.
                int d = (enter_approach_id - 1 + step) % 8 + 1;
                if (d != enter_approach_id && mApproachs[d] != null)
                {
                    return d;
                }
            }
            return 0;
        }

        public virtual string GetIntName(bool bDisp)
        {
            return description;
        }

        public virtual string GetIntNameEx(bool bNodeNumber)
        {
            // The node number as dStr formats it, a colon and a space, then the name.
            return bNodeNumber ? GrapHelpUnitUnit.dStr(mNodeId) + ": " + GetIntName(false) : GetIntName(false);
        }

        public virtual bool AllowQuick(TCNode @int)
        {
            // Nodes of different classes or different ids never match.
            if (@int == null || @int.GetType() != GetType() || @int.mNodeId != mNodeId)
            {
                return false;
            }
            for (int d = 1; d <= 9; d++)
            {
                // Both nodes must have the same set of approaches, and each pair must pass
                // TCApproach.AllowQuick.
                if ((mApproachs[d] == null) != (@int.mApproachs[d] == null))
                {
                    return false;
                }
                if (mApproachs[d] != null && !mApproachs[d].AllowQuick(@int.mApproachs[d]))
                {
                    return false;
                }
            }
            return true;
        }

        public override void Assign(TBaseClass own, TBaseClass src)
        {
            base.Assign(own, src);
            var node = (TCNode)src;
            description = node.description;
            for (int d = 1; d <= 9; d++)
            {
                // Each approach is duplicated under this node, and approaches missing in src
                // become null here; slot 0 is left as it was.
                mApproachs[d] = node.mApproachs[d]?.Duplicate(this);
            }
        }

        // Takes over what a node of another type had (a signal its timing plan); the node itself keeps its data.
        public virtual void Convert(TBaseClass own, TBaseClass src)
        {
            // At this level, only Assign is done.
            Assign(own, src);
        }

        // The phase that the network's phase template gives the movement of the approach.
        public int GetMovementPhaseId(SIM_MainStreetOrientationEnum orientation, int approach_id, SIM_MovementEnum movement)
        {
            // approach_id 1..9 maps to rows 0..8; orientation must be 0 or 1 and movement 0..2, or
            // the array access throws. mNodeNet has to be a TCNetwork.
            if (approach_id < 1 || approach_id > 9)
            {
                return 0;
            }
            return (int)((TCNetwork)mNodeNet).mTemplateMovementPhaseIds[(int)orientation, approach_id - 1, (int)movement];
        }

        public int GetReverseApproachId(int d)
        {
            return GetApproach(d)?.mReverseApproachId ?? 0;
        }

        public virtual TCNode Duplicate(TBaseClass own)
        {
            // The class comes from classrefs by object type, so a signal copies as a signal. own
            // is passed as both owner and network, so when the network duplicates a node for undo,
            // the copy's mNodeNet is that network.
            var result = (TCNode)TCNetwork.classrefs[(int)objectType() - 2]
                .GetConstructor(new Type[] { own.GetType(), own.GetType(), mNodeId.GetType() })
                .Invoke(new object[] { own, own, mNodeId });
            result.Assign(own, this);
            return result;
        }

        public virtual void SetNodeData(int dat, SIM_DataTypeEnum itm)
        {
            // Only the control type is handled. dat is cut to its low byte, so 258 counts as 2. If
            // the value does not change, there is no undo copy and no change flags.
            if (itm == SIM_DataTypeEnum.itControlType && mUnsigNodeType != (ControlTypeEnum)(byte)dat)
            {
                // The copy is taken before the field changes, so undo restores the old control
                // type.
                SaveForUndo();
                mUnsigNodeType = (ControlTypeEnum)(byte)dat;
                AddToNodeCurrentChanges(new SetOf<ChangeEnumsSetEnum>() { ChangeEnumsSetEnum.dirLane });
            }
        }

        // Keeps a copy of the node in the network's open transaction, to put back on undo.
        public void SaveForUndo()
        {
            ((TCNetwork)mNodeNet)?.SaveForUndo(this);
        }

        public void AddToNodeCurrentChanges(SetOf<ChangeEnumsSetEnum> changes)
        {
            mNodeCurChanges = mNodeCurChanges + changes;
            mNodeChangedFlags = mNodeChangedFlags + changes;
        }
    }
}
