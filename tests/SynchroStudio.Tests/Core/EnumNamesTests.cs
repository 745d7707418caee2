using System;
using System.Linq;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Core
{
    // The rule the enums' call sites rest on: one name for each value (the names a window prints or saves are the
    // declared ones, and no second name stands for a value).
    public class EnumNamesTests
    {
        [Theory]
        [InlineData(typeof(eChildWindow))]
        [InlineData(typeof(eGridInfo))]
        [InlineData(typeof(eTextType))]
        [InlineData(typeof(TFormView))]
        [InlineData(typeof(HCMType))]
        [InlineData(typeof(eLineStat))]
        [InlineData(typeof(eAppMode))]
        [InlineData(typeof(eMapScale))]
        [InlineData(typeof(eBackgroundMapType))]
        [InlineData(typeof(eUnsigType))]
        [InlineData(typeof(NetworkChangeEnumsSetEnum))]
        [InlineData(typeof(EFlagsEnum))]
        [InlineData(typeof(TCopyMode))]
        [InlineData(typeof(FileAccessMode))]
        [InlineData(typeof(HcmTypeCode))]
        [InlineData(typeof(SynchroStudio.Common.SupportClasses.IntersectionType))]
        [InlineData(typeof(Synchro.ATMS.ControllerModel.Enum.Toggle))]
        public void EachValueHasOneName(Type enumType)
        {
            var shared = Enum.GetValues(enumType).Cast<object>().GroupBy(v => Convert.ToInt64(v))
                .Where(g => g.Count() > 1).Select(g => string.Join("/", Enum.GetNames(enumType)
                    .Where(n => Convert.ToInt64(Enum.Parse(enumType, n)) == g.Key)));
            Assert.Empty(shared);
        }
    }
}
