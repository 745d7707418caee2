/*
 * Network manager contract with a fixed GUID for map settings, vehicle constants, and Bing and map
 * anchors.
 */
using linecalc6;
using System.Windows;

namespace NetManagerInterface
{
    [System.Runtime.InteropServices.Guid("D12C35D9-E9C4-4B19-9DDB-E638501B30BE")]
    public interface INetManager
    {
        void SaveMapSettings();
        void SetupVehicleConsts();
        void SetBingAnchor(SIM_LatLon aBingLatLon);
        SIM_LatLon GetBingAnchor();
        void SetMapAnchor(Point aMapPoint);
        Point GetMapAnchor();
    }
}
