/*
 * Wraps a single regular-expression test. Callers set RegEx, Subject and Options, call Match to
 * compile and test, then call MatchedOffset for the position of the first match.
 */
using System.Text.RegularExpressions;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class IspirerRegex
    {
        public Regex act{ get; set; }
        public Match m { get; set; }
        public string Subject { get; set; }
        public string RegEx { get; set; }
        public IspirerRegexOptions Options { get; set; }
        public RegexState State { get; set; }
        public bool Match()
        {
            act = new Regex(RegEx, Options.Value);
            return (act.IsMatch(Subject));
        }
        /// <summary>
        /// Relies on act, which only Match builds, so calling this first throws
        /// NullReferenceException; the match is recomputed on each call.
        /// </summary>
        public int MatchedOffset()
        {
            m = act.Match(Subject);
            return (m.Index);
        }
        public IspirerRegex()
        {
            State = RegexState.preNotBOL | RegexState.preNotEOL | RegexState.preNotEmpty;
            Options = new IspirerRegexOptions();
        }
        /// <summary>
        /// The values are distinct bits, so the constructor combines them with OR.
        /// </summary>
        public enum RegexState
        {
            preNotBOL = 1,
            preNotEOL = 2,
            preNotEmpty = 4
        }
    }
    public class IspirerRegexOptions
    {
        public RegexOptions Value { get; set; }
        public IspirerRegexOptions()
        {
            Value = RegexOptions.None;
        }
    }
}
