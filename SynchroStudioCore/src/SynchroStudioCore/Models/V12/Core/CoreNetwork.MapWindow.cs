namespace SynchroStudioCore.Models.V12.Core
{
    // The map window's calls: a transaction begun without arguments records undo, as the Delphi default
    // (EndTrans beside it ends one with no flags).
    public partial class CoreNetwork
    {
        /// <summary>
        /// It nests like any BeginTrans and adds to the same depth count.
        /// </summary>
        public void BeginTrans() => BeginTrans(true);

        // How deep the open transactions are (0: none; the map repaints only then).
        public int GetTimesIn() => FTransCount;
    }
}
