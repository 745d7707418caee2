/*
 * Abstract base for ATMS child property windows. It keeps the node id a window shows, and clears
 * the main frame's full-screen flag both when the form is prepared and when it is bound to a node.
 * NotifyEvent forwards to UpdateUI, which is empty here, so each subclass supplies its own
 * refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudio.Synchro.Views;
// using SynchroStudioCore.ATMS;
using DevExpress.Xpf.Grid;
using SynchroStudioCore.Synchro;

namespace SynchroStudio.Synchro.Views.ATMS
{
    public abstract class SynChildBaseFrm : SynParentViewFormBase
    {
        /// <summary>The MVVM controller's update callback (the child windows open through it): the window shows its data again.</summary>
        public override void NotifyEvent()
        {
            UpdateUI();
        }

        /// <summary>
        /// Memo1 is never assigned in this class.
        /// </summary>
        protected TextBox Memo1;
        /// <summary>
        /// fNodeID is set by both SetNodeApproachProject and SetPropFormNodeId.
        /// </summary>
        public Int32 fNodeID;
        public SynChildBaseFrm() {

        }

        public override void UpdateUI()
        {
        }
        /// <summary>
        /// Each subclass reports which child window kind it is.
        /// </summary>
        public abstract eChildWindow PropFormType();
	    protected override void FormPrepare()
        { 
			SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
        }

		/// <summary>
		/// This stores node_id and resets the full-screen flag; the returned string is always
		/// empty.
		/// </summary>
		public override string SetNodeApproachProject(Int32 node_id, Int32 approach_id, SynProject project)
        {
	        String Result = String.Empty;
	        String book = string.Empty;
			fNodeID = node_id;
			SynMainFrmModel.frmSynchroMain.FChildFormIsFullScreen = false;
			return Result;
		}		
 
        public void SetPropFormNodeId(Int32 i)
        {
            fNodeID = i;
        }
        /// <summary>
        /// Load always returns false in this class.
        /// </summary>
        public bool Load()
        {
            return false;
        }
    }

    /// <summary>
    /// Static holder for a single child form reference, which is shared through the property below.
    /// </summary>
    public class viewSynchroChildBaseUnit
    {
        public viewSynchroChildBaseUnit()
        {
        }

        public static SynChildBaseFrm viewSynchroChildBaseForm { get; set; }
    }

}
