/*
 * COM-tagged contract for the main view. It covers closing, setting or clearing status, entering
 * and exiting a wait state, and switching the active network by scenario Guid. It also exposes the
 * network, its INetManager and its IBingInteraction.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using System;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.Interfaces
{
    [Guid("A506D028-2488-4441-A967-FA19E7219D34")]
    public interface IMainView
    {
        void Close();
        void SetStatus(string cap, int col);
        void ClearStatus();
        int GetCurrentD();
        TBaseClass GetNetwork();
        INetManager NetManager();
        IBingInteraction BingInteraction();
        void SetActiveNetwork(Guid aScenarioID);
        void EnterWaitState();
        void ExitWaitState();
    }

}
