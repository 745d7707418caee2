/*
 * Connects an HCM2010RoundaboutNodePresenter to the shared node event handling, adding no event
 * logic of its own.
 */
using System.Windows;
using SynchroStudioCore;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM;
using SynchroStudioCore.Synchro.Models.HCM.HCM2010;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common;

namespace SynchroStudioPresentation.HCM.HCM2010
{
    public class HCM2010RoundaboutNodeEventHandler : NodeEventHandler
    {
        private HCM2010RoundaboutNodePresenter Presenter
        {
            get
            {
                // Casts _presenter back to its concrete type, so a presenter of another type
                // throws InvalidCastException.
                return (HCM2010RoundaboutNodePresenter)_presenter;
            }
        }

        public HCM2010RoundaboutNodeEventHandler(HCM2010RoundaboutNodePresenter presenter)
            : base(presenter) 
        {
        }
    }
}
