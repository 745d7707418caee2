using System;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Core
{
    public class TComponentTests
    {
        [Fact]
        public void NameMustBeAnIdentifier()
        {
            var component = new TDataModule();

            component.Name = "dmMain_1";
            Assert.Equal("dmMain_1", component.Name);
            Assert.Throws<ArgumentException>(() => component.Name = "1 bad");
            Assert.Equal("dmMain_1", component.Name);
        }

        [Fact]
        public void QueryInterfaceAnswersOnlyImplementedInterfaces()
        {
            var component = new TDataModule();

            Assert.Equal(0, component.QueryInterface(typeof(IInterface).GUID, out string name));
            Assert.Equal(nameof(IInterface), name);
            Assert.NotEqual(0, component.QueryInterface(Guid.NewGuid(), out name));
            Assert.Null(name);
        }
    }
}
