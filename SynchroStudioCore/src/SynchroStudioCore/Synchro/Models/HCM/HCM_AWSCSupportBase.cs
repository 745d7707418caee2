/*
 * Builds the input of an HCM all-way-stop engine from a Synchro node and checks whether a node is
 * an all-way stop. The edition's input struct arrives boxed, so one builder serves every edition:
 * fields are read and written by name through reflection, and a missing name throws. Allocate must
 * run first to size every fixed array from its MarshalAs SizeConst. Initialize then fills the
 * node, each approach with entry lanes, and each movement of that approach. Nested structs come
 * back as boxed copies, so each one is written back into its parent after it is filled.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

// The input builder of the HCM all-way-stop engines (AWSC_HCM2010/6th/7th, HCM_AllWayStopControl), shared
// by HCM2010_AWSCSupport, HCM6th_AWSCSupport and HCM7th_AWSCSupport. The three editions' HCM*_AWSC_IN
// structs carry the same field names, so the builder fills them by name: the node (analysis period, node
// type), each approach that has lanes (record name such as "EB", lanes, sign control, the opposing and
// conflicting approaches and their lanes) and each of its movements (record name such as "EBL", lanes,
// volume, peak hour factor, growth, shared code, destination), as
// HCM7th_TWSCSupport.InitializeIntersectionData does for the two-way stop.
namespace SynchroStudioCore.Synchro.Models.HCM
{
    public abstract class HCM_AWSCSupportBase
    {
        // An all-way stop: an unsignalized node (not a roundabout) whose approaches all stop.
        public static bool IsCurrentIntersectionAllWayStop(CoreNode node)
        {
            // A node that is not a CoreUnsig, or that is a roundabout, is never treated as an
            // all-way stop.
            if (!(node is CoreUnsig unsig) || unsig.GetControlType() == ControlTypeEnum.CIRCLE_CONTROLLER_TYPE)
            {
                return false;
            }
            // An explicit all-way type returns true at once, without looking at the sign control
            // of the approaches.
            if (unsig.UNS_IntType == eUnsigType.uAllWay)
            {
                return true;
            }
            // Otherwise every approach with lanes must be a stop; a node with no laned approach
            // gives false.
            int legs = 0;
            for (int i = 1; i <= 9; i++)
            {
                CoreApproach app = node.mApproachs[i];
                if (app == null || app.ApproachLanesNumber() <= 0)
                {
                    continue;
                }
                legs++;
                if (app.approachScenario.mApproachUnsigType != SIM_UnsigAproachType.UNSIGNAL_STOP)
                {
                    return false;
                }
            }
            return legs > 0;
        }

        // Fills the boxed HCM*_AWSC_IN and returns the lanes of the node (0: no movement to analyse).
        protected static int Initialize(object awscIn, CoreNode node)
        {
            // Allocate must come first: without it the arrays read at 77 and 95 and the char
            // arrays cleared by SetName are not sized.
            Allocate(awscIn);
            Set(awscIn, "concernedIntersectionID", node.mNodeId);
            // For a struct field this is a boxed copy, so the edits below reach awscIn only
            // through the write-back at 127.
            object inter = Get(awscIn, "IntersectionInformation");
            CoreNetwork net = node.mNodeNet as CoreNetwork;
            // This falls back to 15 minutes when the node has no network or scenario; Set converts
            // the double to the field's type.
            Set(inter, "lenghtOfAnalysisPeriod", (double)(net?.networkScenario?.mAnalysisPeriodMins ?? 15));
            Set(inter, "nodeType", 2); // all-way stop (HcmTypeCode.AWSC)
            Set(inter, "controlDelay_intersection", -1.0); // -1 for a dash
            var approaches = (Array)Get(inter, "approachesAtIntersection");
            int count = 0, laneCount = 0;
            // Filled approaches are packed from slot 0, so count is both the next slot and the
            // approach total. Approaches beyond the array's length are left out.
            for (int i = 1; i <= 9 && count < approaches.Length; i++)
            {
                CoreApproach app = node.mApproachs[i];
                // EntryLanes leaves out a free channelized right turn, so an approach that has
                // only such a lane is skipped.
                int lanes = app == null ? 0 : EntryLanes(app);
                if (lanes <= 0)
                {
                    continue;
                }
                object a = approaches.GetValue(count);
                Set(a, "numberOfLanes", lanes);
                Set(a, "controlDelay_approach", -1.0);
                // Approach ids run from 1 to 9, hence the index i - 1 into the labels.
                SetName(a, "recordName", CoreApproach.APPROACH_WORLD_POINT_LABELS[i - 1]);
                Set(a, "signControl", (int)app.approachScenario.mApproachUnsigType);
                // SetNeighbour leaves both fields at their allocated zeros when the neighbour is
                // missing or has no entry lanes.
                SetNeighbour(node, a, node.FindClassicThruApproachId(i), "numberOfLanes_Opposing", "ApproachRecordName_Opposing");
                SetNeighbour(node, a, node.NextCwApproachId(i), "numberOfLanes_ConflictingLeft", "ApproachRecordName_conflictingLeft");
                SetNeighbour(node, a, node.NextCcwApproachId(i), "numberOfLanes_ConflictingRight", "ApproachRecordName_conflictingRight");
                var movements = (Array)Get(a, "movementsAtIntersection");
                int m = 0;
                for (DirectionEnum d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2 && m < movements.Length; d++)
                {
                    CoreLaneGroup lg = app.lngrps[(int)d];
                    // This growth-adjusted volume only decides whether the group is included. A
                    // group with no lanes still becomes a movement if it carries volume.
                    int volume = lg?.GetVolSpec(new SetOf<sVolAdjustsEnum> { sVolAdjustsEnum.VOL_ADJ_GROWTH }) ?? 0;
                    if (lg == null || (lg.mLaneGroupLanesNumber <= 0 && volume <= 0) || IsFreeRight(app, d))
                    {
                        continue;
                    }
                    object mv = movements.GetValue(m);
                    SetName(mv, "recordName", CoreApproach.MovementName(i, d));
                    Set(mv, "numberOfLanes", lg.mLaneGroupLanesNumber);
                    Set(mv, "volume", lg.laneGroupScenario.mLaneGroupVolume);
                    // Factors are held as percent: a stored 92 goes to the engine as 0.92; growth
                    // at 110 is scaled the same way.
                    Set(mv, "peakHourFactor", lg.GetPeakHourFactor() / 100.0);
                    Set(mv, "growthRate", lg.laneGroupScenario.growthFactor / 100.0);
                    Set(mv, "sharedCode", SharedCode(app, d));
                    // The share percentage is sent only when the group is shared with the main
                    // movement; otherwise it is 0.
                    Set(mv, "trafficInSharedLane", app.LaneGroupIsSharedWithMain(d) ? (double)CoreApproach.OverridableToInt(lg.laneGroupScenario.FPercShared) : 0.0);
                    Set(mv, "destinationNode", lg.mDestinationNodeId);
                    // The destination name is set only for ids 1 to 9; any other id leaves the
                    // cleared char array empty.
                    if (lg.mDestinationApproachId >= 1 && lg.mDestinationApproachId <= 9)
                    {
                        SetName(mv, "destinationApproachRecordName", CoreApproach.APPROACH_WORLD_POINT_LABELS[lg.mDestinationApproachId - 1]);
                    }
                    // The movement is a boxed copy and must be stored back into the array, as the
                    // approach is at 122.
                    movements.SetValue(mv, m);
                    m++;
                }
                Set(a, "numberOfMovements", m);
                approaches.SetValue(a, count);
                count++;
                // An approach counts its lanes only if it produced at least one movement, so a
                // return of 0 means nothing to analyse.
                laneCount += m > 0 ? lanes : 0;
            }
            Set(inter, "numberOfApproaches", count);
            Set(awscIn, "IntersectionInformation", inter);
            return laneCount;
        }

        private static bool IsFreeRight(CoreApproach app, DirectionEnum d)
        {
            return (d == DirectionEnum.LN_RIGHT_TURN || d == DirectionEnum.LN_RIGHT_TURN_2) && app.mRightChannelType == 2; // RT_CHANNELIZED_FREE
        }

        private static int EntryLanes(CoreApproach app)
        {
            int lanes = 0;
            for (DirectionEnum d = DirectionEnum.LN_U_TURN; d <= DirectionEnum.LN_RIGHT_TURN_2; d++)
            {
                if (app.lngrps[(int)d] != null && !IsFreeRight(app, d))
                {
                    lanes += app.lngrps[(int)d].mLaneGroupLanesNumber;
                }
            }
            return lanes;
        }

        private static void SetNeighbour(CoreNode node, object approach, int id, string lanesField, string nameField)
        {
            // An id outside 1 to 9, such as 0 for no neighbour, is treated as missing.
            CoreApproach app = id >= 1 && id <= 9 ? node.mApproachs[id] : null;
            if (app == null || EntryLanes(app) <= 0)
            {
                return;
            }
            Set(approach, lanesField, EntryLanes(app));
            SetName(approach, nameField, CoreApproach.APPROACH_WORLD_POINT_LABELS[id - 1]);
        }

        // Bit 1: shared with the movement on the left, bit 2: with the one on the right, when the neighbour that
        // Synchro's sharing table names is shared by the settings (as HCM7th_TWSCSupport.GetSharedCode).
        private static int SharedCode(CoreApproach app, DirectionEnum d)
        {
            DirectionEnum right = DirectionEnum.LN_NONE, left = DirectionEnum.LN_NONE;
            app.GetShareDirections(d, ref right, ref left);
            int code = 0;
            // Both neighbours shared gives 1 + 2 = 3.
            if (left != DirectionEnum.LN_NONE && app.lngrps[(int)left] != null && app.lngrps[(int)left].mIsSharedBySettings)
            {
                code = 1;
            }
            if (right != DirectionEnum.LN_NONE && app.lngrps[(int)right] != null && app.lngrps[(int)right].mIsSharedBySettings)
            {
                code += 2;
            }
            return code;
        }

        private static FieldInfo Field(object box, string name)
        {
            // A field name the edition's struct lacks throws MissingFieldException, naming both
            // the struct and the field.
            return box.GetType().GetField(name) ?? throw new MissingFieldException(box.GetType().Name, name);
        }

        private static object Get(object box, string name) => Field(box, name).GetValue(box);

        private static void Set(object box, string name, object value)
        {
            FieldInfo f = Field(box, name);
            // Mismatched types are converted, for example the int 2 into a double field.
            // Convert.ChangeType throws when no conversion exists.
            f.SetValue(box, f.FieldType == value.GetType() ? value : Convert.ChangeType(value, f.FieldType));
        }

        private static void SetName(object box, string name, string text)
        {
            // The array is written in place, so no write-back is needed. Previous text is cleared
            // first.
            var chars = (sbyte[])Get(box, name);
            Array.Clear(chars);
            // One slot is always kept for a zero terminator: with NUM_5 slots at most 4 characters
            // fit, so "EBL" fits whole.
            for (int i = 0; i < text.Length && i < chars.Length - 1; i++)
            {
                // Each char is cast to sbyte, which keeps only its low byte.
                chars[i] = (sbyte)text[i];
            }
        }

        // Gives every fixed-size array of the struct (and of the structs in it) its marshalled size, as the
        // engine's C layout wants.
        internal static void Allocate(object box)
        {
            foreach (FieldInfo f in box.GetType().GetFields())
            {
                if (f.FieldType.IsArray)
                {
                    var ma = f.GetCustomAttribute<MarshalAsAttribute>();
                    // An array field without MarshalAs gets length 0.
                    int size = ma?.SizeConst ?? 0;
                    Type element = f.FieldType.GetElementType();
                    Array array = Array.CreateInstance(element, size);
                    // Arrays of primitives stay zero-filled. Each struct element is allocated
                    // recursively, so its own arrays get sized too.
                    if (IsStruct(element))
                    {
                        for (int i = 0; i < size; i++)
                        {
                            object e = Activator.CreateInstance(element);
                            Allocate(e);
                            array.SetValue(e, i);
                        }
                    }
                    f.SetValue(box, array);
                }
                else if (IsStruct(f.FieldType))
                {
                    // A nested struct field gets a fresh instance, allocated recursively, then set
                    // on the boxed parent.
                    object inner = Activator.CreateInstance(f.FieldType);
                    Allocate(inner);
                    f.SetValue(box, inner);
                }
            }
        }

        /// <summary>
        /// Primitives and enums are value types too, but they have no fields that need allocating.
        /// </summary>
        private static bool IsStruct(Type t) => t.IsValueType && !t.IsPrimitive && !t.IsEnum;
    }
}
