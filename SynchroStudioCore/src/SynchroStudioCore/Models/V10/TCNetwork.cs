/*
 * Holds the legacy network in memory, moves it to and from a binary file, and keeps an undo list
 * of nodes. LoadFile checks the version tag and clears the network, then reads records one by one:
 * a 5-byte header with object type and size, then the record. The network reads its own record;
 * any other type goes to a constructor chosen from classrefs. Those constructors put themselves
 * into place (a node in nodes by its id, a lane group in its approach), while SetTimePlan and
 * SetTemplate take timing plans and templates. SaveFile writes the tag, then WriteToFile, whose
 * writeChildren emits strings, nodes and templates.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Models.V10
{
    // The legacy (V10) network: its own record (the network settings), then the nodes (each with its approaches and
    // lane groups; a signal writes its timing plan after the last node of the plan), then the detector templates.
    // LoadFile reads a file with a V4.0 to V10.1 tag, SaveFile writes one with the V10.1 tag.
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public class TCNetwork : TBaseClass
    {
        /// <summary>
        /// Size of detectTemplates.
        /// </summary>
        public const int MAX_DETECT_TEMPLATES = CoreNetwork.MAX_DETECT_TEMPLATES;

        // The classes of the object types, indexed by (object type - 2), as the file stores them.
        public static readonly Type[] classrefs =
        {
            typeof(TCNetwork), typeof(TCNode), typeof(TCLegacyIntersection), typeof(TCApproach), typeof(TCLaneGroup),
            typeof(TCLegacyBend), typeof(TCLegacySignal), typeof(TCLegacyUnsig), typeof(TCPhase), typeof(TCTimePlan),
            typeof(TCDetectTemplate)
        };

        public int mMaxNodeId;
        public short netCycle;
        public int minCycle;
        public short maxCycle;
        public int incrCycle;
        public short yellowTime;
        public short allRedTime;
        public short mingreen;
        public short mTravelSpeed;
        public eRefPos DefRefTo;
        public int mVehLength;
        [MarshalAs(UnmanagedType.I1)] public bool mIsMetric;
        public int DefLostTime10;
        public SIM_PlanControlTypeEnum mDefaultControl;
        public int DefaultDetectMax;
        public int DefaultDetectLast;
        public short DefaultMaxExt10;
        public short DefaultMinExt10;
        public short DefaultTimeBefore;
        public short DefaultTimeToReduce;
        public short DefaultWalk;
        public short DefaultDontWalk;
        public int OldUsePercentile;
        public short DefHV;
        public short mDefaultPeakHourFactor;
        public short DefPeds;
        public int DefWidth;
        public short mBaseSaturationFlowRate;
        [MarshalAs(UnmanagedType.I1)] public bool mAttachedDXFOld;
        [MarshalAs(UnmanagedType.I1)] public bool mAttachedDXF;
        public int aclLinkOld;
        public SynchroColor crNode;
        public SynchroColor crNodeU;
        public int crMapBackOld;
        public int htNames;
        public int aclNamesOld;
        [MarshalAs(UnmanagedType.I1)] public bool bShowNames;
        public int widLink;
        public int mInrtersectionRadius;
        public int radIntU;
        public short mTimeSpaceHorzScale;
        public short mTimeSpaceVertScale;
        public eTSPercent TSPercent;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public SynchroColor[] crTSFlow = new SynchroColor[6];
        public int mFeetPer4Points;
        public int mNetMinX;
        public int mNetMaxX;
        public int mNetMinY;
        public int mNetMaxY;
        public PointInfo mNetworkScreenPoint;
        public int mSampleFileFlag;
        public int dataCurPage;
        public short dataTime;
        public short dataTimeFrom;
        public short dataTimeTo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string dataDOW = string.Empty;
        public sListByEnum dataListBy;
        public short dataPercentile;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public SIM_ReportType_FixedActuated dataTiming = string.Empty;
        public short minSplitThru;
        public short minSplit;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string mNetworkCurZone = string.Empty;
        public short defgrowth;
        public short TSShowOptions;
        /// <summary>
        /// LoadFile sets this to the tag's version after all records are read, overriding what the
        /// network record held; SaveFile sets it to 101 before writing.
        /// </summary>
        public int mNetworkFileVersion;
        public short DefNumPeds;
        [MarshalAs(UnmanagedType.I1)] public bool ver32;
        [MarshalAs(UnmanagedType.I1)] public bool bMOEsCalced40;
        public int coBefore10;
        public int coDuration10;
        public int dataDateDisp;
        public int dataTimeDisp;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public short[] defSpeed = new short[4];
        [MarshalAs(UnmanagedType.I1)] public bool defNoRTOR;
        [MarshalAs(UnmanagedType.I1)] public bool defPedPhases;
        public short defRefPhase;
        [MarshalAs(UnmanagedType.I1)] public bool defSwappable;
        [MarshalAs(UnmanagedType.I1)] public bool bLoadRecalcNeeded40;
        public SIM_MainStreetOrientationEnum mDefaultMainStreetOrientation;
        /// <summary>
        /// 54 one-byte entries indexed [main street orientation, approach id - 1, movement];
        /// TCNode.GetMovementPhaseId reads it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 54, ArraySubType = UnmanagedType.U1)] public DirectionEnum[,,] mTemplateMovementPhaseIds = new DirectionEnum[2, 9, 3];
        public int aclDiagOld;
        public int htDiagNames;
        public int lenArrows;
        public eGridInfo mMapNodeInfoType;
        public eTextType mMapDiagramType;
        public double mPedSpeed;
        [MarshalAs(UnmanagedType.I1)] public bool bLoadRecalcNeededUnused;
        public double dataDate;
        public double dataDateFrom;
        public double dataDateTo;
        public double bmpPixelScale;
        public double bmpWorldScale;
        public TPoint bmpPtPixels;
        public TPoint bmpPtWorld;
        public int printerMem;
        [MarshalAs(UnmanagedType.I1)] public bool mAttachedBitmapOld;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string mNetBmpFilename = string.Empty;
        public SynchroColor crNames;
        public SynchroColor crLink;
        public SynchroColor crDiag;
        public int mAnalysisPeriodMins;
        public int refCycle;
        [MarshalAs(UnmanagedType.I1)] public bool defInhibit;
        public eYieldPoint defYield;
        public int defLostTimeAdjust;
        public int defCross;
        public int defTaper;
        public int mDefEnterBlockedIntersection;
        public float mHeavyVehLenCoeffAdd;
        public float mCriticalGapDiff;
        public float mFollowUpTimeDiff;
        public float mFollowUpTimeDiff_shared;
        public float mStopThresholdSpeedDiff;
        public float mCriticalMergeGapDiff;
        [MarshalAs(UnmanagedType.I1)] public bool FTimeTrackerDisabled;
        public int mHCM2010IterationNumberDiff;
        public float mHCM2010DecelerationRateDiff;
        public float mHCM2010AccelerationRateDiff;
        public float mHCM2010DistBetweenStoredVehDiff;
        public float mLeftTurnEquivalencyFactorDiff;
        public float mRightTurnEquivalencyFactorDiff;
        public float mHeavyVehEquivalencyFactorDiff;
        public int mQueueLengthPercentileDiff;
        public float mEmissionsImperialCO;
        public float mEmissionsImperialNOX;
        public float mEmissionsImperialVOC;
        public float mEmissionsMetricCO;
        public float mEmissionsMetricNOX;
        public float mEmissionsMetricVOC;
        public int DefaultPhaseWeightDelay;
        [MarshalAs(UnmanagedType.I1)] public bool mUseBaseSatFlowRate;
        [MarshalAs(UnmanagedType.I1)] public bool bDefaultCBD;
        [MarshalAs(UnmanagedType.I1)] public bool bDefaultAdjParking;
        [MarshalAs(UnmanagedType.I1)] public bool bDistReport;
        [MarshalAs(UnmanagedType.I1)] public bool bImpacted;
        [MarshalAs(UnmanagedType.I1)] public bool bScenarioInclude;
        public int mHCM6thIterationNumberDiff;
        public float mHCM6thDecelerationRateDiff;
        public float mHCM6thAccelerationRateDiff;
        public float mHCM6thDistBetweenStoredVehDiff;
        public float mHCM6thLeftTurnEquivalencyFactorDiff;
        public float mHCM6thRightTurnEquivalencyFactorDiff;
        public float mHCM6thHeavyVehEquivalencyFactorDiff;
        public int mHCM6thQueueLengthPercentileDiff;
        public int FTIAFutureYears;
        public float FTIAGrowthRate;
        /// <summary>
        /// EndMarker returns this field's name. ReadStrings reads the four strings below and
        /// writeChildren writes them first, in this order, and StringSizeOf counts them.
        /// </summary>
        public int endMark;
        public string FileDesc = string.Empty;
        public string analyst = string.Empty;
        public string altern = string.Empty;
        public string TIAXML = string.Empty;
        public BingRegion[] BingRegions = new BingRegion[10];
        /// <summary>
        /// IsBingAnchorValid checks this anchor.
        /// </summary>
        public LatLon saveBingAnchorLatLon;
        public TPoint saveBingAnchorPoint;

        /// <summary>
        /// Indexed by node id, with room for id MAX_NODE_ID; writeChildren does not write slot 0.
        /// </summary>
        public TCNode[] nodes = new TCNode[GrapHelpUnitUnit.MAX_NODE_ID + 1];
        /// <summary>
        /// SetTemplate fills these slots in file order; mDetectTemplatesNumber counts up to the
        /// last used slot.
        /// </summary>
        public TCDetectTemplate[] detectTemplates = new TCDetectTemplate[MAX_DETECT_TEMPLATES];
        public SimBackObjList mNetBackObjList;

        // The timing plan read last: the phases that follow it in the file belong to it.
        internal TCTimePlan lastTimePlan;

        /// <summary>
        /// Passed to each DBufferedFile that LoadFile and SaveFile open.
        /// </summary>
        private readonly SynchroProjectModel FProjectModel;

        /// <summary>
        /// The network is the root, so it has no owner, no network and id 0.
        /// </summary>
        public TCNetwork(SynchroProjectModel aProjectModel) : base((TBaseClass)null, (TBaseClass)null, 0)
        {
            FProjectModel = aProjectModel;
            mNetBackObjList = new SimBackObjList(aProjectModel);
        }

        public override eObjType objectType()
        {
            return eObjType.OT_NET;
        }

        public override string EndMarker()
        {
            return nameof(endMark);
        }

        /// <summary>
        /// A fixed 2 per string for the four strings, plus their character lengths; TCNode uses the
        /// same rule for its description.
        /// </summary>
        public override int StringSizeOf()
        {
            return 8 + FileDesc.Length + analyst.Length + altern.Length + TIAXML.Length;
        }

        /// <summary>
        /// Frees every node and template and resets the strings and the node count. The other
        /// settings keep their values until the next network record is read over them, and the undo
        /// list is not touched.
        /// </summary>
        public override void clear()
        {
            for (int i = 0; i < nodes.Length; i++)
            {
                DelphiFunctions.FreeAndNil(ref nodes[i]);
            }
            for (int i = 0; i < detectTemplates.Length; i++)
            {
                DelphiFunctions.FreeAndNil(ref detectTemplates[i]);
            }
            lastTimePlan = null;
            mMaxNodeId = 0;
            FileDesc = string.Empty;
            analyst = string.Empty;
            altern = string.Empty;
            TIAXML = string.Empty;
        }

        public TCNode NetNode(int node_id)
        {
            // Null for a negative id, an id beyond the array or an empty slot.
            return node_id >= 0 && node_id < nodes.Length ? nodes[node_id] : null;
        }

        // A detector template read from the file takes the first free slot.
        public void SetTemplate(TCDetectTemplate template)
        {
            // IndexOf finds the first empty slot; when all MAX_DETECT_TEMPLATES slots are full,
            // the template is not stored.
            int i = Array.IndexOf(detectTemplates, null);
            if (i >= 0)
            {
                detectTemplates[i] = template;
            }
        }

        // A timing plan read from the file serves the signals that its node list names.
        public void SetTimePlan(TCTimePlan plan)
        {
            // plan must not be null, and it also becomes lastTimePlan. Only nodes that are
            // TCLegacySignal get the plan; missing ids or ids of other node types are skipped, and
            // so are counts beyond FNodeIDs.
            lastTimePlan = plan;
            for (int i = 0; i < plan.FNodeCount && i < plan.FNodeIDs.Length; i++)
            {
                if (NetNode(plan.FNodeIDs[i]) is TCLegacySignal signal)
                {
                    signal.mSignalTimePlan = plan;
                }
            }
        }

        // Undo of edits made on the legacy model: BeginTrans opens a transaction, SaveForUndo keeps a copy of each node
        // before it changes (once per transaction), EndTrans closes it and Undo puts the copies of the last one back.
        private readonly System.Collections.Generic.List<System.Collections.Generic.List<TCNode>> FUndoTransactions = new();
        /// <summary>
        /// Nesting depth of BeginTrans calls. Only the outermost call can open an undo list, so
        /// calling BeginTrans(true) twice gives depth 2 and one list.
        /// </summary>
        private int FTransLevel;

        public void BeginTrans(bool bUndo)
        {
            // The depth goes up even when bUndo is false.
            if (FTransLevel++ == 0 && bUndo)
            {
                FUndoTransactions.Add(new System.Collections.Generic.List<TCNode>());
            }
        }

        /// <summary>
        /// flags are not used; this behaves the same as EndTrans().
        /// </summary>
        public void EndTrans(SetOf<EFlagsEnum> flags)
        {
            EndTrans();
        }

        public void EndTrans()
        {
            // The depth never goes below 0. Closing does not remove the list, so a transaction
            // that saved nothing still counts as one step for Undo.
            if (FTransLevel > 0)
            {
                FTransLevel--;
            }
        }

        public void SaveForUndo(TCNode node)
        {
            // Nothing is kept outside a transaction or before any undo list exists. If the open
            // transaction was begun without undo, the copy goes into the latest list of an earlier
            // transaction.
            if (FTransLevel == 0 || FUndoTransactions.Count == 0)
            {
                return;
            }
            var saved = FUndoTransactions[FUndoTransactions.Count - 1];
            // Only the first copy of a node per list is kept, so Undo puts back the state from
            // before the first change.
            if (!saved.Exists(n => n.mNodeId == node.mNodeId))
            {
                // The copy is owned by this network and built through TCNode.Duplicate.
                saved.Add(node.Duplicate(this));
            }
        }

        public bool Undo()
        {
            if (FUndoTransactions.Count == 0)
            {
                return false;
            }
            // Each copy goes back into nodes by its id, replacing the changed node; nodes without
            // a copy are not touched. The list is then dropped, so repeated calls step back
            // through earlier transactions.
            foreach (TCNode node in FUndoTransactions[FUndoTransactions.Count - 1])
            {
                nodes[node.mNodeId] = node;
            }
            FUndoTransactions.RemoveAt(FUndoTransactions.Count - 1);
            return true;
        }

        // Distance units in a kilometre or a mile, as the program's network counts them.
        public int MetricCoeff()
        {
            return mIsMetric ? 1000 : 5280;
        }

        /// <summary>
        /// Index of the last used slot plus one, with gaps counted: slots 0, 1 and 3 in use give 4,
        /// and no slots in use give 0.
        /// </summary>
        public int mDetectTemplatesNumber => Array.FindLastIndex(detectTemplates, t => t != null) + 1;

        // The anchor is valid when it was set (a real latitude/longitude, not the origin).
        public bool IsBingAnchorValid()
        {
            // (0, 0) counts as unset, and (91, 10) fails the range check.
            return (saveBingAnchorLatLon.Latitude != 0 || saveBingAnchorLatLon.Longitude != 0)
                && Math.Abs(saveBingAnchorLatLon.Latitude) <= 90 && Math.Abs(saveBingAnchorLatLon.Longitude) <= 180;
        }

        /// <summary>
        /// An exact string match. The returned number is the version times ten (10.1 as 101), and 0
        /// means an unknown tag.
        /// </summary>
        private static int FileVersionOfTag(string aTag)
        {
            if (aTag == GrapHelpUnitUnit.SIM_FILE_VERSION_4_TAG) return 40;
            if (aTag == GrapHelpUnitUnit.SIM_FILE_VERSION_6_TAG) return 60;
            if (aTag == GrapHelpUnitUnit.SIM_FILE_VERSION_7_TAG) return 70;
            if (aTag == GrapHelpUnitUnit.SIM_FILE_VERSION_9_TAG) return 90;
            if (aTag == GrapHelpUnitUnit.SIM_FILE_VERSION_9_1_TAG) return 91;
            if (aTag == GrapHelpUnitUnit.SIM_FILE_VERSION_10_1_TAG) return 101;
            return 0;
        }

        /// <summary>
        /// Must follow the order that writeChildren uses.
        /// </summary>
        private void ReadStrings(DBufferedFile bf)
        {
            bf.ReadString(ref FileDesc);
            bf.ReadString(ref analyst);
            bf.ReadString(ref altern);
            bf.ReadString(ref TIAXML);
        }

        /// <summary>
        /// Writes the strings, then each node from id 1 up (each node writes its own approaches),
        /// then the detector templates, so on reading the templates come after all nodes.
        /// </summary>
        public override void writeChildren(DBufferedFile bf)
        {
            bf.WriteStr(FileDesc);
            bf.WriteStr(analyst);
            bf.WriteStr(altern);
            bf.WriteStr(TIAXML);
            for (int i = 1; i < nodes.Length; i++)
            {
                nodes[i]?.WriteToFile(bf);
            }
            for (int i = 0; i < detectTemplates.Length; i++)
            {
                detectTemplates[i]?.WriteToFile(bf);
            }
        }

        // Reads a legacy file; the value is the file version (40 .. 101).
        public Result<int> LoadFile(string aFileName)
        {
            var bf = new DBufferedFile(FProjectModel);
            try
            {
                if (bf.OpenRead(aFileName) != 0)
                {
                    return Result.Fail<int>("File read error.");
                }
                string tag = string.Empty;
                bf.ReadString(ref tag);
                int version = FileVersionOfTag(tag);
                if (version == 0)
                {
                    return Result.Fail<int>("Unrecognized file format.");
                }
                // Cleared only after the tag checks out, so an unknown tag leaves the current
                // network as it was; a failure later on leaves a partly read network.
                clear();
                byte[] header = new byte[5];
                // Stops when fewer than 5 header bytes remain, which is the normal end of the
                // file.
                while (bf.Read(ref header, 5) == 5)
                {
                    var objType = (eObjType)header[0];
                    // Byte 0 is the object type, and bytes 1-2 are the record size as a 16-bit
                    // integer in the machine's byte order; bytes 3-4 are read but not used here.
                    int size = BitConverter.ToInt16(header, 1);
                    if (objType == eObjType.OT_NET)
                    {
                        // The network's own record, followed by its four strings.
                        CreateFromFileInherited(this, bf, size);
                        ReadStrings(bf);
                    }
                    else if ((int)objType - 2 > 0 && (int)objType - 2 < classrefs.Length)
                    {
                        // Index 0 (the network) is handled above, so only types that map to
                        // entries 1..10 get here. The new object is not kept here; its constructor
                        // has to register itself.
                        classrefs[(int)objType - 2]
                            .GetConstructor(new[] { typeof(TBaseClass), typeof(DBufferedFile), typeof(int) })
                            .Invoke(new object[] { this, bf, size });
                    }
                    else
                    {
                        // An unknown object type fails the whole load.
                        return Result.Fail<int>("File Read Error.");
                    }
                }
                mNetworkFileVersion = version;
                return Result.Ok(version);
            }
            catch (Exception)
            {
                // Any exception while reading ends as the same failure, and the file is closed in
                // finally either way.
                return Result.Fail<int>("File Read Error.");
            }
            finally
            {
                bf.Dispose();
            }
        }

        // Writes the network as a V10.1 file (the TIA data goes in as aXmlData); the old file is kept as a backup.
        public Result SaveFile(string fname, string origName, bool bAllowBackup, int aFileType, string aXmlData)
        {
            // The backup is made before the new file is opened and overwrites any earlier backup;
            // it stays even if the write then fails.
            if (bAllowBackup && File.Exists(fname))
            {
                File.Copy(fname, GrapHelpUnitUnit.MakeBackupName(fname), true);
            }
            var bf = new DBufferedFile(FProjectModel);
            try
            {
                if (bf.OpenWrite(fname) != 0)
                {
                    return Result.Fail("File '" + fname + "' could not be opened or created.");
                }
                // Set before writing so the given TIA data is what goes into the file; null is
                // written as empty.
                TIAXML = aXmlData ?? string.Empty;
                mNetworkFileVersion = 101;
                bf.WriteStr(GrapHelpUnitUnit.SIM_FILE_VERSION_10_1_TAG);
                // WriteToFile writes the network record and then, through writeChildren,
                // everything else.
                WriteToFile(bf);
                return Result.Ok();
            }
            catch (IOException)
            {
                // Only an IOException becomes a failure result; other exceptions propagate after
                // the file is closed.
                return Result.Fail("File Write Error " + fname);
            }
            finally
            {
                bf.Dispose();
            }
        }
    }
}
