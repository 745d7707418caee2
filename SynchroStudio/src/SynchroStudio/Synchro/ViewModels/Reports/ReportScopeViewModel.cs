/*
 * Drives the choice of what a report covers: a scenario, then a scope of the whole network, chosen
 * zones or chosen nodes. Setting SelectedScenario loads that scenario's intersection nodes and
 * zone names from the current project, rebuilds the per-node items and resets the scope to
 * network-wide. Setting SelectedScope or SelectedZonesObjects then rewrites each node's IsIncluded
 * flag. Node items report back through NodeViewModelPropertyChanged, which keeps
 * IsAllNodesIncluded and ScopeString current. The constructor must fill Scopes before it picks a
 * scenario, because the scenario setter looks up items in Scopes.
 */
using DevExpress.Mvvm.Native;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using SynchroStudio.Common.Constants;
using SynchroStudio.Common.Extensions;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Models.Reports.Enums;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudio.Synchro.ViewModels.Reports
{
    public class ReportScopeViewModel : ViewModelBase
    {
        /// <summary>
        /// Caption text that is rebuilt on each read. For example, in a scenario named Base with
        /// node 12 as the only included node, it reads "Base: Node 12"; with three included nodes
        /// it reads "Base: 3 Nodes", and with none it reads "Base: 0 Nodes".
        /// </summary>
        public string ScopeString
        {
            get
            {
                string scopeString = string.Empty;
                switch (SelectedScope.ReportScopeType)
                {
                    case ReportScopeType.NetworkWide:
                        scopeString = SelectedScope.ReportScopeTypeName;
                        break;
                    case ReportScopeType.SelectedZones:
                        // Each selected zone name is followed by the separator and a space, so two
                        // zones give "Zone A" + separator + " B".
                        scopeString = "Zone " + String.Join(CommonConstants.ZoneSeparator + " ", SelectedZones);
                        break;
                    case ReportScopeType.SelectedNodes:
                        var includedNodes = Nodes.Where(x => x.IsIncluded).ToList();
                        if (includedNodes.Count == 1)
                        {
                            scopeString = "Node " + includedNodes.First().Node.mNodeId.ToString();
                        }
                        else
                        {
                            scopeString = string.Format("{0} Nodes", includedNodes.Count);
                        }
                        break;
                }

                // Any scope type not matched above leaves only the scenario name and ": ".
                return SelectedScenario.ScenarioName + ": " + scopeString;
            }
        }

        private NetworkScenarioHeaderModel _selectedScenario;
        public ObservableCollection<ReportScopeComboItemViewModel> Scopes { get; } = new ObservableCollection<ReportScopeComboItemViewModel>();
        public ObservableCollection<NetworkScenarioHeaderModel> Scenarios { get; } = new ObservableCollection<NetworkScenarioHeaderModel>();
        public ObservableCollection<string> Zones { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> SelectedZones { get; private set; } = new ObservableCollection<string>();

        /// <summary>
        /// Bridge for a multi-select control. The setter replaces SelectedZones with the incoming
        /// items, which it expects as an IList&lt;object&gt; and turns into strings with ToString;
        /// null just clears the selection.
        /// </summary>
        public IList SelectedZonesObjects
        {
            get
            {
                return this.SelectedZones;
            }
            set
            {
                this.SelectedZones.Clear();
                if (value != null)
                {
                    this.SelectedZones.AddRange(((IList<object>)value).Select(x => x.ToString()));
                }

                // Node inclusion follows the zone selection only while the zones scope is active;
                // otherwise the zone list changes and the nodes are left alone.
                if (SelectedScope.ReportScopeType == ReportScopeType.SelectedZones)
                {
                    SelectZoneScope();
                }

                OnPropertyChanged(nameof(SelectedZonesObjects));
                OnPropertyChanged(nameof(ScopeString));
            }
        }

        ReportScopeComboItemViewModel _selectedScope;
        /// <summary>
        /// Changing the scope rewrites node inclusion: network-wide clears every node, and zones
        /// reapplies the current zone selection. Selecting nodes keeps the existing flags, so the
        /// caller sets them afterwards.
        /// </summary>
        public ReportScopeComboItemViewModel SelectedScope
        {
            get { return _selectedScope; }
            set 
            {
                var network = SynchroDesktopSession.ProjectModel.CurrentProject.GetNetworkById(SelectedScenario.ScenarioId);

                if (value.ReportScopeType == ReportScopeType.NetworkWide)
                {
                    foreach (var node in Nodes)
                    {
                        node.IsIncluded = false;
                    }
                }

                if (value.ReportScopeType == ReportScopeType.SelectedZones)
                {
                    SelectZoneScope();
                }

                // The field is assigned only after the node updates, and the notifications are
                // raised last, so listeners see the new scope together with its node flags.
                _selectedScope = value;
                OnPropertyChanged(nameof(SelectedScope));
                OnPropertyChanged(nameof(IsZonesVisible));
                OnPropertyChanged(nameof(ScopeString));
            }
        }

        /// <summary>
        /// Reloads everything that depends on the scenario. The field is set first because the
        /// lookups below and the SelectedScope setter read SelectedScenario.
        /// </summary>
        public NetworkScenarioHeaderModel SelectedScenario
        {
            get
            {
                return _selectedScenario;
            }
            set
            {
                _selectedScenario = value;

                // Only CoreIntersection nodes are taken; other node types in the network never
                // appear as report nodes.
                var nodes = SynchroDesktopSession.ProjectModel.CurrentProject.GetNetworkById(SelectedScenario.ScenarioId).nodes.OfType<CoreIntersection>();

                Zones.Clear();
                SelectedZones.Clear();
                // Zone names come from the nodes, with blank names skipped and repeats removed, so
                // three nodes in zones A, A and B give Zones = A, B.
                Zones.AddRange(nodes.Where(x => !string.IsNullOrWhiteSpace(x.NodeZoneName())).Select(x => x.NodeZoneName()).Distinct());
                // First throws if Scopes has no zones item, which is why the constructor fills
                // Scopes before this setter runs.
                if (Zones.Count == 0)
                {
                    Scopes.First(x => x.ReportScopeType == ReportScopeType.SelectedZones).IsEnabled = false;
                }
                else
                {
                    Scopes.First(x => x.ReportScopeType == ReportScopeType.SelectedZones).IsEnabled = true;
                }

                // Handlers are detached from the old items before the list is cleared, so
                // discarded items no longer call back into this view model.
                Nodes.ForEach(x => x.PropertyChanged -= NodeViewModelPropertyChanged);
                Nodes.Clear();
                Nodes.AddRange(nodes.Select(x => new IncludedReportNodeViewModel(x)));
                Nodes.ForEach(x => x.PropertyChanged += NodeViewModelPropertyChanged);

                // Every scenario change resets the scope to network-wide, which also clears all
                // node flags.
                SelectedScope = (Scopes.First(x => x.ReportScopeType == ReportScopeType.NetworkWide));
                OnPropertyChanged(nameof(SelectedScenario));
                OnPropertyChanged(nameof(ScopeString));
            }
        }

        public bool IsZonesVisible
        {
            get
            {
                return SelectedScope.ReportScopeType == ReportScopeType.SelectedZones;
            }
        }

        public ObservableCollection<IncludedReportNodeViewModel> Nodes { get; } = new ObservableCollection<IncludedReportNodeViewModel>();

        /// <summary>
        /// True while IsAllNodesIncluded is setting every node, so the per-node handler skips its
        /// work instead of recomputing the all-included state once per node.
        /// </summary>
        private bool _isAllNodesIncludedUpdate;
        private bool _isAllNodesIncluded;

        public bool IsAllNodesIncluded
        {
            get
            {
                return _isAllNodesIncluded;
            }
            set
            {
                // The flag is raised around the loop and the backing field is set once afterwards,
                // giving a single notification for a bulk check or uncheck.
                _isAllNodesIncludedUpdate = true;
                foreach (var node in Nodes)
                {
                    node.IsIncluded = value;
                }

                _isAllNodesIncludedUpdate = false;
                _isAllNodesIncluded = value;

                OnPropertyChanged(nameof(IsAllNodesIncluded));
            }
        }

        /// <summary>
        /// selectedNodes holds node ids to preselect; when it is empty the report opens
        /// network-wide, otherwise it opens in node scope with those nodes included.
        /// </summary>
        public ReportScopeViewModel(HashSet<int> selectedNodes)
        {
            // Creates one combo item per enum value from 0 up to SelectedNodes in numeric order,
            // so the enum values are expected to run without gaps from 0.
            for (ReportScopeType i = 0; i <= ReportScopeType.SelectedNodes; i++)
            {
                Scopes.Add(new ReportScopeComboItemViewModel(i));
            }

            Scenarios.AddRange(SynchroDesktopSession.ProjectModel.CurrentProject.ScenarioManagerModel.ProjectScenarios);
            // Picks the scenario whose id matches the project's active network; First throws if no
            // scenario matches.
            SelectedScenario = Scenarios.First(x => x.ScenarioId == SynchroDesktopSession.ProjectModel.CurrentProject.ActiveNetwork.NetworkID);

            if (selectedNodes.Count == 0)
            {
                SelectedScope = Scopes.First(x => x.ReportScopeType == ReportScopeType.NetworkWide);
            } else
            {
                SelectedScope = Scopes.First(x => x.ReportScopeType == ReportScopeType.SelectedNodes);
                // Ids that match no loaded node are ignored.
                foreach (var node in Nodes)
                {
                    if (selectedNodes.Contains((int)node.Node.mNodeId))
                    {
                        node.IsIncluded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps IsAllNodesIncluded in step with single-node edits. Unchecking a node makes it
        /// false at once; checking one rescans all nodes, so with nodes A and B already included,
        /// checking C sets it true.
        /// </summary>
        void NodeViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_isAllNodesIncludedUpdate)
            {
                return;
            }

            var nodeViewModel = sender as IncludedReportNodeViewModel;
            if (nodeViewModel != null && e.PropertyName == nameof(IncludedReportNodeViewModel.IsIncluded))
            {
                if (!nodeViewModel.IsIncluded)
                {
                    _isAllNodesIncluded = false;
                }
                else
                {
                    _isAllNodesIncluded = Nodes.All(x => x.IsIncluded);
                }

                OnPropertyChanged(nameof(IsAllNodesIncluded));
                OnPropertyChanged(nameof(ScopeString));
            }
        }

        /// <summary>
        /// Checks each node against the selected zones joined into one string and stops at the
        /// first node outside them. Returns true when there are no nodes.
        /// </summary>
        public bool IsAllNodesInZones()
        {
            var network = SynchroDesktopSession.ProjectModel.CurrentProject.GetNetworkById(SelectedScenario.ScenarioId);
            var zones = string.Join(CommonConstants.ZoneSeparator, SelectedZones);
            foreach (var node in Nodes)
            {
                if (!network.NodeInZone((int)node.Node.mNodeId, zones))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets each node's IsIncluded from the current zone selection, using the network's
        /// NodeInZone test on the joined zone names.
        /// </summary>
        private void SelectZoneScope()
        {
            var network = SynchroDesktopSession.ProjectModel.CurrentProject.GetNetworkById(SelectedScenario.ScenarioId);
            var zones = string.Join(CommonConstants.ZoneSeparator, SelectedZones);
            // When no zone is selected the joined string is blank, and every node is then excluded
            // rather than tested.
            var allZones = string.IsNullOrWhiteSpace(zones);
            foreach (var node in Nodes)
            {
                if (!allZones && network.NodeInZone((int)node.Node.mNodeId, zones))
                {
                    node.IsIncluded = true;
                }
                else
                {
                    node.IsIncluded = false;
                }
            }
        }
    }
}
