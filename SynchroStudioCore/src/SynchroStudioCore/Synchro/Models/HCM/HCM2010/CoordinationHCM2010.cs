using SynchroStudioCore.Synchro.Models.HCM.HCM7th;

// The platoon ratio that HCM2010_Signal.PlatoonRate and the 2010 vehicle presenter take for a lane group the user has
// not overridden. HCM 2010 (Exhibit 18-10) gives the same default platoon ratios by arrival type as the 7th edition,
// so the rule is CoordinationHCM7th's.
namespace SynchroStudioCore.Synchro.Models.HCM.HCM2010
{
    public partial class CoordinationHCM2010 : CoordinationHCM7th
    {
    }
}
