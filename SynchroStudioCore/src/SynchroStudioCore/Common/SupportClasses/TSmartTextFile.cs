/*
 * Reads and writes tables of text data files, in CSV or in fixed-width columns, for the subclasses
 * that supply the field definitions and the per-record work. Writing runs WriteData or
 * WriteSection, then WriteTable: it picks the objects, marks which fields become columns, writes
 * the title, and lets AddGroup call VAddRecord for each record name and object, with every record
 * ending in WriteLine. Reading runs ReadData, ReadSection or ScanData, then ReadTable: it sorts
 * each line into a section line, tag line, title, header or data line, and sends data lines
 * through ProcessDataLine's object, plan and time filters to VProcessReadRecord. fieldData,
 * mFieldUseLevel, columns and the header variables are shared between these steps and reset at set
 * points. Section files can share one open stream through AdoptFile, and only the file that opened
 * it closes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    ///   Base of the UTDF / CSV data files (volumes, lanes, timing, phasing, layout, nodes, network...).
    ///   A file holds one or more tables. A table is a title line (vGetDescription), optional tag lines
    ///   (DATE:, TIME:, INTID:, RECORDNAME:, PLANID:, "60 Minute Counts"...) holding the values of the
    ///   grouped fields, a header line naming the fields, and one line per record with the values by column.
    ///   In a combined file each table follows a section line (sectionName, e.g. "[Lanes]").
    ///   Subclasses say which objects are in scope, which fields they use, and how a record is
    ///   written (VAddRecord) or read (VProcessReadRecord).
    /// </summary>
    public class TSmartTextFile : IDisposable
    {
        // The open file, shared by the section files that adopt a combined file.
        protected class TTextStream
        {
            public StreamReader reader;
            public StreamWriter writer;
            /// <summary>
            /// A line handed back by UnreadLine: ReadLine returns it before reading on, and EOF
            /// does not report the end while it is held, so a section reader can leave the next
            /// "[...]" line for the next section.
            /// </summary>
            public string pushedBack;
        }

        /// <summary>
        /// Each ScanData call reads at most this many lines, blank lines included, and then returns
        /// false, so a dialog can scan a large file step by step.
        /// </summary>
        private const int SCAN_LINES_PER_CALL = 200;

        protected TTextStream stream;
        /// <summary>
        /// Only the file that opened the stream disposes of it; files that adopted it just drop the
        /// reference on Close.
        /// </summary>
        private bool ownsStream;

        public TCNetwork net;
        public TTableType tableType;
        public TTextFilter filter;
        public SetOf<eGroupBy> groupBy;
        public int recsDone;
        public bool bCSV = true;
        public string curLine = string.Empty;

        /// <summary>
        /// Indexed by position in FieldDefs(): a level above 0 makes the field a column. The
        /// constructor calls the virtual FieldDefs before a subclass's constructor body runs, so an
        /// override must not depend on fields set there.
        /// </summary>
        public int[] mFieldUseLevel;
        /// <summary>
        /// Indexed by object id; SelectNodes leaves index 0, and every id above net.mMaxNodeId,
        /// false.
        /// </summary>
        public bool[] mNodeIsSelected = new bool[GrapHelpUnitUnit.MAX_NODE_ID + 1];
        public TTempDat[] TempDat = new TTempDat[GrapHelpUnitUnit.MAX_NODE_ID + 1];

        // values of the grouped fields, read from the tag lines (or given by the caller)
        protected int intCur;
        public long dateCur;
        /// <summary>
        /// -1 means no time, and InTimeFilter then skips the time check.
        /// </summary>
        public int timeCur;
        public int durationCur;
        public string commentCur = string.Empty;
        public string planIDCur = string.Empty;
        protected string recNameCur = string.Empty;

        /// <summary>
        /// The current record's values by field index: filled by the SetField methods before
        /// WriteLine, or by ProcessDataLine, and cleared after each record.
        /// </summary>
        protected string[] fieldData;
        /// <summary>
        /// For each column of the last header read, its field index, or -1 when the name is not a
        /// known field, so later values still line up with their columns.
        /// </summary>
        private readonly List<int> columns = new List<int>();
        /// <summary>
        /// Fixed-width files only: where each header name starts in the header line, and so where
        /// each column starts.
        /// </summary>
        private readonly List<int> columnStarts = new List<int>();
        /// <summary>
        /// Whether the lines now being read belong to this table; it starts true when the table has
        /// no title line.
        /// </summary>
        private bool bInTable;
        private bool bHeaderWritten;
        /// <summary>
        /// The grouped values last written as tag lines, keyed by the eGroupBy item, so WriteLine
        /// can tell when a group changes.
        /// </summary>
        private readonly Dictionary<int, string> lastGroupValues = new Dictionary<int, string>();

        public TSmartTextFile(TCNetwork a_net)
        {
            net = a_net;
            // One slot more than there are field definitions.
            mFieldUseLevel = new int[FieldDefs().Length + 1];
            fieldData = new string[FieldDefs().Length + 1];
            TextDataUnitUnit.clearFilter(ref filter);
            clearHeaderVars();
        }

        public string[] recNames => filter.recNames;

        public int mRecordNamesNumber => filter.numRecNames;

        // the record (index in recNames) written, or read when the record name is a tag (0: by the RECORDNAME field)
        public int mSmartTextFileCurRecord;

        #region virtual functions of the data types

        // the field definitions of the file
        protected virtual TMasterFieldDefn[] FieldDefs() => TextDataUnitUnit.FieldListInfo;

        // the section line of the table in a combined file
        public virtual string sectionName() => string.Empty;

        // the title line of the table
        public virtual string vGetDescription() => string.Empty;

        // whether object i goes into the file
        public virtual bool VInScope(int i) => net.nodes[i] != null;

        // mark the fields that may hold data for object i (0: all selected objects)
        public virtual void VAddFields(int i)
        {
            // With 0, the call is repeated for each selected object; a subclass that overrides it
            // marks the fields of a single object.
            if (i == 0)
            {
                for (int n = 1; n <= GrapHelpUnitUnit.MAX_NODE_ID; n++)
                {
                    if (mNodeIsSelected[n])
                    {
                        VAddFields(n);
                    }
                }
            }
        }

        // put the data of record r of object i into the fields, then WriteLine
        public virtual void VAddRecord(int i, int r)
        {
        }

        // set groupBy: the fields written as tag lines rather than columns
        public virtual void VGetSectionStyle()
        {
            // An empty set: no field is grouped, so every used field is a column and no tag lines
            // are written.
            groupBy = new SetOf<eGroupBy>();
        }

        // store a record read for object i (plan pln)
        public virtual void VProcessReadRecord(int i, string pln)
        {
        }

        // scanning: tag lines were read
        public virtual void VScanAddHeaders()
        {
        }

        // scanning: a record was read
        public virtual void VScanAddRecord()
        {
        }

        // write the records of the selected objects: by record name, then by object
        public virtual void AddGroup(int id, int a_id, int r)
        {
            // Without record names there is one pass with r = 0; with, say, numRecNames = 3, r
            // runs 1 to 3.
            int firstRec = filter.numRecNames > 0 ? 1 : 0;
            int lastRec = filter.numRecNames > 0 ? filter.numRecNames : 0;
            for (r = firstRec; r <= lastRec; r++)
            {
                // An empty name is skipped, and when recNames is null every named record is
                // skipped, because IsNullOrEmpty is true for the null that ?[] gives.
                if (r > 0 && string.IsNullOrEmpty(recNames?[r]))
                {
                    continue;
                }
                // Within each record name the objects go in ascending id order; id 0 writes every
                // selected object, any other id just that one.
                for (int n = 1; n <= GrapHelpUnitUnit.MAX_NODE_ID; n++)
                {
                    if (mNodeIsSelected[n] && (id == 0 || n == id))
                    {
                        mSmartTextFileCurRecord = r;
                        // Each record starts from empty fields, so values of the previous record
                        // cannot leak into it.
                        ClearFields();
                        VAddRecord(n, r);
                    }
                }
            }
        }

        #endregion

        #region filter and fields

        public void SetFilter(TTextFilter aFilter)
        {
            filter = aFilter;
            // "%any%" is the zone that NodeInFilter lets through for every object.
            if (filter.curZone == null)
            {
                filter.curZone = "%any%";
            }
            if (filter.recNames == null)
            {
                // At least 100 slots, so indexes 1 to numRecNames always fit: 5 names give 100
                // slots, 120 names give 121.
                filter.recNames = new string[Math.Max(filter.numRecNames, 99) + 1];
            }
        }

        public void clearHeaderVars()
        {
            intCur = 0;
            dateCur = 0;
            timeCur = -1;
            durationCur = 0;
            commentCur = string.Empty;
            planIDCur = string.Empty;
            recNameCur = string.Empty;
        }

        protected void ClearFields()
        {
            // Every field back to null, which GetFieldAt reads as empty.
            Array.Clear(fieldData, 0, fieldData.Length);
        }

        protected void SetFieldAt(int fa, string value)
        {
            // An index outside the field array is ignored, and null is stored as empty.
            if (fa >= 0 && fa < fieldData.Length)
            {
                fieldData[fa] = value ?? string.Empty;
            }
        }

        protected string GetFieldAt(int fa)
        {
            if (fa < 0 || fa >= fieldData.Length)
            {
                return string.Empty;
            }
            // Values come back trimmed, and an index outside the array reads as empty.
            return (fieldData[fa] ?? string.Empty).Trim();
        }

        public void SetFieldFA(SIM_FieldEnum fa, string value) => SetFieldAt((int)fa, value);

        /// <summary>
        /// Invariant culture, so the digits carry no culture-specific signs.
        /// </summary>
        public void SetFieldIntFA(SIM_FieldEnum fa, int value) => SetFieldAt((int)fa, value.ToString(CultureInfo.InvariantCulture));

        public void SetFieldIntFA(SIM_FieldEnum fa, bool value) => SetFieldIntFA(fa, value ? 1 : 0);

        public string GetFieldFA(SIM_FieldEnum fa) => GetFieldAt((int)fa);

        public int GetFieldIntFA(SIM_FieldEnum fa) => ParseInt(GetFieldAt((int)fa));

        // a value held in tenths, written with one decimal
        public void SetFieldInt10FA(SIM_FieldEnum fa, int value)
        {
            // 125 tenths are written as "12.5".
            SetFieldFA(fa, (value / 10.0).ToString("0.0", CultureInfo.InvariantCulture));
        }

        // a decimal field as an integer in units of 10^-decs (0.92 with 2 decimals: 92)
        public int GetFieldDecFA(SIM_FieldEnum fa, int decs)
        {
            string s = GetFieldFA(fa);
            if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double v))
            {
                // A value that is not a number but begins with digits counts as a whole number:
                // "3x" with 2 decimals gives 300.
                return ParseInt(s) * (int)Math.Pow(10, decs);
            }
            // Rounded away from zero: "1.5" with 0 decimals gives 2.
            return (int)Math.Round(v * Math.Pow(10, decs), MidpointRounding.AwayFromZero);
        }

        // integer value of a field: leading sign and digits, 0 if none
        protected static int ParseInt(string s)
        {
            // Reading stops at the first character that is not a digit: "12ab" gives 12, "-7.5"
            // gives -7, and an empty or null string gives 0.
            int i = 0;
            s = s?.Trim() ?? string.Empty;
            bool neg = false;
            if (i < s.Length && (s[i] == '-' || s[i] == '+'))
            {
                neg = s[i] == '-';
                i++;
            }
            long v = 0;
            while (i < s.Length && char.IsDigit(s[i]) && v < int.MaxValue)
            {
                v = v * 10 + (s[i] - '0');
                i++;
            }
            return (int)(neg ? -v : v);
        }

        // which objects go into the file: in scope and within the zone / current intersection of the filter
        protected void SelectNodes(int i)
        {
            // Every entry is cleared first, so objects chosen by an earlier call do not stay
            // selected.
            for (int n = 0; n <= GrapHelpUnitUnit.MAX_NODE_ID; n++)
            {
                mNodeIsSelected[n] = false;
                if (n == 0 || n > net.mMaxNodeId || net.nodes[n] == null)
                {
                    continue;
                }
                // With i above 0 only that object can be chosen.
                if (i > 0 && n != i)
                {
                    continue;
                }
                mNodeIsSelected[n] = NodeInFilter(n) && VInScope(n);
            }
        }

        protected bool NodeInFilter(int n)
        {
            // A current intersection in the filter wins over any zone.
            if (filter.curI > 0)
            {
                return n == filter.curI;
            }
            // An empty zone and "%any%", in any case, let every object through.
            if (string.IsNullOrEmpty(filter.curZone) || string.Equals(filter.curZone, "%any%", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return net.NodeInZone(n, filter.curZone);
        }

        // the field grouped by a groupBy item
        private static int GroupField(eGroupBy g)
        {
            // Every item of RecordGroups maps to a field here, so WriteTable and WriteLine never
            // index with the -1 of the default.
            switch (g)
            {
                case eGroupBy.grpByComment: return (int)SIM_FieldEnum.faComment;
                case eGroupBy.grpByDate: return (int)SIM_FieldEnum.faDATE;
                case eGroupBy.grpByTime: return (int)SIM_FieldEnum.faTime;
                case eGroupBy.grpByInt: return (int)SIM_FieldEnum.faIntID;
                case eGroupBy.grpByRec: return (int)SIM_FieldEnum.faRecordName;
                case eGroupBy.grpByPlan: return (int)SIM_FieldEnum.faPlanID;
                default: return -1;
            }
        }

        // the tag that holds a grouped field
        private static string GroupTag(eGroupBy g)
        {
            switch (g)
            {
                // The value is written straight after the tag, with no blank: "DATE:" + value.
                case eGroupBy.grpByComment: return "COLLECTED BY:";
                case eGroupBy.grpByDate: return "DATE:";
                case eGroupBy.grpByTime: return "TIME:";
                case eGroupBy.grpByInt: return "INTID:";
                case eGroupBy.grpByRec: return "RECORDNAME:";
                case eGroupBy.grpByPlan: return "PLANID:";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// The order in which tag lines are written. grpByDuration is not among them: WriteTable
        /// writes it once, as a "Minute Counts" line under the title.
        /// </summary>
        private static readonly eGroupBy[] RecordGroups =
        {
            eGroupBy.grpByPlan, eGroupBy.grpByDate, eGroupBy.grpByTime, eGroupBy.grpByComment, eGroupBy.grpByInt, eGroupBy.grpByRec
        };

        #endregion

        #region file access

        public bool OpenRead(string fName)
        {
            // Any file held before is closed first.
            Close();
            try
            {
                // Latin-1, unless the file starts with a byte-order mark, which then decides the
                // encoding.
                stream = new TTextStream { reader = new StreamReader(fName, Encoding.Latin1, true) };
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                // On failure there is no stream, so EOF is true and ReadLine returns empty
                // strings.
                stream = null;
                return false;
            }
            ownsStream = true;
            bCSV = IsCSVName(fName);
            // A table with no title line counts as started from the first line.
            bInTable = vGetDescription() == string.Empty;
            columns.Clear();
            columnStarts.Clear();
            return true;
        }

        public bool OpenWrite(string fName, string origName)
        {
            Close();
            try
            {
                stream = new TTextStream { writer = new StreamWriter(fName, false, Encoding.Latin1) };
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                stream = null;
                return false;
            }
            // Lines end in CR LF whatever the platform.
            stream.writer.NewLine = "\r\n";
            ownsStream = true;
            bCSV = IsCSVName(fName);
            return true;
        }

        private static bool IsCSVName(string fName)
        {
            string ext = Path.GetExtension(fName ?? string.Empty).ToLowerInvariant();
            // Any extension other than .txt or .dat, in any case, or none at all, means CSV:
            // "Volume.csv" is CSV, "lanes.DAT" is fixed-width.
            return ext != ".txt" && ext != ".dat";
        }

        // use the file opened by another data file (the sections of a combined file)
        public void AdoptFile(TSmartTextFile owner)
        {
            // The file's own stream, if any, is closed before it takes the owner's.
            Close();
            // The same TTextStream object, so a line read or pushed back through either file moves
            // both.
            stream = owner.stream;
            ownsStream = false;
            // The format and current line are copied once, when the file is adopted.
            bCSV = owner.bCSV;
            curLine = owner.curLine;
        }

        public void Close()
        {
            // Disposing only when this file opened the stream, so closing a section leaves the
            // combined file open.
            if (stream != null && ownsStream)
            {
                stream.reader?.Dispose();
                stream.writer?.Dispose();
            }
            stream = null;
            ownsStream = false;
        }

        public bool EOF()
        {
            // No reader, because nothing is open or the file was opened for writing, counts as the
            // end.
            return stream?.reader == null || (stream.pushedBack == null && stream.reader.EndOfStream);
        }

        public string ReadLine()
        {
            if (stream?.pushedBack != null)
            {
                curLine = stream.pushedBack;
                stream.pushedBack = null;
            }
            else
            {
                // At the end, or with nothing open, the line read is an empty string.
                curLine = stream?.reader?.ReadLine() ?? string.Empty;
            }
            return curLine;
        }

        // the line is read again by the next ReadLine (a section line ends the section being read)
        protected void UnreadLine()
        {
            if (stream != null)
            {
                // Only one line can be held: a second UnreadLine before a ReadLine replaces the
                // first.
                stream.pushedBack = curLine;
            }
        }

        public void WriteString(string s)
        {
            // Nothing happens when no file is open for writing.
            stream?.writer?.WriteLine(s);
        }

        public virtual void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }

        #endregion

        #region writing

        public void WriteData(string fName, int i = 0, SetOf<eGroupBy> byThis = default)
        {
            recsDone = 0;
            // When the file cannot be created nothing is written and recsDone stays 0.
            if (!OpenWrite(fName, fName))
            {
                return;
            }
            try
            {
                WriteTable(i, byThis);
            }
            finally
            {
                // The file is closed even when a subclass throws while writing.
                Close();
            }
        }

        // write the table as a section of a combined file
        public void WriteSection()
        {
            // Writes into whatever file is open or adopted; the section line only when the
            // subclass gives one.
            string s = sectionName();
            if (s != string.Empty)
            {
                WriteString(s);
            }
            WriteTable(0, new SetOf<eGroupBy>());
            // A blank line after the table separates it from the next section.
            WriteString(string.Empty);
        }

        protected void WriteTable(int i, SetOf<eGroupBy> byThis)
        {
            // The subclass resets groupBy first, and only then are the caller's extra groupings
            // added.
            VGetSectionStyle();
            groupBy = groupBy + byThis;
            // Objects are chosen before VAddFields(0), which walks mNodeIsSelected.
            SelectNodes(i);

            Array.Clear(mFieldUseLevel, 0, mFieldUseLevel.Length);
            TMasterFieldDefn[] defs = FieldDefs();
            for (int f = 0; f < defs.Length; f++)
            {
                // Fields required for this table type are always columns.
                if (defs[f].tReqd.Contains(tableType))
                {
                    mFieldUseLevel[f] = 1;
                }
            }
            VAddFields(0);
            // Grouped fields are switched off after VAddFields, which could otherwise turn them
            // back on, so they appear as tag lines and not as columns.
            foreach (eGroupBy g in RecordGroups)
            {
                if (groupBy.Contains(g))
                {
                    mFieldUseLevel[GroupField(g)] = 0;
                }
            }

            // The title line is written even when empty, as a blank line.
            WriteString(vGetDescription());
            if (groupBy.Contains(eGroupBy.grpByDuration) && filter.duration > 0)
            {
                // A duration of 15 gives the line "15 Minute Counts".
                WriteString(filter.duration.ToString(CultureInfo.InvariantCulture) + " Minute Counts");
            }

            lastGroupValues.Clear();
            bHeaderWritten = false;
            bool recordGroups = false;
            foreach (eGroupBy g in RecordGroups)
            {
                recordGroups |= groupBy.Contains(g);
            }
            // With no grouped record fields the header is written once here; otherwise WriteLine
            // writes it under the tag lines of the first record and again after each change.
            if (!recordGroups)
            {
                WriteHeader();
            }

            ClearFields();
            AddGroup(i, 0, 0);
        }

        private void WriteHeader()
        {
            TMasterFieldDefn[] defs = FieldDefs();
            var sb = new StringBuilder();
            bool first = true;
            for (int f = 0; f < defs.Length; f++)
            {
                if (mFieldUseLevel[f] > 0)
                {
                    // Header names go through the same formatting as values, so columns line up;
                    // in fixed-width files names are never right-aligned.
                    AppendValue(sb, defs[f].name, defs[f], first, true);
                    first = false;
                }
            }
            // Trailing padding of the last fixed-width column is dropped.
            WriteString(sb.ToString().TrimEnd());
            bHeaderWritten = true;
        }

        private void AppendValue(StringBuilder sb, string value, TMasterFieldDefn def, bool first, bool isHeader)
        {
            value ??= string.Empty;
            if (bCSV)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                // A value with a comma or quote is quoted with inner quotes doubled: a"b,c becomes
                // "a""b,c".
                if (value.IndexOf(',') >= 0 || value.IndexOf('"') >= 0)
                {
                    value = "\"" + value.Replace("\"", "\"\"") + "\"";
                }
                sb.Append(value);
            }
            else
            {
                // fixed columns: each field as wide as its definition (or its name), one blank between
                int width = Math.Max(def.length, (def.name ?? string.Empty).Length);
                if (!first)
                {
                    sb.Append(' ');
                }
                if (value.Length > width)
                {
                    value = value.Substring(0, width);
                }
                sb.Append(def.bRt && !isHeader ? value.PadLeft(width) : value.PadRight(width));
            }
        }

        // write the record held in the fields; tag lines and the header first when a grouped value changes
        public void WriteLine()
        {
            // The first record always counts as a change, so the header is written before it.
            bool changed = !bHeaderWritten;
            foreach (eGroupBy g in RecordGroups)
            {
                if (groupBy.Contains(g))
                {
                    string v = GetFieldAt(GroupField(g));
                    if (!lastGroupValues.TryGetValue((int)g, out string last) || last != v)
                    {
                        changed = true;
                    }
                }
            }
            if (changed)
            {
                // On any change all tag lines are written again, not just the changed one: grouped
                // by date and time, a new time repeats the DATE: line as well, followed by the
                // header.
                foreach (eGroupBy g in RecordGroups)
                {
                    if (groupBy.Contains(g))
                    {
                        string v = GetFieldAt(GroupField(g));
                        lastGroupValues[(int)g] = v;
                        WriteString(GroupTag(g) + v);
                    }
                }
                WriteHeader();
            }

            TMasterFieldDefn[] defs = FieldDefs();
            var sb = new StringBuilder();
            bool first = true;
            // Columns follow FieldDefs order, taking each field whose level is above 0, in the
            // same order as WriteHeader.
            for (int f = 0; f < defs.Length; f++)
            {
                if (mFieldUseLevel[f] > 0)
                {
                    AppendValue(sb, fieldData[f], defs[f], first, false);
                    first = false;
                }
            }
            WriteString(sb.ToString().TrimEnd());
            // Emptied so the next record starts clean.
            ClearFields();
        }

        #endregion

        #region reading

        public void ReadData(string fName, int i = 0, long date = 0)
        {
            recsDone = 0;
            if (!OpenRead(fName))
            {
                return;
            }
            try
            {
                clearHeaderVars();
                // Records without an INTID column or tag go to object i.
                intCur = i;
                if (date > 0)
                {
                    // A date given by the caller stands until a date tag is read.
                    dateCur = date;
                }
                VGetSectionStyle();
                // All objects in scope are chosen.
                SelectNodes(0);
                bInTable = vGetDescription() == string.Empty;
                // Section lines do not stop this read: they only end the current table, and the
                // file is read to its end.
                ReadTable(false, false);
            }
            finally
            {
                Close();
            }
        }

        // read the table of a combined file, whose section line was just read
        public void ReadSection()
        {
            // Reads on from the current position of the shared stream, where the section line has
            // just been read.
            clearHeaderVars();
            VGetSectionStyle();
            SelectNodes(0);
            bInTable = vGetDescription() == string.Empty;
            // The previous section's header is dropped, so its columns are not reused for this
            // table.
            columns.Clear();
            // Stops at the next section line, which is pushed back for the next section's reader.
            ReadTable(true, false);
        }

        // read part of the file for the lists of dates, times, plans... of the dialog; true when the end is reached
        public bool ScanData()
        {
            if (EOF())
            {
                return true;
            }
            // Each call goes on where the last one stopped, since the stream and bInTable keep
            // their state between calls; false means more is left to read.
            return ReadTable(false, true);
        }

        // returns true at the end of the table/file
        private bool ReadTable(bool bSection, bool bScan)
        {
            int lines = 0;
            while (!EOF())
            {
                // The line count only limits scanning; a full read goes to the end.
                if (bScan && lines >= SCAN_LINES_PER_CALL)
                {
                    return false;
                }
                lines++;
                string line = ReadLine();
                string trimmed = line.Trim();
                if (trimmed.Length == 0)
                {
                    continue;
                }
                if (trimmed.StartsWith("[", StringComparison.Ordinal))
                {
                    // In a combined file the next section begins here: the line is handed back and
                    // this table is done.
                    if (bSection)
                    {
                        UnreadLine();
                        return true;
                    }
                    // In a single file a section line ends our table, but reading goes on, since
                    // our title may come later.
                    bInTable = false;
                    continue;
                }
                // Tag lines are taken wherever they appear, even outside our table, and update the
                // current group values.
                if (ReadTagLine(trimmed))
                {
                    if (bScan && bInTable)
                    {
                        VScanAddHeaders();
                    }
                    continue;
                }
                // Case-insensitive; an empty title never matches here because blank lines were
                // already skipped.
                if (string.Equals(trimmed, vGetDescription(), StringComparison.OrdinalIgnoreCase))
                {
                    // the title line: our table starts
                    bInTable = true;
                    columns.Clear();
                    columnStarts.Clear();
                    continue;
                }
                // In a CSV file a line with no comma that is not a header of our fields is taken
                // as the title of another table.
                if (bCSV && trimmed.IndexOf(',') < 0 && !LooksLikeHeader(SplitLine(trimmed)))
                {
                    // the title of another table ends ours
                    bInTable = false;
                    continue;
                }
                if (!bInTable)
                {
                    continue;
                }
                // The untrimmed line, since fixed-width columns are cut by position.
                List<string> values = SplitLine(line);
                // A header may come again inside the table, as WriteLine repeats it after tag
                // lines; each one resets the columns.
                if (LooksLikeHeader(values))
                {
                    SetColumns(line, values);
                    continue;
                }
                // Data before any header cannot be matched to fields and is skipped.
                if (columns.Count == 0)
                {
                    continue;
                }
                ProcessDataLine(line, values, bScan);
            }
            return true;
        }

        private bool ReadTagLine(string line)
        {
            string upper = line.ToUpperInvariant();
            // Tags are tried in tagDefs order, only those of this table type, and the first that
            // matches wins.
            foreach (TTagDef tag in TextDataUnitUnit.tagDefs)
            {
                if (!tag.tUsed.Contains(tableType))
                {
                    continue;
                }
                string t = tag.mTagDefTagStr.ToUpperInvariant();
                string value;
                if (tag.bAfter)
                {
                    // A tag that follows its value: the tag must start after the first character
                    // and the line must hold no comma; the value is the text before the tag, so
                    // "15 Minute Counts" would give "15" with a tag matching its end.
                    int p = upper.IndexOf(t, StringComparison.Ordinal);
                    if (p <= 0 || line.IndexOf(',') >= 0)
                    {
                        continue;
                    }
                    value = line.Substring(0, p).Trim();
                }
                else if (t == "/")
                {
                    // a date by itself, e.g. 10/25/2004
                    if (line.IndexOf(',') >= 0 || line.IndexOf('/') <= 0 || !char.IsDigit(line[0]))
                    {
                        continue;
                    }
                    value = line;
                }
                else
                {
                    // A tag in front of its value, matched in any case: "date: 10/25/2004" gives
                    // "10/25/2004".
                    if (!upper.StartsWith(t, StringComparison.Ordinal))
                    {
                        continue;
                    }
                    value = line.Substring(t.Length).Trim();
                }
                SetHeaderVar(tag.ttype, value);
                return true;
            }
            return false;
        }

        private void SetHeaderVar(eTagType ttype, string value)
        {
            // A tag type not listed here is accepted as a tag line but changes nothing.
            switch (ttype)
            {
                case eTagType.ttInt:
                    intCur = ParseInt(value);
                    break;
                case eTagType.ttDate:
                    dateCur = ParseDate(value);
                    break;
                case eTagType.ttTime:
                    timeCur = ParseTime(value);
                    break;
                case eTagType.ttComment:
                    commentCur = value;
                    break;
                case eTagType.ttPlanID:
                    planIDCur = value;
                    break;
                case eTagType.ttRecName:
                    recNameCur = value;
                    break;
                case eTagType.ttDuration:
                    durationCur = ParseInt(value);
                    break;
            }
        }

        // date as ticks, 0 if it does not read
        protected static long ParseDate(string value)
        {
            // Invariant culture, so "10/25/2004" reads as month, day, year.
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d))
            {
                // The ticks of midnight of that day.
                return d.Date.Ticks;
            }
            return 0;
        }

        // time (hhmm in the file) in minutes after midnight, -1 if empty
        protected static int ParseTime(string value)
        {
            value = value?.Trim() ?? string.Empty;
            if (value.Length == 0)
            {
                return -1;
            }
            // Colons are removed, so "07:30" and "0730" are read alike.
            return GrapHelpUnitUnit.StringToTime(value.Replace(":", string.Empty));
        }

        private bool LooksLikeHeader(List<string> values)
        {
            // Each non-empty cell must name a field of FieldDefs, in any case, and at least one
            // must; empty cells are ignored.
            TMasterFieldDefn[] defs = FieldDefs();
            int known = 0;
            foreach (string v in values)
            {
                if (v.Length == 0)
                {
                    continue;
                }
                if (FieldIndex(defs, v) < 0)
                {
                    return false;
                }
                known++;
            }
            return known > 0;
        }

        private static int FieldIndex(TMasterFieldDefn[] defs, string name)
        {
            // The first definition whose name matches, in any case.
            for (int f = 0; f < defs.Length; f++)
            {
                if (string.Equals(defs[f].name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return f;
                }
            }
            return -1;
        }

        private void SetColumns(string line, List<string> names)
        {
            TMasterFieldDefn[] defs = FieldDefs();
            columns.Clear();
            columnStarts.Clear();
            // Only fields that have a column in this header count as used while reading.
            Array.Clear(mFieldUseLevel, 0, mFieldUseLevel.Length);
            int pos = 0;
            foreach (string name in names)
            {
                int f = FieldIndex(defs, name);
                columns.Add(f);
                if (!bCSV)
                {
                    // Each name is looked for after the end of the one before, with case kept, so
                    // a name that also occurs inside an earlier name is not matched there.
                    pos = line.IndexOf(name, pos, StringComparison.Ordinal);
                    columnStarts.Add(pos);
                    pos += name.Length;
                }
                if (f >= 0)
                {
                    mFieldUseLevel[f] = 1;
                }
            }
        }

        private List<string> SplitLine(string line)
        {
            var values = new List<string>();
            if (!bCSV)
            {
                if (columnStarts.Count == 0)
                {
                    // Before a header is known, fixed-width lines are split on whitespace.
                    values.AddRange(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                    return values;
                }
                // each column runs from where its name starts in the header to where the next one starts
                for (int k = 0; k < columnStarts.Count; k++)
                {
                    int start = Math.Min(columnStarts[k], line.Length);
                    int end = k + 1 < columnStarts.Count ? Math.Min(columnStarts[k + 1], line.Length) : line.Length;
                    values.Add(line.Substring(start, Math.Max(end - start, 0)).Trim());
                }
                return values;
            }
            var sb = new StringBuilder();
            bool quoted = false;
            // Commas and tabs separate values; a quote switches quoting on or off anywhere in a
            // value, and a doubled quote inside quotes is one literal quote.
            for (int k = 0; k < line.Length; k++)
            {
                char c = line[k];
                if (quoted)
                {
                    if (c == '"' && k + 1 < line.Length && line[k + 1] == '"')
                    {
                        sb.Append('"');
                        k++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',' || c == '\t')
                {
                    values.Add(sb.ToString().Trim());
                    sb.Clear();
                }
                else
                {
                    sb.Append(c);
                }
            }
            // The last value is always added, so "a,b," gives three values, the last one empty.
            values.Add(sb.ToString().Trim());
            return values;
        }

        private void ProcessDataLine(string line, List<string> values, bool bScan)
        {
            ClearFields();
            // Values beyond the header are dropped, and columns with no value stay empty.
            for (int k = 0; k < columns.Count && k < values.Count; k++)
            {
                if (columns[k] >= 0)
                {
                    fieldData[columns[k]] = values[k];
                }
            }
            // grouped fields come from the tag lines
            mSmartTextFileCurRecord = 0;
            // The record index is set only when the name comes from a RECORDNAME: tag and matches
            // a filter name; with equal names the last one wins.
            if (GetFieldAt((int)SIM_FieldEnum.faRecordName) == string.Empty && recNameCur != string.Empty)
            {
                SetFieldAt((int)SIM_FieldEnum.faRecordName, recNameCur);
                for (int r = 1; r <= filter.numRecNames && recNames != null && r < recNames.Length; r++)
                {
                    if (string.Equals(recNames[r], recNameCur, StringComparison.OrdinalIgnoreCase))
                    {
                        mSmartTextFileCurRecord = r;
                    }
                }
            }
            // The plan tag fills the plan only when the record has no plan value of its own.
            if (GetFieldAt((int)SIM_FieldEnum.faPlanID) == string.Empty && planIDCur != string.Empty)
            {
                SetFieldAt((int)SIM_FieldEnum.faPlanID, planIDCur);
            }

            // Scanning passes every record on, before the object, plan and time filters.
            if (bScan)
            {
                VScanAddRecord();
                return;
            }

            int id = intCur;
            // An INTID column wins over the tag even when its cell is blank, which reads as 0.
            if (ColumnPresent((int)SIM_FieldEnum.faIntID))
            {
                id = GetFieldIntFA(SIM_FieldEnum.faIntID);
            }
            if (id < 0 || id > GrapHelpUnitUnit.MAX_NODE_ID)
            {
                return;
            }
            // Id 0 passes on without an object check.
            if (id > 0)
            {
                // An id with no object is kept only when the filter allows adding objects; an
                // existing object must pass the zone or current intersection filter.
                if (net.nodes[id] == null)
                {
                    if (!filter.bAddInts)
                    {
                        return;
                    }
                }
                else if (!NodeInFilter(id))
                {
                    return;
                }
            }

            string pln = GetFieldAt((int)SIM_FieldEnum.faPlanID);
            // The plan filter applies only when both the filter and the record have a plan: a
            // record without one passes.
            if (!string.IsNullOrEmpty(filter.planID) && pln != string.Empty &&
                !string.Equals(pln, filter.planID, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            if (!InTimeFilter())
            {
                return;
            }
            VProcessReadRecord(id, pln);
        }

        private bool ColumnPresent(int fa)
        {
            // A linear search of the column list.
            return columns.Contains(fa);
        }

        // the record's date, day of the week and time against the filter
        private bool InTimeFilter()
        {
            long date = dateCur;
            // A non-empty date column wins over the DATE: tag; a date that does not read gives 0,
            // and the date checks are then skipped.
            if (ColumnPresent((int)SIM_FieldEnum.faDATE) && GetFieldAt((int)SIM_FieldEnum.faDATE) != string.Empty)
            {
                date = ParseDate(GetFieldAt((int)SIM_FieldEnum.faDATE));
            }
            if (date > 0)
            {
                // The bounds are inclusive, and 0 leaves a bound open.
                if (filter.date1 > 0 && date < filter.date1)
                {
                    return false;
                }
                if (filter.date2 > 0 && date > filter.date2)
                {
                    return false;
                }
                // An empty day-of-week set allows every day.
                if (filter.dow != new SetOf<DayOfWeek>() && !filter.dow.Contains(new DateTime(date).DayOfWeek))
                {
                    return false;
                }
            }
            int time = timeCur;
            if (ColumnPresent((int)SIM_FieldEnum.faTime) && GetFieldAt((int)SIM_FieldEnum.faTime) != string.Empty)
            {
                time = ParseTime(GetFieldAt((int)SIM_FieldEnum.faTime));
            }
            // The time checks run only when the record has a time and the filter has a start; a
            // negative end means no upper bound: from 420 to 540, a record at 600 is rejected.
            if (time >= 0 && filter.time1 >= 0)
            {
                if (time < filter.time1 || (filter.time2 >= 0 && time > filter.time2))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
