/*
 * Extends TCProject for SimTraffic so that networks are TSNetwork objects. Switching networks and
 * loading a file each reload map settings from the INI and initialize the active network.
 */
using System;
using System.Windows;
using SimNetworksUnit;
using SynchroStudio.Common;
using SynchroStudio.Models.V12.Core;
using Point = Syrolio.FiveTen.Models.Infrastructure.Point;
using Timer = System.Timers.Timer;


namespace SynchroStudio.SimTraffic
{
	public class TSProject : TCProject
	{

		/// <summary>
		/// The cast throws InvalidCastException if the active network is not a TSNetwork; networks
		/// created through AddNewNetwork meet this.
		/// </summary>
		public TSNetwork ActiveNetwork => (TSNetwork)FActiveNetwork;

		public TSProject() : base( false )
		{
		}

		public override void SetActiveNetwork( Guid networkId )
		{
			// The base switch must come first so that ActiveNetwork already refers to the new
			// network before it is initialized.
			base.SetActiveNetwork( networkId );
			NetManagerUnit.NetManagerUnitUnit.gNetManager.LoadMapSettingsFromINI( false );
			ActiveNetwork.InitializeActiveNetwork();
		}

		public override TCNetwork AddNewNetwork()
		{
			TSNetwork network = new TSNetwork( this );
			base.AddNetwork( network );
			return network;
		}

		public int Load( string fname )
		{
			var result = LoadFile( fname );
			// Map settings are reloaded and the network initialized only when LoadFile reports a
			// value above zero.
			if ( result.Value > 0 )
			{
				NetManagerUnit.NetManagerUnitUnit.gNetManager.LoadMapSettingsFromINI( false );
				ActiveNetwork.InitializeActiveNetwork();
			}

			// This runs whether or not the load succeeded, so an active network must already exist
			// here.
			ActiveNetwork.mMapDiagramType = eTextType.ttNone;
			return result.Value;
		}
	}
}
