/*
 * Renders a ReportDocument into WPF DrawingVisual pages, laid out as a grid of horizontal pages
 * that each may carry extra vertical pages for table columns that don't fit. RenderReportDocument
 * resets state, opens the first page, lets each report component accept the renderer, and finally
 * closes every page's DrawingContext. Vertical tables are delegated to
 * WPFReportVerticalTableRenderer, which shares the page lists, ReportStyle and CurrentTopLeft with
 * this class and calls AddPage to grow them. AddPage throws unless RenderReportDocument is
 * running.
 */
using SynchroStudioCore.Models.Reports.Interfaces;
using SynchroStudioCore.Models.Reports.ReportDOMComponents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace SynchroStudio.Synchro.Models.Reports.WPF
{
    public class WPFReportRenderer : IReportRenderer
    {
        /// <summary>
        /// Outer index is the horizontal page, inner index the vertical page; inner entry 0 is the
        /// page opened by AddPage(false), later entries hold overflow pages from AddPage(true).
        /// </summary>
        private List<List<WPFReportPage>> _pages = new List<List<WPFReportPage>>();
        public IReadOnlyList<IReadOnlyList<WPFReportPage>> Pages => _pages;

        private WPFReportVerticalTableRenderer _tableRenderer;
        public WPFReportStyle ReportStyle { get; set; }

        public int CurrentHorizontalPage { get; private set; }
        /// <summary>
        /// Content cursor shared with the table renderer, which reads it when a table starts and
        /// writes back the Y where the table ended.
        /// </summary>
        public Point CurrentTopLeft { get; set; }

        private bool isDrawingReport = false;
        
        public WPFReportRenderer()
        {
            _tableRenderer = new WPFReportVerticalTableRenderer(this);
        }

        /// <summary>
        /// Hands this renderer to the document's Accept, then flattens the pages in
        /// horizontal-then-vertical order, e.g. [[p0, p0v1], [p1]] yields p0, p0v1, p1.
        /// </summary>
        public List<Visual> GenerateReport(ReportDocument reportDocument)
        {
            reportDocument.Accept(this);
            return _pages.SelectMany(x => x).Select(x => x.PageVisual).ToList();            
        }
        
        /// <summary>
        /// vertical=true appends to the current horizontal page's list without moving the cursor;
        /// false starts a new horizontal page, resets the cursor to the content origin and advances
        /// CurrentHorizontalPage.
        /// </summary>
        public WPFReportPage AddPage(bool vertical)
        {
            if (!isDrawingReport) { throw new InvalidOperationException("Page can be added only while drawing the report"); }
            
            var newPageVisual = new DrawingVisual();
            var newPageContext = newPageVisual.RenderOpen();
            var newPage = new WPFReportPage()
            {
                PageVisual = newPageVisual,
                PageContext = newPageContext,
            };
            
            if (vertical)
            { 
                _pages[CurrentHorizontalPage].Add(newPage);
                return newPage;
            }

            _pages.Add(new List<WPFReportPage>() { newPage});
            CurrentTopLeft = GetPageContentTopLeft();
            CurrentHorizontalPage++;
            
            return newPage;
        }

        /// <summary>
        /// The header, footer and content helpers each return the top-left corner of the margin
        /// box.
        /// </summary>
        public Point GetPageHeaderTopLeft()
        {
            return new Point(ReportStyle.Margin.Left, ReportStyle.Margin.Top);
        }

        public Point GetPageFooterTopLeft()
        {
            return new Point(ReportStyle.Margin.Left, ReportStyle.Margin.Top);
        }

        public Point GetPageContentTopLeft()
        {
            return new Point(ReportStyle.Margin.Left, ReportStyle.Margin.Top);
        }

        #region IReportRenderer

        public void RenderReportDocument(ReportDocument reportDocument)
        {
            isDrawingReport = true;
            
            if (ReportStyle == null)
            {
                ReportStyle = new WPFReportStyle();
            }
            // FontSizeMeasured must be set before any component is laid out, since table row
            // heights and page-break checks read it.
            ReportStyle.MeasureFont();

            _pages.Clear();
            // AddPage throws unless isDrawingReport is already true, so the flag is set above
            // first.
            AddPage(false);
            // AddPage(false) advanced the index past the page it just created, so it is set back
            // to 0 to point at that first page; later AddPage(false) calls then land on 1, 2 and
            // so on.
            CurrentHorizontalPage = 0;
            CurrentTopLeft = GetPageContentTopLeft();

            foreach (var reportComponent in reportDocument.ReportComponents)
            {
                reportComponent.Accept(this);
            }

            // A DrawingVisual's content is committed only when its context is closed, so every
            // page, horizontal and vertical, is closed once all components are drawn.
            foreach (var horizontalPage in _pages)
            {
                foreach(var verticalPage in horizontalPage)
                {
                    verticalPage.PageContext.Close();
                }
            }

            isDrawingReport = false;
        }

        public void RenderVerticalTableComponent(ReportVerticalTableComponent reportVerticalTableComponent)
        {
            _tableRenderer.RenderVerticalTableComponent(reportVerticalTableComponent);
        }

        public void RenderFootnotes(ReportFootnotesComponent footnotes)
        {
        }

        public void RenderValidationErrors(ReportValidationErrorsComponent validationErrorsComponent)
        {
        }

        #endregion IReportRenderer
    }
}
