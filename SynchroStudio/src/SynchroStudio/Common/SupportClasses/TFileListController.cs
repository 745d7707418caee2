/*
 * Gives file-list controllers a common way to save themselves to an INI file and restore
 * themselves from it. LoadFromIniFile and SaveToIniFile each open an IniFile on the given path,
 * pass it to the overridable DoLoad or DoSave hook, and dispose it once the hook returns.
 * Subclasses supply those hooks and the Add, Insert and SetCurrentFileName behaviour.
 */
namespace SynchroStudio.Common.SupportClasses
{
    using SynchroStudioCore.Common.SupportClasses;

    public class TFileListController
    {
        public TFileListController()
        {
        }

        protected virtual void DoLoad(IniFile AConfig)
        {
        }

        protected virtual void DoSave(IniFile AConfig)
        {
        }

        public virtual void Add(string AFileName)
        {
        }

        public virtual void Insert(string AFileName)
        {
        }

        public virtual void SetCurrentFileName(string AFileName)
        {
        }

        public void LoadFromIniFile(string AFileName)
        {
            using (IniFile config = new IniFile(AFileName))
            {
                DoLoad(config);
            }
        }

        public void SaveToIniFile(string AFileName)
        {
            using (IniFile config = new IniFile(AFileName))
            {
                DoSave(config);
            }
        }
    }
}
