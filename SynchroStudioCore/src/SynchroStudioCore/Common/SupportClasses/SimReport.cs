/*
 * Builds a text report as an array of row strings with values laid out in columns. Each AddRow*
 * call appends to the current row and moves down one row, while mUsedRows keeps the deepest row
 * reached. Rows are grouped into sections whose top and bottom rows are stored per section.
 * ToSectionTopRow returns the cursor to a section's top, and AddTabs or AddTabs6 append a
 * separator to each row of the section. While a column is started, AddStr also tracks the widest
 * cell text in _maxColumnSize.
 */
using System;
using System.Globalization;
using System.Linq;

namespace SynchroStudioCore.Common.SupportClasses
{
	public class SIM_ReportRows
	{
        private bool _isColumnStarted = false;

        protected int _maxColumnSize = 0;

        protected bool _useTwoTabsAsDelimiter = false;

        /// <summary>
        /// Indices run from 0 to MAX_REPORT_ROW. Entries are null until Clear runs, and appending
        /// to a null entry acts like appending to an empty string.
        /// </summary>
        public string[] mRowStrings = new string[GrapHelpUnitUnit.MAX_REPORT_ROW + 1];

        internal int mCurRow;

        internal int mCurSection;

        /// <summary>
        /// Section bounds are read at index mCurSection - 1, while StartNewSection writes index
        /// mCurSection, so with six slots at most five new sections fit after Clear.
        /// </summary>
        public int[] mSectionBottomRows = new int[6];

        public int[] mSectionTopRows = new int[6];

        internal int mUsedRows;

        /// <summary>
        /// Resets to a single section 1 spanning rows 0 to 0, with the cursor at row 0;
        /// _maxColumnSize is not reset.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i <= GrapHelpUnitUnit.MAX_REPORT_ROW; i++)
            {
                this.mRowStrings[i] = string.Empty;
            }
            this.mCurRow = 0;
            this.mSectionTopRows[0] = 0;
            this.mSectionBottomRows[0] = 0;
            this.mCurSection = 1;
            this.mUsedRows = 0;
            _isColumnStarted = false;
            _useTwoTabsAsDelimiter = false;
        }

        public void EndColumn()
        {
            _isColumnStarted = false;
        }

        public int UsedRows()
        {
            return this.mUsedRows;
        }

        public int CurRow()
        {
            return this.mCurRow;
        }

        public void SetCurFirstRow()
        {
            this.mCurRow = 0;
        }

        public void SetCurAfterLastRow()
        {
            _isColumnStarted = false;
            this.mCurRow = this.mUsedRows;
        }

        public void ToSectionBottomRow()
        {
            _isColumnStarted = false;
            this.mCurRow = this.mSectionBottomRows[this.mCurSection - 1];
        }

        public void ToSectionTopRow()
        {
            _isColumnStarted = false;
            this.mCurRow = this.mSectionTopRows[this.mCurSection - 1];
        }

        /// <summary>
        /// Records the current row as the top of the next section slot, then makes that section
        /// current.
        /// </summary>
        public virtual void StartNewSection()
        {
            _isColumnStarted = false;
            this.mSectionTopRows[mCurSection] = this.mCurRow;
            this.mCurSection++;
        }

        /// <summary>
        /// Sets section 0 with a top of -1; a following StartNewSection overwrites slot 0 with the
        /// current row and sets mCurSection back to 1.
        /// </summary>
        public virtual void NoColumnHeader()
        {
            this.mCurSection = 0;
            this.mSectionTopRows[0] = -1;
        }

        public void SetSectionBottom()
        {
            this.mSectionBottomRows[this.mCurSection - 1] = this.mUsedRows;
        }

        public void FinishFirstColumn()
        {
            this.AddTabs6();
        }

        public void StartColumn()
        {
            _isColumnStarted = true;
            this.AddTabs6();
        }

        public void StartFirstColumn()
        {
            _isColumnStarted = true;
        }

        public virtual void UseTwoTabsDelimiter()
        {
            _useTwoTabsAsDelimiter = true;
        }

        /// <summary>
        /// Appends a separator to the rows from the section top up to, but not including, its
        /// bottom; for top 2 and bottom 5, rows 2, 3 and 4 each get one.
        /// </summary>
        public void AddTabs()
        {
            for (int i = this.mSectionTopRows[this.mCurSection - 1]; i <= this.mSectionBottomRows[this.mCurSection - 1] - 1; i++)
            {
                this.mRowStrings[i] += "\t";
            }
        }

        public void AddTabs6()
        {
            for (int i = this.mSectionTopRows[this.mCurSection - 1]; i <= this.mSectionBottomRows[this.mCurSection - 1] - 1; i++)
            {
                this.mRowStrings[i] += "\u0006";
            }
        }

        public void SkipRows(int skip_number)
        {
            this.mCurRow += skip_number;
            this.mUsedRows = Math.Max(this.mUsedRows, this.mCurRow);
        }

        public void AddRowString(string str)
        {
            this.AddStr(this.mCurRow, str);
            this.mCurRow++;
            this.mUsedRows = Math.Max(this.mUsedRows, this.mCurRow);
        }

        public void AddRowInteger(int dat, int dec = 0)
        {
            this.AddStr(this.mCurRow, GrapHelpUnitUnit.formatDecL(dat, dec));
            this.mCurRow++;
            this.mUsedRows = Math.Max(this.mUsedRows, this.mCurRow);
        }

        public void AddRowFloat(double dat, int dec)
        {
            this.AddStr(this.mCurRow, dat.ToString("F" + dec.ToString(), CultureInfo.InvariantCulture));
            this.mCurRow++;
            this.mUsedRows = Math.Max(this.mUsedRows, this.mCurRow);
        }

        /// <summary>
        /// A value of exactly 9999 is written as "Err". Any other value is written as fixed-point
        /// with dec decimals and a point separator whatever the culture.
        /// </summary>
        public void AddRowFloatErr(double dat, int dec)
        {
            if (dat == 9999d)
            {
                this.AddStr(this.mCurRow, "Err");
            }
            else
            {
                this.AddStr(this.mCurRow, dat.ToString("F" + dec.ToString(), CultureInfo.InvariantCulture));
            }
            this.mCurRow++;
            this.mUsedRows = Math.Max(this.mUsedRows, this.mCurRow);
        }

        public void AddRowFloat1Decimal(int dat)
        {
            this.AddStr(this.mCurRow, GrapHelpUnitUnit.formatDec10(dat));
            this.mCurRow++;
            this.mUsedRows = Math.Max(this.mUsedRows, this.mCurRow);
        }

        /// <summary>
        /// Appends str to row n; while a column is started, it first updates _maxColumnSize with
        /// the widest piece of the text.
        /// </summary>
        private void AddStr(int n, string str)
        {
            if (_isColumnStarted)
            {
                if (str.Contains('\u0006') || (_useTwoTabsAsDelimiter && str.Contains('\t')))
                {
                    var idx = str.IndexOf("\u0006\u0006");
                    var idxTwoTabs = str.IndexOf("\t\t");

                    string sub;
                    if (_useTwoTabsAsDelimiter && idxTwoTabs > -1 && idxTwoTabs < idx)
                    {
                        sub = str.Substring(idxTwoTabs);
                    }
                    else
                    if (idx > -1)
                    {
                        sub = str.Substring(idx);
                    }
                    else
                    {
                        sub = str;
                    }

                    string[] split;
                    if (_useTwoTabsAsDelimiter)
                    {
                        split = sub.Split(new string[] { "\u0006", "\t\t" }, StringSplitOptions.None);
                    }
                    else
                    {
                        split = sub.Split('\u0006');
                    }
                    _maxColumnSize = Math.Max(_maxColumnSize, split.Max(x => x.Length));
                }
                else
                {
                    _maxColumnSize = Math.Max(_maxColumnSize, str.Length);
                }
            }
            this.mRowStrings[n] += str;
        }
	}
}
