/*
 * Contract for a disposable collector of validation errors and log entries that raises ErrorAdded
 * with an AppErrorModel. Errors are read back as a string list per property name, as a dictionary
 * keyed by name, or per project session id, and can be cleared at each of these levels. The
 * AddLogFor overloads attach node, lane-group or phase details.
 */
using System;
using System.Collections.Generic;

namespace SynchroStudioCore.Common.AppValidation
{
    public interface IAppValidationHandler : IDisposable
    {
        event Action<AppErrorModel> ErrorAdded;
        void AddLogForApproachIndex(string logType, int logId, string message, int nodeId, int d);
        void AddLogForLaneGroup(string logType, int logId, string message, int nodeId, int d, SynchroStudioCore.Common.SupportClasses.DirectionEnum f);
        void AddLogForPhase(string logType, int logId, string message, int nodeId, int phaseId, string phaseMsg);
        void AddError(AppErrorModel errorModel);
        void AddError(string logType, string errorMessage);
        void AddError(string logType, int logId, string logMsg, int nodeId = 0);
        void ClearErrors(string propertyName);
        List<string> GetErrors(string propertyName);
        Dictionary<string, List<string>> GetErrors();
        Dictionary<string, List<string>> GetErrorsPerProjectSession(string projectId);
        bool HasErrors();
        void ClearErrorsPerProjectSession(string projectId);
        void ClearErrors();
    }

}
