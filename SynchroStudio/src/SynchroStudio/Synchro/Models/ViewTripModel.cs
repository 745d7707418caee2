/*
 * Plain data holder for one trip row: integer IDs and volumes (VolIn, VolOut), route and name
 * strings, and the InDisp and OutDisp doubles; it has no logic.
 */
namespace SynchroStudio.Synchro.Models
{
    public class ViewTripModel
    {
        public int DevID { get; set; }
        public int DrivewayID { get; set; }
        public int OriginID { get; set; }
        public string Route { get; set; }
        public double InDisp { get; set; }
        public int VolIn { get; set; }
        public double OutDisp { get; set; }
        public int VolOut { get; set; }
        public string Name { get; set; }
        public int RouteID { get; set; }
    }

}
