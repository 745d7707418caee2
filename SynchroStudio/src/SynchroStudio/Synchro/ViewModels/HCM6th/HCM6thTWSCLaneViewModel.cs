/*
 * Backs the property form of a single HCM6th TWSC lane. The constructor creates an
 * HCM6thTWSCLanePresenter and an HCM6thTWSCLaneEventHandler over it. Every property reads and
 * writes that presenter with no checks of its own, so any validation or recalculation happens
 * there. The result properties are typed as strings, so this layer passes text, not numbers.
 */
using DevExpress.Printing.Implementation;
using Microsoft.Extensions.DependencyInjection;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Models;
using SynchroStudioCore.Synchro.Models.HCM.HCM6th.Pointers;
using SynchroStudioPresentation;
using SynchroStudioPresentation.HCM.HCM6th;
using System.Windows;

namespace SynchroStudio.Synchro.ViewModels.HCM6th
{
    public class HCM6thTWSCLaneViewModel : PropFormViewModel
    {
        new private HCM6thTWSCLanePresenter Presenter => (HCM6thTWSCLanePresenter)_presenter;

        new public HCM6thTWSCLaneEventHandler EventHandler => (HCM6thTWSCLaneEventHandler)_eventHandler;

        public HCM6thTWSCLaneViewModel() :
            base()
        {
            // The presenter is created before the handler because the handler takes the Presenter
            // property, which reads _presenter.
            _presenter = new HCM6thTWSCLanePresenter(this as IInvokeNotifyPropertyChanged);
            _eventHandler = new HCM6thTWSCLaneEventHandler(Presenter);
        }

        /// <summary>
        /// Unlike the node view models, this view model exposes the input block through get and set
        /// rather than by reference.
        /// </summary>
        public HCM6th_InStructPtrTWSC HCMInPtrTWSC 
        { 
            get => Presenter.HCMInPtrTWSC;
            set => Presenter.HCMInPtrTWSC = value;
        }

        public int IntersectionLaneId
        {
            get => Presenter.IntersectionLaneId;
            set => Presenter.IntersectionLaneId = value;
        }

        public string Capacity
        {
            get => Presenter.Capacity;
            set => Presenter.Capacity = value;
        }

        public string HCMLaneVCRatio
        {
            get => Presenter.HCMLaneVCRatio;
            set => Presenter.HCMLaneVCRatio = value;
        }

        public string HCMControlDelay
        {
            get => Presenter.HCMControlDelay;
            set => Presenter.HCMControlDelay = value;
        }

        public string HCMLaneLOS
        {
            get => Presenter.HCMLaneLOS;
            set => Presenter.HCMLaneLOS = value;
        }

        public string HCM95thPercQue
        {
            get => Presenter.HCM95thPercQue;
            set => Presenter.HCM95thPercQue = value;
        }

        /// <summary>
        /// This override has an empty body, so a request to refresh dynamic combo lists does
        /// nothing on this form.
        /// </summary>
        public override void UpdateAllDynamicComboValues()
        {
        }
    }
}
