using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Core
{
    public class SetOfTests
    {
        // Pascal's set comparisons: a <= b when a is a subset of b, a >= b when a contains b.
        [Fact]
        public void SubsetOperatorsCompareLikePascalSets()
        {
            var left = new SetOf<DirectionEnum>(DirectionEnum.LN_LEFT_TURN);
            var leftThru = new SetOf<DirectionEnum>(DirectionEnum.LN_LEFT_TURN, DirectionEnum.LN_THRU);

            Assert.True(left <= leftThru);
            Assert.False(leftThru <= left);
            Assert.True(leftThru >= left);
            Assert.False(left >= leftThru);
        }
    }
}
