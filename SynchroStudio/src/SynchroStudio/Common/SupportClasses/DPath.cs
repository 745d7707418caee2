/*
 * Holds a WPF PathGeometry as a scene item, placed at a point with a scale and an angle, and hands
 * all of it to SimCanvas.Path for drawing. Unlike the other items, it applies no translation
 * itself. The canvas receives the translator, or null for untranslated painting.
 */
using SynchroStudio.Graphics;
using SynchroStudioCore.Common.SupportClasses;
using System;
using System.Windows.Media;

namespace SynchroStudio.Common.SupportClasses
{

    public class DPath : SceneListItem
    {
        /// <summary>
        /// Set only by the full constructor. After the parameterless one it stays null, and both
        /// paint methods draw nothing but still return true.
        /// </summary>
        private readonly PathGeometry _figure;
        private readonly PointInfo _placementPoint;
        private readonly int _angle;
        private readonly double _figureScale;

        public DPath()
        {

        }

        public DPath(ListNode lay, int clr, PathGeometry figure, double figureScale, int angle, PointInfo placementPoint)
        {
           SetColor(clr);
           pLayer = (DLayer) lay;
            _figure = figure;
            _placementPoint = placementPoint;
            _angle = angle;
            _figureScale = figureScale;
        }

        public static DPath Create2(ListNode lay, int clr, PathGeometry figure, double figureScale, int angle, PointInfo placementPoint)
        {
            return new DPath(lay, clr, figure, figureScale, angle, placementPoint);
        }
        public override bool Paint(SimCanvas canv)
        {
            Color lc = GetColor().IntToColor();
            if (_figure != null)
            {
                canv.Path(_figure, _placementPoint, lc, _figureScale, _angle, null);
            }

            return true;
        }

        public override bool PaintTrans(SimCanvas canv, DTranslator rTrans)
        {
            Color lc = GetColor().IntToColor();
            if (_figure != null)
            {
                canv.Path(_figure, _placementPoint, lc, _figureScale, _angle, rTrans);
            }

            return true;
        }

        public override string GetClass()
        {
            // A DPath has no DXF class name or entity letter, so any caller that asks for either
            // gets a NotSupportedException.
            throw new NotSupportedException();
        }

        public override char GetEntType()
        {
            throw new NotSupportedException();
        }
    }
}
