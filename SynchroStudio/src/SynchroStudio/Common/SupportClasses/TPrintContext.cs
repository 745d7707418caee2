/*
 * Lays report lines out in tab columns on pages and keeps the vertical position on the current
 * page in mPageCurY. A page is opened only when something is first drawn on it, and it is closed
 * when the next line would run into the footer band, or by StartNewPage, SetTitle, NewPageForLines
 * or FinishReport. The calls go in this order: StartReport, then the header and title setters and
 * the line and drawing calls, then FinishReport. When printing, each page is recorded into a
 * DrawingGroup, and FinishReport wraps these in a FixedDocument for the print dialog. A page that
 * is not drawn has a null canvas, but mPageCurY still advances, so pagination is the same whether
 * or not a page is drawn.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.Interfaces;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Common.SupportClasses;

// The report writers' output context (and of TFileContext, its text-file subclass). It lays the report lines out in
// tab columns, page by page, with the header and footer lines of the report format. Output: with mOutputCanvas set
// (the preview window) only the page mCurPreviewPage is drawn into that canvas; without it (print) every page is
// drawn and the pages go to the printer chosen in the print dialog.
public partial class TPrintContext : IDisposable
{
    /// <summary>
    /// Slots 0–3 are the two header lines and slots 4–7 are the two footer lines, as left/right
    /// pairs: even slots are left-aligned and odd slots right-aligned.
    /// </summary>
    public string[] headers = new string[8];
    public string reportTitle = string.Empty;
    public string reportTitle2 = string.Empty;
    /// <summary>
    /// This is the y position in output pixels of the next line on the page. BeginPage resets it to
    /// 0, and the header then advances it by three text heights.
    /// </summary>
    public int mPageCurY;
    /// <summary>
    /// SetCharFormat recomputes this as 1.25 times the font size in pixels.
    /// </summary>
    public int mPrintContextTextHeight = 16;
    /// <summary>
    /// StartReport overwrites this and mPrintContextHeight with the print dialog's printable area
    /// less 2*Margin on each axis.
    /// </summary>
    public int mPrintContextWidth = 720;
    public int mPrintContextHeight = 1000;
    /// <summary>
    /// SetCharFormat converts points to pixels with Y, and DrawText uses X/96 as the
    /// pixels-per-dip.
    /// </summary>
    public Point mOutputPixelsPerLogInch = new Point(96d, 96d);
    public Point FontScaling = new Point(1d, 1d);
    public DrawingContext mOutputCanvas;
    /// <summary>
    /// This is the zero-based index of the page being laid out; %page% adds firstPageNumber to it.
    /// </summary>
    public int mCurOutputPage;
    /// <summary>
    /// This index is one-based: a page is drawn in preview when mCurOutputPage equals
    /// mCurPreviewPage - 1.
    /// </summary>
    public int mCurPreviewPage;
    public bool mIsPreview;
    public bool bNoPic;
    public int numbTabs;

    /// <summary>
    /// These are column starts measured in characters, with tabs[0] the row title at 0. TabX
    /// converts them to pixels at 0.55 × fontSize per character.
    /// </summary>
    protected int[] tabs = new int[50];
    protected int _columnSize;
    protected bool _useTwoTabsAsDelimiter;

    private readonly Dictionary<string, string> headerVars = new Dictionary<string, string>();
    private int firstPageNumber = 1;
    private Typeface typeface = new Typeface("Arial");
    private double fontSize = 13.3d;
    /// <summary>
    /// This is true between BeginPage and EndPage, and both methods return at once when called in
    /// the wrong state, so repeated calls do nothing.
    /// </summary>
    private bool pageStarted;
    private PrintDialog printDialog;
    private readonly List<DrawingGroup> printedPages = new List<DrawingGroup>();
    /// <summary>
    /// This is the canvas of the current page. It is null for preview pages that are not shown and
    /// when the print dialog was cancelled, so drawing calls skip their drawing but still move the
    /// y position.
    /// </summary>
    private DrawingContext pageCanvas;
    private const int Margin = 48;

    public TPrintContext()
    {
        // Every slot starts empty so that ExpandHeaderMacros and DrawText only ever see strings.
        for (int i = 0; i < headers.Length; i++)
            headers[i] = string.Empty;
        StdTabs();
    }

    // the header macros of the network (file, scenario, analyst, data date) and the number of the first page
    public virtual void SetHeaderVars(CoreNetwork net, int page1, bool showTopInformation)
    {
        firstPageNumber = page1;
        headerVars.Clear();
        if (net == null)
            return;
        var scenario = net.networkScenario;
        string fileName = (net.project as ICoreProject)?.FileName ?? string.Empty;
        headerVars["%filename%"] = fileName;
        headerVars["%short_filename%"] = Path.GetFileName(fileName);
        headerVars["%analyst%"] = scenario.analyst;
        headerVars["%scenario_name%"] = scenario.ScenarioName;
        headerVars["%description%"] = scenario.FileDesc;
        headerVars["%alternative%"] = scenario.altern;
        headerVars["%planid%"] = scenario.dataTiming;
        // The time is added in minutes to the data date; for example, dataTimeDisp 450 gives 7:30
        // on that date.
        DateTime date = scenario.DataDate.Date.AddMinutes(scenario.dataTimeDisp);
        headerVars["%data_date%"] = scenario.dataDateDisp > 0 ? date.ToString("d") : string.Empty;
        headerVars["%data_time%"] = date.ToString("t");
        // Only the text is cleared: PrintHeader still reserves three text heights at the top of
        // each page.
        if (!showTopInformation)
            headers[0] = headers[1] = headers[2] = headers[3] = string.Empty;
    }

    // the header macros of the scenarios that a comparison report lists: the first scenario sets them, each further
    // scenario adds its value after a slash
    public virtual void SetHeaderVarsST(bool first, TStatTracker st)
    {
        if (st == null)
            return;
        SetHeaderVarST(first, "%scenario_name%", st.scenarioName);
        SetHeaderVarST(first, "%description%", st.desc);
        SetHeaderVarST(first, "%alternative%", st.alternate);
        SetHeaderVarST(first, "%planid%", st.planID);
        SetHeaderVarST(first, "%data_time%", st.dataTime >= 0 ? GrapHelpUnitUnit.FormatTimeAMPM(st.dataTime) : string.Empty);
    }

    private void SetHeaderVarST(bool first, string key, string value)
    {
        // Worked trace: a first call with "A" followed by a later "B" gives "A / B". A later empty
        // value keeps "A", and a later value replaces an old entry that is missing or empty.
        if (first || !headerVars.TryGetValue(key, out string old) || string.IsNullOrEmpty(old))
            headerVars[key] = value ?? string.Empty;
        else if (!string.IsNullOrEmpty(value))
            headerVars[key] = old + " / " + value;
    }

    // the second title line (the intersection of a node report)
    public virtual void SetTitle2(string newTitle2)
    {
        reportTitle2 = newTitle2 ?? string.Empty;
    }

    public string ExpandHeaderMacros(string line)
    {
        string result = line ?? string.Empty;
        result = result.Replace("%report_title%", reportTitle).Replace("%report_title2%", reportTitle2);
        // For example, mCurOutputPage 0 with firstPageNumber 1 gives "1".
        result = result.Replace("%page%", (mCurOutputPage + firstPageNumber).ToString(CultureInfo.InvariantCulture));
        result = result.Replace("%date%", CommonDateConversions.StandardDateToString(DateTime.Now, false));
        foreach (var pair in headerVars)
            result = result.Replace(pair.Key, pair.Value ?? string.Empty);
        return result.Trim();
    }

    #region Layout

    public void StdTabs(bool TabsVertIn = false)
    {
        // Worked example: the default gives 10 columns 7 characters apart after a 35-character
        // title, so the tabs are 0, 35, 42, 49 and so on; TabsVertIn gives 12 columns of 6
        // characters.
        numbTabs = TabsVertIn ? 12 : 10;
        SetEvenTabs(TabsVertIn ? 6 : 7);
    }

    public void WideTabs(bool extraWide = false)
    {
        numbTabs = extraWide ? 6 : 8;
        SetEvenTabs(extraWide ? 12 : 9);
    }

    private void SetEvenTabs(int columnChars)
    {
        // All 50 entries are filled, so cells beyond numbTabs still get a position.
        tabs[0] = 0;
        for (int i = 1; i < tabs.Length; i++)
            tabs[i] = 35 + (i - 1) * columnChars;
    }

    public void SetTabs(int n, int[] newTabs)
    {
        numbTabs = n;
        tabs[0] = 0;
        // The given positions go into tabs[1..n], and the rest continue at the last step. For
        // example, n=3 with {30,40,50} gives 0,30,40,50,60,70…; with n=1 the step is 8.
        for (int i = 0; i < n && i < newTabs.Length; i++)
            tabs[i + 1] = newTabs[i];
        int step = n > 1 ? newTabs[n - 1] - newTabs[n - 2] : 8;
        for (int i = n + 1; i < tabs.Length; i++)
            tabs[i] = tabs[i - 1] + Math.Max(step, 1);
    }

    public void SetColumnSize(int size)
    {
        _columnSize = size;
    }

    public void UseTwoTabsDelimiter(bool useTwoTabs = true)
    {
        _useTwoTabsAsDelimiter = useTwoTabs;
    }

    public virtual void SetCharFormat(string name, int pts, FontStyle style, FontWeight weight = default, FontStretch stretch = default)
    {
        if (weight == default(FontWeight))
            weight = FontWeights.Normal;
        if (stretch == default(FontStretch))
            stretch = FontStretches.Normal;
        typeface = new Typeface(new FontFamily(name), style, weight, stretch);
        // pts is given as -20 * point size
        fontSize = Math.Abs(pts) / 20d * mOutputPixelsPerLogInch.Y / 72d;
        // Worked example: pts -200 is 10 pt, which is 13.33 px at 96 DPI, giving a text height of
        // ceil(16.67) = 17.
        mPrintContextTextHeight = (int)Math.Ceiling(fontSize * 1.25d);
    }

    // the number of report columns that fit beside the row titles
    public virtual int NumbColumns()
    {
        double charWidth = fontSize * 0.55d;
        // For example, width 720 and fontSize 13.3 give a character width of 7.3 px. The title
        // takes 256 px, leaving 464, and 7-character columns of 51.2 px fit 9 of them, so the
        // result is min(9, 10) = 9.
        int fit = (int)((mPrintContextWidth - 35 * charWidth) / Math.Max(1d, Math.Max(_columnSize, 7) * charWidth));
        return Math.Max(1, Math.Min(fit, numbTabs));
    }

    public virtual bool DoesBitmaps()
    {
        return !bNoPic;
    }

    public virtual bool TextOnly()
    {
        return false;
    }

    // printing draws every page; the preview only the page it shows
    public bool AllowToPrint()
    {
        return !mIsPreview;
    }

    private bool DrawsCurrentPage()
    {
        return AllowToPrint() || mCurOutputPage == mCurPreviewPage - 1;
    }

    public bool NeedNewPage()
    {
        // The bottom three text heights are kept for the footer. For example, with a height of
        // 1000 and text 16, a new page is needed once mPageCurY + 16 exceeds 952.
        return mPageCurY + mPrintContextTextHeight > mPrintContextHeight - 3 * mPrintContextTextHeight;
    }

    #endregion

    #region Pages

    public virtual void StartReport()
    {
        mCurOutputPage = 0;
        pageStarted = false;
        printedPages.Clear();
        // The print dialog opens only when printing (no canvas and not preview). A cancel leaves
        // printDialog null, so pages get no canvas and FinishReport returns false.
        if (mOutputCanvas == null && !mIsPreview)
        {
            printDialog = new PrintDialog();
            if (printDialog.ShowDialog() != true)
                printDialog = null;
            else
            {
                mPrintContextWidth = (int)printDialog.PrintableAreaWidth - 2 * Margin;
                mPrintContextHeight = (int)printDialog.PrintableAreaHeight - 2 * Margin;
            }
        }
    }

    private void BeginPage()
    {
        if (pageStarted)
            return;
        pageStarted = true;
        mPageCurY = 0;
        // In preview only the chosen page receives the caller's canvas.
        if (mOutputCanvas != null)
            pageCanvas = DrawsCurrentPage() ? mOutputCanvas : null;
        else if (printDialog != null)
        {
            var page = new DrawingGroup();
            printedPages.Add(page);
            pageCanvas = page.Open();
        }
        // Each page starts with the header, which moves y down by three text heights.
        PrintHeader();
    }

    private void EndPage()
    {
        if (!pageStarted)
            return;
        PrintFooter();
        // Only recorded print pages are closed; the preview canvas belongs to the caller.
        if (mOutputCanvas == null && pageCanvas != null)
            pageCanvas.Close();
        pageCanvas = null;
        pageStarted = false;
        // The counter advances only for a page that was actually started, since EndPage returns
        // early otherwise.
        mCurOutputPage++;
    }

    public virtual void NewPageForLines(int linesNeeded = 0)
    {
        // The page is kept when linesNeeded lines still fit above the footer band; a value of 0
        // always ends the page, and the next output begins a new one.
        if (linesNeeded > 0 && mPageCurY + linesNeeded * mPrintContextTextHeight <= mPrintContextHeight - 3 * mPrintContextTextHeight)
            return;
        EndPage();
    }

    public virtual void StartNewPage()
    {
        // No blank page results, because the next page is opened only by the next output.
        if (pageStarted && mPageCurY > 0)
            EndPage();
    }

    public virtual void SetTitle(string newTitle)
    {
        // The old page is closed first, so its footer still shows the previous title and the new
        // title appears from the next page's header.
        StartNewPage();
        reportTitle = newTitle;
    }

    public virtual bool FinishReport()
    {
        EndPage();
        // Preview reports success when it had a canvas; a cancelled or empty print returns false.
        if (printDialog == null || printedPages.Count == 0)
            return mOutputCanvas != null;
        var document = new FixedDocument();
        foreach (var drawing in printedPages)
        {
            // Each page is the full printable area, with the recorded drawing offset by Margin,
            // which matches the 2*Margin taken off in StartReport.
            var page = new FixedPage { Width = printDialog.PrintableAreaWidth, Height = printDialog.PrintableAreaHeight };
            var image = new Image { Source = new DrawingImage(drawing), Stretch = Stretch.None };
            FixedPage.SetLeft(image, Margin);
            FixedPage.SetTop(image, Margin);
            page.Children.Add(image);
            var content = new PageContent();
            ((System.Windows.Markup.IAddChild)content).AddChild(page);
            document.Pages.Add(content);
        }
        printDialog.PrintDocument(document.DocumentPaginator, reportTitle);
        return true;
    }

    public virtual void PrintHeader()
    {
        DrawText(ExpandHeaderMacros(headers[0]), 0, TextAlignment.Left);
        DrawText(ExpandHeaderMacros(headers[1]), 0, TextAlignment.Right);
        mPageCurY += mPrintContextTextHeight;
        DrawText(ExpandHeaderMacros(headers[2]), 0, TextAlignment.Left);
        DrawText(ExpandHeaderMacros(headers[3]), 0, TextAlignment.Right);
        mPageCurY += 2 * mPrintContextTextHeight;
    }

    private void PrintFooter()
    {
        // The footer is drawn at the fixed bottom band, and then the body position is restored.
        int y = mPageCurY;
        mPageCurY = mPrintContextHeight - 2 * mPrintContextTextHeight;
        DrawText(ExpandHeaderMacros(headers[4]), 0, TextAlignment.Left);
        DrawText(ExpandHeaderMacros(headers[5]), 0, TextAlignment.Right);
        mPageCurY += mPrintContextTextHeight;
        DrawText(ExpandHeaderMacros(headers[6]), 0, TextAlignment.Left);
        DrawText(ExpandHeaderMacros(headers[7]), 0, TextAlignment.Right);
        mPageCurY = y;
    }

    #endregion

    #region Drawing

    private double TabX(int tab)
    {
        // The index is clamped to the array; for example, tab 2 under StdTabs is 42 × 13.3 × 0.55
        // ≈ 307 px.
        return tabs[Math.Max(0, Math.Min(tab, tabs.Length - 1))] * fontSize * 0.55d;
    }

    private void DrawText(string text, double x, TextAlignment alignment, double maxWidth = 0d)
    {
        if (pageCanvas == null || string.IsNullOrEmpty(text))
            return;
        var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize,
            Brushes.Black, mOutputPixelsPerLogInch.X / 96d)
        { TextAlignment = alignment };
        if (maxWidth > 0d)
            formatted.MaxTextWidth = maxWidth;
        // Right-aligned text without a cell width is anchored at the page width, which is how the
        // right-hand header and footer parts are placed.
        if (alignment == TextAlignment.Right && maxWidth <= 0d)
            x = mPrintContextWidth;
        pageCanvas.DrawText(formatted, new Point(x, mPageCurY));
    }

    // one report line: the row title, then one cell per tab column from report column ncol on
    public virtual void PrintLine(string txt, eRptAlign align = eRptAlign.left, int ncol = 0)
    {
        BeginPage();
        if (NeedNewPage())
        {
            EndPage();
            BeginPage();
        }
        // Character 6 counts as a tab; with two-tab delimiting, "a\t\tb" splits into just "a" and
        // "b".
        string line = (txt ?? string.Empty).Replace('\u0006', '\t');
        if (_useTwoTabsAsDelimiter)
            line = line.Replace("\t\t", "\t");
        string[] cells = line.Split('\t');
        for (int i = 0; i < cells.Length; i++)
        {
            double x = TabX(i);
            // The row title gets the width up to tab 1, and each cell gets the width to the next
            // tab, so right or centre alignment applies within that cell.
            double width = i == 0 ? TabX(1) : TabX(i + 1) - TabX(i);
            var alignment = i == 0 || align == eRptAlign.left ? TextAlignment.Left
                : align == eRptAlign.right ? TextAlignment.Right : TextAlignment.Center;
            DrawText(cells[i], x, alignment, width);
        }
        // The y position advances even when the page is not drawn, so pagination stays the same in
        // preview and print.
        mPageCurY += mPrintContextTextHeight;
    }

    public virtual void DrawLine(int y, int l, int r, int wid, int hei)
    {
        BeginPage();
        pageCanvas?.DrawLine(new Pen(Brushes.Black, Math.Max(1, wid)), new Point(l, y), new Point(r, y));
    }

    public virtual void ShadeLine(Color col, int wid)
    {
        BeginPage();
        // A width of 0 or less shades the full page width at the current line.
        double right = wid > 0 ? wid : mPrintContextWidth;
        pageCanvas?.DrawRectangle(new SolidColorBrush(col), null, new Rect(0d, mPageCurY, right, mPrintContextTextHeight));
    }

    public virtual void DrawRect(int x1, int x2, int wid, Color clr, int yPos)
    {
        BeginPage();
        pageCanvas?.DrawRectangle(new SolidColorBrush(clr), null, new Rect(x1, yPos, Math.Max(0, x2 - x1), wid));
    }

    // a time scale of sclTime seconds over sclWidth pixels, ticks every 10 s
    public virtual void DrawScale(int sclLeft, int sclWidth, int sclTime)
    {
        BeginPage();
        // A time of 0 or less draws nothing and avoids dividing by zero. For example, sclTime 60
        // over 300 px puts 7 ticks 50 px apart.
        if (pageCanvas == null || sclTime <= 0)
            return;
        var pen = new Pen(Brushes.Black, 1d);
        pageCanvas.DrawLine(pen, new Point(sclLeft, mPageCurY), new Point(sclLeft + sclWidth, mPageCurY));
        for (int t = 0; t <= sclTime; t += 10)
        {
            double x = sclLeft + (double)sclWidth * t / sclTime;
            pageCanvas.DrawLine(pen, new Point(x, mPageCurY), new Point(x, mPageCurY + mPrintContextTextHeight / 2d));
        }
        mPageCurY += mPrintContextTextHeight;
    }

    public void PrintContextBitmap(int col, ImageSource bmp, bool lastCol, Point scale = default)
    {
        BeginPage();
        if (scale == default(Point))
            scale = FontScaling;
        if (pageCanvas != null && bmp != null)
            pageCanvas.DrawImage(bmp, new Rect(TabX(col), mPageCurY, bmp.Width * scale.X, bmp.Height * scale.Y));
        // Only the last column moves y down, so the bitmaps of one row share their top edge.
        if (lastCol && bmp != null)
            mPageCurY += (int)Math.Ceiling(bmp.Height * scale.Y);
    }

    public void PrintContextVisual(int col, bool lastCol, Action<DrawingContext> draw, int wid, int hei)
    {
        BeginPage();
        if (pageCanvas != null)
        {
            // The callback draws with its origin at the column's x and the current y; Pop removes
            // that offset again.
            pageCanvas.PushTransform(new TranslateTransform(TabX(col), mPageCurY));
            draw(pageCanvas);
            pageCanvas.Pop();
        }
        if (lastCol)
            mPageCurY += hei;
    }

    #endregion

    public virtual void Dispose()
    {
        printedPages.Clear();
        mOutputCanvas = null;
        GC.SuppressFinalize(this);
    }
}
