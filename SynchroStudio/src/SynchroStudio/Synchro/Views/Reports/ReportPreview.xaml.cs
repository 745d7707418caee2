/*
 * Runs a report preview window that shows full pages in pagesScroll next to a thumbnail strip in
 * previewImagesScroll and keeps the two aligned on one selected page. Scrolling the pages,
 * clicking a thumbnail, pressing Home or End, or typing a page number all end in
 * ScrollPreviewToPage and ScrollToPage. Those two methods set the view model's SelectedPage and
 * move one scroll viewer each, sharing the _scrollUpdateProcessing guard. The zoom editor, the
 * zoom buttons and Ctrl plus mouse wheel each change the view model's PageZoom, then reposition
 * the scroll offset. WindowClosed disposes the view model.
 */
using System;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SynchroStudio.Common.UI.Controls;
using SynchroStudio.Synchro.ViewModels.Reports;
using DevExpress.Xpf.Editors;
using SynchroStudio.Synchro.Models.Reports;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views.Reports
{
    /// <summary>
    /// Interaction logic for ReportPreview.xaml
    /// </summary>
    public partial class ReportPreview
    {
        /// <summary>
        /// Added on both sides of the page when fitting to height or width.
        /// </summary>
        public static readonly int PageMargin = 10;
        /// <summary>
        /// Step for one zoom in or out; two zoom-ins from 1.0 give 1.25 and then 1.5625, and
        /// dividing returns to the same values.
        /// </summary>
        public static readonly double ZoomFactor = 1.25;

        /// <summary>
        /// Set while a scroll method runs, so a nested call made during it returns at once instead
        /// of moving the viewers again.
        /// </summary>
        private bool _scrollUpdateProcessing;
        private ReportPreviewViewModel _viewModel;

        public ReportPreview(SynchroReportConfiguration configuration, SynNetwork network)
        {
            InitializeComponent();
            _viewModel = new ReportPreviewViewModel(configuration, network, VisualTreeHelper.GetDpi(this));
            DataContext = _viewModel;
            
            (CommonInterfacesInit.MainView as Window)?.Dispatcher.InvokeAsync(() => _viewModel.RestoreZoomFromRegistry());
        }

        private void PagesScrollScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_viewModel.PagesCount > 0)
            {
                // Total content height divided by the page count gives one page's height. With
                // ScrollableHeight 900, ViewportHeight 100 and 5 pages, a page is 200, so offset
                // 450 gives page 2, zero-based. Math.Max(1, …) prevents division by zero.
                var currentPage = (int)(Math.Max(1, pagesScroll.VerticalOffset) /
                                       Math.Max(1, (pagesScroll.ScrollableHeight + pagesScroll.ViewportHeight) / _viewModel.PagesCount));
                // Clamped so the index stays valid for PreviewPages.
                currentPage = Math.Min(currentPage, _viewModel.PagesCount - 1);
                // Only the thumbnails follow, because pagesScroll is the viewer already being
                // scrolled.
                ScrollPreviewToPage(currentPage);
            }
        }

        private void PreviewImageButtonClick(object sender, RoutedEventArgs e)
        {
            // Each thumbnail button's DataContext is its page view model, whose PageNumber is
            // one-based.
            var pageViewModel = (sender as ExtendedButton)?.DataContext as ReportPagePreviewViewModel;
            if (pageViewModel != null)
            {
                ScrollToPage(pageViewModel.PageNumber - 1);
            }
        }

        private void WindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // With no pages, PagesCount - 1 would be -1 and index outside PreviewPages.
            if (_viewModel.PagesCount <= 0)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Home:
                {
                    ScrollPreviewToPage(0);
                    ScrollToPage(0);
                    break;
                }

                case Key.End:
                {
                    ScrollPreviewToPage(_viewModel.PagesCount - 1);
                    ScrollToPage(_viewModel.PagesCount - 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Assumes thumbnails of equal height, so page k sits at k times total height over page
        /// count.
        /// </summary>
        private void ScrollPreviewToPage(int page)
        {
            if (_scrollUpdateProcessing)
            {
                return;
            }

            _scrollUpdateProcessing = true;

            _viewModel.SelectedPage = _viewModel.PreviewPages[page];
            previewImagesScroll.ScrollToVerticalOffset((previewImagesScroll.ScrollableHeight + previewImagesScroll.ViewportHeight) / _viewModel.PagesCount * page);

            _scrollUpdateProcessing = false;
        }

        /// <summary>
        /// Same offset formula as ScrollPreviewToPage, applied to the main page viewer.
        /// </summary>
        private void ScrollToPage(int page)
        {
            if (_scrollUpdateProcessing)
            {
                return;
            }

            _scrollUpdateProcessing = true;

            _viewModel.SelectedPage = _viewModel.PreviewPages[page];
            pagesScroll.ScrollToVerticalOffset((pagesScroll.ScrollableHeight + pagesScroll.ViewportHeight) / _viewModel.PagesCount * page);

            _scrollUpdateProcessing = false;
        }

        private void PageNumberEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (_viewModel.PagesCount > 0 &&
                int.TryParse(e.NewValue.ToString(), out var newPageIndex))
            {
                // Turns the one-based entry into a clamped zero-based index; with 5 pages,
                // entering 0 gives 0 and entering 99 gives 4.
                newPageIndex = Math.Max(0, Math.Min(_viewModel.PagesCount - 1, newPageIndex - 1));
                ScrollPreviewToPage(newPageIndex);
                ScrollToPage(newPageIndex);
            }
        }

        private void ZoomEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (e.NewValue != null &&
                int.TryParse(e.NewValue.ToString(), out var newZoom))
            {
                // The editor holds a percentage, so 150 becomes a scale of 1.5.
                double newScale = (double)newZoom / 100;
                
                // Special values in ReportConstants replace the percentage with a fit scale; a
                // viewport 800 high and a page 1100 high give 800 / 1120, about 0.714.
                if (newZoom == ReportConstants.ZoomToHeightValue)
                {
                    newScale = (double)pagesScroll.ViewportHeight / (_viewModel.PageSize.Height + PageMargin * 2);
                }

                if (newZoom == ReportConstants.ZoomToWidthValue)
                {
                    newScale = (double)pagesScroll.ViewportWidth / (_viewModel.PageSize.Width + PageMargin * 2);
                }

                Zoom(newScale);
            }
        }

        /// <summary>
        /// Keeps the content point under the mouse fixed while zooming, provided the pointer is
        /// over the pages.
        /// </summary>
        private void MouseWheelZoom(MouseWheelEventArgs e)
        {
            if (pagesItemsControl.IsMouseOver)
            {
                var itemsControlMousePosition = e.GetPosition(pagesItemsControl);
                var scrollMousePosition = e.GetPosition(pagesScroll);

                if (e.Delta > 0)
                {
                    _viewModel.PageZoom *= ZoomFactor;
                }
                else
                {
                    _viewModel.PageZoom /= ZoomFactor;
                }
                
                // Scrolling to the origin first makes TranslatePoint measure against unscrolled
                // content, so the difference from the mouse position is the new offset.
                pagesScroll.ScrollToHorizontalOffset(0);
                pagesScroll.ScrollToVerticalOffset(0);
                UpdateLayout();

                var offset = pagesItemsControl.TranslatePoint(itemsControlMousePosition, pagesScroll) - scrollMousePosition;

                pagesScroll.ScrollToHorizontalOffset(offset.X);
                pagesScroll.ScrollToVerticalOffset(offset.Y);
                UpdateLayout();

                // Marked handled so the ScrollViewer does not also scroll by the wheel delta.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rescales only the vertical offset so the same content stays in view; offset 600 at scale
        /// 1.0 becomes 900 at 1.5.
        /// </summary>
        private void Zoom(double newScale)
        {
            var currentPosition = pagesScroll.VerticalOffset;
            pagesScroll.ScrollToVerticalOffset(0);
            var prevScale = _viewModel.PageZoom;
            _viewModel.PageZoom = newScale;
            // Layout must update so the new extent exists before the offset is set; otherwise the
            // offset would be limited to the old height.
            UpdateLayout();
            pagesScroll.ScrollToVerticalOffset(currentPosition / prevScale * _viewModel.PageZoom);
            UpdateLayout();
        }

        private void PagesScrollPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Without Ctrl the wheel scrolls normally.
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                MouseWheelZoom(e);
            }
        }

        private void ZoomCustomDisplayText(object sender, CustomDisplayTextEventArgs e)
        {
            // Fills in text only when the editor supplies none; 150 shows as 150 followed by the
            // current culture's percent symbol.
            if (e.EditValue != null &&
                int.TryParse(e.EditValue.ToString(), out var number) &&
                string.IsNullOrEmpty(e.DisplayText))
            {
                e.DisplayText = number.ToString() + CultureInfo.CurrentCulture.NumberFormat.PercentSymbol;
                e.Handled = true;
            }
        }

        private void ZoomInClick(object sender, RoutedEventArgs e)
        {
            Zoom(_viewModel.PageZoom * ZoomFactor);
        }

        private void ZoomOutClick(object sender, RoutedEventArgs e)
        {
            Zoom(_viewModel.PageZoom / ZoomFactor);
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            _viewModel?.Dispose();
        }
    }
}
