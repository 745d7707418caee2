/*
 * Provides the base for owner-drawn rows shown in a ListBox. Measuring sizes each row from the
 * ListBox's width and a height limit kept in its Tag. Rendering paints the background and a small
 * selection marker at the left, then hands the rest of the row to the subclass's DrawBox.
 * Subclasses supply DrawBox and IsChild and may override GetHeight to replace the measured height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroStudioCore.Common.SupportClasses;


namespace SynchroStudioCore.SimTraffic
{
    public abstract class TInfoBoxRow : Control
    {
        public TInfoBoxRow()
        {
            Background = Brushes.White;
        }

        public abstract void DrawBox(DrawingContext canv, Rect rect, int w, bool bRedraw, ref Brush canvasBrush, ref Pen canvasPen, ref Brush canvasFontBrush);

        public abstract bool IsChild(eObType ot, int id);     

        protected override Size MeasureOverride(Size availableSize)
        {
            if (this.Parent is ListBox)
            {
                ListBox lb = (ListBox)this.Parent;
                // Convert.ToInt32 turns the ListBox Tag into the row height limit; a null Tag
                // yields 0, so rows then measure with zero height unless GetHeight returns
                // something else.
                int i = Convert.ToInt32(lb.Tag);
                availableSize.Width = (lb.ActualWidth > 0) ? (lb.ActualWidth) : 0;
                // The offered height is capped at that limit before GetHeight sees it; e.g. an
                // unbounded height with Tag 20 becomes 20, and the base GetHeight returns 20
                // unchanged.
                if (availableSize.Height > i)
                    availableSize.Height = i;
                availableSize.Height = GetHeight((int)availableSize.Height);
            }
            else
            {
                // Outside a ListBox the row asks for no width, and its height is whatever
                // GetHeight(0) returns.
                availableSize.Width = 0;
                availableSize.Height = GetHeight(0);
            }
            return availableSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return base.ArrangeOverride(arrangeBounds);
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Rect renderRect = new Rect(new Point(0, 0), this.RenderSize);
            Brush backBrush = Background, fontBrush = Foreground;
            this.FontSize = 11;
            drawingContext.DrawRectangle(backBrush, null, renderRect);
            Pen pen = new Pen(Brushes.Black, 1);
            // The marker starts at (1,1), is 10 pixels wide and 2 shorter than the row; it uses
            // the active caption colour for the ListBox's selected row and maroon for every other
            // row.
            if ((this.Parent is ListBox) && (((ListBox)this.Parent).SelectedItem == (this)))
                backBrush = SystemColors.ActiveCaptionBrush;
            else
                backBrush = Brushes.Maroon;
            drawingContext.DrawRectangle(backBrush, pen, new Rect(renderRect.X + 1, renderRect.Y + 1, renderRect.X + 10, renderRect.Height - 2));
            renderRect.X += 12;

            backBrush = Background;
            // DrawBox gets the rectangle shifted 12 pixels right, past the marker, and a width of
            // RenderSize.Width minus 37 (2 + 23 + the 12 offset); e.g. a 200-wide row gives 163.
            DrawBox(drawingContext, renderRect, (int)(renderRect.Width - 2 - 23 - renderRect.X), true, ref backBrush, ref pen, ref fontBrush);
        }
        public virtual int GetHeight(int def)
        {
            return def;
        }
    }
}
