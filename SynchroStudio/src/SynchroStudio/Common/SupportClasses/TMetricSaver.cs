/*
 * Records usage metrics as cache files. DoLogMetric builds a TMetric, renders it as an XML
 * fragment, wraps it in XMlHeader and XMLFooter, and writes the text Base64-encoded to a new file
 * in the metric cache folder. Product name, folder, key and cache path live in static fields that
 * only the first three-argument construction sets, so every instance shares them. Logging runs
 * only while MetricLoggingUnit.bMetricsEnabled is true. That same construction turns the flag off
 * when the cache already holds more than METRIC_FILE_LIMIT files.
 */
using System;
using System.IO;
using System.Reflection;
using System.Web;
using log4net;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;

namespace SynchroStudio.Common.SupportClasses
{
    public class TMetricSaver : IMetricLogger
    {
        public static readonly string XMlHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><MetricEntity>";
        public static readonly string XMLFooter = "</MetricEntity>";
        /// <summary>
        /// Non-null after the first three-argument construction, which keeps later constructions
        /// from resetting the static settings.
        /// </summary>
        internal static TMetricSaver _instance;
        internal static string productName = string.Empty;
        internal static string productFolder = string.Empty;
        internal static string metricCachePath = string.Empty;
        internal static string productKey = string.Empty;

        public TMetricSaver()
        {
        }

        public static int GetTimeZoneOffset()
        {
            // Truncates toward zero, so an offset of +5:30 gives 5 and -3:30 gives -3.
            return ((int)Math.Truncate(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours)) ;
        }

        /// <summary>
        /// The metric type enum maps to the strings "0" and "1". Any other value leaves MetricType
        /// as the new TMetric has it. The license key comes from the session's project model, which
        /// creates and initialises that model if it is not yet set up.
        /// </summary>
        public TMetric GetNewMetric(TMetricType aMetricType, string aMetricDialogType, string aMetricName, string aMetricData)
        {
            TMetric rResult;
            rResult = new TMetric();

            // Get computer name method
            GetNewMetric_DoGetComputerName getComputerName = delegate
            {
                return Environment.MachineName;
            };

            // GetWindowsUsername method
            GetNewMetric_DOGetWindowsUserName getWindowsUserName = delegate
            {
                return Environment.UserName;
            };

            // Set the current date and time;
            rResult.MetricDate = DateTime.Now;

            // Set metric data
            rResult.MetricName = aMetricName;
            rResult.MetricData = aMetricData;
            rResult.DialogType = aMetricDialogType;

            // Set the metric type
            if (aMetricType == TMetricType.CMetric)
            {
                rResult.MetricType = "0";
            }
            else if (aMetricType == TMetricType.COperation)
            {
                rResult.MetricType = "1";
            }

            // Set license info and produce data
            rResult.ProductName = productName;
            rResult.LicenseInfo = SynchroDesktopSession.ProjectModel.UserSettings.GetLicenseKey(productKey);
            rResult.Hostname = getComputerName() + "\\" + getWindowsUserName();
            // Joins the four version parts with dots in major.minor.revision.build order.
            rResult.Build = Convert.ToString(CommonVersionInfo.MAJOR_VERSION) + '.' +
                            Convert.ToString(CommonVersionInfo.MINOR_VERSION) + '.' +
                            Convert.ToString(CommonVersionInfo.REVISION_NUMBER) + '.' +
                            Convert.ToString(CommonVersionInfo.BUILD_NUMBER);

            return rResult;
        }

        private delegate string GetNewMetric_DOGetWindowsUserName();

        private delegate string GetNewMetric_DoGetComputerName();

        /// <summary>
        /// Returns after an info log when no cache path was set, for example when the constructor
        /// found no common documents folder.
        /// </summary>
        public void DoCacheMetric(string aMetricXML)
        {
            if (String.IsNullOrEmpty(metricCachePath))
            {
                var logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
                logger.Info("TMetricSaver - metricCachePath is null or empty");
                return;
            }   
            
            if (!Directory.Exists(metricCachePath))
            {
                // The trailing backslash is trimmed only for the directory creation. The path
                // itself keeps it so the file name can be appended directly.
                Directory.CreateDirectory(metricCachePath[metricCachePath.Length - 1] == '\\' ? metricCachePath.Substring(0, metricCachePath.Length - 1) : metricCachePath);
            }

            var stringList = new TStringList();
            try
            {
                // The XML is stored as Base64 of its UTF-8 bytes, not as plain text.
                stringList.Text = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(aMetricXML));
                var guid = Guid.NewGuid();
                // The "B" format wraps the GUID in braces, so every call writes its own "{…}.l"
                // file. Any I/O exception reaches the caller, because the finally only drops the
                // reference.
                stringList.SaveToFile(metricCachePath + guid.ToString("B") + ".l");

            }
            finally
            {
                stringList = null;
            }
        }

        /// <summary>
        /// Produces only the inner elements; DoLogMetric adds the header and footer. The timestamp
        /// is taken when this runs, in the form yyyy-MM-ddTHH:mm:ss.fff followed by the local
        /// offset such as -07:00, not from aMetric.MetricDate. Single quotes become double quotes
        /// in the type, name and data. The name, data, host name and dialog type are HTML-encoded,
        /// while the product name, license info and build are inserted unchanged.
        /// </summary>
        public string GetMetricAsXML(TMetric aMetric)
        {
            var strn = string.Empty;
            var timeZone = string.Empty;

            //Find the utc time offset. eg (-7.000:00)
            timeZone =  DateTime.Now.ToString("zzz");

            // Append product name
            strn = strn + "<ProductName>" + aMetric.ProductName + "</ProductName>";

            // Append metric type
            strn = strn + "<MetricType>" + StringExtentions.StringReplace(aMetric.MetricType, "'", "\"", ReplaceFlags.rfReplaceAll) + "</MetricType>";

            // Append metric date
            strn = strn + "<MetricDate>" + DateTime.Now.ToString("yyyy-MM-dd") + "T" + DateTime.Now.ToString("HH:mm:ss.fff") + timeZone + "</MetricDate>";

            // Append metric name
            strn = strn + "<MetricName>" + HttpUtility.HtmlEncode(StringExtentions.StringReplace(aMetric.MetricName, "'", "\"", ReplaceFlags.rfReplaceAll)) + "</MetricName>";

            // Append Metric data
            strn = strn + "<MetricData>" + HttpUtility.HtmlEncode(StringExtentions.StringReplace(aMetric.MetricData, "'", "\"", ReplaceFlags.rfReplaceAll)) + "</MetricData>";

            // Append license info
            strn = strn + "<LicenseInfo>" + aMetric.LicenseInfo + "</LicenseInfo>";

            // Append host name
            strn = strn + "<HostName>" + HttpUtility.HtmlEncode(aMetric.Hostname) + "</HostName>";

            // Append build
            strn = strn + "<Build>" + aMetric.Build + "</Build>";

            // Append Metric type for client usage logging.
            strn = strn + "<DialogType>" + HttpUtility.HtmlEncode(aMetric.DialogType) + "</DialogType>";

            return strn;
        }

        /// <summary>
        /// On the first call only, stores the product settings and builds the cache path as the
        /// common documents folder, the product folder and METRIC_CACHE_FOLDER. Each part is joined
        /// by exactly one backslash, and the path ends in a backslash. If the documents folder is
        /// empty, it logs and returns with the cache path unset, so DoCacheMetric does nothing.
        /// </summary>
        public TMetricSaver(string aProductName, string aProductFolder, string aProductKey)
        {
            if (_instance == null)
            {
                _instance = new TMetricSaver();

                productFolder = aProductFolder;
                productName = aProductName;
                productKey = aProductKey;

                // Set metric cache path
                var commonAppDataFolder = CommonFolders.TWCommonDocumentsFolder();
                if (String.IsNullOrEmpty(commonAppDataFolder))
                {
                    var logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
                    logger.Info("TMetricSaver - Missing the Common App Data Folder");
                    return;   
                }

                metricCachePath = commonAppDataFolder[commonAppDataFolder.Length - 1] == '\\' ? commonAppDataFolder : commonAppDataFolder + '\\';
                metricCachePath = metricCachePath + (productFolder[productFolder.Length - 1] == '\\' ?
                    productFolder : productFolder + '\\') + CommonConstants.METRIC_CACHE_FOLDER;
                metricCachePath = metricCachePath[metricCachePath.Length - 1] == '\\' ? metricCachePath : metricCachePath + '\\';

                // Check to see if there are too many metrics... If there are, then we want to disable metrics.
                try
                {
                    // Errors while counting files are swallowed, which leaves metrics enabled.
                    if (FileOperationsUnit.CountFilesInFolder(metricCachePath) > CommonConstants.METRIC_FILE_LIMIT)
                    {
                        MetricLoggingUnit.bMetricsEnabled = false;
                    }
                }
                catch (Exception)
                {
                    // Metric logging is not crashable code, so fail silently.
                }
            }
        }

        /// <summary>
        /// Does nothing while metrics are disabled. Otherwise it builds, serializes and caches one
        /// metric per call.
        /// </summary>
        public void DoLogMetric(TMetricType aMetricType, string aMetricName, string aMetricData, string aMetricDialogType = "None")
        {
            if (MetricLoggingUnit.bMetricsEnabled)
            {
                var metric = GetNewMetric(aMetricType, aMetricDialogType, aMetricName, aMetricData);
                var strMetricXML = GetMetricAsXML(metric);
                DoCacheMetric(XMlHeader + strMetricXML + XMLFooter);
            }
        }
    }
}
