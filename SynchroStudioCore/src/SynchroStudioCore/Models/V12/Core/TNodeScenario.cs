/*
 * Holds a node's per-scenario settings as public fields: the unsignalized node type, controller
 * pattern and split, crosswalk, bicycle and pedestrian values, and HCM approvals. Each of these
 * fields is registered in the field map under its own name. Most HCM items come in three copies,
 * for 2010, the 6th and the 7th edition, so each edition keeps its own value. Three properties
 * spelled Approaved read and write the IgnoreUTurns fields; because they are properties, clear()
 * and the field map see only the fields.
 */
using System;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Interfaces;

namespace SynchroStudioCore.Models.V12.Core
{
    // The data of a node that differ between scenarios: control type, ped and HCM approvals, controller pattern.
    public partial class TNodeScenario : TScenarioBase
    {
        /// <summary>
        /// Each UserChanged flag is named after the double of the same edition and item below, such
        /// as bHCM6thTWSCPedWalkSpeedUserChanged and dHCM6thTWSCPedWalkSpeed; clear() sets the
        /// flags to false and the doubles to 0.
        /// </summary>
        public bool bHCM2010TWSCPedClearanceTimeUserChanged;
        public bool bHCM2010TWSCPedWalkSpeedUserChanged;
        public bool bHCM6thTWSCPedClearanceTimeUserChanged;
        public bool bHCM6thTWSCPedWalkSpeedUserChanged;
        public bool bHCM7thTWSCPedClearanceTimeUserChanged;
        public bool bHCM7thTWSCPedWalkSpeedUserChanged;
        public int circspeed;
        public double dHCM2010TWSCPedClearanceTime;
        public double dHCM2010TWSCPedWalkSpeed;
        public double dHCM6thTWSCPedClearanceTime;
        public double dHCM6thTWSCPedWalkSpeed;
        public double dHCM7thTWSCPedClearanceTime;
        public double dHCM7thTWSCPedWalkSpeed;
        public int mControllerPatternNumber;
        public int mControllerSplitNumber;
        /// <summary>
        /// A ushort mapped with TWordField, so it ranges from 0 to 65535; clear() makes it 0.
        /// </summary>
        public ushort mCrosswalkElderlyPedPercent;
        public ushort mCrosswalkUpgradeSlopePercent;
        public bool mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
        public bool mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected;
        public bool mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser;
        public bool mHCM2010UserApprovedIgnoreUTurns;
        public bool mHCM2010UserApprovedOverlapModification;
        public bool mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
        public bool mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected;
        public bool mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser;
        public bool mHCM6thUserApprovedIgnoreUTurns;
        public bool mHCM6thUserApprovedOverlapModification;
        public bool mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen;
        public bool mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected;
        public bool mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser;
        public bool mHCM7thUserApprovedIgnoreUTurns;
        public bool mHCM7thUserApprovedOverlapModification;
        public bool mHCMUseUpstreamSignal;
        public ushort mNodeBicyclesSaturationFlowRate;
        /// <summary>
        /// Uses ChangeEnumsSetEnum, while the network scenario's change sets use
        /// NetworkChangeEnumsSetEnum.
        /// </summary>
        public SetOf<ChangeEnumsSetEnum> mNodeChangedFlags = new SetOf<ChangeEnumsSetEnum>();
        public SetOf<ChangeEnumsSetEnum> mNodeCurChanges = new SetOf<ChangeEnumsSetEnum>();
        public ushort mNodePedCrosswalkSpeed;
        /// <summary>
        /// Kept as a difference from NodeUnitUnit.DEFAULT_PORTION_PEDS_PUSHING_BUTTON (0.51), so 0,
        /// the value clear() leaves, stands for that default.
        /// </summary>
        public float mPortionPedsPushingButtonDiff;
        /// <summary>
        /// Likewise a difference from DEFAULT_SNEAKERS_PER_CYCLE (2.0): a stored 0 stands for 2
        /// sneakers per cycle.
        /// </summary>
        public float mSneakersPerCycleDiff;
        /// <summary>
        /// NodeGeometryExtensions builds a RoundaboutGeometry when this equals
        /// CIRCLE_CONTROLLER_TYPE, even if the node's control type is another. When that roundabout
        /// test flips, the next read of the geometry makes a new one.
        /// </summary>
        public ControlTypeEnum mUnsigNodeType;
        /// <summary>
        /// Reads and writes mHCM2010UserApprovedIgnoreUTurns, so both names share one value; the
        /// next two lines do the same for the 6th and 7th editions.
        /// </summary>
        public bool mHCM2010UserApproavedIgnoreUTurns { get => mHCM2010UserApprovedIgnoreUTurns; set => mHCM2010UserApprovedIgnoreUTurns = value; }
        public bool mHCM6thUserApproavedIgnoreUTurns { get => mHCM6thUserApprovedIgnoreUTurns; set => mHCM6thUserApprovedIgnoreUTurns = value; }
        public bool mHCM7thUserApproavedIgnoreUTurns { get => mHCM7thUserApprovedIgnoreUTurns; set => mHCM7thUserApprovedIgnoreUTurns = value; }

        public TNodeScenario(IBaseClass own, IBaseClass net) : base(own, net)
        {
        }

        /// <summary>
        /// OT_SCENARIO_NODE tells this part apart from the network scenario's OT_SCENARIO_NET.
        /// </summary>
        public override eObjType objectType() => eObjType.OT_SCENARIO_NODE;

        protected override void BuildFieldMap()
        {
            // The base entries come first, then one entry per field in declaration order.
            base.BuildFieldMap();

            FieldMap.Add(new TBooleanField("bHCM2010TWSCPedClearanceTimeUserChanged", this));
            FieldMap.Add(new TBooleanField("bHCM2010TWSCPedWalkSpeedUserChanged", this));
            FieldMap.Add(new TBooleanField("bHCM6thTWSCPedClearanceTimeUserChanged", this));
            FieldMap.Add(new TBooleanField("bHCM6thTWSCPedWalkSpeedUserChanged", this));
            FieldMap.Add(new TBooleanField("bHCM7thTWSCPedClearanceTimeUserChanged", this));
            FieldMap.Add(new TBooleanField("bHCM7thTWSCPedWalkSpeedUserChanged", this));
            FieldMap.Add(new TIntegerField("circspeed", this));
            FieldMap.Add(new TDoubleField("dHCM2010TWSCPedClearanceTime", this));
            FieldMap.Add(new TDoubleField("dHCM2010TWSCPedWalkSpeed", this));
            FieldMap.Add(new TDoubleField("dHCM6thTWSCPedClearanceTime", this));
            FieldMap.Add(new TDoubleField("dHCM6thTWSCPedWalkSpeed", this));
            FieldMap.Add(new TDoubleField("dHCM7thTWSCPedClearanceTime", this));
            FieldMap.Add(new TDoubleField("dHCM7thTWSCPedWalkSpeed", this));
            FieldMap.Add(new TIntegerField("mControllerPatternNumber", this));
            FieldMap.Add(new TIntegerField("mControllerSplitNumber", this));
            // ushort fields use TWordField; the other types map as in the network scenario.
            FieldMap.Add(new TWordField("mCrosswalkElderlyPedPercent", this));
            FieldMap.Add(new TWordField("mCrosswalkUpgradeSlopePercent", this));
            FieldMap.Add(new TBooleanField("mHCM2010_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen", this));
            FieldMap.Add(new TBooleanField("mHCM2010PermittedProtectedFromSharedLaneConvertedToProtected", this));
            FieldMap.Add(new TBooleanField("mHCM2010TurningMovementVolumeAdjustmentsApprovedByUser", this));
            // Only the Approved spelling is mapped, so the Approaved properties add no second
            // entry.
            FieldMap.Add(new TBooleanField("mHCM2010UserApprovedIgnoreUTurns", this));
            FieldMap.Add(new TBooleanField("mHCM2010UserApprovedOverlapModification", this));
            FieldMap.Add(new TBooleanField("mHCM6th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen", this));
            FieldMap.Add(new TBooleanField("mHCM6thPermittedProtectedFromSharedLaneConvertedToProtected", this));
            FieldMap.Add(new TBooleanField("mHCM6thTurningMovementVolumeAdjustmentsApprovedByUser", this));
            FieldMap.Add(new TBooleanField("mHCM6thUserApprovedIgnoreUTurns", this));
            FieldMap.Add(new TBooleanField("mHCM6thUserApprovedOverlapModification", this));
            FieldMap.Add(new TBooleanField("mHCM7th_flagUserApprovedReducingPedGreenToBeLessThanMaxGreen", this));
            FieldMap.Add(new TBooleanField("mHCM7thPermittedProtectedFromSharedLaneConvertedToProtected", this));
            FieldMap.Add(new TBooleanField("mHCM7thTurningMovementVolumeAdjustmentsApprovedByUser", this));
            FieldMap.Add(new TBooleanField("mHCM7thUserApprovedIgnoreUTurns", this));
            FieldMap.Add(new TBooleanField("mHCM7thUserApprovedOverlapModification", this));
            FieldMap.Add(new TBooleanField("mHCMUseUpstreamSignal", this));
            FieldMap.Add(new TWordField("mNodeBicyclesSaturationFlowRate", this));
            FieldMap.Add(new TEnumSetField<ChangeEnumsSetEnum>("mNodeChangedFlags", this));
            FieldMap.Add(new TEnumSetField<ChangeEnumsSetEnum>("mNodeCurChanges", this));
            FieldMap.Add(new TWordField("mNodePedCrosswalkSpeed", this));
            FieldMap.Add(new TSingleField("mPortionPedsPushingButtonDiff", this));
            FieldMap.Add(new TSingleField("mSneakersPerCycleDiff", this));
            FieldMap.Add(new TEnumField<ControlTypeEnum>("mUnsigNodeType", this));
        }
    }
}
