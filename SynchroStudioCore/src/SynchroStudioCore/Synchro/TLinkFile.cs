/*
 * Reads and writes the [Links] section: each row holds one link setting for one intersection, with
 * one value per approach direction. For writing, VAddFields first goes over the selected nodes to
 * decide which columns appear. VAddRecord then writes one row per node and record, leaving out
 * rows with no linked approach. For reading, ReadLinkSection stores the merge flag, and
 * VProcessReadRecord uses it to decide whether an Up ID may add a leg. The other records only fill
 * approaches that already have a source node, and Time and Median are computed when written and
 * dropped when read.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Synchro
{
    /// <summary>
    /// Link File Class: the [Links] section of a combined UTDF file, one record per link setting (RECORDNAME)
    /// and intersection, one column per approach direction (NE, NB, NW, EB, WB, SE, SB, SW). Reading a combined
    /// file (not merged) adds the legs named by "Up ID". "Time" and "Median" are figured from the others:
    /// written, not read.
    /// </summary>
    public class TLinkFile : TSmartTextFile, IDisposable
    {
        /// <summary>
        /// Indexes into recNames, starting at 1 so they match the read loop over
        /// mRecordNamesNumber; slot 0 stays unused.
        /// </summary>
        private const int REC_UP_ID = 1;
        private const int REC_LANES = 2;
        private const int REC_NAME = 3;
        private const int REC_DISTANCE = 4;
        private const int REC_SPEED = 5;
        private const int REC_TIME = 6;
        private const int REC_GRADE = 7;
        private const int REC_MEDIAN = 8;
        private const int REC_OFFSET = 9;
        private const int REC_TWLTL = 10;
        private const int REC_CROSSWALK_WIDTH = 11;

        /// <summary>
        /// Set by ReadLinkSection before each read; when true, Up ID values never add approaches.
        /// </summary>
        private bool bMergeLinks;

        public TLinkFile(CoreNetwork a_net) : base(a_net)
        {
            tableType = TTableType.ttLink;
        }

        public override string sectionName()
        {
            return "[Links]";
        }

        public override string vGetDescription()
        {
            return "Link Data";
        }

        public void SetRecordNames(int curI, string curZone)
        {
            TTextFilter aFilter = default;
            TextDataUnitUnit.clearFilter(ref aFilter);
            aFilter.curI = curI;
            aFilter.curZone = curZone;
            // Eleven names fill slots 1..11 of a 100-slot array, matching the REC_ constants
            // above.
            aFilter.numRecNames = 11;
            aFilter.recNames = new string[100];
            aFilter.recNames[REC_UP_ID] = "Up ID";
            aFilter.recNames[REC_LANES] = "Lanes";
            aFilter.recNames[REC_NAME] = "Name";
            aFilter.recNames[REC_DISTANCE] = "Distance";
            aFilter.recNames[REC_SPEED] = "Speed";
            aFilter.recNames[REC_TIME] = "Time";
            aFilter.recNames[REC_GRADE] = "Grade";
            aFilter.recNames[REC_MEDIAN] = "Median";
            aFilter.recNames[REC_OFFSET] = "Offset";
            aFilter.recNames[REC_TWLTL] = "TWLTL";
            aFilter.recNames[REC_CROSSWALK_WIDTH] = "Crosswalk Width";
            SetFilter(aFilter);
        }

        // reads the section whose line was just read; when merging, only the links already in the network take data
        public void ReadLinkSection(bool bMerge)
        {
            // Has to be set before ReadSection, because VProcessReadRecord checks it for every Up
            // ID cell it reads.
            bMergeLinks = bMerge;
            ReadSection();
        }

        public override void VAddFields(int i)
        {
            // Zero stands for all nodes: the method calls itself for each selected node id, so the
            // columns are the union of what every selected node needs.
            if (i == 0)
            {
                for (i = 1; i <= GrapHelpUnitUnit.MAX_NODE_ID; i++)
                {
                    if (mNodeIsSelected[i])
                    {
                        VAddFields(i);
                    }
                }
                return;
            }

            // Intersection ID and record name become columns unless the section groups rows by
            // them; with the empty grouping set in VGetSectionStyle, both become columns.
            if (!groupBy.Contains(eGroupBy.grpByInt))
            {
                mFieldUseLevel[(int)SIM_FieldEnum.faIntID] = 1;
            }
            if (!groupBy.Contains(eGroupBy.grpByRec))
            {
                mFieldUseLevel[(int)SIM_FieldEnum.faRecordName] = 1;
            }
            for (int d = 1; d <= 9; d++)
            {
                // Direction 5 is the node itself and has no column; any other direction gets a
                // column once a selected node has a neighbour there.
                if (d != 5 && net.nodes[i].GetAdjacentNodeId(d) != 0)
                {
                    mFieldUseLevel[(int)TextDataUnitUnit.FADir(d)] = 1;
                }
            }
        }

        public override void VGetSectionStyle()
        {
            groupBy = new SetOf<eGroupBy>();
        }

        public override void VAddRecord(int i, int r)
        {
            CoreNode node = net.nodes[i];
            bool any = false;
            SetFieldIntFA(SIM_FieldEnum.faIntID, i);
            SetFieldFA(SIM_FieldEnum.faRecordName, recNames[r]);
            for (int d = 1; d <= 9; d++)
            {
                CoreApproach app = d == 5 ? null : node.GetApproach(d);
                if (app == null || app.mAppSourceNodeId == 0)
                {
                    continue;
                }
                SIM_FieldEnum fa = TextDataUnitUnit.FADir(d);
                any = true;
                switch (r)
                {
                    case REC_UP_ID: SetFieldIntFA(fa, app.mAppSourceNodeId); break;
                    // mInputApproachLanesNumberPlus1 stores lanes plus one, with 0 meaning none
                    // entered: a stored 3 writes 2 lanes, while 0 falls back to the lane count
                    // without storage.
                    case REC_LANES: SetFieldIntFA(fa, app.mInputApproachLanesNumberPlus1 > 0 ? app.mInputApproachLanesNumberPlus1 - 1 : app.ApproachLanesNumberWithoutStorage()); break;
                    case REC_NAME: SetFieldFA(fa, app.mApproachName); break;
                    case REC_DISTANCE: SetFieldIntFA(fa, app.InputApproachLinkDistance()); break;
                    case REC_SPEED: SetFieldIntFA(fa, app.approachScenario.mApproachSpeed); break;
                    case REC_TIME: SetFieldInt10FA(fa, app.CalcTravelTime()); break;
                    case REC_GRADE: SetFieldIntFA(fa, app.mGrade); break;
                    case REC_MEDIAN: SetFieldIntFA(fa, app.CalcMedianWidth()); break;
                    case REC_OFFSET: SetFieldIntFA(fa, app.mInputLinkOffset); break;
                    case REC_TWLTL: SetFieldIntFA(fa, app.TWLTL); break;
                    case REC_CROSSWALK_WIDTH: SetFieldIntFA(fa, app.CWWidth); break;
                }
            }
            // A node with no approach from another node writes no row and is not counted.
            if (any)
            {
                WriteLine();
                recsDone++;
            }
        }

        public override void VProcessReadRecord(int i, string pln)
        {
            int curRec = mSmartTextFileCurRecord;
            // When no current record is known, the row's name column is matched against the record
            // names ignoring case; if a name appears twice, the last match wins.
            if (curRec == 0)
            {
                string recName = GetFieldFA(SIM_FieldEnum.faRecordName);
                for (int j = 1; j <= mRecordNamesNumber; j++)
                {
                    if (string.Equals(recNames[j], recName, StringComparison.OrdinalIgnoreCase))
                    {
                        curRec = j;
                    }
                }
            }
            // An id outside 1..MAX_NODE_ID, or one with no node, drops the whole row without
            // counting it.
            CoreNode node = i > 0 && i <= GrapHelpUnitUnit.MAX_NODE_ID ? net.nodes[i] : null;
            if (curRec == 0 || node == null)
            {
                return;
            }

            for (int d = 1; d <= 9; d++)
            {
                if (d == 5)
                {
                    continue;
                }
                SIM_FieldEnum fa = TextDataUnitUnit.FADir(d);
                string value = GetFieldFA(fa);
                // An empty cell leaves the approach's current value unchanged.
                if (value == string.Empty)
                {
                    continue;
                }
                if (curRec == REC_UP_ID)
                {
                    int upId = GetFieldIntFA(fa);
                    // Without merging, an upstream id that has no approach from that node yet adds
                    // one. Other records can fill this leg only if they are read after this row,
                    // since approaches without a source node are skipped below.
                    if (!bMergeLinks && upId > 0 && node.FindApproachIdFromNode(upId) == 0)
                    {
                        node.AddApproachFromNode(upId, 0, true);
                    }
                    continue;
                }
                CoreApproach app = node.GetApproach(d);
                if (app == null || app.mAppSourceNodeId == 0)
                {
                    continue;
                }
                // Time and Median have no case here, so the values read for them are discarded.
                switch (curRec)
                {
                    case REC_LANES: app.mInputApproachLanesNumberPlus1 = (short)(GetFieldIntFA(fa) + 1); break;
                    case REC_NAME: app.mApproachName = value; break;
                    case REC_DISTANCE: app.mInputApproachLinkDistance.mDataAndFlag = GetFieldIntFA(fa); break;
                    case REC_SPEED: app.approachScenario.mApproachSpeed = GetFieldIntFA(fa); break;
                    case REC_GRADE: app.mGrade = GetFieldIntFA(fa); break;
                    case REC_OFFSET: app.mInputLinkOffset = GetFieldIntFA(fa); break;
                    case REC_TWLTL: app.TWLTL = GetFieldIntFA(fa); break;
                    case REC_CROSSWALK_WIDTH: app.CWWidth = GetFieldIntFA(fa); break;
                }
            }
            // Counted for every row that reaches this point, even when none of its cells changed
            // anything.
            recsDone++;
        }
    }
}
