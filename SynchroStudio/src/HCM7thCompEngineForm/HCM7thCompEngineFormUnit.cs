/*
 * Holds one shared TfrmHCM7thCompEngine instance, created when this class is first used.
 */
namespace HCM7thCompEngineForm
{
    public class HCM7thCompEngineFormUnit
    {
        public static TfrmHCM7thCompEngine frmHCM7thCompEngine { get; set; } = new TfrmHCM7thCompEngine();
    }
}
