/*
 * Wraps one report scope value as an item for a scope picker. It pairs the value with its display
 * text from MessageConstants and an enabled flag that can change later.
 */
using SynchroStudio.Common.Constants;
using SynchroStudioCore.Models.Reports.Enums;

namespace SynchroStudio.Synchro.ViewModels.Reports
{
    public class ReportScopeComboItemViewModel : ViewModelBase
    {
        public ReportScopeType ReportScopeType { get; }

        public string ReportScopeTypeName { get; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; OnPropertyChanged(nameof(IsEnabled)); }
        }

        /// <summary>
        /// Items start enabled; ReportScopeViewModel turns the zones item off when the chosen
        /// scenario has no zone names.
        /// </summary>
        private bool _isEnabled = true;

        public ReportScopeComboItemViewModel(ReportScopeType reportScopeType)
        {
            ReportScopeType = reportScopeType;
            ReportScopeTypeName = MessageConstants.ReportScopeTypeStrings[reportScopeType];
        }
    }
}
