using System.Collections.Generic;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.ProgressInfo
{
    // What a long calculation (the optimizers run in a BackgroundWorker) reports to the progress window as the
    // ReportProgress user state: a list of arguments, each one telling the window what to change.
    public class ProgressInfo
    {
        /// <summary>
        /// The property is read-only, but the list itself is not. Items added later reach whoever
        /// holds this object.
        /// </summary>
        public List<object> Arguments { get; } = new List<object>();

        /// <summary>
        /// With no arguments the list is empty. Passing a null array makes AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public ProgressInfo(params object[] arguments)
        {
            Arguments.AddRange(arguments);
        }
    }

    // A delay score: the best of the whole run so far, or the score of the optimization just done (the window
    // shows the lowest).
    public class DelayInfo
    {
        public DelayInfoType Type { get; }
        public int Delay { get; }

        public DelayInfo(DelayInfoType type, int delay)
        {
            Type = type;
            Delay = delay;
        }
    }

    // The percentage of a progress bar (0: the overall one, 1: the inner one).
    public class PercentInfo
    {
        public int ProgressBarIndex { get; }
        public int Percent { get; }

        /// <summary>
        /// The index and percent are not range-checked here and are passed on as given.
        /// </summary>
        public PercentInfo(int progressBarIndex, int percent)
        {
            ProgressBarIndex = progressBarIndex;
            Percent = percent;
        }
    }

    // The text of one of the window's labels (0..3).
    public class LabelInfo
    {
        public int LabelIndex { get; }
        public string Text { get; }

        /// <summary>
        /// The index is not checked here. The window's labels run from 0 to 3.
        /// </summary>
        public LabelInfo(int labelIndex, string text)
        {
            LabelIndex = labelIndex;
            Text = text;
        }
    }

    // The window's title; with ReplaceTitleIfEmpty only when the window has none yet.
    public class TitleInfo
    {
        public string Title { get; }
        public bool ReplaceTitleIfEmpty { get; }

        /// <summary>
        /// Left false, the title replaces whatever the window already shows.
        /// </summary>
        public TitleInfo(string title, bool replaceTitleIfEmpty = false)
        {
            Title = title;
            ReplaceTitleIfEmpty = replaceTitleIfEmpty;
        }
    }

    // How many progress bars the window shows (1 or 2).
    public class ProgressBarNumbersInfo
    {
        public int NumberOfProgressBars { get; }

        /// <summary>
        /// The number is not checked here. The window expects 1 or 2.
        /// </summary>
        public ProgressBarNumbersInfo(int numberOfProgressBars)
        {
            NumberOfProgressBars = numberOfProgressBars;
        }
    }
}
