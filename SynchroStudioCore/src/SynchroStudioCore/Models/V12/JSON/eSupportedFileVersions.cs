/*
 * Lists the accepted JSON file versions; each member's value equals the number in its name.
 */
namespace SynchroStudioCore.Models.V12.JSON
{
    public enum eSupportedFileVersions
    {        
        V104 = 104,
        V110 = 110,
    }
}
