/*
 * Keeps one node's virtual controller settings in fixed-size arrays indexed from 1, and saves them
 * to or loads them from that node's text file beside the project. Each line is a tag followed by
 * integer fields. Writing emits the heads, then every channel, every overlap, both rings and every
 * phase's compatible list. Reading expects the heads to exist already, built by AddSignalsHead. A
 * saved head only updates the channels and visibility of the existing head it matches; the other
 * records overwrite their arrays directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using SimVirtualControllerDataUnit;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.Models.VirtualController
{
    /// <summary>
    /// The settings of a virtual controller of one node: its signal heads (what each head shows and the channels that
    /// drive it), its channels (type and source), overlaps, the two rings and the compatible phases. Used by
    /// TVirtualController, TSignalized, the virtual controller and overlap property windows. The settings are kept
    /// beside the project, one text file per node ("&lt;project&gt;.vc&lt;node id&gt;"), lines of tab-separated fields
    /// (SimConstants.VC_COLUMN_DIVIDER / VC_LINE_END).
    /// </summary>
    public class VirtualControllerData
    {
        /// <summary>
        /// Each tag is the first field of a line, and reading switches on it, so changing a tag
        /// leaves lines in existing files unread.
        /// </summary>
        public const string HEAD_TAG = "Head";
        public const string CHANNEL_TAG = "Channel";
        public const string OVERLAP_TAG = "Overlap";
        public const string RING1_TAG = "Ring1";
        public const string RING2_TAG = "Ring2";
        public const string COMPATIBLE_TAG = "Compatible";

        /// <summary>Number of heads; heads are numbered 1..mSignalsHeadsNumber.</summary>
        public int mSignalsHeadsNumber;
        /// <summary>
        /// Each array is sized max + 1 so an id can index it directly; slot 0 is never written to
        /// the file.
        /// </summary>
        public SIM_VirtualControllerSignalHead[] mSignalsHeads = new SIM_VirtualControllerSignalHead[SimConstants.VC_MAX_SIGNAL_HEADS + 1];
        public SIM_VirtualControllerChannelRecord[] mVirtualControllerChannels = new SIM_VirtualControllerChannelRecord[SimConstants.VC_MAX_CHANNELS_NUMBER + 1];
        public SIM_VirtualControllerOverlapRecord[] mVirtualControllerOverlaps = new SIM_VirtualControllerOverlapRecord[SimConstants.VC_MAX_OVERLAPS_NUMBER + 1];
        public int[] mVirtualControllerRing1 = new int[SimConstants.VC_RING_PHASE_NUMBER + 1];
        public int[] mVirtualControllerRing2 = new int[SimConstants.VC_RING_PHASE_NUMBER + 1];
        /// <summary>[phase, i]: the phases compatible with a phase (VC_MAX_COMP_PHASE_NUMBER of them).</summary>
        public int[,] mCompatiblePhases = new int[SimConstants.VC_MAX_PHASE_NUMBER + 1, SimConstants.VC_MAX_COMP_PHASE_NUMBER + 1];

        /// <summary>
        /// Every overlap, slot 0 included, gets its phase arrays so that reading and writing can
        /// index them straight away, and every overlap and channel starts as type none until a file
        /// says otherwise.
        /// </summary>
        public VirtualControllerData()
        {
            for (int o = 0; o <= SimConstants.VC_MAX_OVERLAPS_NUMBER; o++)
            {
                mVirtualControllerOverlaps[o].mOverlapIncludedPhases = new int[SimConstants.VC_MAX_PHASE_NUMBER + 1];
                mVirtualControllerOverlaps[o].mOverlapModifierPhases = new int[SimConstants.VC_MAX_PHASE_NUMBER + 1];
                mVirtualControllerOverlaps[o].mOverlapType = SimConstants.VC_OVERLAP_TYPE_NONE;
            }
            for (int c = 0; c <= SimConstants.VC_MAX_CHANNELS_NUMBER; c++)
            {
                mVirtualControllerChannels[c].mChannelType = SimConstants.VC_CHANNEL_TYPE_NONE;
            }
        }

        /// <summary>File that keeps the settings of the node's virtual controller.</summary>
        public static string DataFileName(string proj_file_name, int node_id)
        {
            // The project's extension is replaced: a project "net.syn" and node 12 give
            // "net.vc12". The invariant culture keeps the digits plain.
            return Path.ChangeExtension(proj_file_name, ".vc" + node_id.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds a signal head (what it shows, for which approach and movements) and returns its id, 0 when the
        /// controller has all the heads it can drive.
        /// </summary>
        public int AddSignalsHead(int node_id, SIM_SignalsBoxType signal_head_type, int approach_id, DirectionEnum prime_direction,
            DirectionEnum second_direction = 0, DirectionEnum third_direction = 0, bool to_draw = true)
        {
            // Head ids run from 1, so 0 can stand for "no head added".
            if (mSignalsHeadsNumber >= SimConstants.VC_MAX_SIGNAL_HEADS)
            {
                return 0;
            }
            mSignalsHeadsNumber++;
            // The directions carry a 0 in slot 0 so the three movements sit at 1..3. The channel
            // array's slots 1 and 2 are the ones written and read.
            mSignalsHeads[mSignalsHeadsNumber] = new SIM_VirtualControllerSignalHead
            {
                mNodeId = node_id,
                mSignalsBoxType = signal_head_type,
                mSignalHeadApproachId = approach_id,
                mSignalHeadDirections = new DirectionEnum[] { 0, prime_direction, second_direction, third_direction },
                mSignalHeadChannels = new int[3],
                mToDraw = to_draw
            };
            return mSignalsHeadsNumber;
        }

        /// <summary>Writes the settings of the node's controller; false if the file cannot be written.</summary>
        public bool WriteVirtualControllerData(string proj_file_name, int node_id)
        {
            // Without a project file name there is no place to write, so nothing is saved.
            if (string.IsNullOrEmpty(proj_file_name))
            {
                return false;
            }
            var sb = new StringBuilder();
            // A head line holds id, node, box type, approach, three directions, two channels and
            // the draw flag: ten fields after the tag, which is why reading wants at least 11
            // parts.
            for (int h = 1; h <= mSignalsHeadsNumber; h++)
            {
                SIM_VirtualControllerSignalHead head = mSignalsHeads[h];
                AddLine(sb, HEAD_TAG, h, head.mNodeId, (int)head.mSignalsBoxType, head.mSignalHeadApproachId,
                    (int)head.mSignalHeadDirections[1], (int)head.mSignalHeadDirections[2], (int)head.mSignalHeadDirections[3],
                    head.mSignalHeadChannels[1], head.mSignalHeadChannels[2], head.mToDraw ? 1 : 0);
            }
            // Every channel is written, including those of type none, so reading restores the
            // whole table.
            for (int c = 1; c <= SimConstants.VC_MAX_CHANNELS_NUMBER; c++)
            {
                AddLine(sb, CHANNEL_TAG, c, mVirtualControllerChannels[c].mChannelType, mVirtualControllerChannels[c].mChannelSource);
            }
            for (int o = 1; o <= SimConstants.VC_MAX_OVERLAPS_NUMBER; o++)
            {
                // An overlap line holds id, type, then the included phases, then the modifier
                // phases: 2 + 2N fields for N phases.
                var fields = new List<int> { o, mVirtualControllerOverlaps[o].mOverlapType };
                for (int p = 1; p <= SimConstants.VC_MAX_PHASE_NUMBER; p++)
                {
                    fields.Add(mVirtualControllerOverlaps[o].mOverlapIncludedPhases[p]);
                }
                for (int p = 1; p <= SimConstants.VC_MAX_PHASE_NUMBER; p++)
                {
                    fields.Add(mVirtualControllerOverlaps[o].mOverlapModifierPhases[p]);
                }
                AddLine(sb, OVERLAP_TAG, fields.ToArray());
            }
            // Rings are written without slot 0, so field i of the line maps back to ring[i] when
            // read.
            AddLine(sb, RING1_TAG, Slice(mVirtualControllerRing1));
            AddLine(sb, RING2_TAG, Slice(mVirtualControllerRing2));
            for (int p = 1; p <= SimConstants.VC_MAX_PHASE_NUMBER; p++)
            {
                var fields = new List<int> { p };
                for (int i = 1; i <= SimConstants.VC_MAX_COMP_PHASE_NUMBER; i++)
                {
                    fields.Add(mCompatiblePhases[p, i]);
                }
                AddLine(sb, COMPATIBLE_TAG, fields.ToArray());
            }
            // Only I/O and access failures turn into false; any other exception reaches the
            // caller.
            try
            {
                File.WriteAllText(DataFileName(proj_file_name, node_id), sb.ToString());
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the settings of the node's controller; false when the node has none saved. The heads are made from the
        /// node's signals (AddSignalsHead) before: a saved head gives its channels and visibility to the head of the same
        /// id when it is the same head (approach and movements).
        /// </summary>
        public bool ReadVirtualControllerData(string proj_file_name, int node_id)
        {
            if (string.IsNullOrEmpty(proj_file_name))
            {
                return false;
            }
            string file = DataFileName(proj_file_name, node_id);
            // With no saved file the caller keeps what it has, such as the freshly made heads and
            // default channels.
            if (!File.Exists(file))
            {
                return false;
            }
            string[] lines;
            try
            {
                // Splitting on both the line end constant and "\n", with empty entries dropped,
                // lets blank lines through without producing records.
                lines = File.ReadAllText(file).Split(new[] { SimConstants.VC_LINE_END, "\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
            foreach (string line in lines)
            {
                string[] parts = line.Split(SimConstants.VC_COLUMN_DIVIDER);
                var f = new int[parts.Length];
                // Parsing starts at 1 because parts[0] is the tag; f[0] stays 0 so that f[i]
                // matches field i. One non-integer field stops the read with false, but the lines
                // already applied stay applied.
                for (int i = 1; i < parts.Length; i++)
                {
                    if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out f[i]))
                    {
                        return false;
                    }
                }
                // A line with an unknown tag is skipped.
                switch (parts[0])
                {
                    case HEAD_TAG:
                        // Saved heads beyond the current head count are ignored.
                        if (parts.Length >= 11 && f[1] >= 1 && f[1] <= mSignalsHeadsNumber)
                        {
                            SIM_VirtualControllerSignalHead head = mSignalsHeads[f[1]];
                            // A saved head is applied only when approach and all three movements
                            // match the head of that id, so a changed signal layout does not pick
                            // up another head's channels.
                            if (head.mSignalHeadApproachId == f[4] && (int)head.mSignalHeadDirections[1] == f[5]
                                && (int)head.mSignalHeadDirections[2] == f[6] && (int)head.mSignalHeadDirections[3] == f[7])
                            {
                                head.mSignalHeadChannels[1] = f[8];
                                head.mSignalHeadChannels[2] = f[9];
                                head.mToDraw = f[10] != 0;
                                // Storing the head back keeps the update whether the element is a
                                // copied value or a shared object.
                                mSignalsHeads[f[1]] = head;
                            }
                        }
                        break;
                    case CHANNEL_TAG:
                        if (parts.Length >= 4 && f[1] >= 1 && f[1] <= SimConstants.VC_MAX_CHANNELS_NUMBER)
                        {
                            mVirtualControllerChannels[f[1]].mChannelType = f[2];
                            mVirtualControllerChannels[f[1]].mChannelSource = f[3];
                        }
                        break;
                    case OVERLAP_TAG:
                        // For N phases the line needs the tag, id, type and 2N phase fields, that
                        // is 3 + 2N parts; the modifier phases start after the N included ones.
                        if (parts.Length >= 3 + 2 * SimConstants.VC_MAX_PHASE_NUMBER && f[1] >= 1 && f[1] <= SimConstants.VC_MAX_OVERLAPS_NUMBER)
                        {
                            mVirtualControllerOverlaps[f[1]].mOverlapType = f[2];
                            for (int p = 1; p <= SimConstants.VC_MAX_PHASE_NUMBER; p++)
                            {
                                mVirtualControllerOverlaps[f[1]].mOverlapIncludedPhases[p] = f[2 + p];
                                mVirtualControllerOverlaps[f[1]].mOverlapModifierPhases[p] = f[2 + SimConstants.VC_MAX_PHASE_NUMBER + p];
                            }
                        }
                        break;
                    case RING1_TAG:
                        // A ring line with fewer fields leaves the later ring slots unchanged, and
                        // extra fields are ignored.
                        Fill(mVirtualControllerRing1, f);
                        break;
                    case RING2_TAG:
                        Fill(mVirtualControllerRing2, f);
                        break;
                    case COMPATIBLE_TAG:
                        // The compatible list of phase f[1] occupies fields 2 onward, so entry i
                        // comes from f[1 + i].
                        if (parts.Length >= 2 + SimConstants.VC_MAX_COMP_PHASE_NUMBER && f[1] >= 1 && f[1] <= SimConstants.VC_MAX_PHASE_NUMBER)
                        {
                            for (int i = 1; i <= SimConstants.VC_MAX_COMP_PHASE_NUMBER; i++)
                            {
                                mCompatiblePhases[f[1], i] = f[1 + i];
                            }
                        }
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Drops slot 0: a ring {0, 3, 4, 0} gives {3, 4, 0}.
        /// </summary>
        private static int[] Slice(int[] ring)
        {
            var values = new int[ring.Length - 1];
            Array.Copy(ring, 1, values, 0, values.Length);
            return values;
        }

        /// <summary>
        /// Copies f[i] into ring[i] and stops at the shorter of the two, so f[0] (the tag's slot)
        /// never lands in the ring.
        /// </summary>
        private static void Fill(int[] ring, int[] f)
        {
            for (int i = 1; i < ring.Length && i < f.Length; i++)
            {
                ring[i] = f[i];
            }
        }

        /// <summary>
        /// The tag comes first, each value is preceded by the column divider, and the line end
        /// follows the last value. The invariant culture matches the invariant parse used when
        /// reading, so negative values round-trip.
        /// </summary>
        private static void AddLine(StringBuilder sb, string tag, params int[] fields)
        {
            sb.Append(tag);
            foreach (int v in fields)
            {
                sb.Append(SimConstants.VC_COLUMN_DIVIDER).Append(v.ToString(CultureInfo.InvariantCulture));
            }
            sb.Append(SimConstants.VC_LINE_END);
        }
    }
}
