/*
 * Writes exception records to a size-capped text log in the log folder and can show a record in a
 * modal exception form. DoAddExceptionToLog loads the existing log into slLogFile, appends one
 * delimited line, drops the oldest lines until the text fits EXCEPTION_LOG_MAX_SIZE, and saves.
 * The list is rebuilt on every call and cleared afterwards, so nothing is kept between calls.
 * DoShowExceptionWindow fills the form's detail memo from the same record and shows the form for
 * every level except elLogOnly and elError.
 */
using AdditionalClasses;
using CommonConstants;
using System;
using System.IO;
using System.Windows;
using CommonExceptionsFrm;
using ErrorLogFrm;
using MetricLogging;
using log4net;
using static CommonConstants.CommonConstantsUnit;
using static ErrorLogFrm.ErrorLogFrmUnit;
using static MetricLogging.MetricLoggingUnit;
using static System.IO.Path;
using static System.IO.Directory;
using static CommonExceptionsUnit.CommonExceptionsUnitUnit;
using static AdditionalClasses.StringExtentions;

namespace CommonExceptionsUnit
{
    public class TExceptionHandler
    {
        internal TStrings slLogFile = new TStrings();

        public TExceptionHandler()
        {
        }

        /// <summary>
        /// Removes lines from the front, the oldest entries, while the list's Text is longer than
        /// the limit; a single line longer than the limit leaves the list empty.
        /// </summary>
        void DoTrimLogToSpecifiedSize(ref TStrings slLogFile)
        {
            while (slLogFile.Text.Length > CommonConstants.CommonConstantsUnit.EXCEPTION_LOG_MAX_SIZE)
            {
                slLogFile.RemoveAt(0);
            }
        }

        /// <summary>
        /// Month/day/year, then hours, minutes and seconds on a 12-hour clock; the / and :
        /// separators follow the current culture.
        /// </summary>
        string DoGetLogDateString(DateTime aDateTime)
        {
            return aDateTime.ToString("MM/dd/yyyy hh:mm:ss");
        }

        public void DoShowExceptionWindow(
            TSynchroException aSynchroException,
            TExceptionLevel aExceptionLevel = TExceptionLevel.elCritical
        )
        {
            // elLogOnly and elError return without showing anything; every other level opens the
            // form.
            if (aExceptionLevel != TExceptionLevel.elLogOnly && aExceptionLevel != TExceptionLevel.elError)
            {
                CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm = new TfrmExceptionForm();
                try
                {
                    // Critical replaces the form's message with a generic one, blanks the second
                    // label and hides the exit button; other levels keep the form's own texts and
                    // its exit button.
                    if (aExceptionLevel == TExceptionLevel.elCritical)
                    {
                        CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.lblExceptionMessage.Content = "An unexpected error has occured.";
                        CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.cxLabel1.Content = string.Empty;
                        CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.btnExitApp.Visibility = Visibility.Hidden;
                    }
                    CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.memExceptionDetails.Clear();
                    CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.memExceptionDetails.AppendText("Date & Time: " + DoGetLogDateString(aSynchroException.dtExceptionDateTime) + Environment.NewLine);
                    CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.memExceptionDetails.AppendText(string.Empty + Environment.NewLine);
                    CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.memExceptionDetails.AppendText("Exception : " + aSynchroException.sExceptionMessage + Environment.NewLine);
                    CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.memExceptionDetails.AppendText(string.Empty + Environment.NewLine);
                    CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.memExceptionDetails.AppendText("Call: " + aSynchroException.sObjectMethod + Environment.NewLine);
                    // ShowDialog blocks until the form closes; the shared form reference is
                    // cleared afterwards, even if an error occurs.
                    CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm.ShowDialog();
                }
                finally
                {
                    CommonExceptionsFrm.CommonExceptionsFrmUnit.frmExceptionForm = null;
                }
            }
        }

        public void DoAddExceptionToLog(TSynchroException aSynchroException)
        {
            string sLogFileName = string.Empty;
            string sLogEntry = string.Empty;

            if (slLogFile != null)
            {
                slLogFile = null;
            }
            // The log folder is created if it is missing, before the file is read or written.
            sLogFileName = Combine(CommonConstants.CommonConstantsUnit.LogFolder(), CommonConstants.CommonConstantsUnit.EXCEPTION_LOG_FILENAME);
            if (!Exists(CommonConstants.CommonConstantsUnit.LogFolder()))
            {
                CreateDirectory(CommonConstants.CommonConstantsUnit.LogFolder());
            }
            slLogFile = new TStringList();
            try
            {
                if (File.Exists(sLogFileName))
                {
                    slLogFile.LoadFromFile(sLogFileName);
                }
                // Entry fields in order: date, message, object method, license info and hostname,
                // separated by EXCEPTION_LOG_DELIMITER.
                sLogEntry = DoGetLogDateString(aSynchroException.dtExceptionDateTime);
                sLogEntry += CommonConstants.CommonConstantsUnit.EXCEPTION_LOG_DELIMITER.ToString();
                sLogEntry += aSynchroException.sExceptionMessage;
                sLogEntry += CommonConstants.CommonConstantsUnit.EXCEPTION_LOG_DELIMITER.ToString();
                sLogEntry += aSynchroException.sObjectMethod;
                sLogEntry += CommonConstants.CommonConstantsUnit.EXCEPTION_LOG_DELIMITER.ToString();
                sLogEntry += aSynchroException.sLicenseInfo;
                sLogEntry += CommonConstants.CommonConstantsUnit.EXCEPTION_LOG_DELIMITER.ToString();
                sLogEntry += aSynchroException.sHostname;
                slLogFile.Add(sLogEntry, null);
                DoTrimLogToSpecifiedSize(ref slLogFile);
                try
                {
                    slLogFile.SaveToFile(sLogFileName);
                }
                catch (Exception)
                {
                    // A failed save shows a message box instead of throwing, so the caller carries
                    // on but this entry is not written.
                    MessageBox.Show("Unable to save exception log, please check that file is not in use.", "Error",MessageBoxButton.OK,MessageBoxImage.Error);
                }
            }
            finally
            {
                slLogFile = null;
            }
        }
    }
}
