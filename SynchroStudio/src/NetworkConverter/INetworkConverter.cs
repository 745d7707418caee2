/*
 * Exports a TCNetwork to a file path and imports one by reference.
 */
using SynchroStudioCore.Models.V12.Core;

namespace NetworkConverter
{
    public interface INetworkConverter
    {
        void ExportData(TCNetwork aNet, string aFilePath);
        void ImportData(string aFilePath, ref TCNetwork aNet);
    }
}
