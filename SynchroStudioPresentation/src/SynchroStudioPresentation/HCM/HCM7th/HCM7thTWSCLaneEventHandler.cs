/*
 * Event handler for the HCM 7th TWSC lane form. Beyond the base class, it adds only a typed
 * Presenter accessor that casts the stored _presenter back to HCM7thTWSCLanePresenter.
 */
using SynchroStudioCore.Synchro.Models.HCM;
using static SynchroStudioCore.Synchro.Constants.SynConstants;
using SynchroStudioCore.Synchro.Constants;

namespace SynchroStudioPresentation.HCM.HCM7th;

public class HCM7thTWSCLaneEventHandler : PropFormEventHandler
{
    #region Constructors

    public HCM7thTWSCLaneEventHandler(HCM7thTWSCLanePresenter presenter) : base(presenter) { }

    #endregion Constructors

    #region Property Definitions

    private HCM7thTWSCLanePresenter Presenter
    {
        get { return (HCM7thTWSCLanePresenter) _presenter; }
    }

    #endregion Property Definitions
}
