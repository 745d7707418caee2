/*
 * Plain holder for three strings, with no serialization attributes, defaults or checks.
 */
namespace Synchro.ATMS.ControllerModel.SynchroIntegration
{
    public class CategoryInfo
    {
        public string CategoryName { get; set; }
        public string EntryPrefix { get; set; }
        public string Caption { get; set; }
    }
}
