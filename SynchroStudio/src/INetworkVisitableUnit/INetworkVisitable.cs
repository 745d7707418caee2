/*
 * Lets a network object accept a visitor derived from TNetworkVisitorBase.
 */
using INetworkVisitorUnit;

namespace INetworkVisitableUnit
{
    public interface INetworkVisitable
    {
        void Accept(TNetworkVisitorBase netVisitor);
    }
}
