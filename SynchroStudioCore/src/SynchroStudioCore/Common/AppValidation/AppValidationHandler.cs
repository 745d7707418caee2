/*
 * Messages sit in a two-level store: the project session first, then the log type, each holding
 * formatted text in the order it was added. Every AddLog and AddError overload ends in
 * AddError(AppErrorModel), which creates the session and the list on demand, appends the formatted
 * text and then raises ErrorAdded. Reads never create a session, and they hand back copies. A null
 * session id or log type is keyed as the empty string on every path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SynchroStudioCore.Common.AppValidation
{
    /// <summary>
    /// The program's error and warning log (SynchroProjectModel.ErrorLog). Messages are kept per log type
    /// (the "property name" of IAppValidationHandler) inside the project session they were added to;
    /// ErrorAdded tells the views of each new message.
    /// </summary>
    public class AppValidationHandler : IAppValidationHandler
    {
        /// <summary>
        /// The outer key is the session id and the inner key is the log type. The lists hold text
        /// already run through FormatError.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, List<string>>> _errorsPerSession = new Dictionary<string, Dictionary<string, List<string>>>();

        public event Action<AppErrorModel> ErrorAdded;

        public string Title { get; }
        public string TopLabel { get; }
        public bool SortingEnabled { get; }

        /// <summary>The project session that new messages belong to.</summary>
        public string ProjectSessionId { get; set; } = string.Empty;

        public AppValidationHandler(string title = "Synchro", string top_label = "", bool sorting_enabled = true)
        {
            Title = title;
            TopLabel = top_label;
            SortingEnabled = sorting_enabled;
        }

        public void AddLogForApproachIndex(string logType, int logId, string message, int nodeId, int d)
        {
            // With d = 2 and message "x" the stored text is "Approach 2: x", plus any Node and id
            // prefixes that FormatError adds.
            AddError(logType, logId, "Approach " + d + ": " + message, nodeId);
        }

        public void AddLogForLaneGroup(string logType, int logId, string message, int nodeId, int d, SynchroStudioCore.Common.SupportClasses.DirectionEnum f)
        {
            // The enum value f is written by its name through string concatenation, for example
            // "Approach 2, <name>: x".
            AddError(logType, logId, "Approach " + d + ", " + f + ": " + message, nodeId);
        }

        public void AddLogForPhase(string logType, int logId, string message, int nodeId, int phaseId, string phaseMsg)
        {
            // With phaseId 4 and phaseMsg "ped" this gives "Phase 4 ped: msg"; a null or empty
            // phaseMsg gives "Phase 4: msg".
            AddError(logType, logId, "Phase " + phaseId + (string.IsNullOrEmpty(phaseMsg) ? string.Empty : " " + phaseMsg) + ": " + message, nodeId);
        }

        public void AddError(string logType, string errorMessage)
        {
            // Log id 0 and node 0 make FormatError add no prefixes, so the message is stored
            // exactly as given.
            AddError(logType, 0, errorMessage);
        }

        public void AddError(string logType, int logId, string logMsg, int nodeId = 0)
        {
            AddError(new AppErrorModel { ErrorLogtype = logType, ErrorId = logId, ErrorMessage = logMsg, NodeId = nodeId });
        }

        public void AddError(AppErrorModel errorModel)
        {
            string key = errorModel.ErrorLogtype ?? string.Empty;
            Dictionary<string, List<string>> errors = SessionErrors(ProjectSessionId, true);
            // The first message of a log type in this session creates its list; later ones append
            // to it.
            if (!errors.TryGetValue(key, out List<string> list))
            {
                list = new List<string>();
                errors.Add(key, list);
            }
            list.Add(FormatError(errorModel));
            // The event is raised only after the text is stored, so a handler that calls GetErrors
            // already sees it. Handlers get the model, not the formatted text.
            ErrorAdded?.Invoke(errorModel);
        }

        public void ClearErrors(string propertyName)
        {
            // This does nothing when the session or the log type is absent, and it creates no
            // session.
            SessionErrors(ProjectSessionId, false)?.Remove(propertyName ?? string.Empty);
        }

        public List<string> GetErrors(string propertyName)
        {
            Dictionary<string, List<string>> errors = SessionErrors(ProjectSessionId, false);
            if (errors != null && errors.TryGetValue(propertyName ?? string.Empty, out List<string> list))
                return new List<string>(list);
            return new List<string>();
        }

        public Dictionary<string, List<string>> GetErrors()
        {
            return GetErrorsPerProjectSession(ProjectSessionId);
        }

        public Dictionary<string, List<string>> GetErrorsPerProjectSession(string projectId)
        {
            Dictionary<string, List<string>> errors = SessionErrors(projectId, false);
            if (errors == null)
                return new Dictionary<string, List<string>>();
            // Each list is copied, so changes to the result do not reach the log.
            return errors.ToDictionary(e => e.Key, e => new List<string>(e.Value));
        }

        public bool HasErrors()
        {
            Dictionary<string, List<string>> errors = SessionErrors(ProjectSessionId, false);
            return errors != null && errors.Values.Any(list => list.Count > 0);
        }

        public void ClearErrorsPerProjectSession(string projectId)
        {
            _errorsPerSession.Remove(projectId ?? string.Empty);
        }

        public void ClearErrors()
        {
            ClearErrorsPerProjectSession(ProjectSessionId);
        }

        public void Dispose()
        {
            // This drops the messages of all sessions and detaches every ErrorAdded subscriber.
            _errorsPerSession.Clear();
            ErrorAdded = null;
        }

        private Dictionary<string, List<string>> SessionErrors(string projectId, bool create)
        {
            string key = projectId ?? string.Empty;
            // TryGetValue leaves errors null when the session is missing, so with create false the
            // caller gets null and must check for it.
            if (!_errorsPerSession.TryGetValue(key, out Dictionary<string, List<string>> errors) && create)
            {
                errors = new Dictionary<string, List<string>>();
                _errorsPerSession.Add(key, errors);
            }
            return errors;
        }

        private static string FormatError(AppErrorModel errorModel)
        {
            string text = errorModel.ErrorMessage ?? string.Empty;
            // For NodeId 5, ErrorId 12 and message "m" the result is "[12] Node 5: m". A node of 0
            // or less skips "Node", and an id of 0 skips the brackets.
            if (errorModel.NodeId > 0)
                text = "Node " + errorModel.NodeId + ": " + text;
            if (errorModel.ErrorId != 0)
                text = "[" + errorModel.ErrorId + "] " + text;
            return text;
        }
    }
}
