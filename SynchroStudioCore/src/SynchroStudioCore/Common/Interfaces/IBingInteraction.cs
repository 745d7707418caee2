/*
 * COM-tagged contract for downloading map regions, which returns strings. It also erases tiles or
 * saves a region, given an int id, two LatLon pins and a short zoom.
 */
using System;
using SynchroStudioCore.Common.SupportClasses;
using System.Runtime.InteropServices;

namespace SynchroStudioCore.Common.Interfaces
{
    [Guid("D37DEB03-04E8-412D-8584-340705E3FA4B")]
    public interface IBingInteraction
    {
        string DownloadAllRegions(bool ShowForm);
        string DownloadNewRegion(int id, bool ShowForm);
        void EraseTiles(LatLon Pin1, LatLon Pin2, short mZoom, int id);
        void SaveRegion(int id, LatLon Pin1, LatLon Pin2, string mName, short mZoom, bool mHidden, bool mUsed);

    }

}
