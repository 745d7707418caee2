/*
 * Holds the bicycle saturation flow rate used when a node stores none.
 */
using GrapHelpUnit;
using LinkUnit;

namespace HCM2010Bicycle
{
	public class HCM2010BicycleUnit
	{
		public static readonly int DEFAULT_BICYCLE_SATURATION_FLOW_RATE = 2000;
	}
}
