/*
 * Contract for automation actions: run against a project, and report a name and example text.
 */
namespace SynchroStudioCore.Automation.Handlers
{
    public interface IAutoActionHandler
    {
        void Handle(Models.SynchroProjectModel synchroProjectModel, dynamic props);

        string GetExample();
        string GetName();
    }
}
