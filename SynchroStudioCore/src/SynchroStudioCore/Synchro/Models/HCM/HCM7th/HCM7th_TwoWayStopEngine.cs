using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Structs;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th.Structs;

// The two-way-stop engine that HCM2010/6th/7thTWSCSupportUnit.HCM_TwoWayStopControl call, made of the engine
// steps of Module1 (SynchroStudioCore): the maker's native TWSC_HCM2010/6th/7th cannot be had. On Linux the stand-in libraries
// libTWSC_HCM*.so (stubs/HcmNativeEngines/twsc_hcm.c) take the call and hand it to this engine, which registers
// itself with them when this assembly is loaded (on Windows nothing is done). Run reads the approaches and
// movements that HCM7th_TWSCSupport.InitializeIntersectionData fills, picks the major street (free approaches)
// and the minor one (stopped), takes Module1's step 3 (conflicting flows), base critical and follow-up headways
// with the heavy-vehicle adjustments, potential capacity, the impedance of the higher-rank movements (rank 2
// major lefts and minor rights, rank 3 minor throughs, rank 4 minor lefts), control delay, LOS and
// 95th-percentile queue, and the shared-lane capacity of a one-lane minor approach; it writes them back into
// majorApproach1/2, minorApproach1/2 and the approaches. Single-stage crossings only: no two-stage gap
// acceptance, no upstream-signal platoons, no grade or pedestrian impedance.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM7th
{
    public static unsafe class HCM7th_TwoWayStopEngine
    {
        private const string STAND_IN_REGISTRATION = "HCM_StandIn_SetTwoWayStopEngine";

        [ModuleInitializer]
        internal static void RegisterWithStandIn()
        {
            // Runs once, when the assembly loads; on Windows nothing is registered.
            if (OperatingSystem.IsWindows())
            {
                return;
            }
            Register("TWSC_HCM7th", &RunNative7th);
            Register("TWSC_HCM6th", &RunNative6th);
            Register("TWSC_HCM2010", &RunNative2010);
        }

        private static void Register(string library, delegate* unmanaged[Cdecl]<IntPtr, int> engine)
        {
            // If a library fails to load or lacks the export, that edition is silently left
            // without an engine.
            if (NativeLibrary.TryLoad(library, typeof(HCM7th_TwoWayStopEngine).Assembly, null, out IntPtr lib)
                && NativeLibrary.TryGetExport(lib, STAND_IN_REGISTRATION, out IntPtr register))
            {
                ((delegate* unmanaged[Cdecl]<delegate* unmanaged[Cdecl]<IntPtr, int>, void>)register)(engine);
            }
        }

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        private static int RunNative7th(IntPtr input) => RunNative<HCM7th_TWSC_IN>(input);

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        private static int RunNative6th(IntPtr input) => RunNative<HCM6th_TWSC_IN>(input);

        [UnmanagedCallersOnly(CallConvs = new[] { typeof(CallConvCdecl) })]
        private static int RunNative2010(IntPtr input) => RunNative<HCM2010.Structs.HCM2010_TWSC_IN>(input);

        // The 2010 and 6th editions' structs carry the 7th's fields under the same names: they are copied into a
        // 7th-edition struct, run, and copied back.
        private static int RunNative<T>(IntPtr input) where T : struct
        {
            try
            {
                // Held as object so that FieldInfo.SetValue in CopyInto writes into this box; on
                // an unboxed struct variable each SetValue would change only a copy.
                object edition = Marshal.PtrToStructure<T>(input);
                object seventh = new HCM7th_TWSC_IN();
                // Must come before CopyInto, which copies struct arrays element by element only
                // into arrays the target field already holds and skips a null target array.
                HCM_AWSCSupportBase.Allocate(seventh);
                CopyInto(edition, seventh);
                // Unboxing copies: Run works on twsc, and its results reach the edition only
                // through the CopyInto and StructureToPtr below.
                var twsc = (HCM7th_TWSC_IN)seventh;
                int result = Run(ref twsc);
                CopyInto(twsc, edition);
                // With false, whatever the old native block's reference fields pointed to is not
                // freed.
                Marshal.StructureToPtr(edition, input, false);
                return result;
            }
            catch (Exception)
            {
                // Any exception gives the same code as Error, but no error message is written.
                return 2;
            }
        }

        // Sets the fields of the boxed target struct from the source's fields of the same name (structs and arrays
        // of structs field by field, other fields of the same type as they are).
        private static void CopyInto(object source, object target)
        {
            foreach (System.Reflection.FieldInfo tf in target.GetType().GetFields())
            {
                System.Reflection.FieldInfo sf = source.GetType().GetField(tf.Name);
                object value = sf?.GetValue(source);
                // A field the source lacks, or holds as null, leaves the target field as it is.
                if (value == null)
                {
                    continue;
                }
                // Struct-element arrays of the same type still go through the element loop so
                // nested fields match by name; plain arrays are cloned so the two structs never
                // share one array.
                if (sf.FieldType == tf.FieldType && !(value is Array sameArray && IsStruct(sameArray.GetType().GetElementType())))
                {
                    tf.SetValue(target, value is Array plain ? plain.Clone() : value);
                }
                else if (value is Array from && tf.GetValue(target) is Array to)
                {
                    // Only the shorter length is copied; extra target elements keep their values.
                    for (int i = 0; i < Math.Min(from.Length, to.Length); i++)
                    {
                        object element = to.GetValue(i);
                        CopyInto(from.GetValue(i), element);
                        // GetValue returned a boxed copy, so the filled element must be written
                        // back.
                        to.SetValue(element, i);
                    }
                }
                else if (IsStruct(tf.FieldType) && IsStruct(sf.FieldType))
                {
                    object inner = tf.GetValue(target);
                    CopyInto(value, inner);
                    tf.SetValue(target, inner);
                }
            }
        }

        private static bool IsStruct(Type t) => t != null && t.IsValueType && !t.IsPrimitive && !t.IsEnum;

        // 0 when done, 2 with the error message when the node is no two-way stop.
        public static int Run(ref HCM7th_TWSC_IN twsc)
        {
            ref HCM7thIntersectionInformationT ii = ref twsc.IntersectionInformation;
            // Guards against a count larger than the array.
            int n = Math.Min(ii.numberOfApproaches, ii.approachesAtIntersection.Length);
            int major1 = -1, major2 = -1;
            for (int a = 0; a < n; a++)
            {
                // The first two free approaches with lanes, in array order, become the major
                // street; any further free ones are ignored.
                if (ii.approachesAtIntersection[a].signControl == 0 && ii.approachesAtIntersection[a].numberOfLanes > 0)
                {
                    if (major1 < 0) major1 = a;
                    else if (major2 < 0) major2 = a;
                }
            }
            if (major1 < 0 || major2 < 0)
            {
                return Error(ref twsc, "HCM 7th TWSC: the node needs two free (major street) approaches.");
            }
            int minor1 = NextStopped(ref ii, n, major1);
            int minor2 = NextStopped(ref ii, n, major2);
            // One missing minor approach is allowed and left as default; only both missing is an
            // error.
            if (minor1 < 0 && minor2 < 0)
            {
                return Error(ref twsc, "HCM 7th TWSC: the node has no stopped approach.");
            }

            var m = new HCM_TWSC_IN { lenghtOfAnalysisPeriod = Hours(ii.lenghtOfAnalysisPeriod), pedSpeed = ii.pedSpeed };
            m.majorApproach1 = ToModule1(ref ii.approachesAtIntersection[major1]);
            m.majorApproach2 = ToModule1(ref ii.approachesAtIntersection[major2]);
            m.minorApproach1 = minor1 < 0 ? default : ToModule1(ref ii.approachesAtIntersection[minor1]);
            m.minorApproach2 = minor2 < 0 ? default : ToModule1(ref ii.approachesAtIntersection[minor2]);
            global::Module1.TwoWayStopMethodology_Step3(&m);

            int nearLanes = m.majorApproach1.movementThru.numberOfLanes, farLanes = m.majorApproach2.movementThru.numberOfLanes;
            double T = m.lenghtOfAnalysisPeriod;
            var major1Info = ii.approachesAtIntersection[major1];
            var major2Info = ii.approachesAtIntersection[major2];

            // rank 2: major lefts (and U-turns) and minor rights
            double cm1 = Capacity(ref major1Info.movementLeft, m.majorApproach1.movementLeft, 0, 1, farLanes, nearLanes, 1.0);
            // The near and far lane counts swap for the opposite direction.
            double cm4 = Capacity(ref major2Info.movementLeft, m.majorApproach2.movementLeft, 0, 1, nearLanes, farLanes, 1.0);
            double p1 = P0(m.majorApproach1.movementLeft._flowRate, cm1), p4 = P0(m.majorApproach2.movementLeft._flowRate, cm4);
            // Major results need no minor values, so they are written before the minor capacities
            // are taken.
            ii.majorApproach1 = Results(major1Info, T);
            ii.majorApproach2 = Results(major2Info, T);
            ii.approachesAtIntersection[major1] = ii.majorApproach1;
            ii.approachesAtIntersection[major2] = ii.majorApproach2;

            // These stay 0 when a minor approach is absent; P0 with a capacity of 0 is 1, so the
            // absent movement impedes nothing.
            double c9 = 0, c12 = 0, c8 = 0, c11 = 0;
            HCM7th_ApproachInformationT min1 = minor1 < 0 ? default : ii.approachesAtIntersection[minor1];
            HCM7th_ApproachInformationT min2 = minor2 < 0 ? default : ii.approachesAtIntersection[minor2];
            if (minor1 >= 0)
            {
                c9 = Capacity(ref min1.movementRight, m.minorApproach1.movementRight, 1, 3, nearLanes, farLanes, 1.0);
                // Rank 3 through movements are impeded by both major lefts, e.g. 0.75 × 0.9 =
                // 0.675.
                c8 = Capacity(ref min1.movementThru, m.minorApproach1.movementThru, 1, 2, nearLanes, farLanes, p1 * p4);
            }
            if (minor2 >= 0)
            {
                c12 = Capacity(ref min2.movementRight, m.minorApproach2.movementRight, 1, 3, farLanes, nearLanes, 1.0);
                c11 = Capacity(ref min2.movementThru, m.minorApproach2.movementThru, 1, 2, farLanes, nearLanes, p1 * p4);
            }
            // rank 4: p'' = p0 of the major lefts and the opposing minor through, p' = 0.65p'' - p''/(p'' + 3) + 0.6 sqrt(p'')
            if (minor1 >= 0)
            {
                double pp = p1 * p4 * P0(m.minorApproach2.movementThru._flowRate, c11);
                // Example: pp = 0.5 gives 0.325 - 0.143 + 0.424 = 0.606, then times p0 of the
                // opposing minor right.
                Capacity(ref min1.movementLeft, m.minorApproach1.movementLeft, 1, 1, nearLanes, farLanes, Adjusted(pp) * P0(m.minorApproach2.movementRight._flowRate, c12));
                ii.minorApproach1 = Results(min1, T);
                ii.approachesAtIntersection[minor1] = ii.minorApproach1;
            }
            if (minor2 >= 0)
            {
                double pp = p1 * p4 * P0(m.minorApproach1.movementThru._flowRate, c8);
                Capacity(ref min2.movementLeft, m.minorApproach2.movementLeft, 1, 1, farLanes, nearLanes, Adjusted(pp) * P0(m.minorApproach1.movementRight._flowRate, c9));
                ii.minorApproach2 = Results(min2, T);
                ii.approachesAtIntersection[minor2] = ii.minorApproach2;
            }

            double delayFlow = 0, flow = 0;
            for (int a = 0; a < n; a++)
            {
                var ap = ii.approachesAtIntersection[a];
                double v = Flow(ap.movementU) + Flow(ap.movementLeft) + Flow(ap.movementThru) + Flow(ap.movementRight);
                // Approaches without delay add their flow to the denominator but nothing to the
                // numerator.
                if (ap.controlDelay_approach > 0)
                {
                    delayFlow += ap.controlDelay_approach * v;
                }
                flow += v;
            }
            ii.controlDelay_intersection = flow > 0 ? delayFlow / flow : 0;
            // 0 marks the node as done.
            twsc.isIntersectionCompliant = 0;
            return 0;
        }

        private static int Error(ref HCM7th_TWSC_IN twsc, string text)
        {
            twsc.isIntersectionCompliant = 2;
            twsc.errorMessage ??= new sbyte[100];
            Array.Clear(twsc.errorMessage);
            // The message is cut so that the last byte stays 0 as terminator: at most 99
            // characters in the 100-byte buffer.
            for (int i = 0; i < text.Length && i < twsc.errorMessage.Length - 1; i++)
            {
                twsc.errorMessage[i] = (sbyte)text[i];
            }
            return 2;
        }

        /// <summary>
        /// Values above 1 are taken as minutes: 15 gives 0.25 h, while 0.25 stays as hours.
        /// </summary>
        private static double Hours(double period) => period > 1.0 ? period / 60.0 : period;

        private static string Name(sbyte[] name) => name == null ? string.Empty : name.SbyteArrayToString();

        // The stopped approach that comes next counterclockwise after a major one (the minor approach whose right
        // turn joins the major approach's stream), or -1.
        private static int NextStopped(ref HCM7thIntersectionInformationT ii, int n, int major)
        {
            // The labels are 1-based here: a name not among them gives IndexOf -1, so id 0, the
            // loop never runs and the result is -1.
            int id = Array.IndexOf(CoreApproach.APPROACH_WORLD_POINT_LABELS, Name(ii.approachesAtIntersection[major].recordName)) + 1;
            for (int step = 1; step < 8 && id > 0; step++)
            {
                string next = CoreApproach.APPROACH_WORLD_POINT_LABELS[CoreApproach.CircleStep(id, step) - 1];
                for (int a = 0; a < n; a++)
                {
                    if (Name(ii.approachesAtIntersection[a].recordName) == next)
                    {
                        // The first approach carrying the next label decides: if it is free or has
                        // no lanes, the search stops with -1 rather than going on round the
                        // circle.
                        return ii.approachesAtIntersection[a].signControl != 0 && ii.approachesAtIntersection[a].numberOfLanes > 0 ? a : -1;
                    }
                }
            }
            return -1;
        }

        // Sorts the approach's movements into U-turn, left, through and right by the last letters of their names.
        private static ApproachInformation ToModule1(ref HCM7th_ApproachInformationT ap)
        {
            var result = new ApproachInformation { numberOfLanes = ap.numberOfLanes, numberOfMovements = ap.numberOfMovements, pedVolume = ap.pedVolume };
            for (int i = 0; i < ap.numberOfMovements && i < ap.movementsAtIntersection.Length; i++)
            {
                HCM7th_MovementInformationT mv = ap.movementsAtIntersection[i];
                string name = Name(mv.recordName);
                // The turn is whatever follows the first two characters; a name of two characters
                // or fewer, or any other suffix, fills no movement.
                string turn = name.Length > 2 ? name.Substring(2) : string.Empty;
                mv._flowRate = FlowRate(mv);
                var info = new MovementInformation { numberOfLanes = mv.numberOfLanes, volume = mv.volume, width = mv.width, rightChannelized = mv.rightChannelized, _flowRate = mv._flowRate };
                switch (turn)
                {
                    case "U": ap.movementU = mv; result.movementU = info; break;
                    case "L": ap.movementLeft = mv; result.movementLeft = info; break;
                    case "T": ap.movementThru = mv; result.movementThru = info; break;
                    case "R": ap.movementRight = mv; result.movementRight = info; break;
                }
                // Every listed movement gets its flow rate written back, whether or not its turn
                // matched.
                ap.movementsAtIntersection[i] = mv;
            }
            return result;
        }

        // Flow rate: volume × growth / PHF (the factors in percent, as the support fills them, or as fractions).
        private static double FlowRate(HCM7th_MovementInformationT mv)
        {
            // A factor above 1.5 is read as percent, 0 or less as 1: volume 450, growth 100, PHF
            // 90 gives 450 × 1.0 / 0.9 = 500.
            double growth = mv.growthFactor > 1.5 ? mv.growthFactor / 100.0 : mv.growthFactor > 0 ? mv.growthFactor : 1.0;
            double phf = mv.peakHourFactor > 1.5 ? mv.peakHourFactor / 100.0 : mv.peakHourFactor > 0 ? mv.peakHourFactor : 1.0;
            return mv.volume * growth / phf;
        }

        private static double Flow(HCM7th_MovementInformationT mv) => mv.recordName == null ? 0 : FlowRate(mv);

        /// <summary>
        /// Clamped at 0 when flow exceeds capacity; a capacity of 0 means no impedance (1).
        /// </summary>
        private static double P0(double v, double cm) => cm > 0 ? Math.Max(0, 1 - v / cm) : 1.0;

        private static double Adjusted(double pp) => 0.65 * pp - pp / (pp + 3) + 0.6 * Math.Sqrt(pp);

        // Critical and follow-up headways (base + heavy-vehicle adjustment), potential capacity, the movement
        // capacity with the impedance factor, and its delay, LOS and queue, into the movement's struct.
        private static double Capacity(ref HCM7th_MovementInformationT mv, MovementInformation m1, int approachType, int movementType, int near, int far, double impedance)
        {
            // Skipped only when both flow and lanes are absent; the movement's struct is then left
            // unchanged.
            if (m1._flowRate <= 0 && m1.numberOfLanes <= 0)
            {
                return 0;
            }
            // Above 1.0 is percent: 10 gives 0.10, while exactly 1.0 stays 1.0.
            double phv = mv.proportionOfHeavyVehicles > 1.0 ? mv.proportionOfHeavyVehicles / 100.0 : mv.proportionOfHeavyVehicles;
            // User-set headways are used as they are; a negative heavy-vehicle factor counts as 0.
            double tc = mv.didUserChangeCriticalHeadway ? mv._criticalHeadway
                : global::Module1.GetBaseCriticalHeadway(approachType, movementType, 0, false, near, far) + Math.Max(0, global::Module1.GetAdjFactorHeavyVehiclesCriticalHeadway(near, far)) * phv;
            double tf = mv.didUserChangeFollowUpHeadway ? mv._followUpHeadway
                : global::Module1.GetBaseFollowUpHeadway(approachType, movementType, false, near, far) + Math.Max(0, global::Module1.GetAdjFactorHeavyVehiclesFollowUpHeadway(near, far)) * phv;
            mv._flowRate = m1._flowRate;
            mv._conflictingFlowRate = m1._conflictingFlowRate;
            mv._criticalHeadway = tc;
            mv._followUpHeadway = tf;
            mv._potentialCapacity = global::Module1.GetPotentialCapacityValue(m1._conflictingFlowRate, tc, tf);
            // Example: potential 600 × impedance 0.8 gives 480.
            mv._movementCapacity = mv._potentialCapacity * impedance;
            mv.actualCapacity = mv._movementCapacity;
            // The ratio is 0 rather than infinite when the capacity is 0.
            mv.volumeToCapacityRatio = mv.actualCapacity > 0 ? mv._flowRate / mv.actualCapacity : 0;
            return mv._movementCapacity;
        }

        // Delay, LOS and queue of the movements that yield, and of the approach's lanes: one lane carries all the
        // minor movements (shared-lane capacity Σv / Σ(v/c_m)), else each movement has its own lane.
        private static HCM7th_ApproachInformationT Results(HCM7th_ApproachInformationT ap, double T)
        {
            // Each lane array is made only when null; existing arrays are reused at their own
            // length.
            ap.actualCapacity_Lane ??= new double[10];
            ap.delayMinorApproach_Lane ??= new double[10];
            ap.queueLength_Lane ??= new double[10];
            ap.levelOfService_lane ??= new sbyte[10];
            ap.volumeToCapacityRatio ??= new double[10];
            double delayFlow = 0, flow = 0, sumV = 0, sumVc = 0;
            int lane = 0;
            foreach (int k in new[] { 0, 1, 2, 3 })
            {
                // A ref picks the field in place, so the delay, LOS and queue set below land in ap
                // itself.
                ref HCM7th_MovementInformationT mv = ref (k == 0 ? ref ap.movementU : ref (k == 1 ? ref ap.movementLeft : ref (k == 2 ? ref ap.movementThru : ref ap.movementRight)));
                // Movements that never got a capacity, or got 0, take no delay and count toward no
                // lane.
                if (mv.actualCapacity <= 0)
                {
                    continue;
                }
                mv.delay_Movement = global::Module1.GetControlDelay(mv._flowRate, mv.actualCapacity, T);
                mv.LOS_Movement = (char)global::Module1.GetLevelOfServiceVehicles(mv.delay_Movement);
                mv.QueueLength_Movement = global::Module1.GetQueueLength(mv._flowRate, mv.actualCapacity, T);
                delayFlow += mv.delay_Movement * mv._flowRate;
                flow += mv._flowRate;
                sumV += mv._flowRate;
                sumVc += mv._flowRate / mv.actualCapacity;
                // Lanes of a multi-lane stopped approach are filled in U, left, through, right
                // order of the movements with capacity, not by physical lane; more than the array
                // holds are dropped.
                if (ap.signControl != 0 && ap.numberOfLanes > 1 && lane < ap.actualCapacity_Lane.Length)
                {
                    SetLane(ref ap, lane++, mv._flowRate, mv.actualCapacity, T);
                }
            }
            if (ap.signControl != 0 && ap.numberOfLanes <= 1 && sumVc > 0)
            {
                // Example: v 100 with c 400 and v 200 with c 600 give Σ(v/c) = 0.583 and a shared
                // capacity of 300 / 0.583 = 514.
                SetLane(ref ap, 0, sumV, sumV / sumVc, T);
                ap.controlDelay_approach = ap.delayMinorApproach_Lane[0];
            }
            else if (ap.signControl != 0)
            {
                ap.controlDelay_approach = flow > 0 ? delayFlow / flow : 0;
            }
            else
            {
                // a major approach: its lefts' delay spread over all its flow
                double all = Flow(ap.movementU) + Flow(ap.movementLeft) + Flow(ap.movementThru) + Flow(ap.movementRight);
                // Divided by all the approach's flow, so the delay-free through and right flows
                // dilute the lefts' delay.
                ap.controlDelay_approach = all > 0 ? delayFlow / all : 0;
            }
            // A major approach gets no approach LOS.
            ap.levelOfService_approach = ap.signControl != 0 ? (char)global::Module1.GetLevelOfServiceVehicles(ap.controlDelay_approach) : '-';
            return ap;
        }

        private static void SetLane(ref HCM7th_ApproachInformationT ap, int lane, double v, double c, double T)
        {
            ap.actualCapacity_Lane[lane] = c;
            ap.volumeToCapacityRatio[lane] = c > 0 ? v / c : 0;
            ap.delayMinorApproach_Lane[lane] = global::Module1.GetControlDelay(v, c, T);
            ap.levelOfService_lane[lane] = global::Module1.GetLevelOfServiceVehicles(ap.delayMinorApproach_Lane[lane]);
            ap.queueLength_Lane[lane] = global::Module1.GetQueueLength(v, c, T);
        }
    }
}
