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

        // Enumerating a set visits each of its bits once, from the first.
        [Fact]
        public void EnumeratingVisitsEveryBitFromTheFirst()
        {
            var bits = new System.Collections.Generic.List<bool>();
            foreach (bool bit in new SetOf<DirectionEnum>(DirectionEnum.LN_NONE, DirectionEnum.LN_U_TURN))
                bits.Add(bit);

            Assert.Equal(SetOf<DirectionEnum>.SETOF_MAX_VALUES, bits.Count);
            Assert.Equal(new[] { true, true, false }, bits.GetRange(0, 3));
        }
    }
}
