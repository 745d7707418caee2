using System;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Synchro;

namespace SynchroStudioCore.Models.V12.Core
{
    // The Network Settings dialog's "Set All" buttons and its "Defaults" button (used by SynNetSettingsFrm): a
    // setting of the network is given to every intersection of the zone ("%any%" or empty: the whole network),
    // each node saved for undo before it changes.
    public partial class CoreNetwork
    {
        /// <summary>
        /// Compared with ==, so only this exact string selects the whole network.
        /// </summary>
        public const string SET_ALL_ANY_ZONE = "%any%";

        /// <summary>
        /// Only intersections are in scope; other nodes and empty ids are left out whatever the
        /// zone.
        /// </summary>
        private bool SetAllInScope(int i, string curZone)
        {
            if (!(NetNode(i) is CoreIntersection))
            {
                return false;
            }
            return curZone == SET_ALL_ANY_ZONE || NodeInZone(i, curZone);
        }

        // A phase item for the phases of every signal: soEven only the even (through) phases, soOdd only the odd (left) ones.
        public void SetAllPhases(int dat, ePhItem itm, string curZone, SetOf<sSetAllOptsEnum> opts = default)
        {
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                // Only signals have a time plan; other intersections are skipped with no undo
                // record.
                CoreTimePlan tp = SetAllInScope(i, curZone) && NetNode(i) is CoreSignal ? NetNode(i).GetTimePlan() : null;
                if (tp == null)
                {
                    continue;
                }
                // Saved before the first change, so one undo restores every phase of the node.
                SaveForUndo(i);
                for (int p = 1; p <= CoreTimePlan.MAX_PHASE_ID; p++)
                {
                    // Phase ids are 1 to MAX_PHASE_ID. With neither option every phase is set;
                    // with both, none is.
                    bool even = p % 2 == 0;
                    if ((opts.Contains(sSetAllOptsEnum.soEven) && !even) || (opts.Contains(sSetAllOptsEnum.soOdd) && even))
                    {
                        continue;
                    }
                    if (tp.GetCPhaseObject(p) is SynPhase ph)
                    {
                        ph.SetPhaseData(dat, itm);
                    }
                }
            }
        }

        // A lane group item for every lane group: soLeft only the left turns (U, L2, L), soRight only the right turns (R, R2).
        public void SetAllLnGrps(int dat, eLGItem itm, string curZone, SetOf<sSetAllOptsEnum> opts = default)
        {
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (!SetAllInScope(i, curZone))
                {
                    continue;
                }
                // The node is saved for undo even when no lane group passes the filter.
                SaveForUndo(i);
                foreach (CoreApproach app in NetNode(i).mApproachs)
                {
                    if (app == null)
                    {
                        continue;
                    }
                    foreach (CoreLaneGroup lg in app.lngrps)
                    {
                        // A null lane group reads as LN_NONE only so that the flags can be
                        // computed; it is skipped below.
                        DirectionEnum dir = lg?.mLaneGroupDirection ?? DirectionEnum.LN_NONE;
                        bool left = dir == DirectionEnum.LN_U_TURN || dir == DirectionEnum.LN_LEFT_TURN_2 || dir == DirectionEnum.LN_LEFT_TURN;
                        bool right = dir == DirectionEnum.LN_RIGHT_TURN || dir == DirectionEnum.LN_RIGHT_TURN_2;
                        // With both soLeft and soRight set, no group passes, since no direction is
                        // both.
                        if (lg == null || (opts.Contains(sSetAllOptsEnum.soLeft) && !left) || (opts.Contains(sSetAllOptsEnum.soRight) && !right))
                        {
                            continue;
                        }
                        lg.SetData(dat, itm);
                    }
                }
            }
        }

        // An intersection item (cycle, control type, reference phase, yield point...) for every intersection.
        public void SetAllInts(int dat, SIM_DataTypeEnum itm, string curZone)
        {
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (SetAllInScope(i, curZone))
                {
                    SaveForUndo(i);
                    NetNode(i).SetNodeData(dat, itm);
                }
            }
        }

        // An approach item (speed, crosswalk width, tapers) for every approach of the intersections.
        public void SetAllApps(int dat, eAprItem itm, string curZone)
        {
            for (int i = 1; i <= mMaxNodeId; i++)
            {
                if (!SetAllInScope(i, curZone))
                {
                    continue;
                }
                SaveForUndo(i);
                foreach (CoreApproach app in NetNode(i).mApproachs)
                {
                    app?.SetData(dat, itm);
                }
            }
        }

        // The central business district flag of every intersection.
        public void SetAllCBD(bool value, string curZone)
        {
            // The flag travels as 1 or 0 through the integer setter.
            SetAllInts(value ? 1 : 0, SIM_DataTypeEnum.itCBD, curZone);
        }

        // Adjacent parking lanes for every lane group.
        public void SetAllAdjParking(bool value, string curZone)
        {
            SetAllLnGrps(value ? 1 : 0, eLGItem.itIsParking, curZone);
        }

        // The heavy vehicle passenger car equivalent (the dialog's name of it).
        public void UpdateHeavyVehEquivalencyFactor(float heavy_veh_factor)
        {
            UpdatePassengerCarEquivalent(heavy_veh_factor);
        }

        // Loads the defaults: the network settings and/or the detector templates of a file, or, with no file name, of
        // the session's defaults project. The network keeps its nodes, its units and its scenario's name and id.
        public void DefaultNetSets(string fileName, SetOf<SIM_DefaultsCategoryEnum> defaultTypes)
        {
            var defaults = new CoreProject(project.ProjectModel);
            IDefaultsProjectProvider provider = project.ProjectModel?.DefaultsProjectProvider;
            Result<int> loaded = string.IsNullOrEmpty(fileName)
                ? provider?.LoadDefaultsProject(defaults) ?? Result.Fail<int>("no defaults project")
                : defaults.LoadFile(fileName);
            // A failed load, or a defaults project with no CoreNetwork, leaves this network
            // unchanged.
            if (!loaded.Success || !(defaults.ActiveNetwork is CoreNetwork source))
            {
                log.Error($"DefaultNetSets({fileName}): {loaded.Error}");
                return;
            }
            if (defaultTypes.Contains(SIM_DefaultsCategoryEnum.SIM_NET_DEFAULTS))
            {
                // Copying the settings could bring the unit system of the defaults file; the
                // network's own is put back, so its stored lengths keep their meaning.
                bool metric = mIsMetric;
                ScenarioManagerModel.CopyScenarioNetworkSettings(source, this);
                mIsMetric = metric;
            }
            if (defaultTypes.Contains(SIM_DefaultsCategoryEnum.SIM_DETECTOR_TEMPLATES))
            {
                foreach (CoreDetectTemplate src in source.detectTemplates)
                {
                    if (src == null)
                    {
                        continue;
                    }
                    // Duplicated for this network, so the template does not point into the
                    // defaults project, which is not kept.
                    SetTemplate(src.Duplicate(this));
                }
            }
            // Flagged whatever categories were loaded; this also marks the MOEs invalid.
            AddToNetworkCurChanges(new SetOf<NetworkChangeEnumsSetEnum> { NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS });
        }
    }
}
