/*
 * Holds static licensing settings: the registry path and value name for the license key, and the
 * application mode, which defaults to regular.
 */
using System.Xml.Serialization;

namespace SynchroStudioCore.Common.SupportClasses
{
    public class LicensingUnit
    {
        public static readonly string LicenseKeyRegistryLocation = @"Software\Syrolio\Synchro Studio 12\";
        public static readonly string LicenseKeyRegistryKey = "kL";
        public static eAppMode gAppMode { get; set; } = eAppMode.amRegular;
    }
}
