/*
 * Holds lookup tables and static helpers for tabular text data: two indexed arrays of field
 * definitions, a list of header tag definitions, and routines that read one line from a stream,
 * turn date strings and file names into DateTime ticks, take a number from a file name, map small
 * integers to field enum values, reset a filter and set the calling thread's culture. FAPhase and
 * FAData add fixed offsets, 70 and 107, which equal the positions of S1 and D1 in FieldListInfo,
 * so table order and those offsets must change together. Apart from initialization, helpers keep
 * no state of their own; the static arrays are the only shared data.
 */
namespace SynchroStudioCore.Common.SupportClasses
{
    using System;
    using System.Text;
    using System.IO;
    using System.Globalization;


    /// <summary>
    /// Every member except initialization is static, so the tables and helpers are used without an
    /// instance; an object is needed only to call initialization. The static readonly modifier
    /// fixes each array reference when the type initializes, but the arrays' elements can still be
    /// replaced through that reference by any caller, and such a change would be seen by every
    /// later lookup in the process.
    /// </summary>
    public class TextDataUnitUnit
    {

        /// <summary>
        /// CR_CHAR and LF_CHAR are compared with raw bytes in ReadString, not with decoded
        /// characters, so they match the carriage return and line feed bytes of single-byte and
        /// UTF-8 text alike, since UTF-8 never uses those byte values inside a multi-byte sequence.
        /// Being static readonly rather than const, their values are read at run time by other
        /// assemblies instead of being copied into them when they compile.
        /// </summary>
        public static readonly byte CR_CHAR = 13;
        /// <summary>
        /// Either byte ends a line in ReadString; a CR followed by LF, or an LF followed by CR,
        /// counts as one terminator, while two equal bytes in a row count as two line ends.
        /// </summary>
        public static readonly byte LF_CHAR = 10;
        public static readonly int maxFlds = 99;

        /// <summary>
        /// FieldListInfo starts with the COMMENT entry at index 0; this bound is paired with
        /// SIM_LAST_ALLOWED_FIELD below to mark the two ends of the SIM_FieldEnum range.
        /// </summary>
        public static readonly SIM_FieldEnum SIM_FIRST_ALLOWED_FIELD = SIM_FieldEnum.faComment;
        /// <summary>
        /// FieldListInfo ends with the WEIGHT entry at index 183, the last slot of its 183 + 1
        /// elements.
        /// </summary>
        public static readonly SIM_FieldEnum SIM_LAST_ALLOWED_FIELD = SIM_FieldEnum.faWeight;

        /// <summary>
        /// Position in this array matters. Indices 0 to 5 hold COMMENT through INTID; 6 to 69 hold
        /// eight approach blocks, NB, SB, EB, WB, NE, NW, SE, SW, of eight entries each in the
        /// order U, L2, L, T, R, R2, PD, BS; 70 to 101 hold S1 to S32; 102 to 106 CL, OFF, LD, REF,
        /// CLR; 107 to 138 D1 to D32; 139 onward the rest up to WEIGHT at 183. The explicit size
        /// 183 + 1 makes the compiler reject an initializer with any other count, so adding an
        /// entry also means changing the size.
        /// </summary>
        public static readonly TMasterFieldDefn[] FieldListInfo = new TMasterFieldDefn[183 + 1]
            {
                // VOLUME
                new TMasterFieldDefn { name = "COMMENT", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true },
                new TMasterFieldDefn { name = "DATE", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 10, bRt = false, bTxt = true },
                new TMasterFieldDefn { name = "TIME", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "PLANID", tUsed = new SetOf<TTableType>() { TTableType.ttTiming, TTableType.ttTimofday }, tReqd = new SetOf<TTableType>() { TTableType.ttTimofday }, length = 10, bRt = false, bTxt = true },
                new TMasterFieldDefn { name = "RECORDNAME", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing, TTableType.ttLane, TTableType.ttLink, TTableType.ttNetwork, TTableType.ttTimingPlan }, tReqd = new SetOf<TTableType>(), length = 16, bRt = false, bTxt = true },
                new TMasterFieldDefn { name = "INTID", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane, TTableType.ttTiming, TTableType.ttPhasing, TTableType.ttTimofday, TTableType.ttLayout, TTableType.ttLink, TTableType.ttNode, TTableType.ttTimingPlan }, tReqd = new SetOf<TTableType>() { TTableType.ttTimofday, TTableType.ttLayout, TTableType.ttNode, TTableType.ttLink, TTableType.ttTimingPlan }, length = 6, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NBU", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NBL2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NBL", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NBT", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NBR", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NBR2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NBPD", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NBBS", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SBU", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SBL2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SBL", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SBT", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SBR", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SBR2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SBPD", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SBBS", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "EBU", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "EBL2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "EBL", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "EBT", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "EBR", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "EBR2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "EBPD", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "EBBS", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "WBU", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "WBL2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "WBL", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "WBT", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "WBR", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "WBR2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "WBPD", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "WBBS", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NEU", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NEL2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NEL", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NET", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NER", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NER2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NEPD", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NEBS", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NWU", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NWL2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NWL", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NWT", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NWR", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NWR2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NWPD", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "NWBS", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SEU", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SEL2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SEL", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SET", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SER", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SER2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SEPD", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SEBS", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SWU", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SWL2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SWL", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SWT", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SWR", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SWR2", tUsed = new SetOf<TTableType>() { TTableType.ttVolume, TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SWPD", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SWBS", tUsed = new SetOf<TTableType>() { TTableType.ttVolume }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },

                // TIMING : START

                new TMasterFieldDefn { name = "S1", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S2", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S3", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S4", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S5", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S6", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S7", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S8", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S9", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S10", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S11", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S12", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S13", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S14", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S15", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S16", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S17", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S18", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S19", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S20", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S21", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S22", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S23", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S24", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S25", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S26", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S27", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S28", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S29", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S30", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S31", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "S32", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },

                new TMasterFieldDefn { name = "CL", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "OFF", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "LD", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 8, bRt = true, bTxt = false },

                new TMasterFieldDefn { name = "REF", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "CLR", tUsed = new SetOf<TTableType>() { TTableType.ttTiming }, tReqd = new SetOf<TTableType> { TTableType.ttTiming }, length = 5, bRt = true, bTxt = false },
                // TIMING : END

                // PHASING : START
                new TMasterFieldDefn { name = "D1", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType> { TTableType.ttPhasing }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D2", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType> { TTableType.ttPhasing }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D3", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType> { TTableType.ttPhasing }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D4", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType> { TTableType.ttPhasing }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D5", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType> { TTableType.ttPhasing }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D6", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType> { TTableType.ttPhasing }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D7", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType> { TTableType.ttPhasing }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D8", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType> { TTableType.ttPhasing }, length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D9", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D10", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D11", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D12", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D13", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D14", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D15", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D16", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D17", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D18", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D19", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D20", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D21", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D22", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D23", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D24", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D25", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D26", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D27", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D28", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D29", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D30", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D31", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "D32", tUsed = new SetOf<TTableType>() { TTableType.ttPhasing }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },
                // PHASING : END

                // TIMOFDAY : START
                new TMasterFieldDefn { name = "START", tUsed = new SetOf<TTableType>() { TTableType.ttTimofday }, tReqd = new SetOf<TTableType>() { TTableType.ttTimofday }, length = 6, bRt = true, bTxt = false }, // 139 
                new TMasterFieldDefn { name = "END", tUsed = new SetOf<TTableType>() { TTableType.ttTimofday }, tReqd = new SetOf<TTableType>() { TTableType.ttTimofday }, length = 6, bRt = true, bTxt = false },
                new TMasterFieldDefn { name = "SMTWTFSH", tUsed = new SetOf<TTableType>() { TTableType.ttTimofday }, tReqd = new SetOf<TTableType>() { TTableType.ttTimofday }, length = 9, bRt = false, bTxt = true },       // 141
                // TIMOFDAY : END

                new TMasterFieldDefn { name = "DATA", tUsed = new SetOf<TTableType>() { TTableType.ttTimingPlan, TTableType.ttNetwork }, tReqd = new SetOf<TTableType>() { TTableType.ttTimingPlan, TTableType.ttNetwork }, length = 20, bRt = false, bTxt = true },

                new TMasterFieldDefn { name = "INTNAME", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true },      // 143
                new TMasterFieldDefn { name = "TYPE", tUsed = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, length = 5, bRt = true, bTxt = false },   // 144
                new TMasterFieldDefn { name = "X", tUsed = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, length = 10, bRt = true, bTxt = false },   // 145
                new TMasterFieldDefn { name = "Y", tUsed = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, length = 10, bRt = true, bTxt = false },   // 146
                new TMasterFieldDefn { name = "Z", tUsed = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, length = 10, bRt = true, bTxt = false },   // 147
                new TMasterFieldDefn { name = "DESCRIPTION", tUsed = new SetOf<TTableType>() { TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttNode }, length = 30, bRt = false, bTxt = true },   // 148
                new TMasterFieldDefn { name = "CBD", tUsed = new SetOf<TTableType>() { TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttNode }, length = 5, bRt = true, bTxt = false },   // 149
                new TMasterFieldDefn { name = "NID", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout }, length = 5, bRt = true, bTxt = false },  // 150
                new TMasterFieldDefn { name = "SID", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout }, length = 5, bRt = true, bTxt = false },  // 151
                new TMasterFieldDefn { name = "EID", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout }, length = 5, bRt = true, bTxt = false },  // 152
                new TMasterFieldDefn { name = "WID", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout }, length = 5, bRt = true, bTxt = false },  // 153
                new TMasterFieldDefn { name = "NEID", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },  // 154
                new TMasterFieldDefn { name = "NWID", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },  // 155
                new TMasterFieldDefn { name = "SEID", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },// 156
                new TMasterFieldDefn { name = "SWID", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 5, bRt = true, bTxt = false },  // 157
                new TMasterFieldDefn { name = "NNAME", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true }, // 158
                new TMasterFieldDefn { name = "SNAME", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true }, // 159
                new TMasterFieldDefn { name = "ENAME", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true }, // 160
                new TMasterFieldDefn { name = "WNAME", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true }, // 161
                new TMasterFieldDefn { name = "NENAME", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true },  // 162
                new TMasterFieldDefn { name = "NWNAME", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true },  // 163
                new TMasterFieldDefn { name = "SENAME", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true },  // 164
                new TMasterFieldDefn { name = "SWNAME", tUsed = new SetOf<TTableType>() { TTableType.ttLayout }, tReqd = new SetOf<TTableType>(), length = 20, bRt = false, bTxt = true },  // 165
                new TMasterFieldDefn { name = "NB", tUsed = new SetOf<TTableType>() { TTableType.ttLink }, tReqd = new SetOf<TTableType>() { TTableType.ttLink }, length = 5, bRt = false, bTxt = true },    // 166
                new TMasterFieldDefn { name = "SB", tUsed = new SetOf<TTableType>() { TTableType.ttLink }, tReqd = new SetOf<TTableType>() { TTableType.ttLink }, length = 5, bRt = false, bTxt = true },   // 167
                new TMasterFieldDefn { name = "EB", tUsed = new SetOf<TTableType>() { TTableType.ttLink }, tReqd = new SetOf<TTableType>() { TTableType.ttLink }, length = 5, bRt = false, bTxt = true },    // 168
                new TMasterFieldDefn { name = "WB", tUsed = new SetOf<TTableType>() { TTableType.ttLink }, tReqd = new SetOf<TTableType>() { TTableType.ttLink }, length = 5, bRt = false, bTxt = true },   // 169
                new TMasterFieldDefn { name = "NE", tUsed = new SetOf<TTableType>() { TTableType.ttLink }, tReqd = new SetOf<TTableType>(), length = 5, bRt = false, bTxt = true },  // 170
                new TMasterFieldDefn { name = "NW", tUsed = new SetOf<TTableType>() { TTableType.ttLink }, tReqd = new SetOf<TTableType>(), length = 5, bRt = false, bTxt = true }, // 171
                new TMasterFieldDefn { name = "SE", tUsed = new SetOf<TTableType>() { TTableType.ttLink }, tReqd = new SetOf<TTableType>(), length = 5, bRt = false, bTxt = true },   // 172
                new TMasterFieldDefn { name = "SW", tUsed = new SetOf<TTableType>() { TTableType.ttLink }, tReqd = new SetOf<TTableType>(), length = 5, bRt = false, bTxt = true },   // 173
                new TMasterFieldDefn { name = "Inside Radius", tUsed = new SetOf<TTableType>() { TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, length = 10, bRt = true, bTxt = false },   // 174
                new TMasterFieldDefn { name = "Outside Radius", tUsed = new SetOf<TTableType>() { TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, length = 10, bRt = true, bTxt = false },   // 175
                new TMasterFieldDefn { name = "Roundabout Lanes", tUsed = new SetOf<TTableType>() { TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, length = 10, bRt = true, bTxt = false }, // 176
                new TMasterFieldDefn { name = "Circle Speed", tUsed = new SetOf<TTableType>() { TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttLayout, TTableType.ttNode }, length = 10, bRt = true, bTxt = false }, // 177
                new TMasterFieldDefn { name = "PED", tUsed = new SetOf<TTableType>() { TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = false, bTxt = true },   // 178
                new TMasterFieldDefn { name = "HOLD", tUsed = new SetOf<TTableType>() { TTableType.ttLane }, tReqd = new SetOf<TTableType>(), length = 5, bRt = false, bTxt = true },    // 179
                new TMasterFieldDefn { name = "NOTE", tUsed = new SetOf<TTableType>(), tReqd = new SetOf<TTableType>(), length = 5, bRt = false, bTxt = true },    // 180
                new TMasterFieldDefn { name = "RUNDATE", tUsed = new SetOf<TTableType>(), tReqd = new SetOf<TTableType>(), length = 8, bRt = true, bTxt = true },   // 181
                new TMasterFieldDefn { name = "RUNTIME", tUsed = new SetOf<TTableType>(), tReqd = new SetOf<TTableType>(), length = 8, bRt = true, bTxt = true },   // 182
                new TMasterFieldDefn { name = "WEIGHT", tUsed = new SetOf<TTableType>(), tReqd = new SetOf<TTableType>(), length = 128, bRt = true, bTxt = true }   // 183
            };

        // PD fields
        public static readonly SIM_FieldEnumPD SIM_FIRST_ALLOWED_FIELD_PD = SIM_FieldEnumPD.faRecID_PD;

        /// <summary>
        /// FieldListInfoPD begins with RecID at index 0 and ends with Z54 at index 184, which
        /// matches its declared size of 184 + 1, so this bound and SIM_FIRST_ALLOWED_FIELD_PD name
        /// its two ends.
        /// </summary>
        public static readonly SIM_FieldEnumPD SIM_LAST_ALLOWED_FIELD_PD = SIM_FieldEnumPD.faZ54_PD;


        /// <summary>
        /// Second indexed field table, used through SIM_FieldEnumPD. Index 0 is RecID, 1 to 9 hold
        /// FileName through Number, 10 to 19 alternate Position1 to Position5 with Size1 to Size5
        /// for ttDetect, and 20 to 184 hold fifty-five X, Y, Z triples, X0 to Z54. Later triples
        /// list fewer table types: ttNode stops after Z0, ttSignals after Z3, ttPaths after Z10,
        /// ttPoints after Z12, ttSAP, ttSAP3D, ttArrows and ttLane after Z20, and only ttBulbs
        /// continues to Z54. The size 184 + 1 is checked against the initializer count at compile
        /// time.
        /// </summary>
        public static readonly TMasterFieldDefn[] FieldListInfoPD = new TMasterFieldDefn[184 + 1]
            {
                new TMasterFieldDefn { name = "RecID", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, length = 6, bRt = true, bTxt = false }, // 0
                new TMasterFieldDefn { name = "FileName", tUsed = new SetOf<TTableType>() { TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttNode }, length = 50, bRt = false, bTxt = true }, // 1
                new TMasterFieldDefn { name = "RecordName", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, tReqd = new SetOf<TTableType>(), length = 16, bRt = false, bTxt = true }, // 2
                new TMasterFieldDefn { name = "IntID", tUsed = new SetOf<TTableType>() { TTableType.ttNode, TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttNode, TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, length = 6, bRt = true, bTxt = false }, // 3
                new TMasterFieldDefn { name = "SourceNodeID", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, length = 6, bRt = true, bTxt = false }, // 4
                new TMasterFieldDefn { name = "DestNodeID", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, length = 6, bRt = true, bTxt = false }, // 5
                new TMasterFieldDefn { name = "Approach", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, length = 10, bRt = false, bTxt = true }, // 6
                new TMasterFieldDefn { name = "Lane", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttDetect, TTableType.ttPaths }, length = 6, bRt = false, bTxt = true }, // 7
                new TMasterFieldDefn { name = "Type", tUsed = new SetOf<TTableType>() { TTableType.ttNode }, tReqd = new SetOf<TTableType>() { TTableType.ttNode }, length = 5, bRt = true, bTxt = false }, // 8
                new TMasterFieldDefn { name = "Number", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 9
                new TMasterFieldDefn { name = "Position1", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 10
                new TMasterFieldDefn { name = "Size1", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 11
                new TMasterFieldDefn { name = "Position2", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 12
                new TMasterFieldDefn { name = "Size2", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 13
                new TMasterFieldDefn { name = "Position3", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 14
                new TMasterFieldDefn { name = "Size3", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 15
                new TMasterFieldDefn { name = "Position4", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 16
                new TMasterFieldDefn { name = "Size4", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 17
                new TMasterFieldDefn { name = "Position5", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true },// 18
                new TMasterFieldDefn { name = "Size5", tUsed = new SetOf<TTableType>() { TTableType.ttDetect }, tReqd = new SetOf<TTableType>() { TTableType.ttDetect }, length = 6, bRt = false, bTxt = true }, // 19
                new TMasterFieldDefn { name = "X0", tUsed = new SetOf<TTableType>() { TTableType.ttNode, TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttNode, TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 20
                new TMasterFieldDefn { name = "Y0", tUsed = new SetOf<TTableType>() { TTableType.ttNode, TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttNode, TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 21
                new TMasterFieldDefn { name = "Z0", tUsed = new SetOf<TTableType>() { TTableType.ttNode, TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttNode, TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 22
                new TMasterFieldDefn { name = "X1", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 23
                new TMasterFieldDefn { name = "Y1", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 24
                new TMasterFieldDefn { name = "Z1", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 25
                new TMasterFieldDefn { name = "X2", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 26
                new TMasterFieldDefn { name = "Y2", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 27
                new TMasterFieldDefn { name = "Z2", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 28
                new TMasterFieldDefn { name = "X3", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 29
                new TMasterFieldDefn { name = "Y3", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 30
                new TMasterFieldDefn { name = "Z3", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSignals, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 31
                new TMasterFieldDefn { name = "X4", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 32
                new TMasterFieldDefn { name = "Y4", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 33
                new TMasterFieldDefn { name = "Z4", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 34
                new TMasterFieldDefn { name = "X5", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 35
                new TMasterFieldDefn { name = "Y5", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 36
                new TMasterFieldDefn { name = "Z5", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 37
                new TMasterFieldDefn { name = "X6", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 38
                new TMasterFieldDefn { name = "Y6", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 39
                new TMasterFieldDefn { name = "Z6", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 40
                new TMasterFieldDefn { name = "X7", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 41
                new TMasterFieldDefn { name = "Y7", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 42
                new TMasterFieldDefn { name = "Z7", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 43
                new TMasterFieldDefn { name = "X8", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 44
                new TMasterFieldDefn { name = "Y8", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 45
                new TMasterFieldDefn { name = "Z8", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 46
                new TMasterFieldDefn { name = "X9", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 47
                new TMasterFieldDefn { name = "Y9", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 48
                new TMasterFieldDefn { name = "Z9", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 49
                new TMasterFieldDefn { name = "X10", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 50
                new TMasterFieldDefn { name = "Y10", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 51
                new TMasterFieldDefn { name = "Z10", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane, TTableType.ttPaths }, length = 10, bRt = true, bTxt = false }, // 52
                new TMasterFieldDefn { name = "X11", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 53
                new TMasterFieldDefn { name = "Y11", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 54
                new TMasterFieldDefn { name = "Z11", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 55
                new TMasterFieldDefn { name = "X12", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 56
                new TMasterFieldDefn { name = "Y12", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 57
                new TMasterFieldDefn { name = "Z12", tUsed = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttPoints, TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 58
                new TMasterFieldDefn { name = "X13", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 59
                new TMasterFieldDefn { name = "Y13", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 60
                new TMasterFieldDefn { name = "Z13", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 61
                new TMasterFieldDefn { name = "X14", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 62
                new TMasterFieldDefn { name = "Y14", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 63
                new TMasterFieldDefn { name = "Z14", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 64
                new TMasterFieldDefn { name = "X15", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 65
                new TMasterFieldDefn { name = "Y15", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 66
                new TMasterFieldDefn { name = "Z15", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 67
                new TMasterFieldDefn { name = "X16", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 68
                new TMasterFieldDefn { name = "Y16", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 69
                new TMasterFieldDefn { name = "Z16", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 70
                new TMasterFieldDefn { name = "X17", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 71
                new TMasterFieldDefn { name = "Y17", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 72
                new TMasterFieldDefn { name = "Z17", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 73
                new TMasterFieldDefn { name = "X18", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 74
                new TMasterFieldDefn { name = "Y18", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 75
                new TMasterFieldDefn { name = "Z18", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 76
                new TMasterFieldDefn { name = "X19", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 77
                new TMasterFieldDefn { name = "Y19", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 78
                new TMasterFieldDefn { name = "Z19", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 79
                new TMasterFieldDefn { name = "X20", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 80
                new TMasterFieldDefn { name = "Y20", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 81
                new TMasterFieldDefn { name = "Z20", tUsed = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, tReqd = new SetOf<TTableType>() { TTableType.ttSAP, TTableType.ttSAP3D, TTableType.ttArrows, TTableType.ttBulbs, TTableType.ttLane }, length = 10, bRt = true, bTxt = false }, // 82
                new TMasterFieldDefn { name = "X21", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 83
                new TMasterFieldDefn { name = "Y21", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 84
                new TMasterFieldDefn { name = "Z21", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 85
                new TMasterFieldDefn { name = "X22", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 86
                new TMasterFieldDefn { name = "Y22", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 87
                new TMasterFieldDefn { name = "Z22", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 88
                new TMasterFieldDefn { name = "X23", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 89
                new TMasterFieldDefn { name = "Y23", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 90
                new TMasterFieldDefn { name = "Z23", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 91
                new TMasterFieldDefn { name = "X24", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 92
                new TMasterFieldDefn { name = "Y24", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 93
                new TMasterFieldDefn { name = "Z24", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 94
                new TMasterFieldDefn { name = "X25", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 95
                new TMasterFieldDefn { name = "Y25", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 96
                new TMasterFieldDefn { name = "Z25", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 97
                new TMasterFieldDefn { name = "X26", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 98
                new TMasterFieldDefn { name = "Y26", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 99
                new TMasterFieldDefn { name = "Z26", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 100
                new TMasterFieldDefn { name = "X27", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 101
                new TMasterFieldDefn { name = "Y27", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 102
                new TMasterFieldDefn { name = "Z27", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 103
                new TMasterFieldDefn { name = "X28", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 104
                new TMasterFieldDefn { name = "Y28", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 105
                new TMasterFieldDefn { name = "Z28", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 106
                new TMasterFieldDefn { name = "X29", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 107
                new TMasterFieldDefn { name = "Y29", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 108
                new TMasterFieldDefn { name = "Z29", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 109
                new TMasterFieldDefn { name = "X30", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 110
                new TMasterFieldDefn { name = "Y30", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 111
                new TMasterFieldDefn { name = "Z30", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 112
                new TMasterFieldDefn { name = "X31", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 113
                new TMasterFieldDefn { name = "Y31", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 114
                new TMasterFieldDefn { name = "Z31", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 115
                new TMasterFieldDefn { name = "X32", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 116
                new TMasterFieldDefn { name = "Y32", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 117
                new TMasterFieldDefn { name = "Z32", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 118
                new TMasterFieldDefn { name = "X33", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 119
                new TMasterFieldDefn { name = "Y33", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 120
                new TMasterFieldDefn { name = "Z33", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 121
                new TMasterFieldDefn { name = "X34", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 122
                new TMasterFieldDefn { name = "Y34", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 123
                new TMasterFieldDefn { name = "Z34", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 124
                new TMasterFieldDefn { name = "X35", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 125
                new TMasterFieldDefn { name = "Y35", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 126
                new TMasterFieldDefn { name = "Z35", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 127
                new TMasterFieldDefn { name = "X36", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 128
                new TMasterFieldDefn { name = "Y36", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 129
                new TMasterFieldDefn { name = "Z36", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 130
                new TMasterFieldDefn { name = "X37", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 131
                new TMasterFieldDefn { name = "Y37", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 132
                new TMasterFieldDefn { name = "Z37", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 133
                new TMasterFieldDefn { name = "X38", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 134
                new TMasterFieldDefn { name = "Y38", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 135
                new TMasterFieldDefn { name = "Z38", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 136
                new TMasterFieldDefn { name = "X39", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 137
                new TMasterFieldDefn { name = "Y39", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 138
                new TMasterFieldDefn { name = "Z39", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 139
                new TMasterFieldDefn { name = "X40", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 140
                new TMasterFieldDefn { name = "Y40", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 141
                new TMasterFieldDefn { name = "Z40", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 142
                new TMasterFieldDefn { name = "X41", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 143
                new TMasterFieldDefn { name = "Y41", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 144
                new TMasterFieldDefn { name = "Z41", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 145
                new TMasterFieldDefn { name = "X42", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 146
                new TMasterFieldDefn { name = "Y42", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 147
                new TMasterFieldDefn { name = "Z42", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 148
                new TMasterFieldDefn { name = "X43", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 149
                new TMasterFieldDefn { name = "Y43", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 150
                new TMasterFieldDefn { name = "Z43", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 151
                new TMasterFieldDefn { name = "X44", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 152
                new TMasterFieldDefn { name = "Y44", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 153
                new TMasterFieldDefn { name = "Z44", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false },// 154
                new TMasterFieldDefn { name = "X45", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 155
                new TMasterFieldDefn { name = "Y45", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 156
                new TMasterFieldDefn { name = "Z45", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 157
                new TMasterFieldDefn { name = "X46", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 158
                new TMasterFieldDefn { name = "Y46", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 159
                new TMasterFieldDefn { name = "Z46", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 160
                new TMasterFieldDefn { name = "X47", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 161
                new TMasterFieldDefn { name = "Y47", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 162
                new TMasterFieldDefn { name = "Z47", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 163
                new TMasterFieldDefn { name = "X48", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 164
                new TMasterFieldDefn { name = "Y48", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 165
                new TMasterFieldDefn { name = "Z48", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 166
                new TMasterFieldDefn { name = "X49", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 167
                new TMasterFieldDefn { name = "Y49", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 168
                new TMasterFieldDefn { name = "Z49", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 169
                new TMasterFieldDefn { name = "X50", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 170
                new TMasterFieldDefn { name = "Y50", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 171
                new TMasterFieldDefn { name = "Z50", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 172
                new TMasterFieldDefn { name = "X51", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 173
                new TMasterFieldDefn { name = "Y51", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 174
                new TMasterFieldDefn { name = "Z51", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 175
                new TMasterFieldDefn { name = "X52", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 176
                new TMasterFieldDefn { name = "Y52", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 177
                new TMasterFieldDefn { name = "Z52", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 178
                new TMasterFieldDefn { name = "X53", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 179
                new TMasterFieldDefn { name = "Y53", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 180
                new TMasterFieldDefn { name = "Z53", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 181
                new TMasterFieldDefn { name = "X54", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 182
                new TMasterFieldDefn { name = "Y54", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false }, // 183
                new TMasterFieldDefn { name = "Z54", tUsed = new SetOf<TTableType>() { TTableType.ttBulbs }, tReqd = new SetOf<TTableType>() { TTableType.ttBulbs }, length = 10, bRt = true, bTxt = false } // 184
            };

        // TAG LIST INFO

        public static readonly int maxTag = 10;

        /// <summary>
        /// Each entry pairs a tag string with an eTagType, the table types it applies to, a length
        /// and bAfter. The array has no explicit size; its ten entries match maxTag only because
        /// both were written that way, and adding or removing a tag does not change maxTag. "
        /// MINUTE" is the only entry with bAfter set to true; it shares ttDuration and ttVolume
        /// with "DURATION:", just as "/" shares ttDate and ttVolume with "DATE:". REFERENCE and
        /// INTID tags apply to four table types, RECORDNAME to two, the rest to one each.
        /// </summary>
        public static readonly TTagDef[] tagDefs = new TTagDef[]
        #region "Class Initialization"
            {
                new TTagDef()
                {
                    // The spaces in "REFERENCE # " and " MINUTE" are part of the stored strings,
                    // so any comparison against these tags includes them; trimming or adding
                    // spaces changes which text matches.
                    mTagDefTagStr = "REFERENCE # ",
                    ttype = eTagType.ttInt,
                    tUsed = new SetOf<TTableType>()                                        
                    {
                        TTableType.ttVolume, TTableType.ttLane, TTableType.ttTiming, TTableType.ttPhasing
                    },
                    bAfter = false,
                    length = 5
                },
                new TTagDef()
                {
                    mTagDefTagStr = "INTID:",
                    ttype = eTagType.ttInt,
                    tUsed = new SetOf<TTableType>() {
                        TTableType.ttVolume, TTableType.ttLane, TTableType.ttTiming, TTableType.ttPhasing
                    },
                    bAfter = false,
                    length = 5
                },
                new TTagDef()
                {
                    mTagDefTagStr = "DATE:",
                    ttype = eTagType.ttDate,
                    tUsed = new SetOf<TTableType>() {
                        TTableType.ttVolume
                    },
                    bAfter = false,
                    length = 10
                },
                new TTagDef()
                {
                    mTagDefTagStr = "/",
                    ttype = eTagType.ttDate,
                    tUsed = new SetOf<TTableType>()
                    {
                        TTableType.ttVolume
                    },
                    bAfter = false,
                    length = 10
                },
                new TTagDef()
                {
                    mTagDefTagStr = "TIME:",
                    ttype = eTagType.ttTime,
                    tUsed = new SetOf<TTableType>() {
                        TTableType.ttVolume
                    },
                    bAfter = false,
                    length = 5
                },
                new TTagDef()
                {
                    mTagDefTagStr = "COLLECTED BY:",
                    ttype = eTagType.ttComment,
                    tUsed = new SetOf<TTableType>() {
                        TTableType.ttVolume
                    },
                    bAfter = false,
                    length = 20
                },
                new TTagDef()
                {
                    mTagDefTagStr = "RECORDNAME:",
                    ttype = eTagType.ttRecName, 
                    tUsed = new SetOf<TTableType>()
                    {
                        TTableType.ttLane, TTableType.ttPhasing
                    }, 
                    bAfter = false,
                    length = 16
                },
                new TTagDef()
                {
                    mTagDefTagStr = "PLANID:",
                    ttype = eTagType.ttPlanID,
                    tUsed = new SetOf<TTableType>()
                    {
                        TTableType.ttTiming
                    }, 
                    bAfter = false,
                    length = 10
                },
                new TTagDef()
                {
                    mTagDefTagStr = "DURATION:",
                    ttype = eTagType.ttDuration,
                    tUsed = new SetOf<TTableType>()
                    {
                        TTableType.ttVolume
                    }, 
                    bAfter = false,
                    length = 5
                },
                new TTagDef()
                {
                    mTagDefTagStr = " MINUTE",
                    ttype = eTagType.ttDuration,
                    tUsed = new SetOf<TTableType>()
                    {
                        TTableType.ttVolume
                    }, 
                    bAfter = true,
                    length = 5
                },
             };
        #endregion

        // returns typed $0A-terminated string at start of file
        public static string ReadString(Stream fsStream)
        {
            // cbuf holds one read-ahead block of 1024 bytes; a line longer than that is cut at the
            // block end, e.g. a 1500-byte line returns its first 1024 bytes and the next call
            // continues with the remaining 476.
            byte[] cbuf;

            // Both fileName and strRet start empty, so a null stream, end of data or a blank line
            // all give an empty string, never null.
            string fileName = string.Empty;
            string strRet = string.Empty;
            // count is what the single Read call returned; every scan below stops at count, not at
            // the buffer length, so bytes past it are never tested as terminators.
            int count = 0;
            // newOffs ends as the number of bytes consumed from fsOffs: the line's bytes plus
            // zero, one or two terminator bytes.
            int newOffs = 0;
            // fsOffs keeps the starting position; Convert.ToInt32 throws OverflowException if the
            // stream position is above int.MaxValue.
            int fsOffs = 0;

            // With a null stream nothing is read and the position of no stream changes.
            if (fsStream != null)
            {
                // Needed because Read advances the stream by up to 1024 bytes; the final Position
                // assignment rewinds to fsOffs plus the bytes consumed, so data after the line
                // stays unread. The stream must be seekable, since setting Position on one that
                // cannot seek throws NotSupportedException.
                fsOffs = Convert.ToInt32(fsStream.Position);
                cbuf = new byte[1024];

                // Read may return fewer than 1024 bytes; at end of stream it returns 0, the scan
                // is skipped, an empty string is returned and the position stays at fsOffs.
                count = fsStream.Read(cbuf, 0, 1024);
                // The whole buffer is decoded, including bytes past count, and the line is later
                // cut from this string by a character count equal to its byte count; the two agree
                // only when each byte decodes to exactly one character, as in ASCII text. Which
                // code page Encoding.Default uses depends on the runtime.
                string stg = Encoding.Default.GetString(cbuf);
                newOffs = 0;

                // Stops at the first CR or LF, or at count; if the block holds no terminator,
                // newOffs equals count and the whole block becomes the line. For bytes "AB\r\n"
                // the scan stops at 2.
                while (newOffs < count)
                {
                    if ((cbuf[newOffs] == CR_CHAR) || (cbuf[newOffs] == LF_CHAR))
                    {
                        break;
                    }
                    else
                    {
                        newOffs++;
                    }
                }

                // Zero means nothing was read or the first byte is already a terminator, that is,
                // a blank line.
                if (newOffs == 0)
                {
                    fileName = string.Empty;
                }
                else
                {
                    // The byte count is used as the character length, e.g. bytes "ABC\r\n" give
                    // newOffs 3 and the string "ABC".
                    fileName = stg.SafeSubstring(0, newOffs);
                }

                // b1 records that the first terminator was CR and b0 that it was LF; they let the
                // next step skip only a byte of the other kind.
                bool b1 = false;
                bool b0 = false;
                // True only when the scan stopped on a terminator inside the block. If the
                // terminator lies just past the 1024 bytes, it is not consumed and the next call
                // starts on it, returning an empty string; likewise a CR in the block's last byte
                // leaves its LF for the next call.
                if (newOffs < count)
                {
                    // Either way the first terminator byte is consumed and newOffs moves past it.
                    if (cbuf[newOffs] == CR_CHAR)
                    {
                        b1 = true;
                        newOffs++;
                    }
                    else if (cbuf[newOffs] == LF_CHAR)
                    {
                        b0 = true;
                        newOffs++;
                    }
                }
                // SKIP ADDITIONAL CR/LF CHARACTERS
                if (newOffs < count)
                {
                    // Consumes a second terminator byte only if it differs from the first: "\r\n"
                    // and "\n\r" each count as one line end, while in "\r\r" or "\n\n" the second
                    // byte is left for the next call, which then returns an empty string.
                    if ((cbuf[newOffs] == CR_CHAR && !b1) ||
                           (cbuf[newOffs] == LF_CHAR  && !b0)) newOffs++;
                }

                // Leaves the stream just after the line and its terminator, e.g. starting at 100
                // with bytes "ABC\r\nDEF" the position becomes 105, on the 'D'.
                fsStream.Position = ((long)fsOffs + newOffs);
                strRet = fileName;
            }
            // Empty for a null stream, at end of data and for a blank line; otherwise the text
            // before the first CR or LF in the block.
            return strRet;
        }

        // returns the ticks of the given date string
        public static long InterpretDate(string date)
        {
            // Parsing uses InvariantCulture, so the result does not depend on the machine's
            // settings: "03/04/2024" reads as month/day/year, 4 March 2024. Ticks count
            // 100-nanosecond intervals since 1 January 0001, and any time of day in the text is
            // included. A null string gives DateTime.MinValue, so 0 ticks; text that is not a date
            // throws FormatException.
            return Convert.ToDateTime(date, CultureInfo.InvariantCulture).Ticks;
        }

        // returns the ticks of the date held in the file name (yyMMdd after the first character), or -1
        public static long GetDateTicksFromFileName(string fileName)
        {
            // Starts at 0 but every path that reaches the end assigns it, either real ticks or -1.
            long retVal = 0;
            // Holds the six characters as a number, e.g. "240315" as 240315, so century and date
            // parts can be derived arithmetically.
            int eyymmdd = 0;
            // Reused first for the bare file name and then for its six-character slice.
            string eyymmddStr = string.Empty;

            // Path.GetFileName drops any directory part, so the offset 1 below counts from the
            // first character of the bare name, not of the full path.
            eyymmddStr = Path.GetFileName(fileName);
            // Takes the six characters after the first one, e.g. "X240315.DAT" gives "240315".
            eyymmddStr = eyymmddStr.SafeSubstring(1, 6);
            // The int from dVal is tested for zero and then drives the century and date
            // arithmetic; the string itself is what TryParseExact checks.
            eyymmdd = GrapHelpUnitUnit.dVal(eyymmddStr);

            // A value of 0 ends the method with -1 before any date parsing.
            if (eyymmdd == 0)
            {
                return -1;
            }

            // Used only as a validity check: the parsed value is discarded, and the century comes
            // from the code below, not from the parser's own two-digit-year rule. An impossible
            // date such as "240230" fails here and gives -1.
            bool cp = DateTime.TryParseExact(eyymmddStr, "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

            if (cp)
            {
                // Two-digit years 00 to 49 are placed in the 2000s: 240315 + 20000000 = 20240315.
                if (eyymmdd < 500000)
                {
                    eyymmdd = eyymmdd + 20000000;
                }
                else if (eyymmdd < 1000000)
                {
                    // Years 50 to 99 are placed in the 1900s: 991231 + 19000000 = 19991231. A
                    // value of 1000000 or more would be left unchanged.
                    eyymmdd = eyymmdd + 19000000;
                }
                // Splits yyyymmdd by division: 20240315 / 10000 = 2024, (20240315 % 10000) / 100 =
                // 3, 20240315 % 100 = 15. The DateTime is at midnight, so the ticks mark the start
                // of that day.
                retVal = new DateTime(eyymmdd / 10000, (eyymmdd % 10000) / 100, eyymmdd % 100).Ticks;
            }
            else
            {
                // -1 rather than 0 marks a name without a usable date, since 0 is the tick count
                // of DateTime.MinValue.
                retVal = -1;
            }

            return retVal;
        }

        //FILE I/O ROUTINES

        public static int IntFromFileName(string strn)
        {
            // Reused: it first holds the position of the first dot plus one, which then sets the
            // slice length.
            int fileInt = 0;
            string fileStr = string.Empty;
            // Directory parts are dropped first, so dots in folder names are not counted.
            string ns = Path.GetFileName(strn);
            // For "ABC123.TXT" the dot is at index 6, so fileInt is 7; with no dot IndexOf gives
            // -1 and fileInt becomes 0.
            fileInt = ns.IndexOf(".") + 1;
            // Start 3 skips the first three characters, and length fileInt - 4 equals the dot
            // index minus 3, the characters up to the dot: 7 - 4 = 3 gives "123". With no dot the
            // requested length is -4, and the outcome then rests on SafeSubstring.
            fileStr = ns.SafeSubstring(3, fileInt - 4);

            // The extracted text goes through dVal, the same converter GetDateTicksFromFileName
            // uses for its six digits.
            return GrapHelpUnitUnit.dVal(fileStr);
        }

        //FILE FIELD CONVERSIONS

        public static SIM_FieldEnumPD FAID(int p)
        {
            // A bare cast with no offset, so a FieldListInfoPD index and the SIM_FieldEnumPD value
            // share the same number, e.g. 3 for IntID's slot. C# casts accept any int, so a value
            // outside the enum gives an unnamed member instead of an error.
            return (SIM_FieldEnumPD)p;
        }

        /// <summary>
        /// Inverse of FAID: FAPos(FAID(p)) equals p for every int p, since both are plain casts.
        /// </summary>
        public static int FAPos(SIM_FieldEnumPD PD)
        {
            return (int)PD;
        }
        /// <summary>
        /// p counts from 1, so the base 70 is shifted down by one; p = 1 gives 70 and p = 32 gives
        /// 101, which are the FieldListInfo positions of S1 and S32.
        /// </summary>
        public static SIM_FieldEnum FAPhase(int p)
        {
            // There is no range check: p = 33 gives 102, the position of CL, and p = 0 gives 69,
            // the position of SWBS.
            return (SIM_FieldEnum)(70 + p -1);
        }
        /// <summary>
        /// Same pattern as FAPhase with base 107: p = 1 gives 107 and p = 32 gives 138, the
        /// FieldListInfo positions of D1 and D32.
        /// </summary>
        public static SIM_FieldEnum FAData(int p)
        {
            // Unchecked like FAPhase: p = 33 gives 139, the position of START, and p = 0 gives
            // 106, the position of CLR.
            return (SIM_FieldEnum)(107 + p -1);
        }



        // given direction and rectype, calculates the correct
        // fa constant

        public static SIM_FieldEnum LaneGroupFieldEnum(int d,DirectionEnum lg)
        {
            // faComment is only a starting value; every branch below assigns result, so it is
            // never returned.
            SIM_FieldEnum result = SIM_FieldEnum.faComment;
            // Holds the U member of the chosen approach block before the lg offset is added.
            SIM_FieldEnum temp;

            // Values up to 9 go through the direction switch, and zero and negative values take
            // this branch too, reaching the default case; values of 10 and above go to the
            // PED_PHASE test instead.
            if (d <= 9)
            {
                // Direction numbers: 1 NE, 2 NB, 3 NW, 4 EB, 6 WB, 7 SE, 8 SB; 5, 9 and every
                // other value reach the default, SW. FADir uses the same numbering.
                switch (d)
                {
                    case 1:
                        {
                            temp = SIM_FieldEnum.faNEU;
                            break;
                        }
                    case 2:
                        {
                            temp = SIM_FieldEnum.faNBU;
                            break;
                        }
                    case 3:
                        {
                            temp = SIM_FieldEnum.faNWU;
                            break;
                        }
                    case 4:
                        {
                            temp = SIM_FieldEnum.faEBU;
                            break;
                        }
                    case 6:
                        {
                            temp = SIM_FieldEnum.faWBU;
                            break;
                        }
                    case 7:
                        {
                            temp = SIM_FieldEnum.faSEU;
                            break;
                        }
                    case 8:
                        {
                            temp = SIM_FieldEnum.faSBU;
                            break;
                        }
                    // Catches 5 and 9 as well as values below 1, so they all give the SW block.
                    default:
                        {
                            temp = SIM_FieldEnum.faSWU;
                            break;
                        }
                }
                // Adds (byte)lg - 1 to the U member: an lg value of 1 keeps it and 4 moves three
                // members on. In FieldListInfo each block runs U, L2, L, T, R, R2, PD, BS, so NBU
                // at 6 plus 3 is NBT at 9. There is no range check on lg: 0 gives the member just
                // before U, and 9 the member after BS, which is the next block's U.
                result = (SIM_FieldEnum)((int)temp + (byte)lg - 1);
            }
            else
            {
                // cbd-specific
                if (GrapHelpUnitUnit.ApproachIdPedHoldEnum(d) == SIM_PedHoldEnum.PED_PHASE)
                {
                    // Only the PED_PHASE result from ApproachIdPedHoldEnum selects faPedMovement;
                    // lg plays no part on this path.
                    result = SIM_FieldEnum.faPedMovement;
                }
                else
                {
                    // Every other result of ApproachIdPedHoldEnum, whatever it is, selects
                    // faHoldMovement.
                    result = SIM_FieldEnum.faHoldMovement;
                }
            }

            return result;
        }

        // given integer, returns DIRECTION FIELD CONSTANT
        public static SIM_FieldEnum FADir(int d)
        {
            // faComment is only a starting value; each case and the default assign result, so it
            // is never returned.
            SIM_FieldEnum result = SIM_FieldEnum.faComment;

            // Same numbering as LaneGroupFieldEnum: 1 NE, 2 NB, 3 NW, 4 EB, 6 WB, 7 SE, 8 SB,
            // anything else SW. The results are the members named like the FieldListInfo entries
            // NB to SW at 166 to 173, which list ttLink.
            switch (d)
            {
                case 1:
                    {
                        result = SIM_FieldEnum.faNE;
                        break;
                    }
                case 2:
                    {
                        result = SIM_FieldEnum.faNB;
                        break;
                    }
                case 3:
                    {
                        result = SIM_FieldEnum.faNW;
                        break;
                    }
                case 4:
                    {
                        result = SIM_FieldEnum.FAEB;
                        break;
                    }
                case 6:
                    {
                        result = SIM_FieldEnum.FAWB;
                        break;
                    }
                case 7:
                    {
                        result = SIM_FieldEnum.faSE;
                        break;
                    }
                case 8:
                    {
                        result = SIM_FieldEnum.faSB;
                        break;
                    }
                // 5, 9 and out-of-range values all give faSW.
                default:
                    {
                        result = SIM_FieldEnum.faSW;
                        break;
                    }
            }
            return result;
        }

        // given integer, returns NAME FIELD CONSTANT
        public static SIM_FieldEnum FAName(int d)
        {
            // faComment is only a starting value; each case and the default assign result, so it
            // is never returned.
            SIM_FieldEnum result = SIM_FieldEnum.faComment;

            // Numbering differs from FADir: 1 SW, 2 S, 3 SE, 4 W, 6 E, 7 NW, 8 N, 9 NE. For every
            // number the compass letters are the opposite of FADir's result, e.g. 1 gives faNE
            // there but faSWName here, so values must not be shared between the two without
            // conversion.
            switch (d)
            {
                // Case 1 and the default both give faSWName, so 1, 5 and any out-of-range value
                // cannot be told apart by the result.
                case 1:
                    {
                        result = SIM_FieldEnum.faSWName;
                        break;
                    }
                case 2:
                    {
                        result = SIM_FieldEnum.faSName;
                        break;
                    }
                case 3:
                    {
                        result = SIM_FieldEnum.faSEName;
                        break;
                    }
                case 4:
                    {
                        result = SIM_FieldEnum.faWName;
                        break;
                    }
                case 6:
                    {
                        result = SIM_FieldEnum.faEName;
                        break;
                    }
                case 7:
                    {
                        result = SIM_FieldEnum.faNWName;
                        break;
                    }
                case 8:
                    {
                        result = SIM_FieldEnum.faNName;
                        break;
                    }
                case 9:
                    {
                        result = SIM_FieldEnum.faNEName;
                        break;
                    }
                default:
                    {
                        result = SIM_FieldEnum.faSWName;
                        break;
                    }
            }
            return result;
        }

        // given integer, returns INDEX FIELD VALUE
        public static SIM_FieldEnum FADInt(int d)
        {
            // faComment is only a starting value; each case and the default assign result, so it
            // is never returned.
            SIM_FieldEnum result = SIM_FieldEnum.faComment;

            // Same numbering as FAName, 1 SW through 9 NE, but returning the Int members; FADir's
            // opposite numbering applies there too.
            switch (d)
            {
                case 1:
                    {
                        result = SIM_FieldEnum.faSWInt;
                        break;
                    }
                case 2:
                    {
                        result = SIM_FieldEnum.faSInt;
                        break;
                    }
                case 3:
                    {
                        result = SIM_FieldEnum.faSEInt;
                        break;
                    }
                case 4:
                    {
                        result = SIM_FieldEnum.faWInt;
                        break;
                    }
                // 5 has its own case only in this mapper; it returns faDATE rather than an Int
                // member, so callers looping over 1 to 9 get one non-direction result.
                case 5:
                    {
                        result = SIM_FieldEnum.faDATE;
                        break;
                    }
                case 6:
                    {
                        result = SIM_FieldEnum.faEInt;
                        break;
                    }
                case 7:
                    {
                        result = SIM_FieldEnum.faNWInt;
                        break;
                    }
                case 8:
                    {
                        result = SIM_FieldEnum.faNInt;
                        break;
                    }
                case 9:
                    {
                        result = SIM_FieldEnum.faNEInt;
                        break;
                    }
                // As in FAName, case 1 and the default share faSWInt, so 1 and out-of-range values
                // give the same member.
                default:
                    {
                        result = SIM_FieldEnum.faSWInt;
                        break;
                    }
            }
            return result;
        }

        // return a filter with default (allow-all) values

        public static void clearFilter(ref TTextFilter filt)
        {
            // Each assignment replaces what the filter held before; because the filter is passed
            // by ref, the changes are made to the caller's own variable.
            filt.curI = 0;
            // The zone gets the literal text "%any%", not an empty string.
            filt.curZone = "%any%";
            filt.planID = string.Empty;
            filt.numRecNames = 0;
            // -1 for both date bounds and both time bounds matches the value
            // GetDateTicksFromFileName returns when a name holds no date, and cannot equal any
            // real DateTime tick count, which is never negative.
            filt.date1 = -1;
            filt.date2 = -1;
            filt.time1 = -1;
            filt.time2 = -1;
            // duration is cleared to 0, unlike the date and time bounds, which use -1.
            filt.duration = 0;
            filt.comment = string.Empty;
            // A new empty set is created rather than clearing the old one, so a set object shared
            // with another filter is left untouched.
            filt.dow = new SetOf<System.DayOfWeek>();
            filt.bAddInts = false;
        }

        // DATE/TIME CONVERSION ROUTINES

        public static DateTime StrToDateD(string S)
        {
            // Delegates entirely to CommonDateConversions.StandardStringToDate; unlike
            // InterpretDate it returns the DateTime itself, not its ticks.
            return CommonDateConversions.StandardStringToDate(S);
        }

        /// <summary>
        /// Instance method, so a TextDataUnitUnit object is needed to call it. It changes only the
        /// calling thread's CurrentCulture; other threads keep their own culture.
        /// </summary>
        public void initialization()
        {
            // initialize global constants
            CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            // The clone is needed because CurrentCulture can be read-only, and setting
            // TwoDigitYearMax on a read-only calendar throws InvalidOperationException. With 2030,
            // two-digit years 00 to 30 become 2000 to 2030 and 31 to 99 become 1931 to 1999 when
            // parsing with this culture. The InvariantCulture parses in InterpretDate and
            // GetDateTicksFromFileName are not affected, and the latter picks its century with its
            // own split at 50.
            culture.DateTimeFormat.Calendar.TwoDigitYearMax = 2030;
            // Applies to later culture-dependent parsing and formatting on this thread only;
            // calling it again installs a fresh clone with the same setting.
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }

    } // unit
} // namespace
