/*
 * Contract for user settings. It covers proxy and custom proxy details, zoom selections, license
 * and registration lookups, a version check, and reading and writing of report, time-space and
 * recovery settings.
 */
using SynchroStudioCore.Models;
using SynchroStudioCore.Models.V12.Core;

namespace SynchroStudioCore.Common.Interfaces
{
    public interface IUserSettings
    {
        bool IsProxyEnabled();

        string GetProxyServer();

        int GetProxyPort();

        bool IsCustomProxyEnabled();
        string GetCustomProxyServer();
        int GetCustomProxyPort();

        /// <summary>
        /// Bytes is passed by ref, so an implementation may replace the caller's array, not only
        /// fill it. ReadBytes reports its outcome through its bool result.
        /// </summary>
        void WriteBytes(ref byte[] Bytes, ulong RootKey, string Key, string Value);
        bool ReadBytes(ref byte[] Bytes, ulong RootKey, string Key, string Value);

        int GetZoomSelection(string strn);
        void SetZoomSelection(string strn, int zoomSelect);
        string GetLicenseKey(string aProductRegistryKey);
        string GetRegisteredSynchroName();

        void VersionCheck(bool respondOK);

        void WriteSimReportSettings(TCNetwork net, SimReportSettings settings);
        void WriteSynNetworkSettings(TimeSpaceSettings settings);
        TimeSpaceSettings ReadSynNetworkSettings(TimeSpaceSettings current);
        RecoveryInfo ReadRecoveryInfo();
        void WriteRecoveryInfo(RecoveryInfo info);

    }
}
