/*
 * Declares a factory that returns each network object as an interface. Apart from CreateNetwork
 * and CreateDetectTemplate, each Create method has two overloads, one taking an explicit integer
 * id and one without it. Every method except CreateNetwork takes an owner and a network, both
 * typed IBaseClass.
 */
namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface INetworkObjectFactory
    {
        /// <summary>
        /// logging defaults to false, and the network is built for the given ICoreProject.
        /// </summary>
        ICoreNetwork CreateNetwork(ICoreProject project, bool logging = false);

        ICoreSignal CreateSignal(IBaseClass owner, IBaseClass net, int nodeId);

        ICoreSignal CreateSignal(IBaseClass owner, IBaseClass net);

        ICoreUnsig CreateUnsig(IBaseClass owner, IBaseClass net, int nodeId);

        ICoreUnsig CreateUnsig(IBaseClass owner, IBaseClass net);

        ICoreBend CreateBendNode(IBaseClass owner, IBaseClass net, int nodeId);

        ICoreBend CreateBendNode(IBaseClass owner, IBaseClass net);

        ICoreNode CreateNode(IBaseClass owner, IBaseClass net, int nodeId);

        ICoreNode CreateNode(IBaseClass owner, IBaseClass net);

        ICoreApproach CreateApproach(IBaseClass owner, IBaseClass net, int appId);

        ICoreApproach CreateApproach(IBaseClass owner, IBaseClass net);

        /// <summary>
        /// Unlike the other pairs, the lane-group overload without an id is declared first;
        /// declaration order has no effect on overload resolution.
        /// </summary>
        ICoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net);

        ICoreLaneGroup CreateLaneGroup(IBaseClass owner, IBaseClass net, int id);

        ICoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net, int idNum);

        ICoreTimePlan CreateTimePlan(IBaseClass owner, IBaseClass net);

        ICorePhase CreatePhase(IBaseClass owner, IBaseClass net, int idNum);

        ICorePhase CreatePhase(IBaseClass owner, IBaseClass net);


        ICoreDetectTemplate CreateDetectTemplate(IBaseClass owner, IBaseClass net, int idNum);
    }
}
