/*
 * Loads the Synchro file named by props.SynchroFile into the current project and keeps the path in
 * SynchroFile. CurrentProject is cast to TSProject, so any other project type throws
 * InvalidCastException before loading starts. The two false flags are passed to LoadFile
 * unchanged.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Synchro;

namespace SynchroStudioCore.Automation.Handlers
{
    public class LoadFileHandler : IAutoActionHandler
    {
        public string SynchroFile = string.Empty;
        public void Handle( Models.SynchroProjectModel synchroProjectModel, dynamic props)
        {
            this.SynchroFile = props.SynchroFile;
            ((TSProject)synchroProjectModel.CurrentProject).LoadFile(this.SynchroFile, false, false);
        }
        public string GetExample()
        {
            return $@"Action: Loads the specified Synchro file.
                Example: {{Name: {this.GetName()}, Properties: {{SynchroFile: ""c:\test\Test.syn""}}}}

                ";
        }
        public string GetName()
        {
            return "LoadFile";
        }
    }
}
