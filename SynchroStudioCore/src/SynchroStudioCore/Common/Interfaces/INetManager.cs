/*
 * COM-tagged, disposable network-management contract. It pairs get and set calls for a LatLon Bing
 * anchor and a SynchroPoint map anchor, copies terrain data from another INetManager, and offers
 * setup, save, reference-update and unit-conversion calls.
 */
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Common.SupportClasses;

namespace SynchroStudioCore.Common.Interfaces
{
    [Guid("D12C35D9-E9C4-4B19-9DDB-E638501B30BE")]
    public interface INetManager : IDisposable
    {
        void SaveMapSettings();
        void SetupVehicleConsts();
        void SetBingAnchor(LatLon aBingLatLon);
        LatLon GetBingAnchor();
        void SetMapAnchor(SynchroPoint aMapPoint);
        SynchroPoint GetMapAnchor();
        void CopyNetTerrainData(INetManager src);
        void UpdateReferences(int i);
        void ConvertUnits(double fact);
    }

}
