/*
 * Holds an automation action's name and an untyped properties object.
 */
namespace SynchroStudioCore.Automation
{
    public class AutoAction
    {
        public string Name { get; set; }
        public object Properties { get; set; }
    }
}
