/*
 * Backs a grid-based view model that pairs a grid controller's rows with a DataTable shown through
 * its default view, plus an in-memory SQLite connection opened in the constructor and torn down on
 * dispose. Each grid row carries an approach id, a direction, a label and a visibility flag.
 * Hiding rows is turned into a RowFilter that excludes their labels, and
 * DoApplyFilterToGridDataset rebuilds that filter. Lane groups are reached through fNode's
 * approaches by row approach id and direction, and feed the U-turn toggle and the neighbor lookup.
 * Other helpers normalize edited cell values per column type and add or remove single " and
 * "-joined terms in the view's RowFilter.
 */
using System;
using Microsoft.Data.Sqlite;
using System.Data;

using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.ViewModels
{
    public class TviewModelBaseGrid : SynViewModelBase, IDisposable
    {
        public int fApproachID;
        /// <summary>
        /// Holds fRowList, whose visibility flags drive the label filter built in
        /// DoBuildGridDataFilterList.
        /// </summary>
        public TGridController fGridController = new TGridController();
        public SqliteConnection fDbConnection;
        public SqliteCommand fExecuteQuery = new SqliteCommand();
        public SqliteCommand fGridDatasetQry = new SqliteCommand();

        /// <summary>
        /// Its DefaultView.RowFilter is the shared state that every filter method reads or
        /// overwrites.
        /// </summary>
        public DataTable fGridDataset = new DataTable();
        /// <summary>
        /// Signal node whose mApproachs collection is indexed by a row's approach id in
        /// GetLaneGroup; it must be set before lane group lookups.
        /// </summary>
        public SynSignal fNode;

        public TviewModelBaseGrid()
        {
            fGridController = new TGridController();

            // Runs after the controller exists, so the connection and command are ready once
            // construction returns.
            DoCreateDatabase();
        }

        /// <summary>
        /// Opens a private in-memory SQLite database; its contents live only while this connection
        /// stays open.
        /// </summary>
        public void DoCreateDatabase()
        {
            try
            {
                this.fDbConnection = new SqliteConnection();
                // Open failures are swallowed, so fDbConnection can exist without being open and
                // callers see no error here.
                try
                {
                    this.fDbConnection.ConnectionString = "Data Source=:memory:";
                    this.fDbConnection.Open();
                }
                catch (Exception)
                {
                    // Nothing todo
                }
            }
            catch (Exception)
            {
                // Nothing todo
            }
            // Binds the command to the connection even when opening failed.
            fExecuteQuery.Connection = fDbConnection;
        }

        /// <summary>
        /// Closing the in-memory connection discards everything stored in it; the dataset and
        /// command are disposed first.
        /// </summary>
        public void DoDestroyDatabase()
        {
            if (fGridDataset != null) fGridDataset.Dispose();
            if (fExecuteQuery != null) fExecuteQuery.Dispose();
            this.fDbConnection.Close();
            this.fDbConnection.Dispose();
        }

        /// <summary>
        /// Checks a value against the column's type and normalizes it in place; returns true only
        /// when no message was written to aResult. An unknown column type throws instead of
        /// returning false.
        /// </summary>
        public bool DoValidateInputValue(TGridColumn senderColumn, TGridRow senderRow, ref object aValue, ref string aResult)
        {
            bool result = false;
            aResult = string.Empty;

            result = false;

            if (senderColumn is TStringColumn)
            {
                // Insure the colunm being updated is significant
                if (aValue is string)
                {
                }
                else if (aValue is null)
                {
                    // Null strings become empty without counting as an error.
                    aValue = string.Empty;
                }
                else
                {
                    aResult = "Invalid String assignment in data field ";
                    aValue = string.Empty;
                }
            }
            else if (senderColumn is TFloatColumn)
            {
                // Insure the colunm being updated is significant
                if (aValue is Int16 || aValue is Int32 || aValue is Double || aValue is Decimal || aValue is float || aValue is Int64)
                {
                    // no action
                }
                else if (aValue is null)
                {
                    // Null and invalid values for float columns are both replaced with 0, but only
                    // the invalid case sets a message.
                    aValue = 0;
                }
                else
                {
                    aResult = "Invalid Floating Point assignment in data field ";
                    aValue = 0;
                }
            }
            else if (senderColumn is TNumberColumn)
            {
                // Insure the colunm being updated is significant
                if (aValue is Int16 || aValue is Int32 || aValue is Double || aValue is Int64)
                {
                    // no action
                }
                else if (aValue is null)
                {
                    aValue = 0;
                }
                else
                {
                    aResult = "Invalid Integer assignment in data field ";
                    aValue = 0;
                }
                // Every integer-column value, including an accepted double, is truncated toward
                // zero, so 3.7 becomes 3 and -2.9 becomes -2.
                aValue = (int)Math.Truncate(Convert.ToDouble(aValue));
            }
            else if (senderColumn is TBooleanColumn)
            {
                // Insure the colunm being updated is significant
                if (aValue is bool)
                {
                    // no action
                }
                else
                {
                    // A non-bool value gets a message but is left unchanged in aValue.
                    aResult = "Invalid Boolean  assignment in data field ";
                }
            }
            else
            {
                throw new Exception("Column Type not defined");
            }

            if (aResult.Length == 0) result = true;

            return result;
        }

        /// <summary>
        /// Indexes the approach by the row's approach id, then its lngrps by the row's direction as
        /// a byte. Any exception during the lookup yields null.
        /// </summary>
        public CoreLaneGroup GetLaneGroup(TGridColumn senderColumn, TGridRow senderRow)
        {
            CoreLaneGroup GetLaneGroup = null;
            try
            {
                // When the node or the approach is missing, this asks the WPF application to shut
                // down before the indexing below is tried.
                if (fNode == null || fNode.mApproachs[senderRow.fApproachId] == null) System.Windows.Application.Current.Shutdown();
                return fNode.mApproachs[senderRow.fApproachId].lngrps[(Byte)senderRow.fDirection];
            }
            catch (Exception)
            {
                GetLaneGroup = null;
            }

            return GetLaneGroup;
        }

        /// <summary>
        /// Flips the U-turn row of the sender's approach and reapplies the filter when its
        /// visibility changes. A visible U-turn row stays visible while that approach's U-turn is
        /// still in use. Returns true only when the filter was refreshed, and false when no U-turn
        /// row exists.
        /// </summary>
        public bool DoUserCTRLUToggle(TGridColumn senderColumn, TGridRow senderRow)
        {
            TGridRow tempRow;
            bool refreshFilter = false;
            bool result = false;
            CoreLaneGroup uThruLaneGroup = GetLaneGroup(senderColumn, senderRow);
            if (uThruLaneGroup == null) System.Windows.Application.Current.Shutdown();

            // Finds the matching row by approach id and the U-turn direction, not by the sender's
            // own direction.
            tempRow = DoGetRowByApproachIDAndDirectionEnum(senderRow.fApproachId, DirectionEnum.directionU);

            if (tempRow == null)
            {
                return result;
            }

            if (tempRow.fVisible)
            {
                if (!(DoGetApproachUTurnShown(uThruLaneGroup)))
                {
                    tempRow.fVisible = false;
                    refreshFilter = true;
                }

            }
            else
            {
                tempRow.fVisible = true;
                refreshFilter = true;
            }

            if (refreshFilter)
            {
                DoApplyFilterToGridDataset();
            }

            result = refreshFilter;
            return result;
        }

        public void DoFilterDatasetByApproach(int ApproachID)
        {
        }

        /// <summary>
        /// Reads the lane group at index 1 of the given lane group's approach. It reports the
        /// U-turn as shown when that group has volume, has lanes, or is shared by settings. Returns
        /// false when that slot is null.
        /// </summary>
        public bool DoGetApproachUTurnShown(CoreLaneGroup aLaneGroup)
        {
            bool result = false;
            CoreLaneGroup uThruLaneGroup;
            uThruLaneGroup = aLaneGroup.LaneGroupApproach().lngrps[1];

            if (uThruLaneGroup != null)
            {
                result = uThruLaneGroup.laneGroupScenario.mLaneGroupVolume > 0
                    || uThruLaneGroup.mLaneGroupLanesNumber > 0
                    || uThruLaneGroup.mIsSharedBySettings;
            }

            return result;
        }

        /// <summary>
        /// Returns the neighboring node id for a row. At an intersection it uses the lane group's
        /// destination node. At a bend it first maps the row's approach to the classic through
        /// approach. Otherwise it takes the node adjacent to the row's own approach.
        /// </summary>
        public int DoFollowGridRowDirectionToNearestNeighbor(SynSignal aCurrentNode, TGridRow aGridRow, TGridColumn aGridColumn)
        {
            int result = 0;
            int approachId = 0;
            if (aCurrentNode.IsIntersection())
            {
                var lngrp = GetLaneGroup(aGridColumn, aGridRow);
                if (lngrp == null) System.Windows.Application.Current.Shutdown();
                result = lngrp.mDestinationNodeId;
            }
            else if (aCurrentNode.IsBend())
            {
                approachId = aCurrentNode.FindClassicThruApproachId(aGridRow.fApproachId);
                result = aCurrentNode.GetAdjacentNodeId(approachId);
            }
            else
            {
                result = aCurrentNode.GetAdjacentNodeId(aGridRow.fApproachId);
            }

            return result;
        }

        /// <summary>
        /// Only Equal and NotEqual have operators; any other value returns the literal text
        /// "Undefined Operator", which then ends up inside the filter term.
        /// </summary>
        public string DoGetFilterOperatorAsString(TFilterOperator aOperator)
        {
            string result = string.Empty;

            if (aOperator == TFilterOperator.Equal)
            {
                result = "=";
            }
            else if (aOperator == TFilterOperator.NotEqual)
            {
                result = "<>";
            }
            else
            {
                result = "Undefined Operator";
            }

            return result;
        }

        /// <summary>
        /// Clears the list and fills it with the pieces of the filter text between delimiters,
        /// dropping empty pieces. An empty or null filter leaves the list empty.
        /// </summary>
        public void DoImportFilterTextToStringList(ref TStrings aStringList, string aFilterString, string aFilterDelimiter)
        {
            // Load the incoming string into a string list with each
            // delimited value loaded into an indexed field

            aStringList.BeginUpdate();
            try
            {
                aStringList.Clear();

                if (!string.IsNullOrEmpty(aFilterString))
                {
                    foreach (string filterItem in aFilterString.Split(new[] { aFilterDelimiter }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        aStringList.Add(filterItem, null);
                    }
                }
            }
            finally
            {
                aStringList.EndUpdate();
            }
        }

        /// <summary>
        /// Joins the items with " and "; an empty list gives an empty string, and a single item is
        /// returned as it is.
        /// </summary>
        public string DoExportFilterTextFromStringList(ref TStrings aStringList)
        {
            string result = string.Empty;
            int I = 0;

            result = string.Empty;

            for (I = 0; I <= aStringList.Count - 1; I++)
            {
                if (I == 0)
                {
                    result = aStringList.Get(I);
                }
                else
                {
                    result = result + " and " + aStringList.Get(I);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one term as upper-cased field, operator and value, e.g. "name", Equal, "'x'"
        /// gives "NAME='x'". It splits the current RowFilter on " and ", appends the term only if
        /// that exact text is missing, and rejoins the terms.
        /// </summary>
        public void AddDatasetFilter(string aFieldName, string aValue, TFilterOperator aOperator)
        {
            // Add a filter value for a field to the existing filter string.
            // Performs some integrity checks along the way.

            string sOperator = DoGetFilterOperatorAsString(aOperator);
            string filterCriteria = aFieldName.ToUpper() + sOperator + aValue;

            TStrings stringList = new TStringList();
            try
            {
                DoImportFilterTextToStringList(ref stringList, fGridDataset.DefaultView.RowFilter," and ");

                if (stringList.IndexOf(filterCriteria) == -1)
                    stringList.Add(filterCriteria, null);

                fGridDataset.DefaultView.RowFilter = DoExportFilterTextFromStringList(ref stringList);
            }
            finally
            {
                stringList = null;
            }
        }

        /// <summary>
        /// Builds the term the same way AddDatasetFilter does and removes its first exact match, if
        /// any, before writing the list back to RowFilter.
        /// </summary>
        public void RemoveDatasetFilter(string aFieldName, string aValue, TFilterOperator aOperator)
        {
            // Remove a filter value for a field to the existing filter string.
            // Performs some integrity checks along the way.

            string sourceFilter = string.Empty;
            TStrings stringList = new TStrings();
            int recordIndex = 0;

            string sOperator = string.Empty;
            sOperator = DoGetFilterOperatorAsString(aOperator);
            sourceFilter = aFieldName.ToUpper() + sOperator + aValue;

            stringList = new TStringList();
            try
            {
                DoImportFilterTextToStringList(ref stringList, fGridDataset.DefaultView.RowFilter, " and ");

                recordIndex = stringList.IndexOf(sourceFilter);

                if (recordIndex != -1)
                    stringList.RemoveAt(recordIndex);

                fGridDataset.DefaultView.RowFilter = stringList.Text;
            }
            finally
            {
                stringList = null;
            }
        }

        /// <summary>
        /// Makes one parenthesized clause excluding the label of each hidden row. Two hidden rows
        /// labeled A and B give "([Label::STRING] &lt;&gt; 'A' and [Label::STRING] &lt;&gt; 'B')".
        /// With no hidden rows it returns an empty string.
        /// </summary>
        public string DoBuildGridDataFilterList()
        {
            string result = string.Empty;
            string sFilterString = string.Empty;
            int I = 0;

            sFilterString = string.Empty;

            void DoAddLabelFieldFilterToFilterString(string aLabel)
            {
                if (sFilterString.Length > 0)
                {
                    sFilterString += " and ";
                }
                else
                {
                    sFilterString += "(";
                }
                // Doubling single quotes keeps a label such as a'b a valid literal, written as
                // 'a''b'.
                sFilterString = sFilterString + "[Label::STRING] <> '" + aLabel.Replace("'", "''") + "'";
            }

            for (I = 0; I <= fGridController.fRowList.Count - 1; I++)
            {
                // Include any row with a true visability flag.
                if (!fGridController.fRowList[I].fVisible)
                {
                    DoAddLabelFieldFilterToFilterString(fGridController.fRowList[I].fLabel);
                }
            }

            if (sFilterString.Length > 0)
            {
                sFilterString += ")";
            }

            result = sFilterString;
            return result;
        }

        /// <summary>
        /// Returns the first row whose approach id and direction both match, or null when none
        /// does.
        /// </summary>
        public TGridRow DoGetRowByApproachIDAndDirectionEnum(int aApproachID, DirectionEnum aDirection)
        {
            TGridRow result = new TGridRow();
            int I = 0;

            result = null;

            for (I = 0; I <= fGridController.fRowList.Count - 1; I++)
            {
                if (fGridController.fRowList[I].fApproachId == aApproachID && fGridController.fRowList[I].fDirection == aDirection)
                {
                    result = fGridController.fRowList[I];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces the whole RowFilter with the label clause, so any terms added through
        /// AddDatasetFilter are dropped.
        /// </summary>
        public void DoApplyFilterToGridDataset()
        {
            string sFilterString = string.Empty;

            fGridDataset.DefaultView.RowFilter = string.Empty;

            sFilterString = DoBuildGridDataFilterList();
            fGridDataset.DefaultView.RowFilter = sFilterString;
        }

        #region IDisposable Support

        /// <summary>
        /// The disposedValue guard makes repeated calls do nothing. The database and controller are
        /// released only on an explicit dispose, while the base class is disposed on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    DoDestroyDatabase();
                    fGridController = null;
                }

                base.Dispose(disposing);
                disposedValue = true;
            }
        }

        #endregion

        public override void Init()
        {
        }
    }
}
