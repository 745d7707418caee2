/*
 * A separate enum repeating SharedDefs' eSupportedFileVersions values, V104 = 104 and V110 = 110.
 */
namespace SynchroStudioCore.Models.V11.JSON
{
    public enum eSupportedFileVersions
    {
        V104 = 104,
        V110 = 110
    };
}
