/*
 * Exposes a single shared TfrmHCM6thCompEngine form instance through a static, replaceable
 * property.
 */
using HCM6thCompEngineUnit;
using SynchroStudio;
using HCM6thForm;

namespace HCM6thCompEngineForm
{
    public class HCM6thCompEngineFormUnit
    {
        public static TfrmHCM6thCompEngine frmHCM6thCompEngine { get; set; } = new TfrmHCM6thCompEngine();
    }

}
