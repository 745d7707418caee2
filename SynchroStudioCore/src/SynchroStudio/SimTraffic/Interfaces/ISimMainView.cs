using SynchroStudioCore.Common.Interfaces;

namespace SynchroStudio.SimTraffic.Interfaces
{
    // SimTraffic's main window as the helpers reach it through CommonInterfacesInit.MainView (the
    // SimMainViewInterface unit has an older one): the members they call.
    public interface ISimMainView : IMainView
    {
        // the network file's name without folder and extension
        string GetNetworkFileName();

        // the folder of the network file
        string GetNetworkFilePath();

        // The map's view (centre in 0.1 units, scale) the network settings keep, the network shown
        SynchroStudioCore.Common.SupportClasses.SynchroPoint GetScreenPoint10();

        int GetScaleFactor();

        int FrameScaleFactor();

        SynchroStudioCore.SimTraffic.SimNetwork FrameSNet();

        // Whether the window shows an info box of the object (a vehicle draws its id label then); the member of the
        // older ISimMainView (SimMainViewInterface.cs), the window's IsChild
        bool IsChild(SynchroStudioCore.Common.SupportClasses.eObType ot, int id, bool bDel = false);
    }
}
