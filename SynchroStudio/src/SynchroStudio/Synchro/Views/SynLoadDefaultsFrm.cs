// The main window makes the Load Defaults dialog as SynLoadDefaultsFrm and keeps it in
// SynLoadDefaultsFrmUnit.gLoadDefaultsDlg; the dialog itself is TLoadDefaultsDlg
// (SynchroStudio/Synchro/Views/SynLoadDefaultsFrm.xaml), the name the detector template window uses.
namespace SynchroStudio.Synchro.Views
{
    /// <summary>
    /// Adds nothing to TLoadDefaultsDlg; the kept instance carries this type.
    /// </summary>
    public class SynLoadDefaultsFrm : TLoadDefaultsDlg
    {
    }

    public class SynLoadDefaultsFrmUnit
    {
        public static SynLoadDefaultsFrm gLoadDefaultsDlg { get; set; }
    }
}
