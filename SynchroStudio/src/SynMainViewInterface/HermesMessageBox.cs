/*
 * Extends IMainView with save, recent-file, UI-refresh, confirmation and error-display members for
 * the main view.
 */
using System.Runtime.InteropServices;
using MainViewInterface;

namespace SynMainViewInterface
{
    /// <summary>
    /// The Guid attribute fixes the interface's identity for COM interop, instead of an identity
    /// derived from its name.
    /// </summary>
    [Guid("3A43745B-5945-409D-A9CC-38F1AC5692D3")]
    public interface ISynMainView : IMainView
    {
        bool PreventUIUpdate
        {
            get;
            set;
        }

        void SaveAs(object Sender, System.Guid aScenarioID, bool aSaveDown);
        void DisableTimeTrackerButtons(bool aFileOnOff, bool aGlobalOnOff);
        void WriteRecentFiles(string OpenFileName);
        int GetCurrentI();
        short GetFileType();
        void SetTIAEnabled(bool aEnabled);
        void SetLastFolder(string aLastFolder);
        bool ShowConfirmationDialog(string aMessage);
        void UpdateUI();
        void ShowError(string module, string error);
    }
}
