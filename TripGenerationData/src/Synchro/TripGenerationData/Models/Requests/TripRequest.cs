/*
 * Holds a trip request's parameters as nine settable string properties, with no validation or
 * conversion of its own.
 */
namespace Synchro.TripGenerationData.Models.Requests
{
    public class TripRequest
    {
        public string edition_id { get; set; }
        public string landuse_id { get; set; }
        public string subcategory_id { get; set; }
        public string setting_id { get; set; }
        public string iv_id { get; set; }
        public string period_id { get; set; }
        public string type_id { get; set; }
        /// <summary>
        /// Size is stored as text rather than a number, so no numeric range is enforced here.
        /// </summary>
        public string size { get; set; }
        public string token { get; set; }
    }
}
