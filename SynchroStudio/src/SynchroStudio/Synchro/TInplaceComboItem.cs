/*
 * Draws one row of TInplaceCombo's drop-down list by hand. The row is 16 high, and its width is
 * taken from the parent combo's Size when measured. When rendering, it either passes the grid's
 * inpCol/inpRow, its own index, its rectangle and selection state to the grid's FOnDrawCell
 * callback, or fills its background and writes Content centred vertically at the left.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro
{
    public class TInplaceComboItem : Control
    {
        /// <summary>
        /// Value shown by the default drawing; its ToString() gives the text, so it must be
        /// non-null when no FOnDrawCell is set.
        /// </summary>
        public object Content { get; set; }
        public TInplaceComboItem()
        {
            Height = 16;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var size= base.MeasureOverride(availableSize);
            size.Height = Height;
            // Parent is cast straight to TInplaceCombo, so any other parent type throws. For
            // example, a combo Size.Width of 120 gives 90; Math.Abs turns 20 into 10 rather than a
            // negative width.
            if (Parent != null)
            {
                size.Width = Math.Abs(((TInplaceCombo)Parent).Size.Width - 30);
            }
            return size;
        }

        /// <summary>
        /// Takes whatever size it is given without arranging children.
        /// </summary>
        protected override Size ArrangeOverride(Size availableSize)
        {
            return availableSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (Parent is TInplaceCombo combo)
            {
                var geometry = new RectangleGeometry(new Rect(RenderSize));
                var state = new SetOf<TOwnerDrawState>();
                // IndexOf gives -1 when this item is not in the combo's Items.
                var idx = combo.Items.IndexOf(this);
                if (this == combo.SelectedItem)
                    state.Include(TOwnerDrawState.odSelected);

                // A grid-supplied cell painter takes over drawing completely, including the
                // selected look.
                if (combo.Grid.FOnDrawCell != null)
                {
                    combo.Grid.FOnDrawCell.Invoke(drawingContext, combo.Grid.inpCol, combo.Grid.inpRow, idx,
                        geometry, state);
                }
                else
                {
                    drawingContext.DrawGeometry(Background, null,geometry);
                    if (idx < combo.Items.Count)
                    {
                        
                        var text = new FormattedText(Content.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                            new Typeface(FontFamily,FontStyle,FontWeight,FontStretch),FontSize,Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                        // Text is indented 2 from the left edge and centred vertically in the row.
                        var location = DrawingHelper.CalculateTextAlign(new Point(2, 0), geometry.Rect, TextAlign.taCenterLeft, text);
                        DrawingHelper.TextOut(geometry, drawingContext, Background, text, location);
                    }
                }
            }
        }
    }
}
