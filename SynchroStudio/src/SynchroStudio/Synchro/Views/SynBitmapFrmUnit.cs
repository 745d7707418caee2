using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    // The bitmap scale window's unit (like SynMapAnchorFrmUnit and SynViewportFrmUnit): the zero point it
    // hands the map panel's line states.
    public class SynBitmapFrmUnit
    {
        /// <summary>
        /// Never assigned here; passed wherever a line state needs no point.
        /// </summary>
        public static readonly PointInfo zeroPt;
    }
}
