using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioPresentation.EditEvents;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;

namespace SynchroStudioPresentation.HCM.HCM2010
{
	#region HCMPed
    #region EventHandler
    public class HCM2010PedEventHandler : PropFormEventHandler
    {
		HCM2010PedPresenter Presenter => (HCM2010PedPresenter)_presenter;

		public HCM2010PedEventHandler(HCM2010PedPresenter presenter) : base(presenter) {}
	}
    #endregion

    public class HCM2010PedPresenter : PropFormPresenter
    {
		#region Properties

		public HCM2010_SignalPed HCM2010Ped { get; set; }

		#endregion

		#region Constructor

		public HCM2010PedPresenter(IInvokeNotifyPropertyChanged parent) : base(parent) {}

        #endregion

        #region Public Methods

        public override void UpdateAllDynamicComboValues()
        {
        }

        #endregion
    }
	#endregion
}
