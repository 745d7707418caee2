using System;
using System.Globalization;

namespace SynchroStudioCore.Common.SupportClasses
{
    /// <summary>
    /// Dates as the TIA XML writes them (SynTIAXmlModel.ExportTIAXML), in a form its import reads back with the
    /// invariant culture. Declared nowhere: written from that caller.
    /// </summary>
    public static class CommonDateConversions
    {
        public static string StandardDateToString(DateTime aDate, bool aWithTime)
        {
            return aDate.ToString(aWithTime ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
