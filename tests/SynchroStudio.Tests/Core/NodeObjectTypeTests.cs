using Newtonsoft.Json.Linq;
using SynchroStudioCore.Common.MappedFields;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using Xunit;

namespace SynchroStudioTests.Core
{
    public class NodeObjectTypeTests
    {
        // A saved project's nodes say which class they are: the V12 reader makes each node from its "ObjectType".
        [Fact]
        public void ANodesJsonNamesItsObjectType()
        {
            var net = new CoreNetwork(null);
            // Both the signal and the plain node must save the enum name as text under
            // "ObjectType", not its number, or the reader cannot tell which class to build.
            JObject signal = MapPersist.MapToJSON(net.BuildNode(eObjType.OT_SIGNAL, 1).FieldMap);
            JObject external = MapPersist.MapToJSON(net.BuildNode(eObjType.OT_NODE, 2).FieldMap);

            Assert.Equal("OT_SIGNAL", (string)signal["ObjectType"]);
            Assert.Equal("OT_NODE", (string)external["ObjectType"]);
        }
    }
}
