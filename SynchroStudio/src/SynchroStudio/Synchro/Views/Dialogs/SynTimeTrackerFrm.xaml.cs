// The time tracker, which counts the time spent on a project file, per user. The main window opens it with the
// project (DoOpenTimeTracker), pauses and resumes it, moves it with the file on Save As (DoRenameTimeTracker),
// closes it (DoCloseTimeTracker, which adds the session to the user's total) and shows DoSessionTimeToStr /
// DoTotalTimeToStr on its status bar every second. The times are kept in a text file beside the project ("<project
// file>.timetracker"), one line per user (SIM_TimeTrackerUser): user;last operation;date and time;seconds of the
// last session;total seconds.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using TimeTrackerUser = SynTimeTrackerFrm.SIM_TimeTrackerUser;

namespace SynchroStudio.Synchro.Views
{
    public partial class SynTimeTrackerFrm : Window
    {
        internal const string TrackerFileExtension = ".timetracker";

        private readonly Stopwatch _session = new Stopwatch();
        private List<TimeTrackerUser> _users = new List<TimeTrackerUser>();
        private string _trackerFile = string.Empty;
        private int _previousTotalSeconds;

        public SynTimeTrackerFrm()
        {
            InitializeComponent();
        }

        /// <summary>The tracker is switched off for all projects (the main window's menu).</summary>
        public bool IsGlobalDisabled { get; set; }

        /// <summary>
        /// An empty file path is the closed state; DoCloseTimeTracker sets it.
        /// </summary>
        private bool IsOpen => _trackerFile.Length > 0;

        /// <summary>Starts a session on the project file; false when the tracker is off or its file cannot be used.</summary>
        public bool DoOpenTimeTracker(string proj_file_name)
        {
            // Any session in progress is saved first, even when the new one then fails to open.
            DoCloseTimeTracker();
            if (IsGlobalDisabled || string.IsNullOrEmpty(proj_file_name))
            {
                return false;
            }

            string trackerFile = proj_file_name + TrackerFileExtension;
            try
            {
                // A missing file reads as no users. Opening with OpenOrCreate creates the file and
                // checks that it can be written; the stream closes at once. Only I/O and access
                // errors are turned into false; other exceptions propagate.
                _users = ReadUsers(trackerFile);
                using (new FileStream(trackerFile, FileMode.OpenOrCreate, FileAccess.ReadWrite))
                {
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }

            _trackerFile = trackerFile;
            // CurrentUserIndex adds the current user when absent, so the index is always valid.
            // The session counts on top of the stored total.
            _previousTotalSeconds = _users[CurrentUserIndex()].mTotalSeconds;
            _session.Restart();
            UpdateView("Open");
            return true;
        }

        /// <summary>Adds the session to the user's total and writes the tracker file.</summary>
        public void DoCloseTimeTracker()
        {
            if (!IsOpen)
            {
                return;
            }

            _session.Stop();
            SaveSession("Close");
            _trackerFile = string.Empty;
            // SaveSession has already reset the stopwatch; this keeps it at zero while the tracker
            // is closed.
            _session.Reset();
            UpdateView("Close");
        }

        public void DoPauseTimeTracker()
        {
            // Pause is allowed while closed; stopping a stopped Stopwatch does nothing.
            _session.Stop();
            UpdateView("Pause");
        }

        public void DoResumeTimeTracker()
        {
            // A closed tracker is never started again here.
            if (IsOpen)
            {
                _session.Start();
            }

            UpdateView("Resume");
        }

        /// <summary>The project was saved under another name: the tracker file follows it.</summary>
        public bool DoRenameTimeTracker(string new_proj_file_name)
        {
            if (!IsOpen || string.IsNullOrEmpty(new_proj_file_name))
            {
                return false;
            }

            string newTrackerFile = new_proj_file_name + TrackerFileExtension;
            try
            {
                // The session is written to the old file before that file is copied over any file
                // at the new path, and the old file stays. If the copy fails, the session has
                // already gone into the total and the tracker stays on the old file.
                SaveSession("Save As");
                File.Copy(_trackerFile, newTrackerFile, true);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }

            _trackerFile = newTrackerFile;
            _previousTotalSeconds = _users[CurrentUserIndex()].mTotalSeconds;
            // Restart also starts counting when the tracker was paused.
            _session.Restart();
            UpdateView("Save As");
            return true;
        }

        /// <summary>This session's time, h:mm:ss (marked when the tracker is paused).</summary>
        public string DoSessionTimeToStr(bool isResume)
        {
            return TimeToStr(SessionSeconds(), isResume);
        }

        /// <summary>The user's total time on the project, this session included.</summary>
        public string DoTotalTimeToStr(bool isResume)
        {
            return TimeToStr(_previousTotalSeconds + SessionSeconds(), isResume);
        }

        private int SessionSeconds()
        {
            // Truncated to whole seconds: 59.9 s counts as 59.
            return (int)_session.Elapsed.TotalSeconds;
        }

        internal static string TimeToStr(int seconds, bool isResume)
        {
            var t = TimeSpan.FromSeconds(seconds);
            // Hours are not wrapped at 24: 90061 s gives 25:01:01.
            string text = $"{(int)t.TotalHours}:{t.Minutes:00}:{t.Seconds:00}";
            return isResume ? text : text + " (paused)";
        }

        private int CurrentUserIndex()
        {
            // Users are matched on Environment.UserName, ignoring case. An unknown user is added
            // with zero times and only reaches the file on the next save.
            int index = _users.FindIndex(u => string.Equals(u.mUserName, Environment.UserName, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                _users.Add(new TimeTrackerUser { mUserName = Environment.UserName, mOperation = string.Empty, mDateTime = string.Empty });
                index = _users.Count - 1;
            }

            return index;
        }

        private void SaveSession(string operation)
        {
            int index = CurrentUserIndex();
            TimeTrackerUser user = _users[index];
            user.mOperation = operation;
            user.mDateTime = System.DateTime.Now.ToString("g", CultureInfo.CurrentCulture);
            user.mSessionSeconds = SessionSeconds();
            // Example: a stored total of 3600 and a session of 125 s give 3725, which becomes the
            // base of the next session.
            user.mTotalSeconds = _previousTotalSeconds + user.mSessionSeconds;
            _users[index] = user;
            _previousTotalSeconds = user.mTotalSeconds;
            // Reset so that the seconds just saved are not counted again.
            _session.Reset();
            // The whole file is rewritten, one line per user. The seconds use the invariant
            // culture so ReadUsers can parse them on any machine.
            File.WriteAllLines(_trackerFile, _users.Select(u => string.Join(";",
                u.mUserName, u.mOperation, u.mDateTime,
                u.mSessionSeconds.ToString(CultureInfo.InvariantCulture), u.mTotalSeconds.ToString(CultureInfo.InvariantCulture))));
        }

        internal static List<TimeTrackerUser> ReadUsers(string trackerFile)
        {
            var users = new List<TimeTrackerUser>();
            if (!File.Exists(trackerFile))
            {
                return users;
            }

            foreach (string line in File.ReadAllLines(trackerFile))
            {
                string[] f = line.Split(';');
                // Lines without exactly five fields, or with non-integer seconds, are skipped, and
                // so they are dropped at the next save.
                if (f.Length == 5
                    && int.TryParse(f[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out int session)
                    && int.TryParse(f[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out int total))
                {
                    users.Add(new TimeTrackerUser { mUserName = f[0], mOperation = f[1], mDateTime = f[2], mSessionSeconds = session, mTotalSeconds = total });
                }
            }

            return users;
        }

        private void UpdateView(string operation)
        {
            FileLabel.Text = IsOpen ? Path.GetFileName(_trackerFile) : string.Empty;
            TimeLabel.Text = $"{operation}: session {DoSessionTimeToStr(true)}, total {DoTotalTimeToStr(true)}";
            UserList.ItemsSource = _users.Select(u => $"{u.mUserName}  {u.mDateTime}  {u.mOperation}  {TimeToStr(u.mTotalSeconds, true)}").ToList();
        }

        private void CloseBtnClick(object sender, RoutedEventArgs e)
        {
            // Hiding keeps the tracker and its session running.
            Hide();
        }
    }
}
