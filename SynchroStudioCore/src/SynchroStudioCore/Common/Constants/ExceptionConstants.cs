/*
 * Names the header, delimiters, quote character and keys of a key-value text form for a prepared
 * exception.
 */
namespace SynchroStudioCore.Common.Constants
{
    public class ExceptionConstants
    {
        public static readonly string ExceptionHeader = "PreparedException";
        /// <summary>
        /// Two distinct non-printing characters separate the entries and split each key from its
        /// value.
        /// </summary>
        public static readonly char ExceptionSetDelimiter = '\x0006';
        public static readonly char ExceptionKVDelimiter = '\x0008';
        public static readonly char ExceptionQuoteChar = '|';
        public static readonly string ExceptionModuleKey = "Module";
        public static readonly string ExceptionMethodKey = "ObjectMethod";
        public static readonly string ExceptionLevelKey = "Level";
        public static readonly string ExceptionMessageKey = "Message";
    }
}
