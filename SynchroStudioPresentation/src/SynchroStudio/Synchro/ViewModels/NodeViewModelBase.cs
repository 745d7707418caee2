// The base of the node view models (the node window's NodeViewModel and the HCM node view models, which hide these
// members with their own presenters' ones). It holds a NodePresenter (the SynchroStudioPresentation logic that edits the node) and its event
// handler.
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioPresentation;

namespace SynchroStudio.Synchro.ViewModels
{
    public class NodeViewModelBase : PropFormViewModelBase
    {
        public NodeViewModelBase()
        {
        }

        /// <summary>
        /// Reading this throws InvalidCastException if the base presenter is anything other than a
        /// NodePresenter. A null presenter reads as null.
        /// </summary>
        public NodePresenter Presenter => (NodePresenter)_presenter;

        public NodeEventHandler EventHandler => (NodeEventHandler)_eventHandler;

        public SynchroStudioCore.Models.V12.Core.CoreNode Node
        {
            // With no presenter the node reads as null and a set is dropped.
            get => Presenter?.Node;
            set
            {
                if (Presenter != null)
                {
                    Presenter.Node = value;
                }
            }
        }

        public TIntegerValuesList MultipleNodes => Presenter?.MultipleNodes;

        public short NodeId
        {
            // With no presenter the id reads as 0 and a set is dropped.
            get => Presenter?.NetworkNodeId ?? 0;
            set
            {
                if (Presenter != null)
                {
                    Presenter.NetworkNodeId = value;
                }
            }
        }

        public string Zone
        {
            get => Presenter?.Zone;
            set => Presenter.Zone = value;
        }

        public int XCoordinate
        {
            // The coordinates read as 0 when there is no presenter.
            get => Presenter?.XCoordinate ?? 0;
            set => Presenter.XCoordinate = value;
        }

        public int YCoordinate
        {
            get => Presenter?.YCoordinate ?? 0;
            set => Presenter.YCoordinate = value;
        }

        public int ZCoordinate
        {
            get => Presenter?.ZCoordinate ?? 0;
            set => Presenter.ZCoordinate = value;
        }

        public string Description
        {
            get => Presenter?.Description;
            set => Presenter.Description = value;
        }
    }
}
