using SynchroStudio.Models.V11.Core;

namespace SynchroStudio.Models.V11.Visitors
{
	/// <summary>
	/// Interface for classes that are members of an overworked Visitable Family Patter.
    /// 
    /// This does seem to be the Visitor Pattern applied to a traversal of the network object hierarchy.
	/// </summary>
	public interface INetworkVisitable
	{
		/// <summary>
		/// Implementers hand themselves to netVisitor, which decides what to do with each network
		/// object.
		/// </summary>
		void Accept(TNetworkVisitorBase netVisitor);
	}



}
