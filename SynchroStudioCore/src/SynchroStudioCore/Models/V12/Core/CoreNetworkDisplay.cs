/*
 * Holds the network's drawing, report and default-value fields and registers them by name in
 * FieldMap. Each field is registered through a typed field object bound to this network: integer,
 * boolean, single, small integer, enum, enum set, string or record. Because every name comes from
 * nameof, renaming a field also renames its map entry. BuildDisplayFieldMap maps only the names it
 * lists, so a new field here must also be added to the matching list to reach FieldMap.
 */
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.MappedFields.Types;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Models.V12.Core
{
    // The network's drawing, report and default-value settings (as the V10 network held them).
    public partial class CoreNetwork
    {
        /// <summary>
        /// Starts at 12 in every new network object, while the other integer fields here start at
        /// 0.
        /// </summary>
        public int DefWidth = 12;
        public int widLink;
        /// <summary>
        /// NodeInPoint uses this as its pick radius only when it is positive; at 0 it falls back to
        /// 10 in a metric network or 30 otherwise.
        /// </summary>
        public int mInrtersectionRadius;
        public int radIntU;
        public int htNames;
        public int htDiagNames;
        public int lenArrows;
        public int mFeetPer4Points;
        public PointInfo mNetworkScreenPoint;
        public short mTimeSpaceHorzScale;
        public short mTimeSpaceVertScale;
        public eTSPercent TSPercent;
        /// <summary>
        /// Starts as an empty set; SaveCommonSettings assigns this same value to the project's
        /// other scenarios.
        /// </summary>
        public SetOf<sTSSetOptsEnum> TSShowOptions = new SetOf<sTSSetOptsEnum>();
        /// <summary>
        /// Six flow colours. SaveCommonSettings gives each other scenario a cloned array, so
        /// replacing a slot in one scenario's array leaves the others as they were.
        /// </summary>
        public SynchroColor[] crTSFlow = new SynchroColor[6];
        public SynchroColor crNode;
        public SynchroColor crNodeU;
        public SynchroColor crNames;
        public SynchroColor crLink;
        public SynchroColor crDiag;
        public bool bShowNames;
        public int mNetworkFileVersion;
        public int coBefore10;
        public int coDuration10;
        public bool defNoRTOR;
        public bool defInhibit;
        public eYieldPoint defYield;
        public int defLostTimeAdjust;
        public int defCross;
        public int defTaper;
        public int mDefEnterBlockedIntersection;
        public SIM_MainStreetOrientationEnum mDefaultMainStreetOrientation;
        public eGridInfo mMapNodeInfoType;
        public eGridInfo mMapLinkInfoType;
        public eTextType mMapDiagramType;
        public int refCycle;
        public int printerMem;
        public int dataCurPage;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string mNetBmpFilename = string.Empty;
        public float mEmissionsImperialCO;
        public float mEmissionsImperialNOX;
        public float mEmissionsImperialVOC;
        public float mEmissionsMetricCO;
        public float mEmissionsMetricNOX;
        public float mEmissionsMetricVOC;
        public int DefaultPhaseWeightDelay;
        public bool bDefaultCBD;
        public bool bDefaultAdjParking;
        public bool bDistReport;
        /// <summary>
        /// The only boolean in this part that starts true.
        /// </summary>
        public bool bScenarioInclude = true;
        public bool bImpacted;
        public int mCAVProportion;

        private void BuildDisplayFieldMap()
        {
            // Every name in this list is mapped as TIntegerField, so moving a name to another list
            // changes the type its value is mapped with.
            foreach (string name in new[] { nameof(DefWidth), nameof(widLink), nameof(mInrtersectionRadius), nameof(radIntU), nameof(htNames),
                nameof(htDiagNames), nameof(lenArrows), nameof(mFeetPer4Points), nameof(mNetworkFileVersion), nameof(coBefore10), nameof(coDuration10),
                nameof(defLostTimeAdjust), nameof(defCross), nameof(defTaper), nameof(mDefEnterBlockedIntersection), nameof(refCycle),
                nameof(printerMem), nameof(dataCurPage), nameof(DefaultPhaseWeightDelay), nameof(mCAVProportion) })
            {
                FieldMap.Add(new TIntegerField(name, this));
            }
            foreach (string name in new[] { nameof(bShowNames), nameof(defNoRTOR), nameof(defInhibit), nameof(bDefaultCBD), nameof(bDefaultAdjParking),
                nameof(bDistReport), nameof(bScenarioInclude), nameof(bImpacted) })
            {
                FieldMap.Add(new TBooleanField(name, this));
            }
            foreach (string name in new[] { nameof(mEmissionsImperialCO), nameof(mEmissionsImperialNOX), nameof(mEmissionsImperialVOC),
                nameof(mEmissionsMetricCO), nameof(mEmissionsMetricNOX), nameof(mEmissionsMetricVOC) })
            {
                FieldMap.Add(new TSingleField(name, this));
            }
            FieldMap.Add(new TSmallIntField(nameof(mTimeSpaceHorzScale), this));
            FieldMap.Add(new TSmallIntField(nameof(mTimeSpaceVertScale), this));
            FieldMap.Add(new TEnumField<eTSPercent>(nameof(TSPercent), this));
            FieldMap.Add(new TEnumSetField<sTSSetOptsEnum>(nameof(TSShowOptions), this));
            FieldMap.Add(new TEnumField<eYieldPoint>(nameof(defYield), this));
            FieldMap.Add(new TEnumField<SIM_MainStreetOrientationEnum>(nameof(mDefaultMainStreetOrientation), this));
            FieldMap.Add(new TEnumField<eGridInfo>(nameof(mMapNodeInfoType), this));
            FieldMap.Add(new TEnumField<eGridInfo>(nameof(mMapLinkInfoType), this));
            FieldMap.Add(new TEnumField<eTextType>(nameof(mMapDiagramType), this));
            FieldMap.Add(new TStringField(nameof(mNetBmpFilename), this));
            // The record is added to FieldMap first. Its x, y and z members are then mapped as
            // integers over pt.Value, the record's own value, not over the network.
            var pt = new TRecordField(nameof(mNetworkScreenPoint), this);
            FieldMap.Add(pt);
            pt.Add(new TIntegerField("x", pt.Value));
            pt.Add(new TIntegerField("y", pt.Value));
            pt.Add(new TIntegerField("z", pt.Value));
        }
    }
}
