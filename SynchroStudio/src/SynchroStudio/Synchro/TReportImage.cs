/*
 * Holds a text report as numbered rows, each with a line format, and lays it out onto a
 * TPrintContext, splitting wide reports into bands of columns and long ones across pages. Rows and
 * their strings come from the SIM_ReportRows base. AddCurRowFormat, StartNewSection and
 * NoColumnHeader tag rows, while AddCol records up to 49 column descriptors whose count sets how
 * many column bands Render prints. Render reserves page space from ReportHeightInLines, then calls
 * PrintReportLine per row, which turns each format into spacing, rules, shading and the row text.
 * clear() resets both the formats and the column count before reuse.
 */
using System;
using System.Windows;
using SynchroStudio.Common;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common;
using System.Linq;

namespace SynchroStudio.Synchro
{
    public class TReportImage : SIM_ReportRows
	{
        /// <summary>
        /// Number of columns recorded by AddCol. It is also the next free slot in the four
        /// per-column arrays, and in Render it is the total width compared with pc.NumbColumns() to
        /// decide how many bands to print.
        /// </summary>
        public int mReportImageColNum;
        /// <summary>
        /// The per-column arrays share one index and hold at most 49 entries; a 50th AddCol call
        /// without an intervening clear() throws IndexOutOfRangeException.
        /// </summary>
        public int[] mReportColumnAppId = new int[49];
        public DirectionEnum[] mReportColumnDir = new DirectionEnum[49];
        public int[] mReportColumnParam = new int[49];
        public int[] mReportColumnNodeId = new int[49];
        /// <summary>
        /// One format per report row, indexed by the row number CurRow() returns; rows never tagged
        /// stay lfNone after clear() and print as ordinary lines.
        /// </summary>
        public TLineFormat[] mLineFormat = new TLineFormat[GrapHelpUnitUnit.MAX_REPORT_ROW + 1];
        /// <summary>
        /// Render replaces this with the format passed in, so PrintReportLine reads graphOptions
        /// and shadeColors from the latest render.
        /// </summary>
        public TReportFormat rf = new TReportFormat();

        public BaseClass net;
        public string title = string.Empty;  // title may be changed here

        public TReportImage()
        {
        }

        public TReportImage(BaseClass a_net)
        {
            net = a_net;
        }

        public void AddCurRowFormat(TLineFormat lf)
        {
            mLineFormat[CurRow()] = lf;
        }

        public virtual void PrintReportLine(TPrintContext pc, eRptAlign text_align, int r, int leftCol)
        {
            // Spacing and rule formats only break out of the switch and still fall through to the
            // shading and row text below; only the section header cases return early.
            switch (mLineFormat[r])
            {
                case TLineFormat.lfSpace:
                    // A full blank line advances by one text height, and in text-only output it
                    // also emits an empty line.
                    pc.mPageCurY = (pc.mPageCurY + pc.mPrintContextTextHeight);
                    if (pc.TextOnly())
                        pc.PrintLine(string.Empty, eRptAlign.left, 0);
                    break;
                case TLineFormat.lf50Space:
                    // Half and tenth gaps only move the vertical cursor; unlike lfSpace they never
                    // emit an empty text line.
                    pc.mPageCurY = (pc.mPageCurY + pc.mPrintContextTextHeight / 2);
                    break;
                case TLineFormat.lf10Space:
                    pc.mPageCurY = (pc.mPageCurY + pc.mPrintContextTextHeight / 10);
                    break;
                case TLineFormat.lfLine:
                    if (rf.graphOptions.Contains(sGraphOptionsEnum.goHLines))
                        pc.DrawLine(pc.mPageCurY, 0, pc.mPrintContextWidth, 1, 10);
                    break;
                case TLineFormat.lfNewSection:
                case TLineFormat.lfNewSection1:
                case TLineFormat.lfNewSection2:
                    // lfNewSection2 is a header with no leading gap; the other two section kinds
                    // first add half a line of space, plus an empty line in text-only output.
                    if (mLineFormat[r] != TLineFormat.lfNewSection2)
                    {
                        if (pc.TextOnly())
                            pc.PrintLine(string.Empty, eRptAlign.left, 0);
                        pc.mPageCurY = (pc.mPageCurY + pc.mPrintContextTextHeight / 2);
                    }
                    if (rf.graphOptions.Contains(sGraphOptionsEnum.goShading))
                        pc.ShadeLine(rf.shadeColors[0], 0);
                    pc.PrintLine(mRowStrings[r], text_align, leftCol);
                    // Every section header except lfNewSection1 gets a rule under it when goHLines
                    // is set.
                    if (!(mLineFormat[r] == TLineFormat.lfNewSection1) && rf.graphOptions.Contains(sGraphOptionsEnum.goHLines))
                        pc.DrawLine(pc.mPageCurY, 0, pc.mPrintContextWidth, 1, 10);
                    return;
            }
            // Ordinary rows are banded: even row numbers such as 2 and 4, but not 3, are shaded
            // with the second shade colour, unless the row is lfLineBold or the alignment is
            // raNone.
            if (mLineFormat[r] != TLineFormat.lfLineBold && ((r & 1) == 0 && rf.graphOptions.Contains(sGraphOptionsEnum.goShading)) && text_align != eRptAlign.raNone)
                pc.ShadeLine(rf.shadeColors[1], 0);
            pc.PrintLine(mRowStrings[r], text_align, leftCol);
        }

        public virtual void PicHeadings(TPrintContext pc, int leftCol)
        { }

        /// <summary>
        /// Resets the column count, every row format and the base rows, then marks row 0 as a
        /// section header so the heading row prints with section styling; NoColumnHeader removes
        /// that mark.
        /// </summary>
        public virtual void clear()
        {
            mReportImageColNum = 0;
            for (int i = 0; i <= mLineFormat.GetUpperBound(0); i++)
            {
                mLineFormat[i] = TLineFormat.lfNone;
            }
            Clear();
            mLineFormat[0] = TLineFormat.lfNewSection;
        }

        /// <summary>
        /// Appends one column: i, d, lg and p go into the four arrays at slot mReportImageColNum,
        /// which then advances by one.
        /// </summary>
        public void AddCol(int i, int d, DirectionEnum lg, int p)
        {
            mReportColumnNodeId[mReportImageColNum] = i;
            mReportColumnAppId[mReportImageColNum] = d;
            mReportColumnDir[mReportImageColNum] = lg;
            mReportColumnParam[mReportImageColNum] = p;
            mReportImageColNum++;
        }

        /// <summary>
        /// Runs the whole layout synchronously on the main window's dispatcher; if MainView is not
        /// a Window, the null-conditional call skips rendering entirely. _maxColumnSize and
        /// _useTwoTabsAsDelimiter are read at the start.
        /// </summary>
        public void Render(TPrintContext pc, TReportFormat a_rf)
        {
            (SynchroStudioCore.Common.Constants.CommonInterfacesInit.MainView as Window)?.Dispatcher.Invoke(() =>
            {
                int r1;
                int c, c_left_col;

                rf = a_rf;
                pc.SetColumnSize(_maxColumnSize);
                pc.UseTwoTabsDelimiter(_useTwoTabsAsDelimiter);

                int report_height_in_lines = ReportHeightInLines(pc);
                // When the columns need more than one band, space is reserved for one copy of the
                // report per band; for example, 20 columns with 8 per band give 1 + 19 / 8 = 3
                // bands.
                if (mReportImageColNum > pc.NumbColumns())  // >1 report image page
                {
                    pc.NewPageForLines(report_height_in_lines * (1 + (mReportImageColNum - 1) / pc.NumbColumns()));
                }
                else
                {
                    pc.NewPageForLines(report_height_in_lines);
                }
                r1 = 0;
                // A section starting at row 0 means row 0 is the column heading row, printed
                // separately for each band after PicHeadings, so the row loop starts at 1.
                if (mSectionTopRows[0] == 0)
                    r1 = 1;  // skip column headings row;
                pc.SetCharFormat(
                    rf.FontNames[0],
                    -20 * rf.FontSizes[0],
                    rf.FontStyle[0],
                    rf.FontWeights[0],
                    rf.FontStretches[0]);
                // Each pass prints one page of rows. Only the first band advances r1, so after a
                // page break the next pass restarts every band from the first unprinted row.
                do
                {
                    c_left_col = 0;
                    c = r1;
                    do  // for each column on the page
                    {
                        // Bands after the first print only the first section and are skipped once
                        // c is past its end.
                        if ((c >= mSectionBottomRows[0]) && (c_left_col > 0))
                            break;  // pictures only prined on left_col;
                        // Later bands reserve room for the first section plus three lines; the
                        // first band, once r1 is past row 0, reserves the remaining rows plus
                        // four.
                        if (c_left_col > 0)
                            pc.NewPageForLines(mSectionBottomRows[0] + 3);
                        // else if r1 not = 0, r1 was incremented during previous page processing
                        else if (r1 > 0)
                            pc.NewPageForLines(report_height_in_lines - r1 + 4);
                        // The title is printed at the top of each band in the second font, and the
                        // first font is restored for the body; it is skipped only when title is
                        // exactly a single space.
                        if (title != " ")
                        {
                            pc.SetCharFormat(
                                rf.FontNames[1],
                                -20 * rf.FontSizes[1],
                                rf.FontStyle[1],
                                rf.FontWeights[1],
                                rf.FontStretches[1]);
                            pc.PrintLine(title, eRptAlign.left, c_left_col);
                            pc.SetCharFormat(
                                rf.FontNames[0],
                                -20 * rf.FontSizes[0],
                                rf.FontStyle[0],
                                rf.FontWeights[0],
                                rf.FontStretches[0]);
                            if (rf.graphOptions.Contains(sGraphOptionsEnum.goHLines))
                                pc.DrawLine(pc.mPageCurY, 0, pc.mPrintContextWidth, 1, 30);
                        }
                        if (c < mSectionBottomRows[0])
                        {
                            if (mSectionTopRows[0] == 0)
                            // pictures do not have a column headings or titles for sub reports
                            {
                                PicHeadings( pc, c_left_col);
                                PrintReportLine(pc, eRptAlign.center, 0, c_left_col);
                            }
                        }
                        // A full page ends this band through StartNewPage, leaving r1 at the first
                        // row still to print; later bands also stop after the first section.
                        for (int r = c; r <= UsedRows() - 1; r++) // for each row on the column
                        {
                            if ((c_left_col > 0) && r > mSectionBottomRows[0])
                                break; // pictures only printed on left_col;
                            if (pc.NeedNewPage())
                            {
                                pc.StartNewPage();
                                break;
                            }
                            PrintReportLine(pc, eRptAlign.center, r, c_left_col);
                            if (c_left_col == 0)
                                r1 = r + 1;
                        }
                        c_left_col += pc.NumbColumns();
                        // Consecutive bands on one page are separated by one text line, unless the
                        // cursor is at the page top.
                        if (c_left_col < mReportImageColNum && pc.mPageCurY > 0)
                        {
                            pc.mPageCurY += pc.mPrintContextTextHeight;
                        }
                    }
                    while (c_left_col < mReportImageColNum);
                }
                while (r1 < UsedRows());
                pc.PrintLine(string.Empty, eRptAlign.raNone, 0);
                return;
            });
            
        }

        /// <summary>
        /// Estimates printed height in whole lines: used rows plus 2, plus 1 per lfSpace, 0.1 per
        /// lf10Space and 0.5 per lfNewSection, lfNewSection1 or lf50Space. For example, 10 rows
        /// with one lfNewSection and one lfSpace give 13.5; adding 0.4 gives 13.9, which rounds to
        /// 14.
        /// </summary>
        public virtual int ReportHeightInLines(TPrintContext pc)
        {
            int r;
            double height = ((double)UsedRows() + 2);
            for (r = 0; r <= UsedRows() - 1; r++)
            {
                switch (mLineFormat[r])
                {
                    case TLineFormat.lfSpace:
                        height++;
                        break;
                    case TLineFormat.lf10Space:
                        height = height + 0.1;
                        break;
                    case TLineFormat.lfNewSection1:
                    case TLineFormat.lfNewSection:
                    case TLineFormat.lf50Space:
                        height = height + 0.5;
                        break;
                }
            }
            return (int)Math.Round(Convert.ToDouble (height + 0.4));
        }

        public override void StartNewSection()
        {
            base.StartNewSection();
            // The row that is current after the base call opens the section gets the header's gap,
            // shading and rule in PrintReportLine.
            mLineFormat[CurRow()] = TLineFormat.lfNewSection;
        }

        public override void NoColumnHeader()
        {
            base.NoColumnHeader();
            // Row 0 loses the section-header tag that clear() gave it, so it prints as an ordinary
            // row.
            mLineFormat[0] = TLineFormat.lfNone;
        }

    }
}
