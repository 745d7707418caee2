/*
 * Holds a default point passed with line-state changes and one shared map-anchor dialog instance.
 */
using System.Windows;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    public class SynMapAnchorFrmUnit
    {
        public static readonly PointInfo zeroPt;
        public static SynMapAnchorFrm SIM_SetMapAnchorWnd {get;set;} = new SynMapAnchorFrm();
    }
}
