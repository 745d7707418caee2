/*
 * Holds one SynDataListFrm in a static property so that any code in the process can reach the same
 * form instance.
 */
using log4net;
using Synchro.TripGenerationData;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudio.SimTraffic.Helpers;

namespace SynchroStudio.SimTraffic
{
    public class SimDatalistUnitUnit
    {
        public static SynchroStudio.Synchro.Views.SynDataListFrm DataAcc { get; set; }
    }
}
