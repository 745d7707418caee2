/*
 * Presents a signal's pedestrian inputs for either one node or a multi-node selection. Setters
 * route their edits through DoForEachSelectedNode. It does nothing under a disallowed light
 * status, wraps the work in a network transaction, and loads each target node's ped parameters
 * into the shared HCM7thPed object. It then applies the edit and writes the parameters back to
 * that node. UpdateHCMCalcs recalculates only when a single signal node is selected.
 */
using SynchroStudioCore.Common;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro;
using SynchroStudioCore.Synchro.Models.HCM.HCM7th;
using System;

namespace SynchroStudioPresentation.HCM.HCM7th
{
	public class HCM7thPedNodePresenter : NodePresenter
	{
		public HCM7th_SignalPed HCM7thPed { get; set; }

		public int AnalysisTimePeriod
		{
			get
			{
				// The period is stored in minutes and shown scaled by 10/6, rounded away from
				// zero. For example, 15 minutes displays as 25, and the setter's MulDiv(25, 60,
				// 100) gives back 15.
				return (int)Math.Round(((TCNetwork)(object)Network).networkScenario.mAnalysisPeriodMins * 10 / 6.0, 0, MidpointRounding.AwayFromZero);
			}
			set
			{
				DoForEachSelectedNode(delegate(TCNode node, TSTimePlan timePlan)
				{
					int num = DelphiFunctions.MulDiv(value, 60, 100);
					// The period is network-wide, so only the first node that sees a different
					// value saves undo and flags NET_CHANGED_NET_SETTINGS. Later iterations find
					// the values equal and skip this.
					if (num != ((TCNetwork)(object)Network).networkScenario.mAnalysisPeriodMins)
					{
						(((TCNetwork)(object)Network).project as TSProject).SaveForUndo((TCNetwork)(object)Network);
						((TCNetwork)(object)Network).networkScenario.mAnalysisPeriodMins = num;
						TSNetwork network = Network;
						SetOf<NetworkChangeEnumsSetEnum> changes = default(SetOf<NetworkChangeEnumsSetEnum>);
						changes.Add(NetworkChangeEnumsSetEnum.NET_CHANGED_NET_SETTINGS);
						((TCNetwork)(object)network).AddToNetworkCurChanges(changes);
					}
				});
				NotifyPropertyChanged("");
			}
		}

		public int ElderlyPeds
		{
			get
			{
				return HCM7thPed.mElderlyPedPercent;
			}
			set
			{
				DoForEachSelectedNode(delegate(TCNode node, TSTimePlan timePlan)
				{
					if (HCM7thPed != null)
					{
						HCM7thPed.mElderlyPedPercent = value;
						// The default adjusted speed depends on the elderly share, so it is
						// recomputed unless the user has overridden the speed.
						if (!GrapHelpUnitUnit.DataIsOverridden(HCM7thPed.mHCM7thPedSpeed))
						{
							HCM7thPed.SetDefaultAdjustedPedSpeed(node);
						}
					}
				});
				NotifyPropertyChanged("");
			}
		}

		public int UpgradeSlope
		{
			get
			{
				return HCM7thPed.mUpgradeSlopePercent;
			}
			set
			{
				DoForEachSelectedNode(delegate(TCNode node, TSTimePlan timePlan)
				{
					if (HCM7thPed != null)
					{
						HCM7thPed.mUpgradeSlopePercent = value;
						if (!GrapHelpUnitUnit.DataIsOverridden(HCM7thPed.mHCM7thPedSpeed))
						{
							HCM7thPed.SetDefaultAdjustedPedSpeed(node);
						}
					}
				});
				NotifyPropertyChanged("");
			}
		}

		public Overridable PedSpeed
		{
			get
			{
				return HCM7thPed.mHCM7thPedSpeed;
			}
			set
			{
				DoForEachSelectedNode(delegate(TCNode node, TSTimePlan timePlan)
				{
					if (HCM7thPed != null)
					{
						// A non-positive mDataAndFlag clears the override by restoring the default
						// adjusted speed. A positive value becomes an override.
						if (value.mDataAndFlag <= 0)
						{
							HCM7thPed.SetDefaultAdjustedPedSpeed(node);
						}
						else
						{
							GrapHelpUnitUnit.OverrideIfChanged(ref HCM7thPed.mHCM7thPedSpeed, GrapHelpUnitUnit.OverridableToInt(value));
						}
					}
				});
				NotifyPropertyChanged("");
			}
		}

		public HCM7thPedNodePresenter(IInvokeNotifyPropertyChanged parent)
			: base(parent)
		{
		}

		public void DoForEachSelectedNode(Action<TCNode, TSTimePlan> action)
		{
			if (NetworkUnitUnit.NotAllowedForLightStatus())
			{
				return;
			}
			((TCNetwork)(object)Network).BeginTrans(true);
			// A positive NodeId means a single node is being edited. Otherwise every id in
			// MultipleNodes is visited.
			int num = MultipleNodes.Len();
			if (NodeId > 0)
			{
				num = 1;
			}
			for (int i = 0; i < num; i++)
			{
				int num2;
				if (NodeId > 0)
				{
					num2 = NodeId;
				}
				else
				{
					num2 = MultipleNodes.GetListIntegerValue(i);
				}
				TCNode node = ((TCNetwork)(object)Network).NetNode(num2);
				// Reading first makes the shared HCM7thPed reflect this node before the edit.
				// Writing afterwards stores the edited values back on that same node.
				if (HCM7thPed != null && node is TCSignal signal)
					HCM7thPed.ReadPedParameters(signal);
				action(((TCNetwork)(object)Network).NetNode(num2), (TSTimePlan)(object)node.GetTimePlan());
				if (HCM7thPed != null && node != null)
					HCM7thPed.WritePedParameters(node);
			}
			// After the loop, the shared object holds the last visited node's values, and these
			// are also written to the current Node.
			if (Node != null)
			{
				HCM7thPed.WritePedParameters(Node);
			}
			((TCNetwork)(object)Network).EndTrans(default(SetOf<EFlagsEnum>));
		}

		public void UpdateHCMCalcs()
		{
			// The same single-signal guard as in the bicycle presenter applies here; HCM7thPed
			// must already be assigned.
			if (NodeId > 0 && Node != null && ((TCNetwork)(object)Network).NetNode(NodeId) is TCSignal)
			{
				HCM7thPed.CalculateHCMPed(Node as TCSignal);
			}
		}
	}
}
