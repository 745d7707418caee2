/*
 * Keeps static state for the TIA form and draws horizontal colour gradients. The state is the form
 * instance and a read-only point that is never assigned here, so it keeps its default value.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Timers;
using System.Windows.Threading;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudio.Common.UI.Controls.SynchroGridRows;
using System.Printing;
using SynchroStudio.Common.SupportClasses;
using DevExpress.Xpf.Grid;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views.TIA
{
    public class SynTIAFrmModel
    {
        //TIA Form instance
        public static TfrmTIA frmTIA { get; set; }

        public static readonly PointInfo ZeroPt;

        public static void GradHorizontal(DrawingContext Canvas, Rect Rect, System.Windows.Media.Color FromColor, System.Windows.Media.Color ToColor)
        {
            int i = 0;
            double RStep = 0, GStep = 0, BStep = 0;
            System.Windows.Media.Color Color;
            byte FromR = 0, FromG = 0, FromB = 0, ToR = 0, ToG = 0, ToB = 0;
            byte CurrentR = 0, CurrentG = 0, CurrentB = 0;
            int StepCount = 0;
            Color = FromColor;
            FromR = Color.R;
            FromG = Color.G;
            FromB = Color.B;
            Color = ToColor;
            ToR = Color.R;
            ToG = Color.G;
            ToB = Color.B;

            // Each channel changes per column by its total difference divided by the rect width.
            // For example, red 0 to 100 over width 4 steps by 25, giving 0, 25, 50 and 75, so the
            // last column does not reach ToColor exactly.
            RStep = ((double)(ToR - FromR)) / Convert.ToDouble(Rect.Width);
            GStep = ((double)(ToG - FromG)) / Convert.ToDouble(Rect.Width);
            BStep = ((double)(ToB - FromB)) / Convert.ToDouble(Rect.Width);
            StepCount = 0;
            // One pixel-wide vertical line is drawn per column, starting at X truncated to an
            // integer. A width of 0 or less draws nothing.
            for (i = (int)Rect.X; i <= (Rect.X + Rect.Width - 1); i++)
            {
                // Math.Ceiling rounds a falling channel toward the start colour, e.g. 100 to 0
                // over width 3 gives 100, 67 and 34.
                CurrentR = Convert.ToByte(FromR + ((int)Math.Ceiling(RStep * StepCount)));
                CurrentG = Convert.ToByte(FromG + ((int)Math.Ceiling(GStep * StepCount)));
                CurrentB = Convert.ToByte(FromB + ((int)Math.Ceiling(BStep * StepCount)));

                var CSB = new SolidColorBrush(System.Windows.Media.Color.FromRgb(CurrentR, CurrentG, CurrentB));

                Pen CP = new Pen(CSB, 1);

                Canvas.DrawLine(CP, new System.Windows.Point(i, Rect.Y), new System.Windows.Point(i, Rect.Y + Rect.Height));
                StepCount++;
            }

        }

    }

}
