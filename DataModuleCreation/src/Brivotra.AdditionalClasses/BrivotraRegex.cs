using System.Text.RegularExpressions;

namespace AdditionalClasses
{
    public class BrivotraRegexOptions
    {
        public RegexOptions Value { get; set; }
        public BrivotraRegexOptions()
        {
            Value = RegexOptions.None;
        }
    }
    public class BrivotraRegex
    {
        public Regex act { get; set; }
        public Match m { get; set; }
        public string Subject { get; set; }
        public string RegEx { get; set; }
        public BrivotraRegexOptions Options { get; set; }
        public RegexState State { get; set; }
        public BrivotraRegex()
        {
            State = RegexState.preNotBOL | RegexState.preNotEOL | RegexState.preNotEmpty;
            Options = new BrivotraRegexOptions();
        }

        public bool Match()
        {
            act = new Regex(RegEx, Options.Value);
            return act.IsMatch(Subject);
        }

        public int MatchedOffset()
        {
            m = act.Match(Subject);
            return m.Index;
        }
        
        public enum RegexState
        {
            preNotBOL = 0x1,
            preNotEOL = 0x2,
            preNotEmpty = 0x4
        }
    }
}
