using System;
using SynchroStudioCore.Models;

namespace SynchroStudio.Common.SupportClasses
{
    public static class SynchroDesktopSession
    {
        private static SynchroProjectModel _synchroProjectModel;

        public static SynchroProjectModel ProjectModel
        {
            get
            {
                if(_synchroProjectModel == null)
                {
                    _synchroProjectModel = new SynchroProjectModel(Guid.NewGuid());
                    _synchroProjectModel.InitSession();
                }
                return _synchroProjectModel;
            }
        }

        public static Guid SessionId => ProjectModel.ProjectSessionId;
    }
}
