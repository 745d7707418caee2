/*
 * One study of a land use: the ids and names of its sub-category, setting, period, trip type and
 * independent variable, with its data range as text; its text form is the sub-category name.
 */
namespace Synchro.TripGenerationData.Models
{
    public class Study
    {
        public string SubcategoryId { get; set; }
        public string SubcategoryName { get; set; }
        public string SettingId { get; set; }
        public string SettingName { get; set; }
        public string PeriodId { get; set; }
        public string PeriodName { get; set; }
        public string TypeId { get; set; }
        public string TypeName { get; set; }
        public string IvId { get; set; }
        public string IvName { get; set; }
        public string DatarangeLow { get; set; }
        public string DatarangeHigh { get; set; }

        public override string ToString() => SubcategoryName;
    }
}
