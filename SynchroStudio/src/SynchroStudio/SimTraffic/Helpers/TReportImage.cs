/*
 * Lays out a text report built row by row in SIM_ReportRows and prints it through a TPrintContext.
 * Each row has a line format that controls spacing, shading and rules, and a column table records
 * a node, id, direction and parameter for each column. Render sizes and paginates the report; when
 * there are more columns than a page holds, it prints them in successive bands of NumbColumns
 * columns, and later bands repeat only the first section. clear and StartNewSection mark heading
 * rows, and the TReportFormat passed to Render supplies fonts, colours and options.
 */
using System;
using System.Windows;
using log4net;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudio.Common.SupportClasses;
using SynchroStudio.Common.Utilities;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.UpliftUtils;
using SynchroStudioCore.Models.V12.Core;
using DateTime = System.DateTime;

namespace SynchroStudio.SimTraffic.Helpers;

public class TReportImage : SIM_ReportRows
{
	public int mReportImageColNum;

	/// <summary>
	/// Line format for each row index; clear resets every entry to FORMAT_NORMAL.
	/// </summary>
	public eLineFormat[] mLineFormat = new eLineFormat[GrapHelpUnitUnit.MAX_REPORT_ROW + 1];

	/// <summary>
	/// These four parallel arrays describe the columns. AddCol fills the next slot, and
	/// mReportImageColNum counts the columns added.
	/// </summary>
	public int[] mReportColumnAppId = new int[49];

	public DirectionEnum[] mReportColumnDir = new DirectionEnum[49];

	public int[] mReportColumnNodeId = new int[49];

	public int[] mReportColumnParam = new int[49];

	public TReportFormat rf = new TReportFormat();

	public string title = string.Empty;

	public CoreNetwork net;

	public TReportImage()
	{
	}

	private int ReportHeightInLines(TPrintContext pc)
	{
		// Estimates printed height in text lines: one per used row plus two, with extra for
		// spacing formats. Example: 10 rows including one heading and one single blank give 12 +
		// 0.5 + 1 = 13.5, plus 0.4 is 13.9, which rounds to 14.
		double num = base.UsedRows() + 2;
		for (int i = 0; i <= base.UsedRows() - 1; i++)
		{
			switch (mLineFormat[i])
			{
				case eLineFormat.FORMAT_SINGLE_BLANK:
					num += 1.0;
					break;
				case eLineFormat.FORMAT_SINGLE_TIGHT:
					num += 0.1;
					break;
				case eLineFormat.FORMAT_HALF:
				case eLineFormat.FORMAT_HEADING1:
				case eLineFormat.FORMAT_HEADING2:
					num += 0.5;
					break;
			}
		}
		return (int)Math.Round(Convert.ToDouble(num + 0.4), MidpointRounding.ToEven);
	}

	private void PicHeadings(TPrintContext pc, int leftCol)
	{
	}

	public TReportImage(CoreNetwork a_net)
	{
		net = a_net;
	}

	public void AddCol(int i, int d, DirectionEnum lg, int p)
	{
		mReportColumnNodeId[mReportImageColNum] = i;
		mReportColumnAppId[mReportImageColNum] = d;
		mReportColumnDir[mReportImageColNum] = lg;
		mReportColumnParam[mReportImageColNum] = p;
		mReportImageColNum++;
	}

	public void AddCurRowFormat(eLineFormat lf)
	{
		mLineFormat[base.CurRow()] = lf;
	}

	public virtual void clear()
	{
		// Every row format is reset before the base rows are cleared, and then row 0 is made a
		// heading for the column header.
		mReportImageColNum = 0;
		for (int i = 0; i <= mLineFormat.GetUpperBound(0); i++)
		{
			mLineFormat[i] = eLineFormat.FORMAT_NORMAL;
		}
		Clear();
		mLineFormat[0] = eLineFormat.FORMAT_HEADING1;
	}

	public override void NoColumnHeader()
	{
		base.NoColumnHeader();
		// Without a column header, row 0 prints as an ordinary row.
		mLineFormat[0] = eLineFormat.FORMAT_NORMAL;
	}

	/// <summary>
	/// Prints row r. Spacing formats move the pen down and then still print the row text after the
	/// switch. Headings add half a line first (except the no-keep variant), use the header shade,
	/// draw a rule afterwards (except HEADING2), and return early so alternate shading is skipped.
	/// </summary>
	public virtual void PrintReportLine(TPrintContext pc, eRptAlign text_align, int r, int leftCol)
	{
		switch (mLineFormat[r])
		{
			case eLineFormat.FORMAT_SINGLE_BLANK:
				pc.mPageCurY += pc.mPrintContextTextHeight;
				if (pc.TextOnly())
				{
					pc.PrintLine(string.Empty, eRptAlign.PRINT_LEFT);
				}
				break;
			case eLineFormat.FORMAT_HALF:
				pc.mPageCurY += pc.mPrintContextTextHeight / 2;
				break;
			case eLineFormat.FORMAT_SINGLE_TIGHT:
				pc.mPageCurY += pc.mPrintContextTextHeight / 10;
				break;
			case eLineFormat.FORMAT_DOUBLE:
				if (rf.graphOptions.Contains(sGraphOptionsEnum.FORMAT_ADD_LINES))
				{
					pc.DrawLine(pc.mPageCurY, 0, pc.mPrintContextWidth, 1f, 10);
				}
				break;
			case eLineFormat.FORMAT_HEADING1:
			case eLineFormat.FORMAT_HEADING2:
			case eLineFormat.FORMAT_SINGLE_BLANK_NO_KEEP_WITH_NEXT:
				if (mLineFormat[r] != eLineFormat.FORMAT_SINGLE_BLANK_NO_KEEP_WITH_NEXT)
				{
					if (pc.TextOnly())
					{
						pc.PrintLine(string.Empty, eRptAlign.PRINT_LEFT);
					}
					pc.mPageCurY += pc.mPrintContextTextHeight / 2;
				}
				if (rf.graphOptions.Contains(sGraphOptionsEnum.FORMAT_SHADE_ALTERNATE_LINES))
				{
					pc.ShadeLine(rf.shadeColors[0]);
				}
				pc.PrintLine(mRowStrings[r], text_align, leftCol);
				if (mLineFormat[r] != eLineFormat.FORMAT_HEADING2 && rf.graphOptions.Contains(sGraphOptionsEnum.FORMAT_ADD_LINES))
				{
					pc.DrawLine(pc.mPageCurY, 0, pc.mPrintContextWidth, 1f, 10);
				}

				return;
		}
		// Even rows get the alternate shade unless they are marked no-shade or printed as a
		// heading.
		if (mLineFormat[r] != eLineFormat.FORMAT_SINGLE_BLANK_NO_SHADE && (r & 1) == 0 && rf.graphOptions.Contains(sGraphOptionsEnum.FORMAT_SHADE_ALTERNATE_LINES) && text_align != eRptAlign.PRINT_HEADING)
		{
			pc.ShadeLine(rf.shadeColors[1]);
		}
		pc.PrintLine(mRowStrings[r], text_align, leftCol);
	}

	public void Render(TPrintContext pc, TReportFormat a_rf)
	{
		int num = 0;
		// Stores the format so that PrintReportLine uses the same fonts and options.
		rf = a_rf;
		int num2 = ReportHeightInLines(pc);
		if (mReportImageColNum > pc.NumbColumns())
		{
			// Reserves height for every band; for example, 20 columns on an 8-column page need 1 +
			// 19/8 = 3 bands.
			pc.NewPageForLines(num2 * (1 + (mReportImageColNum - 1) / pc.NumbColumns()));
		}
		else
		{
			pc.NewPageForLines(num2);
		}
		// When the section starts at row 0, that row is the column header printed at the top of
		// each band, so body printing starts at row 1.
		if (mSectionTopRows[0] == 0)
		{
			num = 1;
		}
		pc.SetCharFormat(rf.FontNames[0], -20 * rf.FontSizes[0], rf.FontStyle[0], rf.FontWeights[0], rf.FontStretches[0]);
		// The outer loop starts again after each page break until num, the next row of the
		// leftmost band, passes the last used row.
		do
		{
			int leftCol = 0;
			int startRow = num;
			do
			{
				// Later bands cover only the first section.
				if (startRow >= mSectionBottomRows[0] && leftCol > 0)
				{
					break;
				}
				// Later bands reserve room for the first section plus three lines, while a
				// continued first band reserves its remaining rows plus four.
				if (leftCol > 0)
				{
					pc.NewPageForLines(mSectionBottomRows[0] + 3);
				}
				else if (num > 0)
				{
					pc.NewPageForLines(num2 - num + 4);
				}
				// Any title other than a single space is printed in the title font, and the body
				// font is restored afterwards.
				if (title != " ")
				{
					pc.SetCharFormat(rf.FontNames[1], -20 * rf.FontSizes[1], rf.FontStyle[1], rf.FontWeights[1], rf.FontStretches[1]);
					pc.PrintLine(title, eRptAlign.PRINT_LEFT, leftCol);
					pc.SetCharFormat(rf.FontNames[0], -20 * rf.FontSizes[0], rf.FontStyle[0], rf.FontWeights[0], rf.FontStretches[0]);
					if (rf.graphOptions.Contains(sGraphOptionsEnum.FORMAT_ADD_LINES))
					{
						pc.DrawLine(pc.mPageCurY, 0, pc.mPrintContextWidth, 1f, 30);
					}
				}
				if (startRow < mSectionBottomRows[0] && mSectionTopRows[0] == 0)
				{
					PicHeadings(pc, leftCol);
					PrintReportLine(pc, eRptAlign.PRINT_TABBED, 0, leftCol);
				}
				for (int j = startRow; j <= base.UsedRows() - 1; j++)
				{
					if (leftCol > 0 && j > mSectionBottomRows[0])
					{
						break;
					}
					// On a full page the band stops, and num keeps the row to resume from, so the
					// outer loop continues there.
					if (pc.NeedNewPage())
					{
						pc.StartNewPage();
						break;
					}
					PrintReportLine(pc, eRptAlign.PRINT_TABBED, j, leftCol);
					// Only the first band records progress.
					if (leftCol == 0)
					{
						num = j + 1;
					}
				}
				leftCol += pc.NumbColumns();
				// A blank line separates bands unless mPageCurY is 0.
				if (leftCol < mReportImageColNum && pc.mPageCurY > 0)
				{
					pc.mPageCurY += pc.mPrintContextTextHeight;
				}
			} while (leftCol < mReportImageColNum);
		} while (num < base.UsedRows());
		pc.PrintLine(string.Empty, eRptAlign.PRINT_HEADING);
	}

	public override void StartNewSection()
	{
		base.StartNewSection();
		// The first row of the new section prints as a heading.
		mLineFormat[base.CurRow()] = eLineFormat.FORMAT_HEADING1;
	}
}
