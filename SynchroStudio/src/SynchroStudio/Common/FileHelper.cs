/*
 * Chooses whether a file is accessed for reading or writing.
 */
#nullable enable


namespace SynchroStudio.Common
{
    public enum FileAccessMode
    {
        famRead,
        famWrite,
    }
}
