/*
 * Declares the project-level contract: CoreNetwork objects added and looked up by Guid, with one
 * active network chosen through SetActiveNetwork; file loading and saving that report through
 * Result types; transactions begun with an undo flag and ended with a set of end flags; and live
 * and offline anchors, each queried separately as set or valid.
 */
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using System;

namespace SynchroStudioCore.Models.V12.Interfaces
{
    public interface ICoreProject
    {
        CoreNetwork ActiveNetwork { get; }
        string FileName { get; set; }
        SynchroProjectModel ProjectModel { get; }
        ScenarioManagerModel ScenarioManagerModel { get; }
        Guid SynchroProjectSessionId { get; }
        bool UnsavedChanges { get; set; }

        void Accept(NetworkVisitorBase netVisitor);
        void AddNetwork(CoreNetwork net);
        CoreNetwork AddNewNetwork();
        void BeginTrans(bool bRecordUndo);
        void clear();
        void ClearBackground();
        void ClearLiveBingAnchor();
        void ClearOfflineBingAnchor();
        int CountIntersections();
        ISimSettings CreateNetIniFileObject();
        void DeleteInactiveNetwork(CoreNetwork net);
        void EndTrans(SetOf<EFlagsEnum> endFlags);
        CoreNetwork GetNetworkById(Guid networkId);
        /// <summary>
        /// aScenarios is passed by ref, so the method may hand back a different TStringList
        /// instance than the one supplied.
        /// </summary>
        void GetScenarioNameList(ref TStringList aScenarios);
        /// <summary>
        /// Only aSectionPrefix is required; aIniFile defaults to null and both load flags default
        /// to false.
        /// </summary>
        string GetSimINISectionName(string aSectionPrefix, ISimSettings aIniFile = null, bool bLoad = false, bool bLoadDefault = false);
        Result<string> GetVersionId(string fileName);
        bool IsLiveBingAnchorSet();
        bool IsLiveBingAnchorValid();
        bool IsOfflineBingAnchorSet();
        bool IsOfflineBingAnchorValid();
        Result<int> LoadFile(string aFileName);
        eObjType objectType();
        /// <summary>
        /// SaveFile takes the target name and origName, a backup switch, an integer file type, a
        /// network Guid and a partial-save flag, and returns a non-generic Result.
        /// </summary>
        Result SaveFile(string fname, string origName, bool bAllowBackup, int aFileType, Guid aNetworkID, bool aPartialSave);
        void SetActiveNetwork(Guid id);
        void SetupProjectConstants();
    }
}
