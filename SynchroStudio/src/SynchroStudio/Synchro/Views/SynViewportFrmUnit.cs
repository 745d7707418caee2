/*
 * zeroPt is never assigned here, so it keeps PointInfo's default; viewport code passes it to
 * SetLineStat.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using System.Windows;
using System.Windows.Media.Media3D;

namespace SynchroStudio.Synchro.Views
{
    public class SynViewportFrmUnit
    {
        public static readonly PointInfo zeroPt;
    }
}
