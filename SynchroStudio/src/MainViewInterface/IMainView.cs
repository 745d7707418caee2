/*
 * Main view contract with a fixed interface GUID. It covers status captions with a color value,
 * the WPF window, network and manager access, and switching the active network by scenario ID.
 */
using System;
using System.Windows;
using BingInteractionInterface;
using NetManagerInterface;
using SynchroStudio.Models.V12.Core;

namespace MainViewInterface
{
    [System.Runtime.InteropServices.Guid("A506D028-2488-4441-A967-FA19E7219D34")]
    public interface IMainView
    {
        void Close();
        void SetStatus(string cap, int col);
        void ClearStatus();
        int GetCurrentD();
        TBaseClass GetNetwork();
        Window GetForm();
        INetManager NetManager();
        IBingInteraction BingInteraction();
        void SetActiveNetwork(Guid aScenarioID);
    }
}
