using SynchroStudioCore.Common.Structs;

namespace SynchroStudio.Graphics
{
    // The nodes' shared history record (TUnsig fills it and writes it as its slice of the history; one record at
    // a time: the nodes write their records one after the other on the scheduler's thread).
    public static partial class GraphicsConstants
    {
        /// <summary>
        /// Static and shared: a node must finish writing its record before the next node fills it.
        /// </summary>
        public static TUnsigHist sigHist;
    }
}
