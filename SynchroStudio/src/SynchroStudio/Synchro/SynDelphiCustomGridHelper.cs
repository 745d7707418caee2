// The item maker of the grid's sparse string list (TStringSparseList, MiscComponents.cs): one string with its
// object, as Delphi's Grids unit NewStrItem makes it.
using SynchroStudioCore.Synchro.Structs;

namespace SynchroStudio.Synchro;

internal static partial class SynDelphiCustomGridHelper
{
    /// <summary>
    /// Keeps the string and the object exactly as passed, including null.
    /// </summary>
    public static TStrItem NewStrItem(string AString, object AObject)
    {
        return new TStrItem { FString = AString, FObject = AObject };
    }
}
