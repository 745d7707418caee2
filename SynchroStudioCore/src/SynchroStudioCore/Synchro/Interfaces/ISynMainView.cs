/*
 * Extends IMainView with host-window operations: saving a scenario under a new name, toggling,
 * opening and closing the time tracker, recording recent files and the last folder, enabling TIA,
 * and showing confirmations, errors and warnings.
 */
using System;
using System.Runtime.InteropServices;

using SynchroStudioCore.Common.Interfaces;

namespace SynchroStudioCore.Synchro.Interfaces
{
    /// <summary>
    /// The fixed Guid gives this interface a stable COM identity; changing it breaks any client
    /// bound to the old value.
    /// </summary>
    [Guid("3A43745B-5945-409D-A9CC-38F1AC5692D3")]
    public interface ISynMainView : IMainView
    {
        bool PreventUIUpdate { get; set; }
        bool IsTimeTrackerGlobalDisabled { get; set; }
        void SaveAs(Object Sender, Guid aScenarioID, Boolean aSaveDown, String aScenarioName);
        void DisableTimeTrackerButtons(Boolean aFileOnOff, Boolean aGlobalOnOff);
        bool DoOpenTimeTracker(string proj_file_name);
        void DoCloseTimeTracker();
        void WriteRecentFiles(string OpenFileName);
        int GetCurrentI();
        short GetFileType();        
        void SetTIAEnabled(bool aEnabled);
        void SetLastFolder(String aLastFolder);
        bool ShowConfirmationDialog(String aMessage);
        void UpdateUI();
        void ShowError(String module, String error);
        void SetTIAWarningMessage(string message);
    }
}
