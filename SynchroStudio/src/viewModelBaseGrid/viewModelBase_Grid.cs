/*
 * Backs a grid view model with an in-memory SQLite connection and a DataTable whose DefaultView
 * row filter hides rows. The constructor opens the connection and binds the execute command to it,
 * and Dispose tears down the table, that command and the connection. Rows and lane groups are
 * looked up from the grid controller's row list and the signal node's approaches. The Ctrl-U
 * handler flips a U-turn row's visibility and then rebuilds the whole row filter from the rows
 * marked invisible. Separate add and remove helpers edit the same filter as a list of " and
 * "-joined terms, splitting and rejoining the text on every call.
 */
using System;


using System.Data;

using System.Linq;

using System.Collections.Generic;

using System.Windows;

using SynNodeSUnit;

using GrapHelpUnit;

using Microsoft.Data.Sqlite;

namespace viewModelBaseGrid
{
    /// <summary>
    /// Holds the grid's table, SQLite commands, grid controller, the signal node that supplies lane
    /// groups, and the database connection, all as public fields.
    /// </summary>
    public class TviewModelBaseGrid : viewModelBase.TViewModelBase, IDisposable
    {
        /// <summary>
        /// The DefaultView.RowFilter of this table is the one place filtering is applied; every
        /// filter method below reads or overwrites that string.
        /// </summary>
        public System.Data.DataTable fGridDataset = new System.Data.DataTable();
        public Microsoft.Data.Sqlite.SqliteCommand fGridDatasetQry = new Microsoft.Data.Sqlite.SqliteCommand();
        public Microsoft.Data.Sqlite.SqliteCommand fExecuteQuery = new Microsoft.Data.Sqlite.SqliteCommand();
        /// <summary>
        /// The constructor assigns a fresh controller again, replacing the instance created by this
        /// initializer.
        /// </summary>
        public TGridController fGridController = new TGridController();
        public TSSignal fNode;

        public int fApproachID;

        public SqliteConnection fDbConnection;

        /// <summary>
        /// Delegate type for the local lambda in DoBuildGridDataFilterList, which captures that
        /// method's filter string and appends to it.
        /// </summary>
        private delegate void DoBuildGridDataFilterList_DoAddLabelFieldFilterToFilterString(string aLabel);

        /// <summary>
        /// Opening the database here means every instance holds an open in-memory connection from
        /// construction until it is disposed.
        /// </summary>
        public TviewModelBaseGrid()
        {
            fGridController = new TGridController();
            DoCreateDatabase();
        }

        /// <summary>
        /// The disposedValue guard makes repeated calls do nothing; managed resources are released
        /// only when disposing is true, and the base class is called before the flag is set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    DoDestroyDatabase();
                    this.fGridController = null;

                }

                base.Dispose(disposing);
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Exceptions from creating or opening the connection are caught and discarded, so the
        /// method returns normally even if the connection did not open.
        /// </summary>
        public void DoCreateDatabase()
        {
            try
            {
                fDbConnection = new SqliteConnection();
                try
                {

                    // ":memory:" keeps the database in RAM, private to this connection; closing
                    // the connection discards all of its data.
                    fDbConnection.ConnectionString = "Data Source=:memory:";
                    fDbConnection.Open();

                }
                catch (Exception e)
                {
                }
            }
            catch (Exception e)
            {
            }

            // Sits outside both try blocks, so fExecuteQuery is bound to the connection whatever
            // Open did.
            this.fExecuteQuery.Connection = this.fDbConnection;
        }

        /// <summary>
        /// Disposes the grid table and the execute command before closing and disposing the
        /// connection the command points to.
        /// </summary>
        public void DoDestroyDatabase()
        {
            if (fGridDataset != null)
            {
                fGridDataset.Dispose();
            }

            if (fExecuteQuery != null)
            {
                fExecuteQuery.Dispose();
            }

            this.fDbConnection.Close();
            this.fDbConnection.Dispose();
        }

        /// <summary>
        /// Checks a value headed for a cell against the column's kind and coerces it in place: null
        /// becomes an empty string or 0, and a value of the wrong type writes a message to aResult
        /// and is reset. The method returns true only when aResult is left empty, and any column
        /// class not matched below throws.
        /// </summary>
        public bool DoValidateInputValue(TGridColumn senderColumn, TGridRow senderRow, ref object aValue, ref string aResult)
        {
            bool result = false;
            aResult = string.Empty;
            result = false;
            {
                switch (senderColumn)
                {
                    case TStringColumn _:
                        {
                            if ((aValue is string) == false)
                            {
                                // Casting to dynamic makes the null comparison resolve at run
                                // time, whatever the boxed type.
                                if ((dynamic)aValue == null)
                                {
                                    aValue = string.Empty;
                                }

                                else
                                {
                                    aResult = "Invalid String assignment in data field ";
                                    aValue = string.Empty;
                                }
                            }


                            break;
                        }

                    case TFloatColumn _:
                        {
                            // The non-short-circuit & evaluates every test; the value is accepted
                            // when it is any of the six numeric types listed.
                            if (aValue is short == false & aValue is int == false & aValue is double == false & aValue is decimal == false & aValue is float == false & aValue is long == false)
                            {
                                if ((dynamic)aValue == null)
                                {
                                    aValue = 0;
                                }

                                else
                                {
                                    aResult = "Invalid Floating Point assignment in data field ";
                                    aValue = 0;
                                }
                            }

                            else if (aValue is string)
                            {
                                aValue = 0;
                            }


                            break;
                        }

                    case TNumberColumn _:
                        {
                            if (aValue is short == false & aValue is int == false & aValue is double == false & aValue is long == false)
                            {
                                if ((dynamic)aValue == null)
                                {
                                    aValue = 0;
                                }

                                else
                                {
                                    aResult = "Invalid Integer assignment in data field ";
                                    aValue = 0;
                                }
                            }

                            else if (aValue is string)
                            {
                                aValue = 0;
                            }

                            // Every value reaching here is a short, int, double or long, or the
                            // int 0 set above; it is converted through double and truncated toward
                            // zero, so 3.9 becomes 3 and -3.9 becomes -3.
                            aValue = (int)Math.Truncate((double)(dynamic)aValue);
                            break;
                        }

                    case TBooleanColumn _:
                        {
                            // Unlike the other branches, a non-bool value records the message but
                            // is left unchanged.
                            if ((aValue is bool) == false)
                            {
                                aResult = "Invalid Boolean  assignment in data field ";
                            }

                            else if (aValue is string)
                            {
                                aValue = false;
                            }

                            break;
                        }

                    default:
                        {
                            throw new Exception("Column Type not defined");
                        }
                }
            }

            // The result depends only on whether a message was written, not on whether the value
            // was coerced.
            if (aResult.Length == 0)
            {
                result = true;
            }

            return result;
        }

        // ============================================
        // Grid Data Summary Save/Restore Operations
        // ============================================

        // This function returns the TCLaneGroup associated with supplied row and column
        public SynchroStudio.Models.V12.Core.TCLaneGroup GetLaneGroup(TGridColumn senderColumn, TGridRow senderRow)
        {
            // Indexes the node's approaches by the row's approach id, then that approach's lane
            // groups by the integer value of the row's direction. Shutdown is only requested and
            // the method carries on, so a null node makes the lookup throw; every exception,
            // including a bad index, is caught and turned into null.
            try
            {
                if(fNode == null || fNode.mApproachs[senderRow.fApproachId] == null)
                {
                    Application.Current.Shutdown();
                }

                return fNode.mApproachs[senderRow.fApproachId].lngrps[(int)senderRow.fDirection];
            }
            catch (Exception e)
            {
                return null;
            }
        }

        // This function toggles the currently highlighted approach U-Turn visibility if Ctrl-U is pressed
        public bool DoUserCTRLUToggle(TGridColumn senderColumn, TGridRow senderRow)
        {
            bool result;
            TGridRow vRow;
            bool vVisibilityChanged;
            vVisibilityChanged = false;
            result = false;

            SynchroStudio.Models.V12.Core.TCLaneGroup vSelLaneGroup;
            vSelLaneGroup = GetLaneGroup(senderColumn, senderRow);
            if(vSelLaneGroup == null)
            {
                Application.Current.Shutdown();
            }
            vRow = DoGetRowByApproachIDAndDirectionEnum(senderRow.fApproachId, GrapHelpUnit.DirectionEnum.LN_U_TURN);

            if (vRow == null)
            {
                return result;
            }

            if (vRow.fVisible)
            {
                if (!DoGetApproachUTurnShown(vSelLaneGroup))
                {
                    vRow.fVisible = false;
                    vVisibilityChanged = true;
                }
            }

            else
            {
                vRow.fVisible = true;
                vVisibilityChanged = true;
            }

            if (vVisibilityChanged)
            {
                DoApplyFilterToGridDataset();
            }

            result = vVisibilityChanged;
            return result;
        }

        public void DoFilterDatasetByApproach(int ApproachID)
        {
        }

        /// <summary>
        /// Reads lane group index 1 of the passed lane group's approach, whatever the passed
        /// group's own direction. U-turns count as shown when volume or lane count is above zero or
        /// the group is marked shared, and the result is false when that group is null.
        /// </summary>
        public bool DoGetApproachUTurnShown(SynchroStudio.Models.V12.Core.TCLaneGroup aLaneGroup)
        {
            bool result = false;
            SynchroStudio.Models.V12.Core.TCLaneGroup vLaneGroup;
            vLaneGroup = aLaneGroup.LaneGroupApproach().lngrps[1];
            if (vLaneGroup != null)
            {
                // The non-short-circuit | evaluates all three conditions; any one being true is
                // enough.
                result = vLaneGroup.laneGroupScenario.mLaneGroupVolume > 0 | vLaneGroup.mLaneGroupLanesNumber > 0 | vLaneGroup.mIsSharedBySettings;
            }

            return result;
        }

        /// <summary>
        /// Returns the id of the node a row's movement leads to. At an intersection it is the lane
        /// group's destination node. At a bend it is the node beyond the classic through approach
        /// matched to the row's approach. Otherwise it is the node adjacent to the row's own
        /// approach.
        /// </summary>
        public int DoFollowGridRowDirectionToNearestNeighbor(TSSignal aCurrentNode, TGridRow aGridRow, TGridColumn aGridColumn)
        {
            int result = 0;
            int vThruApproachID = 0;
            if (aCurrentNode.IsIntersection())
            {
                if(GetLaneGroup(aGridColumn, aGridRow) == null)
                {
                    Application.Current.Shutdown();
                }

                result = GetLaneGroup(aGridColumn, aGridRow).mDestinationNodeId;
            }

            else if (aCurrentNode.IsBend())
            {
                vThruApproachID = aCurrentNode.FindClassicThruApproachId(aGridRow.fApproachId);
                result = aCurrentNode.GetAdjacentNodeId(vThruApproachID);
            }

            else
            {
                result = aCurrentNode.GetAdjacentNodeId(aGridRow.fApproachId);
            }

            return result;
        }

        /// <summary>
        /// Only equal and not-equal map to operators; any other value puts the text "Undefined
        /// Operator" into the expression the callers build.
        /// </summary>
        public string DoGetFilterOperatorAsString(TFilterOperator aOperator)
        {
            string result = string.Empty;
            if(aOperator == TFilterOperator.foEqual)
            {
                result = "=";
            }

            else if(aOperator == TFilterOperator.foNotEqual)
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
        /// Splits the filter text on the delimiter into the list, which is cleared first. For
        /// example, "A=1 and B=2" gives "A=1" and "B=2". Null or empty text gives an empty list,
        /// and an empty delimiter keeps the whole text as one entry. A trailing delimiter adds no
        /// empty last entry, but a leading one adds an empty first entry. EndUpdate runs in
        /// finally, so the list leaves update mode even if a step throws.
        /// </summary>
        public void DoImportFilterTextToStringList(ref AdditionalClasses.TStrings aStringList, string aFilterString, string aFilterDelimiter)
        {
            string vTokenString = string.Empty;
            string vSubstring = string.Empty;
            int i = 0;
            int vSearchLength = 0;
            aStringList.BeginUpdate();

            try
            {
                aStringList.Clear();
                vSearchLength = aFilterDelimiter.Length;
                vTokenString = aFilterString ?? string.Empty;
                while (vTokenString.Length > 0)
                {
                    i = vSearchLength > 0 ? vTokenString.IndexOf(aFilterDelimiter) : -1;

                    // if the delimiter was not found the rest of the string is the last entry
                    if (i == -1)
                    {
                        i = vTokenString.Length;
                    }

                    // this will be the substring we add to the list
                    vSubstring = vTokenString.Substring(0, i);
                    aStringList.Add(vSubstring);

                    // continue after the delimiter
                    vTokenString = vTokenString.Substring(Math.Min(vTokenString.Length, i + vSearchLength));
                }
            }

            finally
            {
                aStringList.EndUpdate();
            }
        }

        /// <summary>
        /// Rejoins the entries with " and ", the inverse of the import for non-empty entries; an
        /// empty list gives an empty string, which clears a row filter.
        /// </summary>
        public string DoExportFilterTextFromStringList(ref AdditionalClasses.TStrings aStringList)
        {
            string result = string.Empty;
            int i = 0;
            result = string.Empty;
            for (i = 0; i <= aStringList.Count - 1; i++)
            {
                if (i == 0)
                {
                    result = aStringList.Get(i);
                }

                else
                {
                    result = result + " and " + aStringList.Get(i);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the term as the upper-cased field, the operator and the value with no spaces or
        /// quoting, so ("speed", "5", foEqual) gives "SPEED=5". Duplicates are detected by exact
        /// text only. DoApplyFilterToGridDataset overwrites the whole filter, which drops terms
        /// added here.
        /// </summary>
        public void AddDatasetFilter(string aFieldName, string aValue, TFilterOperator aOperator)
        {
            string vOperatorAsString = DoGetFilterOperatorAsString(aOperator);
            string vFieldNameComparisonExpression = aFieldName.ToUpper() + vOperatorAsString + aValue;
            AdditionalClasses.TStrings vCurrentRowFilter = new AdditionalClasses.TStringList();
            try
            {

                // Turn the current filter text into a string list for further processing
                DoImportFilterTextToStringList(ref vCurrentRowFilter, fGridDataset.DefaultView.RowFilter, " and ");

                // Simply Add the filter to the list if it does not already exist
                if (vCurrentRowFilter.IndexOf(vFieldNameComparisonExpression) == -1)
                {
                    vCurrentRowFilter.Add(vFieldNameComparisonExpression);
                }

                // Turn the string list back into a string for setting the filter on the dataset
                fGridDataset.DefaultView.RowFilter = DoExportFilterTextFromStringList(ref vCurrentRowFilter);
            }

            finally
            {
                vCurrentRowFilter = null;
            }
        }

        /// <summary>
        /// Mirrors AddDatasetFilter: it builds the same term text and removes the entry matching it
        /// exactly. If nothing matches, the filter is still rewritten from the split and rejoined
        /// list.
        /// </summary>
        public void RemoveDatasetFilter(string aFieldName, string aValue, TFilterOperator aOperator)
        {
            // Setup variables
            string vDesiredRowFilter = string.Empty;
            AdditionalClasses.TStrings vCurrentRowFilter = new AdditionalClasses.TStrings();
            int vFilterIndex = 0;
            string vOperatorAsString = DoGetFilterOperatorAsString(aOperator);
            vDesiredRowFilter = aFieldName.ToUpper() + vOperatorAsString + aValue;

            // Create a new string list from the current row filter text
            vCurrentRowFilter = new AdditionalClasses.TStringList();
            try
            {
                DoImportFilterTextToStringList(ref vCurrentRowFilter, fGridDataset.DefaultView.RowFilter, " and ");

                // Find the filter in the current row filter list
                vFilterIndex = vCurrentRowFilter.IndexOf(vDesiredRowFilter);

                // Remove the filter from the filter if found
                if (vFilterIndex > -1)
                {
                    vCurrentRowFilter.RemoveAt(vFilterIndex);
                }

                // Turn the new current list back into a filter string
                fGridDataset.DefaultView.RowFilter = DoExportFilterTextFromStringList(ref vCurrentRowFilter);
            }

            finally
            {
                vCurrentRowFilter = null;
            }
        }

        /// <summary>
        /// Builds one expression that excludes the label of every row the controller marks
        /// invisible. For example, hidden labels Left and O'Brien give "([Label::STRING] &lt;&gt;
        /// 'Left' and [Label::STRING] &lt;&gt; 'O''Brien')". When every row is visible the result
        /// is empty, and applying it shows all rows.
        /// </summary>
        public string DoBuildGridDataFilterList()
        {
            string result = string.Empty;
            string sFilterString = string.Empty;
            int i = 0;

            // Create a Nested Function for Adding Filter Labels To the Filter List
            DoBuildGridDataFilterList_DoAddLabelFieldFilterToFilterString DoAddLabelFieldFilterToFilterString = null;
            DoAddLabelFieldFilterToFilterString = new DoBuildGridDataFilterList_DoAddLabelFieldFilterToFilterString((string aLabel) =>
            {
                if (sFilterString.Length > 0)
                {
                    sFilterString = sFilterString + " and ";
                }

                else
                {
                    sFilterString = sFilterString + "(";
                }

                // Single quotes in a label are doubled because DataView expressions quote strings
                // with '. The column name is bracketed because it contains colons.
                sFilterString = sFilterString + "[Label::STRING] <> '" + aLabel.Replace("'", "''") + "'";

            });

            // Initialize the string and list index variables
            sFilterString = string.Empty;
            i = 0;

            // Cycle through the list and Add fields to be filtered to the filter string
            for (i = 0; i <= fGridController.fRowList.Count - 1; i++)
            {
                if (!fGridController.fRowList[i].fVisible)
                {
                    DoAddLabelFieldFilterToFilterString(fGridController.fRowList[i].fLabel);
                }
            }

            // Close the string if fields are to be filtered
            if (sFilterString.Length > 0)
            {
                sFilterString = sFilterString + ")";
            }

            // Return the built filter string
            result = sFilterString;
            return result;
        }

        /// <summary>
        /// Scans the row list in order and returns the first row matching both approach id and
        /// direction, or null when none does.
        /// </summary>
        public TGridRow DoGetRowByApproachIDAndDirectionEnum(int aApproachID, GrapHelpUnit.DirectionEnum aDirection)
        {
            TGridRow result = new TGridRow();
            int i = 0;
            result = null;
            for (i = 0; i <= fGridController.fRowList.Count - 1; i++)
            {
                // The non-short-circuit & evaluates both comparisons for each row.
                if (fGridController.fRowList[i].fApproachId == aApproachID & fGridController.fRowList[i].fDirection == aDirection)
                {
                    result = fGridController.fRowList[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// DoBuildGridDataFilterList does not read RowFilter, so the new filter depends only on row
        /// visibility. Any earlier terms, including those from AddDatasetFilter, are replaced.
        /// </summary>
        public void DoApplyFilterToGridDataset()
        {
            string vFilterString = string.Empty;

            // If the Current Filter is not empty then clear it first
            fGridDataset.DefaultView.RowFilter = string.Empty;

            // Next Build the Grid Data Filter list string
            vFilterString = DoBuildGridDataFilterList();

            // Lastly Apply the filter
            fGridDataset.DefaultView.RowFilter = vFilterString;
        }
    }
}
