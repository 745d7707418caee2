/*
 * One Accept method through which a TNetworkVisitorBase reaches the implementing object.
 */
namespace SynchroStudioCore.Models.V11.Visitors {
    public interface INetworkVisitable {
        void Accept(TNetworkVisitorBase netVisitor);
    }
}
