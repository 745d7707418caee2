// The splits-and-phasing picture at the top of the timing and phasing windows (TPhaseWnd, SynTimingFrm and the HCM
// vehicle form make it with the window's network and Image, then PaintSplitPic(timePlan, ...)), declared nowhere in
// the first commit: one bar per ring, one box per phase in the plan's barrier/ring/position order, as wide as the
// phase's maximum split is of the cycle, labelled with the phase number and split.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.Views
{
    public class TSplitPic
    {
        private const int RingHeight = 24;
        private const int PicWidth = 480;

        private readonly CoreNetwork FNetwork;
        private readonly Image FImage;

        public TSplitPic(CoreNetwork network, Image image)
        {
            FNetwork = network;
            FImage = image;
        }

        public void PaintSplitPic(CoreTimePlan timePlan, bool showSplits, bool forReport, bool small)
        {
            if (timePlan == null)
            {
                FImage.Source = null;
                return;
            }

            TTimePlanScenario plan = timePlan.timePlanScenario;
            double cycle = plan.mTimePlanCycle > 0 ? plan.mTimePlanCycle : 1;
            double scale = PicWidth / cycle;
            var visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                var pen = new Pen(Brushes.Black, 1);
                for (int ring = 1; ring <= 4; ring++)
                {
                    double x = 0;
                    for (int bar = 1; bar <= 4; bar++)
                    {
                        for (int pos = 1; pos <= 4; pos++)
                        {
                            int phaseId = plan.mTimePlaneBarRingPosPhases[bar, ring, pos];
                            CorePhase phase = phaseId > 0 ? timePlan.GetCPhaseObject(phaseId) : null;
                            if (phase == null)
                            {
                                continue;
                            }

                            double w = phase.fmaxSplit * scale;
                            var box = new Rect(x, (ring - 1) * RingHeight, w, RingHeight);
                            dc.DrawRectangle(Brushes.White, pen, box);
                            string label = showSplits ? "\u00D8" + phaseId + " " + phase.fmaxSplit + " s" : "\u00D8" + phaseId;
                            var text = new FormattedText(label, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                new Typeface("Segoe UI"), small ? 9 : 11, Brushes.Black, 1.0);
                            dc.DrawText(text, new Point(x + 2, (ring - 1) * RingHeight + 4));
                            x += w;
                        }
                    }
                }
            }

            var bitmap = new RenderTargetBitmap(PicWidth + 1, 4 * RingHeight + 1, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            FImage.Source = bitmap;
        }
    }
}
