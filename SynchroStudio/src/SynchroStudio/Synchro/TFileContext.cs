/*
 * Sends report output to a UTF-8 text file instead of a printer. StartReport opens the file and
 * must run before any printing; FinishReport writes the last footer and closes the file.
 * bPageStored records whether the current page has output, so PrintLine writes the header on a
 * page's first line, and page breaks or the finish write a footer only after some output. Column
 * markers in each line become tabs, padded with spaces, and the drawing calls do nothing.
 */
using SynchroStudio.Common.SupportClasses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Linq;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro;
public class TFileContext : TPrintContext
{
    internal StreamWriter F;
    internal bool bPageStored;
    internal string filename = string.Empty;

    public TFileContext(string a_fileName)
    {
        filename = a_fileName;
    }

    #region Overrides

    public override void StartReport()
    {
        // Passing false overwrites any existing file.
        F = new StreamWriter(filename, false, encoding: Encoding.UTF8);
    }

    public override void PrintLine(string txt, eRptAlign align, int ncol)
    {
        // The header is written before the first line of every page, because each page break
        // clears bPageStored.
        if (!bPageStored)
            PrintHeader();

        if (_useTwoTabsAsDelimiter)
        {
            int dblTab = txt.IndexOf("\t\t");
            if (dblTab > -1)
            {
                txt = txt.Substring(0, dblTab) + "\u0006\u0006" + txt.Substring(dblTab + 2, txt.Length - dblTab - 2).Replace("\t\t", "\u0006");
            }
        }

        int ii = 0;
        int pos = 0;
        int pt = txt.IndexOf('\u0006') + 1;
        bPageStored = true;
        while (pt > 0)
        {
            int padspaces;
            // The first two markers become bare tabs. Later markers are padded toward _columnSize:
            // with _columnSize 10 and pt - pos of 2, eight spaces go before the tab.
            if (ii < 2)
            {
                padspaces = 0;
                ii += 1;
            }
            else
            {
                // pad the column with the appropriate number of spaces
                padspaces = Math.Max(this._columnSize - (pt - pos), 0);
            }
            txt = txt.Remove(pt - 1, 1).Insert(pt - 1, new string(' ', padspaces) + "\t");
            // reset pos to the character after the padding
            pos = pt + 1 + padspaces;
            pt = txt.IndexOf('\u0006') + 1;
        }

        // If the first tab sits within the first 34 characters, spaces push it to index 34; for
        // example, "Name\tX" gains 30 spaces.
        pt = txt.IndexOf('\t') + 1;
        if (pt < 35 && pt > 0)
            // pad to 35 spaces before tab for alignment
            txt = txt.Insert(pt - 1, GrapHelpUnitUnit.FillString(' ', 35 - pt));
        F.WriteLine(txt);
    }
    public override void DrawLine(int y, int l, int r, int wid, int hei)
    {
        // no-op for files
    }
    public override void ShadeLine(Color col, int wid)
    {
        // no-op for files
    }

    public override void NewPageForLines(int linesNeeded = 0)
    {
        // A positive linesNeeded returns at once with no break. Otherwise a footer is written if
        // the page has output, then a form-feed line, and the flag is cleared so the next line
        // brings a header.
        if (linesNeeded > 0) return;
        if (bPageStored) Footer();
        F.WriteLine('\x0C');
        bPageStored = false;
    }

    public void SetCharFormat(string name, int pts, System.Windows.FontStyle Style)
    {
        // Only the point size is kept, as the text height; the name and style are ignored.
        this.mPrintContextTextHeight = pts;
    }


    /// <summary>
    /// Starts a new page and sets the report title.
    /// </summary>
    /// <param name="newTitle"></param>
    public override void SetTitle(string newTitle)
    {
        // The current page is closed before the title changes, so the new title takes effect from
        // the next page.
        StartNewPage();
        this.reportTitle = newTitle;
    }

    /// <summary>
    /// Starts a new page if the current page holds output.
    /// </summary>
    public override void StartNewPage()
    {
        if (bPageStored)
            NewPageForLines(0);
    }

    public override bool FinishReport()
    {
        if (bPageStored) Footer();
        F.Close();
        return true;
    }

    public override void PrintHeader()
    {
        var line = string.Empty;
        line = string.Empty;
        // Headers 0 and 1 form the first line and headers 2 and 3 the second, each pair joined by
        // a tab. An all-empty pair writes no line, and a blank line always follows.
        if (headers[0] != string.Empty) line = ExpandHeaderMacros(headers[0]);
        if (headers[1] != string.Empty) line = line + "\t" + ExpandHeaderMacros(headers[1]);
        if (line != string.Empty) F.WriteLine(line);

        line = string.Empty;
        if (headers[2] != string.Empty) line = ExpandHeaderMacros(headers[2]);
        if (headers[3] != string.Empty) line = line + "\t" + ExpandHeaderMacros(headers[3]);
        if (line != string.Empty) F.WriteLine(line);

        F.WriteLine(string.Empty);
    }
    public override void DrawScale(int sclLeft, int sclWidth, int sclTime)
    {
        // impossible to implement with a .txt file
    }

    public override void DrawRect(int x1, int x2, int wid, Color clr, int yPos)
    {
        // this only applies when printing a scalebar
    }

    public override int NumbColumns()
    {
        return 99;
    }

    public override bool DoesBitmaps()
    {
        return false;
    }

    public override bool TextOnly()
    {
        return true;
    }

    public void Footer()
    {
        var line = string.Empty;
        F.WriteLine(string.Empty);

        line = string.Empty;
        // The footer uses headers 4 to 7 in the same pairs, after a leading blank line.
        if (headers[4] != string.Empty) line = ExpandHeaderMacros(headers[4]);
        if (headers[5] != string.Empty) line = line + "\t" + ExpandHeaderMacros(headers[5]);
        if (line != string.Empty) F.WriteLine(line);

        line = string.Empty;
        if (headers[6] != string.Empty) line = ExpandHeaderMacros(headers[6]);
        if (headers[7] != string.Empty) line = line + "\t" + ExpandHeaderMacros(headers[7]);
        if (line != string.Empty) F.WriteLine(line);
    }
    #endregion Overrides
}
