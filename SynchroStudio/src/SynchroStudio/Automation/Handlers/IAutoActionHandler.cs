/*
 * Automation action contract: handle a properties object, report name and example.
 */
#nullable enable


namespace SynchroStudio.Automation.Handlers
{
    internal interface IAutoActionHandler
    {
        void Handle(object props);
        string GetExample();
        string GetName();
    }
}
