using log4net;
using log4net.Core;
using log4net.Repository.Hierarchy;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// The logger of objects made without logging (SynProject, MainUndoRedoManager, UndoRedoHelper: `!(log is
    /// NullLogger)` tells whether the owner logs): a log4net logger in a repository of its own whose threshold is Off,
    /// so nothing it is given is written.
    /// </summary>
    public sealed class NullLogger : LogImpl
    {
        public static readonly NullLogger Instance = new NullLogger();

        private NullLogger() : base(CreateLogger())
        {
        }

        private static ILogger CreateLogger()
        {
            // The logger gets a repository of its own so that the Off threshold does not affect
            // the application's loggers. This runs only once, because the single Instance is the
            // only caller.
            var repository = (Hierarchy)LogManager.CreateRepository(typeof(NullLogger).FullName);
            repository.Threshold = Level.Off;
            return repository.GetLogger(nameof(NullLogger));
        }
    }
}
