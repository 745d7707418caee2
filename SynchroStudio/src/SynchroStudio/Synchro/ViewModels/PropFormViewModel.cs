/*
 * Base for lane-level property forms. It forwards network, node, approach, direction,
 * lanes-and-sharing and volume to a PropFormPresenter, and exposes that presenter's
 * LGIndexFromLanesAndShare and LGLanesAndShareFromIndex helpers. Subclasses build their own
 * presenter and handler after this constructor has run, replacing the ones created here, and the
 * Presenter cast then applies to whatever they stored.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.XtraEditors.DXErrorProvider;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Structs;
using SynchroStudioPresentation;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace SynchroStudio.Synchro.ViewModels
{
    public class PropFormViewModel : PropFormViewModelBase
    {
        public PropFormEventHandler EventHandler => (PropFormEventHandler)_eventHandler;
        
        public PropFormViewModel()
        {
            _presenter = new PropFormPresenter(this);
            _eventHandler = new PropFormEventHandler(Presenter);
        }


        #region Properties

        /// <summary>
        /// Casts on each access, so the members here fail if a subclass stores a presenter that is
        /// not a PropFormPresenter.
        /// </summary>
        private PropFormPresenter Presenter => (PropFormPresenter)_presenter;

        public SynNetwork Network
        {
            get => Presenter.Network;
            set => Presenter.Network = value;
        }

        public int NodeId
        {
            get => Presenter.NodeId;
            set => Presenter.NodeId = value;
        }

        public CoreLaneGroup LaneGroup => Presenter.LaneGroup;

        public virtual CoreNode Node
        {
            get => Presenter.Node;
            set => Presenter.Node = value;
        }

        public CoreApproach Approach => Presenter.Approach;

        public int ApproachId
        {
            get => Presenter.ApproachId;
            set => Presenter.ApproachId = value;
        }

        public DirectionEnum Direction
        {
            get => Presenter.Direction;
            set => Presenter.Direction = value;
        }

        /// <summary>
        /// Plain auto-properties held on the view model, not passed to the presenter.
        /// </summary>
        public string DirectionLabel { get; set; }
        public int MovementGlyphId { get; set; }

        /// <summary>
        /// The int and the combo value are two forwarded views of the same setting; keeping them in
        /// step is left to the presenter.
        /// </summary>
        public virtual int LanesAndSharing
        {
            get => Presenter.LanesAndSharing;
            set => Presenter.LanesAndSharing = value;
        }

        public LanesAndShareComboValue LanesAndSharingComboValue
        {
            get => Presenter.LanesAndSharingComboValue;
            set => Presenter.LanesAndSharingComboValue = value;
        }

        public ObservableCollection<LanesAndShareComboValue> LanesAndSharingComboValues => Presenter.LanesAndSharingComboValues;

        public virtual int TrafficVolume
        {
            get => Presenter.TrafficVolume;
            set => Presenter.TrafficVolume = value;
        }

        #endregion Properties

        public void UpdateLanesAndSharingValues()
        {
            Presenter.UpdateLanesAndSharingValues();
        }

        public int LGIndexFromLanesAndShare(int ln, bool bRt, bool bLt, bool noThru) 
        {
            return Presenter.LGIndexFromLanesAndShare(ln, bRt, bLt, noThru);
        }

        /// <summary>
        /// The flags are passed by ref, so the presenter's writes reach the caller's variables; the
        /// caller must supply initialised locals.
        /// </summary>
        public int LGLanesAndShareFromIndex(int index, ref bool right_share, ref bool left_share)
        {
            return Presenter.LGLanesAndShareFromIndex(index, ref right_share, ref left_share);
        }

        /// <summary>
        /// Virtual, so subclasses can override it to refresh their own lists, with or without
        /// calling this presenter refresh.
        /// </summary>
        public virtual void UpdateAllDynamicComboValues()
        {
            Presenter.UpdateAllDynamicComboValues();
        }

        /// <summary>
        /// Protected, so only subclasses can call it; it forwards the index unchanged.
        /// </summary>
        protected void SetNoThruData(int lanesAndShareIndex)
        {
            Presenter.SetNoThruData(lanesAndShareIndex);
        }
    }
}
