// The most lanes that the 6th-edition vehicle window shows for a movement (the 7th edition's window caps its adjusted
// number of lanes at the same 9).
namespace SynchroStudioCore.Synchro.Constants
{
    public static partial class SynConstants
    {
        /// <summary>
        /// Lane counts above 9 are not shown for a movement.
        /// </summary>
        public const int MAX_LANES = 9;
    }
}
