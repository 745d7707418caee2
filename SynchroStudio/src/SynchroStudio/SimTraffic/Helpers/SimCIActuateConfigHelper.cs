/*
 * Saves a network's controller-interface mapping to the VirtualControllerCIMapping ini section and
 * reads it back, and declares the native call that opens a controller interface. The section holds
 * an active mode flag plus Node, Type and Map keys for record indexes 1 to 256.
 */
using SynchroStudio.SimTraffic.Models.VirtualController;
using SynchroStudio.Common.SupportClasses;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using System;
using System.Runtime.InteropServices;
using SynchroStudioCore.Common.Structs;

namespace SynchroStudio.SimTraffic.Helpers
{
    public class SimCIActuateConfigHelper
    {
        public static readonly string CIConfigSectionName = "VirtualControllerCIMapping";
        /// <summary>
        /// Returns a pointer to unmanaged memory that TActuatedCI reads and writes at fixed byte
        /// offsets; TActuatedCI passes the record id as port and the node id as id.
        /// </summary>
        [DllImport("SharedDLLs\\testbox_ci.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr start_testbox_ci_interface(int port, int id, int typ, int map, bool isVirtual);

        public static void SaveCIConfig(CoreNetwork net, TCICOnfig ciConfig)
        {
            using (ISimSettings settings = net.project.CreateNetIniFileObject())
            {
                string section = CIConfigSectionName;
                // Erasing first drops the keys of records that are no longer configured, since
                // only records with a nonzero node id are written below.
                settings.EraseSection(section);
                // The mode is stored as 1 for CI active, which takes precedence over real-time, 2
                // for real-time only, and 0 for neither.
                if (ciConfig.mIsCIActive == true)
                {
                    settings.WriteString(section, "active", 1.ToString());
                }
                else if (ciConfig.mIsRealTime == true)
                {
                    settings.WriteString(section, "active", 2.ToString());
                }
                else
                {
                    settings.WriteString(section, "active", 0.ToString());
                }
                // Records are 1-based, so mCIConfigRecords needs at least 257 entries; index 0 is
                // never saved or loaded.
                for (int i = 1; i <= 256; i++)
                {
                    if (ciConfig.mCIConfigRecords[i].mCINodeId != 0)
                    {
                        settings.WriteString(section, "Node" + GrapHelpUnitUnit.dStr(i), ciConfig.mCIConfigRecords[i].mCINodeId.ToString());
                        settings.WriteString(section, "Type" + GrapHelpUnitUnit.dStr(i), ciConfig.mCIConfigRecords[i].mCIType.ToString());
                        settings.WriteString(section, "Map" + GrapHelpUnitUnit.dStr(i), ciConfig.mCIConfigRecords[i].mCIMap.ToString());
                    }
                }
            }
        }

        public static void LoadCIConfig(CoreNetwork net, ref TCICOnfig ciConfig)
        {
            using (ISimSettings settings = net.project.CreateNetIniFileObject())
            {
                string section = CIConfigSectionName;
                var active = settings.ReadInteger(section, "active", 0);
                if (active == 0)
                {
                    ciConfig.mIsCIActive = false;
                    ciConfig.mIsRealTime = false;
                }
                else
                {
                    // A value of 1 sets both flags, so a configuration saved as CI active reloads
                    // with real-time set as well; any other nonzero value means real-time only.
                    if (active == 1)
                    {
                        ciConfig.mIsCIActive = true;
                        ciConfig.mIsRealTime = true;
                    }
                    else
                    {
                        ciConfig.mIsCIActive = false;
                        ciConfig.mIsRealTime = true;
                    }
                }
                for (int i = 1; i <= 256; i++)
                {
                    // Missing keys read as 0, so slots that SaveCIConfig skipped come back as
                    // empty records.
                    ciConfig.mCIConfigRecords[i].mCINodeId = settings.ReadInteger(section, "Node" + GrapHelpUnitUnit.dStr(i), 0);
                    ciConfig.mCIConfigRecords[i].mCIType = settings.ReadInteger(section, "Type" + GrapHelpUnitUnit.dStr(i), 0);
                    ciConfig.mCIConfigRecords[i].mCIMap = settings.ReadInteger(section, "Map" + GrapHelpUnitUnit.dStr(i), 0);
                }
            }
        }
    }
}
