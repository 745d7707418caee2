/*
 * Gives code a static place to hold one SynMergeOptionsFrm window; the constructor does nothing.
 */
namespace SynchroStudio.Synchro.Views {
    public class SynMergeOptionsFrmUnit {
        #region Properties
        public static SynMergeOptionsFrm MergeWnd { get; set; }
        #endregion

        #region Constructor
        public SynMergeOptionsFrmUnit() {
        }
        #endregion
    }
}
