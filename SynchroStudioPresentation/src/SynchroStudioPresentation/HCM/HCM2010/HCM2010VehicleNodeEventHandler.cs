namespace SynchroStudioPresentation.HCM.HCM2010
{
	public class HCM2010VehicleNodeEventHandler : NodeEventHandler
	{
		new private HCM2010VehicleNodePresenter Presenter
		{
			get { return (HCM2010VehicleNodePresenter)_presenter; }
		}

		public HCM2010VehicleNodeEventHandler(HCM2010VehicleNodePresenter presenter) : base(presenter)
		{
		}

		/// <summary>
		/// Returns true if the Node is a signal that holds HCM 2010 data.
		/// </summary>
		public bool DisableIfNoHCM2010()
		{
			// A null Node or a non-signal node fails the pattern and returns false.
			if(Presenter != null && Presenter.Node is SynchroStudioCore.Synchro.SynSignal signal && signal.mHCM2010 != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true if the scenario uses base saturation flow rates.
		/// </summary>
		public bool DisableIfNoUseBaseSatFlowRate()
		{
			// Network must be a CoreNetwork, because the direct cast throws for any other type;
			// only a null Presenter is guarded.
			if(Presenter != null && ((SynchroStudioCore.Models.V12.Core.CoreNetwork)Presenter.Network).networkScenario.mUseBaseSatFlowRate)
			{
				return true;
			}
			return false;
		}
	}
}
