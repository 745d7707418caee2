using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;

namespace SynchroStudioPresentation.HCM.HCM2010
{
	#region HCMPed
    #region EventHandler
    /// <summary>
    /// Presenter casts the base _presenter, so the constructor takes only an HCM2010PedPresenter to
    /// keep that cast valid.
    /// </summary>
    public class HCM2010PedEventHandler : PropFormEventHandler
    {
		HCM2010PedPresenter Presenter => (HCM2010PedPresenter)_presenter;

		public HCM2010PedEventHandler(HCM2010PedPresenter presenter) : base(presenter) {}
	}
    #endregion

    // HCM2010PedPresenter: the repeat that stood here is removed; the built copy is HCM2010PedPresenter.cs (505 lines).
	#endregion
}
