using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Translators
{
    /// <summary>
    /// DTranslator places the points of a DXF block insert: scale (percent), rotation (degrees) and offset,
    /// then hands the result to the translator of the enclosing insert.
    /// </summary>
    public class DTranslatorTests
    {
        [Fact]
        public void NestedInsertScalesRotatesAndOffsetsThenAppliesTheOuterInsert()
        {
            // 100 percent, no rotation and no enclosing insert: only the offset (10, 20) is
            // applied.
            var outer = new DTranslator(100, new PointInfo { x = 10, y = 20 }, 0, null);
            var inner = new DTranslator(200, new PointInfo { x = 1000, y = 500 }, 90, outer);

            var pts = new[] { new PointInfo { x = 10, y = 0 }, new PointInfo { x = 0, y = 0 } };
            inner.TranslatePoints(ref pts, 2);
            // (10, 0) at 200 percent is (20, 0). Turned 90 degrees it is (0, 20), plus (1000, 500)
            // gives (1000, 520), and the outer offset gives (1010, 540).
            Assert.Equal((1010, 540), (pts[0].x, pts[0].y));
            // The origin takes only the two offsets: (1000, 500) plus (10, 20).
            Assert.Equal((1010, 520), (pts[1].x, pts[1].y));

            int radius = 5;
            inner.TranslateRadius(ref radius);
            // A radius takes only the scale: 5 at 200 percent is 10.
            Assert.Equal(10, radius);

            int angle = 300;
            inner.TranslateAngle(ref angle);
            // 300 + 90 = 390, brought back within one turn: 30. The outer insert adds 0.
            Assert.Equal(30, angle);
        }

        [Fact]
        public void NegativeAngleRotatesClockwise()
        {
            var t = new DTranslator(100, new PointInfo { x = 0, y = 0 }, -90, null);
            var pts = new[] { new PointInfo { x = 10, y = 0 } };
            t.TranslatePoints(ref pts, 1);
            // (10, 0) turned by -90 degrees lands at (0, -10).
            Assert.Equal((0, -10), (pts[0].x, pts[0].y));
        }
    }
}
