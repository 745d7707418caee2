/*
 * Holds one static TParamWnd value, shared by every caller that gets or sets ParamWnd.
 */
using System.Windows;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.SimTraffic;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.SimTraffic.Views
{
    public class SimParamsFrmUnit
    {
        public static TParamWnd ParamWnd { get; set; }
    }

}
