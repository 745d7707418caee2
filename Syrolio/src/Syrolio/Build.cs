/*
 * Holds build identification as constants: a display string plus the major, minor, build and
 * revision numbers.
 */
namespace Syrolio
{
    public static class Build {
        /// <summary>
        /// As consts, these values are copied into every referencing assembly at compile time, so
        /// changing them requires rebuilding those assemblies.
        /// </summary>
        public const string BuildInfo = "Version 11.0 (Build 3, Rev 14)"; 
        public const int MajorNumber = 11; 
        public const int MinorNumber = 1; 
        public const int BuildNumber = 3; 
        public const int RevisionNumber = 14; 
    }
}
