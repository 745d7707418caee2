/*
 * Names the file versions 104 and 110, each valued at its number.
 */
namespace SynchroStudio.Models.V12.Json
{
    public enum eSupportedFileVersions
    {
        V104 = 104,
        V110 = 110
    }
}
