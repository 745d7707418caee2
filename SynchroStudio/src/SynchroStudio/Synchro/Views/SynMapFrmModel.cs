/*
 * Keeps map-window state in statics: one shared map form, built when the statics first initialize,
 * and two read-only points that are never assigned and so keep the default PointInfo value.
 */
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudio.Synchro.Views
{
    public class SynMapFrmModel
    {
        #region Variables
        public static SynMapFrm gMapWnd { get; set; } = new SynMapFrm();
        public static readonly PointInfo ptZero;
        public static readonly PointInfo zeroPt;
        #endregion
        #region Delegates
        #endregion
        #region Interfaces
        #endregion
        #region Contructors, Destructors, and Cleaners
        public SynMapFrmModel()
        {
        }
        #endregion
        #region Properties
        #endregion
        #region Methods
        #endregion
    }
}
