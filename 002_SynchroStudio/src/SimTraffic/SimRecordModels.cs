using log4net;
using Synchro.ATMS.Integration.MapDisplays;
using Synchro.TripGenerationData;
using SynchroStudio.SimTraffic.Models;
using SynchroStudioCore.Common.AppValidation;
using SynchroStudioCore.Common.Logger;
using SynchroStudio.UI.MainWindow;
using SynchroStudio.UI.MainWindow.AppRibbon;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.V12.ActuatedTrafficData;
using SynchroStudioCore.Models.V12.Analytics;
using SynchroStudioCore.Models.V12.Calibration;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Models.V12.TrafficData;
using SynchroStudioCore.Synchro.Commands;
using SynchroStudio.SimTraffic.Helpers;
using SynchroStudio.Service;
using SynchroStudioCore.Service;
using SynchroStudio.UI.Tables;

namespace SynchroStudio.SimTraffic
{
    public class SimDatalistUnitUnit
    {
        public static Helpers.SynDataListFrm DataAcc { get; set; }
    }
}
