/*
 * Plain data holders that pair a node ID with a street name or a driveway name.
 */
namespace SynTIAFrm {
	public class RouteNodeViewModel {
		public int NodeID { get; set; }
		public string StreetName { get; set; }
	}
	public class OriginDrivewayViewModel {
		public int NodeID { get; set; }
		public string Name { get; set; }
	}
}
