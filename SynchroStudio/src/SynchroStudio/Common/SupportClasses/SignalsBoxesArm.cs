using System;
using System.Windows.Media;
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Common.SupportClasses
{
    /// <summary>
    /// One signal head of a signalized node, hung over one lane of an approach (SimTraffic map). It knows its type
    /// (which bulbs it has), the movements (lane group directions) it controls, which bulbs are lit, and draws itself
    /// on the signals arm. Used by TSignalized and TVirtualController's head list.
    /// </summary>
    public class SignalsBox
    {
        public const int BULB_RADIUS = 10;          // world units (tenths of feet)
        /// <summary>
        /// This is more than twice BULB_RADIUS, so adjacent bulbs leave a gap of 4.
        /// </summary>
        public const int BULB_SPACING = 24;

        public SIM_SignalsBoxType mSignalsBoxType;
        /// <summary>The movements the head controls, 1..3 (0: none): the main one first.</summary>
        public DirectionEnum[] mBoxDirections = new DirectionEnum[4];
        /// <summary>The head's id in the virtual controller (0 for other controllers).</summary>
        public int mVirtualControllerHeadId;
        /// <summary>Bulb types the head has (SIM_SignalBulbType index) and the movement each one shows.</summary>
        public bool[] mBulbTypes = new bool[8];
        public DirectionEnum[] mBulbDirections = new DirectionEnum[8];
        public bool mNoRTOR;
        /// <summary>Placement on the arm: the point over the lane and the arm's direction there.</summary>
        public LineInfo SignalBoxLineInfo;
        /// <summary>Lit color of the main (ball or through) section and of the arrow section (BULB_BLACK: dark).</summary>
        public SIM_SignalBulbColorEnum mMainBulbColor = SIM_SignalBulbColorEnum.BULB_RED;
        public SIM_SignalBulbColorEnum mArrowBulbColor = SIM_SignalBulbColorEnum.BULB_BLACK;
        /// <summary>The signals of the head's movements 1..3 as last lit.</summary>
        public SetOf<SIM_TrafficSignalEnum>[] mDirectionSignals = new SetOf<SIM_TrafficSignalEnum>[4];

        public SignalsBox(SIM_SignalsBoxType box_type, LineInfo box_line)
        {
            mSignalsBoxType = box_type;
            SignalBoxLineInfo = box_line;
        }

        /// <summary>True if the head has an arrow section besides its main one (protected turns with a ball or through).</summary>
        public bool HasArrowSection
        {
            get
            {
                switch (mSignalsBoxType)
                {
                    case SIM_SignalsBoxType.PROT_THRU_PROT_LEFT_BOX_TYPE:
                    case SIM_SignalsBoxType.PROT_THRU_PERM_LEFT_BOX_TYPE:
                    case SIM_SignalsBoxType.PROT_PERM_LEFT_BOX_TYPE:
                    case SIM_SignalsBoxType.FYA_LEFT_BOX_TYPE:
                    case SIM_SignalsBoxType.PROT_THRU_PROT_RIGHT_BOX_TYPE:
                    case SIM_SignalsBoxType.PROT_THRU_PERM_RIGHT_BOX_TYPE:
                    case SIM_SignalsBoxType.PROT_PERM_RIGHT_BOX_TYPE:
                    case SIM_SignalsBoxType.FYA_RIGHT_BOX_TYPE:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>True if the head shows only a protected movement (no permitted one).</summary>
        public bool IsProtectedOnly
        {
            get
            {
                return mSignalsBoxType == SIM_SignalsBoxType.PROTECTED_BOX_TYPE
                    || mSignalsBoxType == SIM_SignalsBoxType.PROTECTED_LEFT_BOX_TYPE
                    || mSignalsBoxType == SIM_SignalsBoxType.PROTECTED_RIGHT_BOX_TYPE;
            }
        }

        /// <summary>Copies the head's movements to directions[1..3] and clears the rest.</summary>
        public void GetSignalsBoxDirections(ref DirectionEnum[] directions)
        {
            // Slot 0 and anything past 3 are cleared. directions may be any length.
            for (int i = 0; i < directions.Length; i++)
            {
                directions[i] = i >= 1 && i <= 3 ? mBoxDirections[i] : 0;
            }
        }

        /// <summary>
        /// Lights the bulbs from the signals of the head's movements (main, second, third); returns the indication of the
        /// main section (SIM_SignalIndicationEnum), which the vehicles of the lane read.
        /// </summary>
        public int LightBulbsByIndication(int node_id, int approach_id, int link_id,
            SetOf<SIM_TrafficSignalEnum> main_signals, SetOf<SIM_TrafficSignalEnum> second_signals, SetOf<SIM_TrafficSignalEnum> third_signals,
            DirectionEnum[] directions, CoreTimePlan time_plan)
        {
            // All three movements are merged, so a green on any of them, including a protected
            // turn, lights the main section green.
            SetOf<SIM_TrafficSignalEnum> all = main_signals + second_signals + third_signals;
            mDirectionSignals[1] = main_signals;
            mDirectionSignals[2] = second_signals;
            mDirectionSignals[3] = third_signals;

            // main section: the most permissive indication of the movements it shows
            if (all.Contains(SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL) || all.Contains(SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL))
            {
                mMainBulbColor = SIM_SignalBulbColorEnum.BULB_GREEN;
            }
            else if (all.Contains(SIM_TrafficSignalEnum.PROT_YELLOW_TRAFFIC_SIGNAL) || all.Contains(SIM_TrafficSignalEnum.PERM_YELLOW_TRAFFIC_SIGNAL))
            {
                mMainBulbColor = SIM_SignalBulbColorEnum.BULB_YELLOW;
            }
            else if ((all - SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL) == new SetOf<SIM_TrafficSignalEnum>())
            {
                mMainBulbColor = SIM_SignalBulbColorEnum.BULB_BLACK;
            }
            else
            {
                mMainBulbColor = SIM_SignalBulbColorEnum.BULB_RED;
            }

            // arrow section: the protected indication of the turn, dark while the turn is only permitted
            mArrowBulbColor = SIM_SignalBulbColorEnum.BULB_BLACK;
            // The arrow section has only yellow and green bulbs (see BulbColor), so a protected
            // red leaves it dark.
            if (HasArrowSection)
            {
                if (all.Contains(SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL))
                {
                    mArrowBulbColor = SIM_SignalBulbColorEnum.BULB_GREEN;
                }
                else if (all.Contains(SIM_TrafficSignalEnum.PROT_YELLOW_TRAFFIC_SIGNAL))
                {
                    mArrowBulbColor = SIM_SignalBulbColorEnum.BULB_YELLOW;
                }
                if (mSignalsBoxType == SIM_SignalsBoxType.FYA_LEFT_BOX_TYPE || mSignalsBoxType == SIM_SignalsBoxType.FYA_RIGHT_BOX_TYPE)
                {
                    // flashing yellow arrow: the permitted turn shows yellow on the arrow section
                    if (mArrowBulbColor == SIM_SignalBulbColorEnum.BULB_BLACK && all.Contains(SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL))
                    {
                        mArrowBulbColor = SIM_SignalBulbColorEnum.BULB_YELLOW;
                    }
                }
            }

            return (int)MainIndication();
        }

        /// <summary>The indication the main section shows (what a vehicle of the lane sees, mCurLaneDirIndStatus).</summary>
        public SIM_SignalIndicationEnum MainIndication()
        {
            switch (mMainBulbColor)
            {
                case SIM_SignalBulbColorEnum.BULB_GREEN:
                    return SIM_SignalIndicationEnum.INDICATION_GREEN;
                case SIM_SignalBulbColorEnum.BULB_YELLOW:
                    return SIM_SignalIndicationEnum.INDICATION_YELLOW;
                case SIM_SignalBulbColorEnum.BULB_RED:
                    return SIM_SignalIndicationEnum.INDICATION_RED;
                default:
                    return SIM_SignalIndicationEnum.INDICATION_NA;
            }
        }

        /// <summary>
        /// Lights the bulbs from the virtual controller's channel values of the head's movements (channel_values[1..3],
        /// CH_BIT_* bits); returns the indication of the main section.
        /// </summary>
        public int LightBulbsByChannels(int node_id, int approach_id, int link_id, byte[] channel_values, DirectionEnum[] directions, CoreTimePlan time_plan)
        {
            var signals = new SetOf<SIM_TrafficSignalEnum>[4];
            for (int i = 1; i <= 3; i++)
            {
                signals[i] = new SetOf<SIM_TrafficSignalEnum>();
                // directions must have at least four entries, because only channel_values is
                // checked for length.
                if (i >= channel_values.Length || directions[i] == 0)
                {
                    continue;
                }
                int bits = channel_values[i];
                // The main movement counts as protected only on a protected-only head. The second
                // and third movements count as protected whenever the head has an arrow section.
                bool is_protected = i > 1 ? HasArrowSection : IsProtectedOnly;
                // If several bits are set, green wins over yellow and yellow over red. Flashing
                // bits count the same as steady ones.
                if ((bits & (SimConstants.CH_BIT_GREEN | SimConstants.CH_BIT_FLASH_GREEN)) != 0)
                {
                    signals[i] += is_protected ? SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL : SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL;
                }
                else if ((bits & (SimConstants.CH_BIT_YELLOW | SimConstants.CH_BIT_FLASH_YELLOW)) != 0)
                {
                    signals[i] += is_protected ? SIM_TrafficSignalEnum.PROT_YELLOW_TRAFFIC_SIGNAL : SIM_TrafficSignalEnum.PERM_YELLOW_TRAFFIC_SIGNAL;
                }
                else if ((bits & (SimConstants.CH_BIT_RED | SimConstants.CH_BIT_FLASH_RED)) != 0)
                {
                    signals[i] += is_protected ? SIM_TrafficSignalEnum.PROT_RED_TRAFFIC_SIGNAL : SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL;
                }
                else
                {
                    signals[i] += SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL;
                }
            }
            // Missing or unused movements pass as empty sets and add nothing to the merged set. If
            // all three are empty, the main section goes dark.
            return LightBulbsByIndication(node_id, approach_id, link_id, signals[1], signals[2], signals[3], directions, time_plan);
        }

        /// <summary>
        /// The signal the head shows to a movement, as last lit: the most permissive one of its signals (green before
        /// yellow before red; protected before permitted), NA when the head does not show the movement.
        /// </summary>
        public SIM_TrafficSignalEnum GetTrafficSignal(DirectionEnum direction)
        {
            for (int k = 1; k <= 3; k++)
            {
                // Direction 0 never matches. A matching slot whose set holds none of the listed
                // signals falls through to the next slot.
                if (direction == 0 || mBoxDirections[k] != direction)
                {
                    continue;
                }
                SetOf<SIM_TrafficSignalEnum> signals = mDirectionSignals[k];
                foreach (SIM_TrafficSignalEnum signal in SignalsByPriority)
                {
                    if (signals.Contains(signal))
                    {
                        return signal;
                    }
                }
            }
            return SIM_TrafficSignalEnum.NA_TRAFFIC_SIGNAL;
        }

        /// <summary>
        /// Among reds, permitted comes before protected. STOP is listed, but neither lighting
        /// method here sets it.
        /// </summary>
        private static readonly SIM_TrafficSignalEnum[] SignalsByPriority =
        {
            SIM_TrafficSignalEnum.PROT_GREEN_TRAFFIC_SIGNAL, SIM_TrafficSignalEnum.PERM_GREEN_TRAFFIC_SIGNAL,
            SIM_TrafficSignalEnum.PROT_YELLOW_TRAFFIC_SIGNAL, SIM_TrafficSignalEnum.PERM_YELLOW_TRAFFIC_SIGNAL,
            SIM_TrafficSignalEnum.PERM_RED_TRAFFIC_SIGNAL, SIM_TrafficSignalEnum.PROT_RED_TRAFFIC_SIGNAL,
            SIM_TrafficSignalEnum.STOP_TRAFFIC_SIGNAL
        };

        /// <summary>Centers of the head's bulbs along the arm: the main section's red, yellow, green, then the arrows.</summary>
        public PointInfo[] BulbCenters()
        {
            // The count and order must match BulbColor's indices: 0 red, 1 yellow, 2 green for the
            // main section, then 3 yellow and 4 green for the arrows.
            int count = HasArrowSection ? 5 : 3;
            var centers = new PointInfo[count];
            LineInfo li = SignalBoxLineInfo;
            // This centers the bulbs on box_line.p1. Three bulbs sit at stations -24, 0 and 24;
            // five sit at -48 to 48.
            int first = -(count - 1) * BULB_SPACING / 2;
            for (int b = 0; b < count; b++)
            {
                var si = new StationInfo { station = first + b * BULB_SPACING, offset = 0 };
                linecalc6Unit.StationOffsetToPoint(li, si, ref centers[b]);
                centers[b].z = li.p1.z;
            }
            return centers;
        }

        /// <summary>The head's outline (four corners) around its bulbs.</summary>
        public PointInfo[] BoxCorners()
        {
            int count = HasArrowSection ? 5 : 3;
            // Bulb centers plus radius plus a 4-unit margin. Three bulbs give 24+10+4 = 38 and
            // five give 62; the half width is 14.
            int half_len = (count - 1) * BULB_SPACING / 2 + BULB_RADIUS + 4;
            int half_wid = BULB_RADIUS + 4;
            var corners = new PointInfo[4];
            LineInfo li = SignalBoxLineInfo;
            // The corners go around the outline in order, as a quad needs.
            linecalc6Unit.StationOffsetToPoint(li, new StationInfo { station = -half_len, offset = -half_wid }, ref corners[0]);
            linecalc6Unit.StationOffsetToPoint(li, new StationInfo { station = half_len, offset = -half_wid }, ref corners[1]);
            linecalc6Unit.StationOffsetToPoint(li, new StationInfo { station = half_len, offset = half_wid }, ref corners[2]);
            linecalc6Unit.StationOffsetToPoint(li, new StationInfo { station = -half_len, offset = half_wid }, ref corners[3]);
            for (int c = 0; c < 4; c++)
            {
                corners[c].z = li.p1.z;
            }
            return corners;
        }

        /// <summary>Color of bulb b (index as in BulbCenters), lit or unlit.</summary>
        public Color BulbColor(int b)
        {
            // Yellow is bulbs 1 and 3, green is bulbs 2 and 4, red is bulb 0 only.
            SIM_SignalBulbColorEnum own = b == 0 ? SIM_SignalBulbColorEnum.BULB_RED
                : b == 1 || b == 3 ? SIM_SignalBulbColorEnum.BULB_YELLOW : SIM_SignalBulbColorEnum.BULB_GREEN;
            // Bulbs 0 to 2 compare against the main color and bulbs 3 and 4 against the arrow
            // color, so each section lights at most one bulb.
            bool lit = b < 3 ? mMainBulbColor == own : mArrowBulbColor == own;
            return SignalsBoxesArm.BulbColor(own, lit);
        }
    }

    /// <summary>
    /// The mast arm of one approach of a signalized node: a pole on the far side and an arm over the lanes, with one
    /// signal head per lane (mSignalsBoxes, by lane index). Used by TSignalized.
    /// </summary>
    public class SignalsBoxesArm : IDisposable
    {
        public const int MAX_SIGNALS_BOXES = 32;
        public const int ARM_WIDTH = 6;

        public LineInfo SignalArmLineInfo;
        public LineInfo SignalPoleLineInfo;
        public SignalsBox[] mSignalsBoxes = new SignalsBox[MAX_SIGNALS_BOXES];
        /// <summary>Highest lane index that has a head.</summary>
        public int mMaxSignalsBoxId = -1;

        public static readonly Color ArmColor = Color.FromRgb(0x60, 0x60, 0x60);
        public static readonly Color BoxColor = Color.FromRgb(0x20, 0x20, 0x20);

        /// <summary>
        /// Makes the arm of an approach: it starts at the pole (arm_field_line.p1) and runs along the arm's line over
        /// the lanes, from the first lane's exit (top_line) to the last one's (central_line).
        /// </summary>
        public static SignalsBoxesArm CreateSignalsBoxesArm(LineInfo arm_field_line, LineInfo top_line, LineInfo central_line)
        {
            var arm = new SignalsBoxesArm();
            LineInfo field = arm_field_line;
            linecalc6Unit.CalcLineInfo(ref field);

            var si_top = new StationInfo();
            var si_central = new StationInfo();
            linecalc6Unit.PointToStationOffset(field, top_line.p2, ref si_top);
            linecalc6Unit.PointToStationOffset(field, central_line.p2, ref si_central);

            // the arm reaches one head past the farthest lane
            var si_end = new StationInfo { station = Math.Max(si_top.station, si_central.station) + SignalsBox.BULB_SPACING * 2, offset = 0 };
            arm.SignalArmLineInfo.p1 = field.p1;
            linecalc6Unit.StationOffsetToPoint(field, si_end, ref arm.SignalArmLineInfo.p2);
            // The arm is level at gArmHeight above the pole's base.
            arm.SignalArmLineInfo.p1.z = field.p1.z + SimSignalsBoxUnitUnit.gArmHeight;
            arm.SignalArmLineInfo.p2.z = arm.SignalArmLineInfo.p1.z;
            linecalc6Unit.CalcLineInfo(ref arm.SignalArmLineInfo);

            arm.SignalPoleLineInfo.p1 = field.p1;
            // The pole is vertical, so its ends differ only in height.
            arm.SignalPoleLineInfo.p2 = field.p1;
            arm.SignalPoleLineInfo.p2.z = arm.SignalArmLineInfo.p1.z;
            linecalc6Unit.CalcLineInfo(ref arm.SignalPoleLineInfo);
            return arm;
        }

        /// <summary>
        /// Hangs the head of a lane over it: the head shows the given bulbs (bulb_types, with the movement each shows) and
        /// is placed where the lane's exit line (cross_line) meets the arm.
        /// </summary>
        public SignalsBox CreateSignalsBoxByBulbs(int lane, LineInfo cross_line, bool[] bulb_types, DirectionEnum[] bulb_directions,
            SetOf<DirectionEnum> lane_directions, SIM_TurnTypeEnum[] turn_types, bool no_RTOR)
        {
            // Out-of-range lanes and bulb sets with no box type leave the arm unchanged and return
            // null.
            if (lane < 0 || lane >= MAX_SIGNALS_BOXES)
            {
                return null;
            }
            SIM_SignalsBoxType box_type = SimSignalsBoxUnitUnit.GetSignalBoxType(bulb_types, turn_types);
            if (box_type == SIM_SignalsBoxType.EMPTY_BOX_TYPE)
            {
                return null;
            }

            var si = new StationInfo();
            linecalc6Unit.PointToStationOffset(SignalArmLineInfo, cross_line.p2, ref si);
            // The offset is forced to 0 so the head sits on the arm at the station where the
            // lane's exit end projects onto it.
            si.offset = 0;
            var box_line = new LineInfo();
            linecalc6Unit.StationOffsetToPoint(SignalArmLineInfo, si, ref box_line.p1);
            // box_line runs one bulb spacing along the arm. It gives the head its position and
            // direction for BulbCenters and BoxCorners.
            si.station += SignalsBox.BULB_SPACING;
            linecalc6Unit.StationOffsetToPoint(SignalArmLineInfo, si, ref box_line.p2);
            box_line.p1.z = SignalArmLineInfo.p1.z;
            box_line.p2.z = SignalArmLineInfo.p1.z;
            linecalc6Unit.CalcLineInfo(ref box_line);

            var box = new SignalsBox(box_type, box_line) { mNoRTOR = no_RTOR };
            int n = 0;
            // Up to eight bulbs are copied, present or not. bulb_directions must be at least as
            // long as the copied range.
            for (int b = 0; b < bulb_types.Length && b < box.mBulbTypes.Length; b++)
            {
                box.mBulbTypes[b] = bulb_types[b];
                box.mBulbDirections[b] = bulb_directions[b];
                // && binds tighter than ||. A bulb is skipped when it is absent, has no movement,
                // or shows a movement the lane lacks. An empty lane_directions accepts every
                // movement.
                if (!bulb_types[b] || bulb_directions[b] == 0 || !lane_directions.Contains(bulb_directions[b]) && lane_directions != new SetOf<DirectionEnum>())
                {
                    continue;
                }
                bool known = false;
                for (int k = 1; k <= n; k++)
                {
                    known |= box.mBoxDirections[k] == bulb_directions[b];
                }
                // Duplicates are dropped and at most three movements are kept. The first
                // qualifying bulb's movement becomes the main one, in slot 1.
                if (!known && n < 3)
                {
                    box.mBoxDirections[++n] = bulb_directions[b];
                }
            }
            // This replaces any earlier head of the lane. mMaxSignalsBoxId only grows, and lanes
            // below it may stay null.
            mSignalsBoxes[lane] = box;
            mMaxSignalsBoxId = Math.Max(mMaxSignalsBoxId, lane);
            return box;
        }

        /// <summary>Draws the pole and the arm into the map's scene.</summary>
        public void DrawSignalsBoxesArm(Scene img)
        {
            img.AddLine(null, ArmColor.ColorToInt(), ARM_WIDTH, SignalArmLineInfo.p1, SignalArmLineInfo.p2);
            // In plan view the pole is drawn as a circle at its base.
            img.AddCircle(null, SignalPoleLineInfo.p1, ARM_WIDTH, 1, ArmColor.ColorToInt());
        }

        /// <summary>Draws the heads with their bulbs, lit as last set, into a scene (the map or the history file).</summary>
        public void DrawSignalsBoxesBulbs(int node_id, int approach_id, int link_id, Scene img)
        {
            for (int lane = 0; lane <= mMaxSignalsBoxId; lane++)
            {
                SignalsBox box = mSignalsBoxes[lane];
                if (box == null)
                {
                    continue;
                }
                // The outline is drawn before the bulbs so they show on top of it.
                img.AddQuad(null, BoxColor.ColorToInt(), box.BoxCorners());
                PointInfo[] centers = box.BulbCenters();
                for (int b = 0; b < centers.Length; b++)
                {
                    img.AddCircle(null, centers[b], SignalsBox.BULB_RADIUS, 0, box.BulbColor(b).ColorToInt());
                }
            }
        }

        /// <summary>Draws the heads with their bulbs straight onto the running simulation's canvas.</summary>
        public void DrawSignalsBoxesBulbsDynamic(int node_id, int approach_id, int link_id, SimCanvas img)
        {
            for (int lane = 0; lane <= mMaxSignalsBoxId; lane++)
            {
                SignalsBox box = mSignalsBoxes[lane];
                if (box == null)
                {
                    continue;
                }
                img.Quad(box.BoxCorners(), BoxColor);
                PointInfo[] centers = box.BulbCenters();
                for (int b = 0; b < centers.Length; b++)
                {
                    Color color = box.BulbColor(b);
                    img.Circle(ref centers[b], SignalsBox.BULB_RADIUS, 0, color, color);
                }
            }
        }

        /// <summary>Color of a bulb of the given color, lit (bright) or unlit (dim).</summary>
        public static Color BulbColor(SIM_SignalBulbColorEnum bulb, bool lit)
        {
            switch (bulb)
            {
                case SIM_SignalBulbColorEnum.BULB_RED:
                    return lit ? Colors.Red : Color.FromRgb(0x50, 0x10, 0x10);
                case SIM_SignalBulbColorEnum.BULB_YELLOW:
                    return lit ? Colors.Yellow : Color.FromRgb(0x50, 0x50, 0x10);
                case SIM_SignalBulbColorEnum.BULB_GREEN:
                    return lit ? Colors.Lime : Color.FromRgb(0x10, 0x50, 0x10);
                default:
                    return Colors.Black;
            }
        }

        public void Dispose()
        {
            // Drops every head and resets mMaxSignalsBoxId so the draw loops draw no heads. The
            // arm and pole lines are kept.
            for (int lane = 0; lane < MAX_SIGNALS_BOXES; lane++)
            {
                mSignalsBoxes[lane] = null;
            }
            mMaxSignalsBoxId = -1;
        }
    }
}
