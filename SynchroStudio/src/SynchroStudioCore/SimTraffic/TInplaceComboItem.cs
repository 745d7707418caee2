/*
 * Draws one row of a TInplaceCombo's drop-down list, either through the owning grid's FOnDrawCell
 * handler or, when that is unset, as its Content text over its background. Its size comes from its
 * own Height, 16 by default, and the parent combo's Size. TInplaceCombo.ArrangeOverride feeds that
 * Size back by measuring each item again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Globalization;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudioCore.SimTraffic
{
    public class TInplaceComboItem : System.Windows.Controls.Control
    {

        public object Content { set; get; }
        public TInplaceComboItem()
        {
            Height = 16;
        }
        protected override Size MeasureOverride(Size availableSize)
        {
            Size s = new Size();
            s = base.MeasureOverride(availableSize);
            s.Height = this.Height;
            if (this.Parent != null)
                s.Width = Math.Abs(((TInplaceCombo)this.Parent).Size.Width - 30);
            return s;
        }
        protected override Size ArrangeOverride(Size availableSize)
        {
            return availableSize;
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            TInplaceCombo t = this.Parent as TInplaceCombo;
            if (t != null)
            {
                RectangleGeometry rg = new RectangleGeometry(new Rect(RenderSize));
                // Only the selected state is set here; the handler also gets the grid's current
                // input column and row, this item's index and the row geometry.
                SetOf<TOwnerDrawState> state = new SetOf<TOwnerDrawState>();
                int index = t.Items.IndexOf(this);
                if (this == t.SelectedItem)
                    state.Include(TOwnerDrawState.odSelected);
                if (t.Grid.FOnDrawCell != null)
                {
                    t.Grid.FOnDrawCell(drawingContext, t.Grid.inpCol, t.Grid.inpRow, index, rg, state);
                }
                else
                {
                    drawingContext.DrawGeometry(this.Background, null, rg);
                    if (index < t.Items.Count)
                    {
                        FormattedText ft = new FormattedText(this.Content.ToString(), CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface(this.FontFamily, this.FontStyle, this.FontWeight, this.FontStretch), this.FontSize, this.Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                        // The text position is worked out by CalculateTextAlign from a 2-pixel
                        // offset inside the row rectangle.
                        Point pt = DrawingHelper.CalculateTextAlign(new System.Windows.Point(2, 0), rg.Rect, TextAlign.TA_LEFT | TextAlign.TA_CENTER, ft);
                        DrawingHelper.TextOut(rg, drawingContext, this.Background, ft, pt);
                    }
                }
            }
        }
    }
}
