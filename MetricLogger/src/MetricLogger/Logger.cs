/*
 * Uploads cached metric files to an Azure table and then removes them. On construction the logger
 * reads its settings, makes sure the cache folder under common application data exists, and sends
 * every file already there that has the configured extension. It then watches the folder so that
 * each later write triggers another full scan. Each file is read as Base64 text, decoded to UTF-8
 * XML, deserialized into a MetricEntity, given partition and row keys, inserted and deleted. A
 * file that fails at any stage is stored raw as an "Invalid Metric" entry, and the scan stops
 * there.
 */
using System;
using System.Linq;
using System.Text;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Table;

namespace MetricLogger
{
    public class Logger
    {
        private string sAppDataSyrolioFolder;
        private string sLogFileExtension;
        private string sAzureTableName;
        private string sAzureConnectionString;
        private string sFolder;

        /// <summary>
        /// Appended to row keys so that metrics with the same date, host and license still get
        /// distinct keys within one process. It starts at zero for each instance.
        /// </summary>
        private int iMetricCounter;
        /// <summary>
        /// This is static, so every Logger instance shares one watcher, and a later constructor
        /// replaces the watcher an earlier one created.
        /// </summary>
        private static FileSystemWatcher fileWatcher = null;
        private CloudStorageAccount storageAccount;
        private CloudTableClient tableClient;
        private CloudTable metricTable;

        public Logger()
        {
            // GetConfig must run first because it fills sFolder and the table reference that every
            // later step uses.
            GetConfig();

            if (!Directory.Exists(sFolder))
            {
                Directory.CreateDirectory(sFolder);
            } 

            iMetricCounter = 0;
            // Files left from earlier runs are sent before watching starts. A file written between
            // this scan and the watcher start is only sent when a later change triggers another
            // scan.
            LogMetrics(GetDirFileList());
            InitFileWatcher(sFolder);
        }

        private void GetConfig()
        {
            sAzureConnectionString = "DefaultEndpointsProtocol=https;AccountName=<account-name>;AccountKey=<account-key>;EndpointSuffix=core.windows.net";
            // An app setting, when present, replaces the built-in connection string.
            sAzureConnectionString = ConfigurationManager.AppSettings["MetricStorageConnectionString"] ?? sAzureConnectionString;
            sAzureTableName = "metrics";

            sAppDataSyrolioFolder = ConfigurationManager.AppSettings["AppDataMetricCacheFolder"];
            sLogFileExtension = ConfigurationManager.AppSettings["LogFileExtension"];

            sFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            sFolder = Path.Combine(sFolder, sAppDataSyrolioFolder);

            // Parse throws on a malformed string, so a bad setting fails the constructor before
            // any file is touched.
            storageAccount = CloudStorageAccount.Parse(sAzureConnectionString);
            tableClient = storageAccount.CreateCloudTableClient();
            metricTable = tableClient.GetTableReference(sAzureTableName);
        }

        private void InitFileWatcher(string aFolder)
        {
            fileWatcher = new FileSystemWatcher(aFolder, "*." + sLogFileExtension);
            // Only last-write changes are reported, and each one rescans the whole folder rather
            // than handling just the changed file.
            fileWatcher.NotifyFilter = NotifyFilters.LastWrite;
            fileWatcher.Changed += OnChanged;
            fileWatcher.EnableRaisingEvents = true;
        }

        private void OnChanged(Object source, FileSystemEventArgs e)
        {
            // Events are off during the scan so that changes made while files are read and deleted
            // do not start overlapping scans. Changes in that window are not queued.
            fileWatcher.EnableRaisingEvents = false; 
            LogMetrics(GetDirFileList());
            fileWatcher.EnableRaisingEvents = true;
        }

        private string[] GetDirFileList()
        {
            // Subfolders are searched too, and the returned paths include sFolder, so they are
            // full paths.
            string[] fileArray = Directory.GetFiles(sFolder, "*." + sLogFileExtension, SearchOption.AllDirectories).ToArray();

            return fileArray;
        }

        private string GetXmlFromFile(string aFilename)
        {
            StreamReader sr = new StreamReader(aFilename);
            try
            {
                // The whole file must be one Base64 string. A FormatException here propagates to
                // LogMetrics, which records the file as invalid.
                byte[] data = Convert.FromBase64String(sr.ReadToEnd());
                return Encoding.UTF8.GetString(data);
            }
            finally
            {
                sr.Dispose();
            }
        }

        private MetricEntity InsertMetric(CloudTable aTable, MetricEntity aMetric)
        {
            try
            {
                // Create the TableOperation that inserts the metric entity.
                TableOperation operation = TableOperation.Insert(aMetric);
                TableResult metricResult = aTable.Execute(operation);

                return metricResult.Result as MetricEntity;
            }
            catch (StorageException e)
            {
                // A status code of zero means no HTTP response arrived. FailFast ends the process
                // at once, without running outer catch or finally blocks.
                if (e.RequestInformation.HttpStatusCode == 0)
                {
                    // This happens if the PC cannot resolve the hostname
                    Environment.FailFast("Process terminated, Host not found.");
                }

                // Any other storage failure is rethrown so that LogMetrics records the file as
                // invalid.
                throw;
            }
        }

        public static string ToAzureKeyString(string str)
        {
            var sb = new StringBuilder();
            // Drops slash, backslash, hash, question mark and every control character, which table
            // keys cannot hold. For example, "a/b#c" followed by a tab becomes "abc".
            foreach (var c in str
                .Where(c => c != '/' && c != '\\' && c != '#' && c != '?' && !Char.IsControl(c)))
                sb.Append(c);
            return sb.ToString();
        }

        private void LogBadMetric(string aDataPrefix, string aFileName)
        {
            // Every failure, including the insert, is swallowed so that recording a bad file never
            // throws back into LogMetrics.
            try
            {
                // aFileName is already a full path, so Path.Combine returns it unchanged.
                StreamReader sr = new StreamReader(Path.Combine(sFolder, aFileName));
                string sFileData = sr.ReadToEnd();
                sr.Dispose();

                try
                {
                    // If the delete throws an IOException, that is ignored and the file stays on
                    // disk for the next scan.
                    File.Delete(Path.Combine(sFolder, aFileName));
                }
                catch (IOException)
                {
                }

                MetricEntity mInvalidMetric = new MetricEntity
                {
                    MetricDate = DateTime.UtcNow,
                    MetricType = "0",
                    MetricName = "Invalid Metric",
                    MetricData = aDataPrefix + " " + sFileData,
                    LicenseInfo = "",
                    HostName = "",
                    Build = "",
                    DialogType = "None"
                };

                //Set the Azure Table keys
                String sMetricCounter = System.Guid.NewGuid().ToString();
                // A fresh GUID row key keeps each invalid entry distinct within the single
                // "Invalid Metric" partition.
                String sPartitionKey = mInvalidMetric.MetricName;
                mInvalidMetric.SetKeys(ToAzureKeyString(sPartitionKey), ToAzureKeyString(sMetricCounter));
                TableOperation operation = TableOperation.Insert(mInvalidMetric);
                metricTable.Execute(operation);
            }
            catch (Exception)
            {
                //Do nothing.
            }
        }

        private void LogMetrics(string[] afileArray)
        {
            XmlSerializer ser = new XmlSerializer(typeof(MetricEntity));

            for (int i = 0; i < afileArray.Length; i++)
            {
                try
                {
                    string sPath = Path.Combine(sFolder, afileArray[i]);
                    MetricEntity mMetric = new MetricEntity();
                    string sXmlMetricString = "";

                    try
                    {
                        sXmlMetricString = GetXmlFromFile(sPath);
                    }
                    catch (Exception e)
                    {
                        LogBadMetric("Error in Base64 Decoding: " + e.Message, afileArray[i]);
                        // The break ends the whole loop, so files after a failing one wait for the
                        // next scan.
                        break;
                    }

                    try
                    {
                        StringReader stringReader = new StringReader(sXmlMetricString);
                        // The XML root element must be MetricEntity, with child elements matching
                        // its properties.
                        mMetric = (MetricEntity)ser.Deserialize(stringReader);
                        stringReader.Dispose();
                    }
                    catch (Exception e)
                    {
                        LogBadMetric("Error in Metric Deserialization: " + e.Message, afileArray[i]);
                        break;
                    }

                    //Set the Azure Table keys
                    string sPartitionKey = mMetric.MetricName;
                    // The counter is incremented before the insert, so a failed insert still uses
                    // up a value.
                    this.iMetricCounter++;

                    // The row key is the date as day, month, four-digit year, 24-hour time and
                    // milliseconds, followed by host, license, a hyphen and the counter. For
                    // example, host "pc1", license "L9" and counter 3 end the key with "pc1L9-3".
                    string sMetricCounter = mMetric.MetricDate.ToString("ddMMyyyyHHmmssfff") + mMetric.HostName + mMetric.LicenseInfo + "-" + this.iMetricCounter.ToString();
                    mMetric.SetKeys(ToAzureKeyString(sPartitionKey), ToAzureKeyString(sMetricCounter));

                    try
                    {
                        mMetric = InsertMetric(metricTable, mMetric);
                    }
                    catch (Exception e)
                    {
                        LogBadMetric("Unable to insert metric: " + e.Message, afileArray[i]);
                        break;
                    }

                    //Delete the metric cache file.
                    try
                    {
                        // The delete runs only after a successful insert. If it fails, the metric
                        // is already stored, and LogBadMetric also stores the raw file and tries
                        // the delete again.
                        File.Delete(sPath);
                    }
                    catch (Exception e)
                    {
                        LogBadMetric("Unable to Delete Metric Cache File: " + e.Message, afileArray[i]);
                        break;
                    }

                }
                catch (Exception e)
                {
                    LogBadMetric("Unhandled Exception while sending metric: " + e.Message, afileArray[i]);
                    break;
                }
            }
        } 
    }
}
