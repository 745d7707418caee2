/*
 * Holds one shared HCM7thCompEngineForm instance, created on first use.
 */
namespace SynchroStudio.Synchro.Views.HCM7TH
{
    public class HCM7thCompEngineFormUnit
    {
        public static HCM7thCompEngineForm frmHCM7thCompEngine { get; set; } = new HCM7thCompEngineForm();
    }
}
