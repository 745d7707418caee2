/*
 * Hit-tests a point against the four-corner bounds of one link-diagram item, which is tagged with
 * its node, its approach and the kind of grid item it is.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Structs
{
    public class LinkDiagramHitTestInfo
    {
        public int NodeId;
        public int ApproachId;
        public eGridInfo DiagramItemType;
        public Common.Structs.DTextBounds ItemBounds;

        /// <summary>
        /// Projects the point onto edge P0→P1 and edge P0→P3 and requires each projection to lie
        /// within that edge's span; a dot product of zero counts as inside, so edge points hit.
        /// Example: corners (0,0),(10,0),(10,5),(0,5) and point (4,2) give 40≥0, −60≤0, 10≥0,
        /// −15≤0, so the result is true.
        /// </summary>
        public bool HitTest(PointInfo point)
        {

            var u1 = ItemBounds.Points[1].x - ItemBounds.Points[0].x;
            var v1 = ItemBounds.Points[1].y - ItemBounds.Points[0].y;
            var u2 = ItemBounds.Points[3].x - ItemBounds.Points[0].x;
            var v2 = ItemBounds.Points[3].y - ItemBounds.Points[0].y;

            if ((point.x - ItemBounds.Points[0].x) * u1 + (point.y - ItemBounds.Points[0].y) * v1 < 0.0) {
                return false;
            }
            if ((point.x - ItemBounds.Points[1].x) * u1 + (point.y - ItemBounds.Points[1].y) * v1 > 0.0)
            {
                return false;
            }
            if ((point.x - ItemBounds.Points[0].x) * u2 + (point.y - ItemBounds.Points[0].y) * v2 < 0.0) {
                return false;
            }
            if ((point.x - ItemBounds.Points[2].x) * u2 + (point.y - ItemBounds.Points[2].y) * v2 > 0.0)
            {
                return false;
            }
        
            return true;
        }
    }
}
