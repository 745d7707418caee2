/*
 * Packs error details into one delimited message string and sends every exception handed to
 * MainAppExceptionHandler through a single handler that logs it. The handler unwraps to the
 * innermost exception. If that message starts with the packed header, the handler parses the
 * key/value set and passes it to DoHandleException, which writes to the exception log file,
 * log4net, the metric log and the error log form. Any other exception is first packed by
 * PrepareAndRaiseException, which calls the handler again, so the second pass takes the parsed
 * branch. ExceptionLevelFromString reads back the level strings that ExceptionLevelToString
 * writes.
 */
using System;
using AdditionalClasses;
using log4net;
using SynchroATMSInt;
using System.Reflection;
using MetricLogging;
using ErrorLogFrm;
using CommonConstants;
using System.Windows;
using CommonExceptionsFrm;
using static AdditionalClasses.StringExtentions;
using static ErrorLogFrm.ErrorLogFrmUnit;
using static CommonConstants.CommonConstantsUnit;
using static MetricLogging.MetricLoggingUnit;

namespace CommonExceptionsUnit
{
    public class CommonExceptionsUnitUnit
    {
        /// <summary>
        /// Marks the start of a packed message; the handler checks for it to tell packed messages
        /// from ordinary ones.
        /// </summary>
        public static readonly string ExceptionHeader = "PreparedException";
        /// <summary>
        /// Packed layout: the header, then a (char)6 after it and after each |Key(char)8Value|
        /// pair. The handler gives the parser the same three characters.
        /// </summary>
        public static readonly char ExceptionSetDelimiter = (char)6;
        public static readonly char ExceptionKVDelimiter = (char)8;
        public static readonly char ExceptionQuoteChar = '|';
        public static readonly string ExceptionModuleKey = "Module";
        public static readonly string ExceptionMethodKey = "ObjectMethod";
        public static readonly string ExceptionLevelKey = "Level";
        public static readonly string ExceptionMessageKey = "Message";
        /// <summary>
        /// Set to true by each call of MainAppExceptionHandler and never reset in this class.
        /// </summary>
        public static bool ExceptionThrown { get; set; } = false;

        /// <summary>
        /// A level not covered by the switch returns an empty string, which
        /// ExceptionLevelFromString reads back as elTerminate.
        /// </summary>
        public static string ExceptionLevelToString( TExceptionLevel aExceptionLevel )
        {
            string result = string.Empty;

            switch (aExceptionLevel) {
                case TExceptionLevel.elTerminate:
                {
                    result = "Terminate";
                    break;
                }
                case TExceptionLevel.elCritical:
                {
                    result = "Critical";
                    break;
                }
                case TExceptionLevel.elError:
                {
                    result = "Error";
                    break;
                }
                case TExceptionLevel.elLogOnly:
                {
                    result = "LogOnly";
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other text, including empty or null, yields
        /// elTerminate.
        /// </summary>
        public static TExceptionLevel ExceptionLevelFromString( string aExceptionLevel )
        {
            TExceptionLevel result = TExceptionLevel.elTerminate;

            if (aExceptionLevel == "Terminate")
            {
                result = TExceptionLevel.elTerminate;
            }
            else if (aExceptionLevel == "Critical")
            {
                result = TExceptionLevel.elCritical;
            }
            else if (aExceptionLevel == "Error")
            {
                result = TExceptionLevel.elError;
            }
            else if (aExceptionLevel == "LogOnly")
            {
                result = TExceptionLevel.elLogOnly;
            }
            else
            {
                result = TExceptionLevel.elTerminate;
            }

            return result;
        }

        private delegate string PackException_AddKV (
            string aPreparedException
            , string aKey
            , string aValue
        );

        /// <summary>
        /// Example: PackException("Boom", "Foo.Bar") gives PreparedException, (char)6, then
        /// |Module(char)8Main|, |ObjectMethod(char)8Foo.Bar|, |Level(char)8Critical| and
        /// |Message(char)8Boom|, each followed by (char)6.
        /// </summary>
        public static string PackException (
            string aExceptionMessage,
            string ObjectMethodName,
            TExceptionLevel aExceptionLevel = TExceptionLevel.elCritical,
            string aModule = "Main"
        )
        {
            string sPreparedException = string.Empty;

            PackException_AddKV packAdd = (string aPreparedException, string aKey, string aValue) =>
            {
                // Encloses each pair in the quote char and follows it with the set delimiter,
                // matching the Delimiter, NameValueSeparator and QuoteChar the handler sets on
                // TStringList.
                return aPreparedException + ExceptionQuoteChar.ToString() + aKey + ExceptionKVDelimiter.ToString() + aValue + ExceptionQuoteChar.ToString() + ExceptionSetDelimiter.ToString();
            };

            sPreparedException = ExceptionHeader + ExceptionSetDelimiter.ToString();
            sPreparedException = packAdd(sPreparedException, ExceptionModuleKey, aModule);
            sPreparedException = packAdd(sPreparedException, ExceptionMethodKey, ObjectMethodName);
            sPreparedException = packAdd(sPreparedException, ExceptionLevelKey, ExceptionLevelToString(aExceptionLevel));
            sPreparedException = packAdd(sPreparedException, ExceptionMessageKey, aExceptionMessage);

            return sPreparedException;
        }

        public static void PrepareAndRaiseException (
            string aExceptionMessage,
            string ObjectMethodName,
            TExceptionLevel aExceptionLevel = TExceptionLevel.elCritical,
            string aModule = "Main"
        )
        {
            string sNewExceptionMessage = PackException(aExceptionMessage, ObjectMethodName, aExceptionLevel, aModule);

            // Dispatcher.Invoke runs the handler synchronously on the main form's thread, so a
            // caller on a worker thread waits until the exception has been handled.
            CommonConstants.CommonConstantsUnit.MainView.GetForm().Dispatcher.Invoke( () =>
            {
                MainAppExceptionHandler(
                    null,
                    new Exception( sNewExceptionMessage )
                );
            } );
        }

        public static void MainAppExceptionHandler (
            object Sender,
            Exception E
        )
        {
            string sMessage = string.Empty;
            string sCallStack = string.Empty;
            Type oExceptionClass = null;
            string sModString = string.Empty;
            TStrings exceptKVs = new TStrings();
            TExceptionLevel exceptionLevel = TExceptionLevel.elTerminate;

            ExceptionThrown = true;

            // Only the innermost message is examined, so a packed message is still recognised when
            // other exceptions wrap it.
            while (E.InnerException != null)
            {
                E = E.InnerException;
            }

            sMessage = E.Message;

            if (sMessage.SafeSubstring(0, ExceptionHeader.Length) == ExceptionHeader)
            {
                // The header is 17 characters long and index 17 holds the (char)6 after it, so
                // reading from index 18 starts at the first quoted pair.
                sCallStack = sMessage.SafeSubstring(ExceptionHeader.Length + 2 - 1, sMessage.Length);

                exceptKVs = new TStringList();
                try
                {
                    exceptKVs.Delimiter = ExceptionSetDelimiter;
                    exceptKVs.NameValueSeparator = ExceptionKVDelimiter;
                    exceptKVs.QuoteChar = ExceptionQuoteChar;

                    exceptKVs.DelimitedText = sCallStack;

                    // A message that begins with "Error:" overrides the packed level with elError,
                    // whatever level was packed.
                    if (exceptKVs.Values[ExceptionMessageKey].SafeSubstring(0,6) == "Error:")
                    {
                        exceptKVs.Values[ExceptionLevelKey] = ExceptionLevelToString(TExceptionLevel.elError);
                    }
                    // The level text goes back through ExceptionLevelFromString, so an
                    // unrecognised level becomes elTerminate.
                    DoHandleException(exceptKVs.Values[ExceptionMessageKey], exceptKVs.Values[ExceptionMethodKey], exceptKVs.Values[ExceptionModuleKey], ExceptionLevelFromString(exceptKVs.Values[ExceptionLevelKey]));
                }
                finally
                {
                    exceptKVs = null;
                }
            }
            else
            {
                // For an exception that is not packed, the class declaring the throwing method,
                // plus its base class, take the place of the method name, e.g. "Unhandled. Class:
                // Foo Parent: Object".
                oExceptionClass = E.TargetSite.DeclaringType;
                sModString = "Unhandled. Class: " + oExceptionClass.Name;
                if (oExceptionClass.BaseType != null)
                {
                    sModString = sModString + " Parent: " + oExceptionClass.BaseType.Name;
                }
                // A message that starts with "Error:" becomes elError; anything else becomes
                // elTerminate rather than the elCritical default.
                if (sMessage.SafeSubstring(0,6) == "Error:")
                {
                    exceptionLevel = TExceptionLevel.elError;
                }
                else
                {
                    exceptionLevel = TExceptionLevel.elTerminate;
                }

                // Re-enters this handler with a packed message under module "Main", and that
                // second call takes the parsed branch above.
                PrepareAndRaiseException(sMessage, sModString, exceptionLevel);
            }
        }

        /// <summary>
        /// Stamps the exception with the current local time and sends it to four sinks in order:
        /// the exception log file, log4net, the metric log (with the level as text), and the error
        /// log form under aModule.
        /// </summary>
        public static void DoHandleException(
            string aExceptionMessage,
            string aObjectMethod,
            string aModule,
            TExceptionLevel aExceptionLevel = TExceptionLevel.elCritical
        )
        {
            TSynchroException synchroException;

            synchroException = new TSynchroException();
            synchroException.dtExceptionDateTime = DateTime.Now;
            synchroException.sExceptionMessage = aExceptionMessage;
            synchroException.sObjectMethod = aObjectMethod;

            TExceptionHandler exceptionHandler = new TExceptionHandler();

            try
            {
                exceptionHandler.DoAddExceptionToLog( synchroException );
                // The logger is named after this class, so every entry written here shares one
                // log4net category.
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                log.Error(aExceptionMessage);
                DoLogMetric (TMetricType.mtException, aObjectMethod, aExceptionMessage, ExceptionLevelToString( aExceptionLevel ) );

                if (aExceptionLevel == TExceptionLevel.elError)
                {
                ErrorLogFrmUnit.AddError(aModule, aExceptionMessage);
                }
                else
                {
                    ErrorLogFrmUnit.AddError(aModule, aExceptionMessage);
                }
            }
            finally
            {
                exceptionHandler = null;
            }
        }
    }
}
