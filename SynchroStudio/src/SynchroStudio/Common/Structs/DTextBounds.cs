/*
 * Holds exactly four PointInfo values given to the constructor, and exposes them read-only through
 * Points in the order they were passed.
 */
using SynchroStudioCore.Common.SupportClasses;
using System.Collections.Generic;

namespace SynchroStudio.Common.Structs
{
    public class DTextBounds
    {
        public IReadOnlyList<PointInfo> Points => _points;

        public DTextBounds(PointInfo point0, PointInfo point1, PointInfo point2, PointInfo point3)
        {
            _points[0] = point0;
            _points[1] = point1;
            _points[2] = point2;
            _points[3] = point3;
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so indexes 0 to 3 already exist
        /// when the constructor assigns them.
        /// </summary>
        private PointInfo[] _points = new PointInfo[4];
    }
}
