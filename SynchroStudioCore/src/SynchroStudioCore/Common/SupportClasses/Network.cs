/*
 * Abstract visitor whose subclasses define what Visit does with a TBaseClass object.
 */
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Common.SupportClasses
{
	public abstract class NetworkVisitorBase
	{
		public abstract void Visit(TBaseClass netObj);
    }
}
