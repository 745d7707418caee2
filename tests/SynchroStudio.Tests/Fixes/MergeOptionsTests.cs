using System;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Fixes
{
    public class MergeOptionsTests
    {
        // The merge dialog keeps its options in the registry as one byte (SetOf.ToByte): every merge option's
        // bit, the "upgrade data" mode (moByID) included, fits in that byte.
        [Fact]
        public void EveryMergeOptionFitsTheDialogsStoredByte()
        {
            foreach (sMergeOptionsEnum o in Enum.GetValues<sMergeOptionsEnum>())
            {
                var one = new SetOf<sMergeOptionsEnum> { o };
                Assert.True(one.ToByte() == one.ToInt32(), o.ToString());
            }
        }
    }
}
