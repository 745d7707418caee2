/*
 * Keeps the application's per-user settings in the Windows registry behind the IUserSettings
 * interface. CheckForDefaultIniSettings seeds the settings folder under HKEY_CURRENT_USER. It
 * first copies an existing tree into the folder or its colors subkey when either is missing. Then,
 * once per user as recorded by a marker value, it fills in any absent window-position, optimizer,
 * report, time-space, recovery and video defaults. The other methods read or write single groups
 * of those values: proxy host and port parsed from a host:port string, zoom selection, recovery
 * info, time-space drawing settings, and report settings that are also written to a project ini
 * object. Most readers fall back to a default, empty or current value when a key or value is
 * absent, and the proxy readers log and swallow exceptions instead of throwing.
 */
using System;
using Microsoft.Win32;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.Interfaces;
using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Models.Interfaces;
using SynchroStudioCore.Models.V12.Core;
using SynchroStudioCore.Synchro.Constants;
using SynchroStudioCore.Models;
using SynchroStudio.Common.SupportClasses;

namespace SynchroStudio.Models
{
    /// <summary>
    /// Holds no per-call state: each method opens the registry keys it needs inside using blocks
    /// and disposes them before returning.
    /// </summary>
    public class RegistryUserSettings : IUserSettings
    {
        /// <summary>
        /// Windows per-user Internet Settings key, opened read-only by IsProxyEnabled,
        /// GetProxyServer and GetProxyPort to read the system proxy.
        /// </summary>
        public static readonly string REGKEY_PROXY = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        /// <summary>
        /// Port returned by both port getters when the stored server string has no colon, its port
        /// part is not a number, or reading fails; because 80 is also a real port number, callers
        /// cannot tell it apart from an explicitly stored port 80.
        /// </summary>
        public static readonly int NOT_DEFINED = 80;
        private const string DefaultInstallFolder = @"C:\Program Files (x86)\Trafficware\Synchro Studio 12\";


        public void VersionCheck(bool respondOK)
        {
        }

        /// <summary>
        /// Runs in a fixed order: a missing settings folder is filled by copying one whole tree,
        /// then a missing colors subkey is filled from a second tree, and only then are single
        /// defaults written. Unauthorized-access and security errors are logged and end the method
        /// early; other exceptions, such as registry I/O errors, reach the caller.
        /// </summary>
        public void CheckForDefaultIniSettings()
        {
            try
            {
                   

                // Opened writable only to test whether the folder exists; nothing is written
                // through this handle.
                using (RegistryKey inikey = Registry.CurrentUser.OpenSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER, true))
                {
                    if (inikey == null)
                    {
                        // Creates the folder and copies every value and subkey of the source tree
                        // into it, so existing settings there carry over instead of the defaults
                        // below; if the source tree is absent, the folder stays empty and the
                        // defaults fill it.
                        using (RegistryKey newIniKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER, true))
                        {
                            // Opened read-only because it is only read as a copy source.
                            using (RegistryKey sourceKey = Registry.CurrentUser.OpenSubKey(GrapHelpUnitUnit.SIM_SYROLIO_REGISTRY_FOLDER, false))
                            {
                                if (sourceKey != null)
                                {
                                    CopyRegistryKey(sourceKey, newIniKey);
                                }
                            }

                        }
                    }
                }

                // The null-conditional chain yields null when either the folder or its colors
                // subkey is missing, and both cases lead to creating the colors subkey.
                using (RegistryKey colorsKey = Registry.CurrentUser.OpenSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.OpenSubKey(GrapHelpUnitUnit.REGKEY_TIA_COLORS, false))
                {
                    if(colorsKey == null)
                    {
                        // CreateSubKey on both levels creates whatever part is missing; the
                        // null-conditional only guards a null result from the first call.
                        using (RegistryKey newColorsKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_TIA_COLORS))
                        {
                            // Copying happens only when the colors subkey did not exist, so colors
                            // already stored there are never overwritten by this step.
                            using (RegistryKey sourceKey = Registry.CurrentUser.OpenSubKey(@"Software\Syrolio\Version12\TIA\Colors", false))
                            {
                                if (sourceKey != null)
                                {
                                    CopyRegistryKey(sourceKey, newColorsKey);
                                }
                            }

                        }
                    }
                    
                }

               // CreateSubKey opens the folder writable and creates it if the earlier steps did
               // not, so the group subkeys below can be created under it.
               using (RegistryKey key = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER))
                {

                    //INI
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_INI_INIT))
                    {
                        // The marker value holds its own name as its data. A match means the
                        // defaults were written on an earlier run, and the method returns here,
                        // leaving every group below untouched even if some of those values were
                        // later deleted.
                        string lvalue = (string)regKey?.GetValue(GrapHelpUnitUnit.REGKEY_INI_INIT_DONE);
                        if (lvalue == GrapHelpUnitUnit.REGKEY_INI_INIT_DONE)
                        {
                            return;
                        }
                        // The marker is written before any default, so if a later step throws, the
                        // next run still finds the marker and does not retry the remaining
                        // defaults.
                        regKey?.SetValue(GrapHelpUnitUnit.REGKEY_INI_INIT_DONE, GrapHelpUnitUnit.REGKEY_INI_INIT_DONE);
                    }

                    //INI (SIM)
                    using (RegistryKey regKey2 = key.CreateSubKey(GrapHelpUnitUnit.SIM_3DVIEWER_INI_SECTION))
                    {
                        // Every default below follows the same rule: a value is written only when
                        // GetValue returns null, meaning the name is absent. Values already
                        // present, including ones copied from the tree above, are kept.
                        if (regKey2?.GetValue(GrapHelpUnitUnit.REGKEY_PROG_PATH) == null)
                        {
                            // The path is the running program's base directory with the executable
                            // name appended directly, so it relies on the base directory ending in
                            // a separator.
                            string filep = AppDomain.CurrentDomain.BaseDirectory + GrapHelpUnitUnit.SIM_3DVIEWER_EXE_NAME;
                            regKey2?.SetValue(GrapHelpUnitUnit.REGKEY_PROG_PATH, filep);
                        }
                    }

                    //ACTIVITY LOG
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_ACTIVITY_LOG))
                    {
                        // Window positions and states are stored as strings (REG_SZ), while
                        // counters and option masks further down pass RegistryValueKind.DWord;
                        // code reading these names back must accept the kind written here.
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X, "418");
                        }

                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y, "306");
                        }

                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W, "700");
                        }

                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H, "300");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE, "0");

                        }
                    }


                    //ASK6
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_ASK6))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_ASK6_REALIGN) == null)
                        {
                            // RegistryValueKind.DWord stores the number as a 32-bit integer rather
                            // than as text; readers that cast a value straight to int depend on
                            // this kind.
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_ASK6_REALIGN, 1, RegistryValueKind.DWord);
                        }

                    }

                    //CycleOpt
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60))
                    {
                        // An empty string, not a missing value, is stored, so the name exists and
                        // this null test is false on any later pass.
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_EDREFPHASE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_EDREFPHASE, string.Empty);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_HALF) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_HALF, "0");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_INCREMENT) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_INCREMENT, 10, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_MAXCYCLES) == null)
                        {
                            // The maximum and minimum cycle values are each checked on their own,
                            // so if only one of them is already present, that one is kept and only
                            // the other receives its default.
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_MAXCYCLES, 120, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_MINCYCLES) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_MINCYCLES, 100, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OFFSETS) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OFFSETS, 1, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTNOWEIGHT) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTNOWEIGHT, 1, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTPHASEWEIGHT) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTPHASEWEIGHT, 0, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTREFPHASE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_OPTREFPHASE, 0, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_PRESERVE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_PRESERVE, "0");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_SEQ) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_SEQ, "1");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_UNCOORD) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_CYCLE_OPT60_UNCOORD, 0, RegistryValueKind.DWord);
                        }
                    }

                    //List Int
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_LIST_INT60))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_LIST_INT60_SELECT) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_LIST_INT60_SELECT, 2, RegistryValueKind.DWord);
                        }

                    }
                    //Merge6

                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_MERGE60))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_MERGE60_OPTIONS) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_MERGE60_OPTIONS, 14, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_MERGE60_TEMPLATE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_MERGE60_TEMPLATE, string.Empty);
                        }
                    }

                    //TimeSpace
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_NET_TS6))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_ISTRACKER) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_ISTRACKER, "1");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR0) == null)
                        {
                            // The six time-space colors use DWord values. ReadSynNetworkSettings
                            // casts its color and option values directly to int, which only
                            // succeeds for a value stored as a DWord.
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR0, 255, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR1) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR1, 8388736, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR2) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR2, 8388736, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR3) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR3, 16711680, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR4) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR4, 8421376, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR5) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR5, 8421376, RegistryValueKind.DWord);
                        }
                        // The time-space options are one integer mask stored as a DWord;
                        // WriteSynNetworkSettings later replaces it with the integer form of the
                        // current option set.
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSOPTIONS) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSOPTIONS, 1427, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSOPTIONS) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSOPTIONS, 1427, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSOPTIONS) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSOPTIONS, 1427, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSHORZ) == null)
                        {
                            // The horizontal and vertical scales are DWords here.
                            // ReadSynNetworkSettings converts them with Convert.ToInt16, so a
                            // stored value above 32767 would throw there.
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSHORZ, 30, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSVERT) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSVERT, 800, RegistryValueKind.DWord);
                        }


                    }
                    
                    //Optimize
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIMIZE50))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE50_OPTIONS) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE50_OPTIONS, 4, RegistryValueKind.DWord);
                        }

                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE50_OPTLVL) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE50_OPTLVL, 4, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE50_USEWGT) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE50_USEWGT, "0");
                        }

                    }

                    //Optimize60
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIMIZE60))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE60_PARTITION) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIMIZE60_PARTITION, 2, RegistryValueKind.DWord);
                        }

                    }

                    //Prefs - general
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_OPTIONS6))
                    {
                        // Autosave and 3D-recording flags are stored as the text 1 and 0, so a
                        // reader treating them as numbers has to convert from string.
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_AUTOSAVE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_AUTOSAVE, "1");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_RECORD3D) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_OPTIONS6_RECORD3D, "0");
                        }


                    }

                    //Params
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_PARAMS70))
                    {
                        // The same five window-position names are reused under each window's own
                        // subkey, so only the subkey tells which window a value belongs to.
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X, "1031");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y, "648");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W, "750");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H, "401");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE, "0");

                        }
                    }

                    //Position60
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_POSITION60))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X, "661");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y, "385");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W, "1243");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H, "627");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE, "2");

                        }
                    }
                    //Preview60
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_PREVIEW60))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X, "237");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y, "162");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W, "1218");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H, "727");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE, "2");

                        }
                    }

                    //Recovery
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_RECOVERY))
                    {
                        // Recovery defaults are an empty file name, an empty save name and state
                        // 0. ReadRecoveryInfo reads these three names and WriteRecoveryInfo
                        // overwrites them.
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_FILENAME) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_FILENAME, string.Empty);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_SAVEFN) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_SAVEFN, string.Empty);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_STATE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_STATE, 0, RegistryValueKind.DWord);

                        }
                    }


                    //Sim Problems/Synchro Problems
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_SYNCHRO_ERROR_LOG))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X, "368");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y, "206");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W, "800");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H, "500");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE, "0");

                        }
                    }

                    //Sim Problems/Simtraffic Problems
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_SIMTRAF_ERROR_LOG))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X, "237");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y, "162");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W, "700");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H, "500");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE, "0");

                        }
                    }

                    //Report/Options
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_REPORT_ST50))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_REPORT_ST50_OPTIONS) == null)
                        {
                            // WriteSimReportSettings writes values under these two option and
                            // section names below SimConstants.iniSect and the report's own
                            // section subkey.
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_REPORT_ST50_OPTIONS, 16777345, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_REPORT_ST50_SECTION) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_REPORT_ST50_SECTION, 1, RegistryValueKind.DWord);
                        }
                    }

                    //Runs/Number
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_RUNS60))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_RUNS60_NUMBER) == null)
                        {
                            // Both run counts are numbers stored as DWords.
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_RUNS60_NUMBER, 5, RegistryValueKind.DWord);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_RUNS60_FIRST) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_RUNS60_FIRST, 1, RegistryValueKind.DWord);
                        }
                    }

                    //Simtraffic60
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_SIMTRAF60))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_X, "426");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_Y, "102");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_W, "1483");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_H, "926");
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_WINPOS_STATE, "0");

                        }
                    }

                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_SYNCHRO12))
                    {
                        // The path is built on every pass through this group but stored only when
                        // no path is present, so a path already set, even one pointing elsewhere,
                        // is kept.
                        string filep = AppDomain.CurrentDomain.BaseDirectory + GrapHelpUnitUnit.SIM_SIMTRAFFIC_EXE_NAME;
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_PROG_PATH) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_PROG_PATH, filep);

                        }
                    }

                    //VideoPath
                    using (RegistryKey regKey = key.CreateSubKey(GrapHelpUnitUnit.REGKEY_VIDEOPATH))
                    {
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_PATH) == null)
                        {
                            // The default folder comes from CommonFolders.DefaultFilePath as it is
                            // at the moment this runs; later changes to that folder do not update
                            // the stored path.
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_PATH, CommonFolders.DefaultFilePath());
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_CODEC) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_CODEC, GrapHelpUnitUnit.CODEC_DEFAULT_MJPEG);
                        }
                        if (regKey?.GetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_FPS) == null)
                        {
                            regKey?.SetValue(GrapHelpUnitUnit.REGKEY_VIDEOPATH_FPS, 20, RegistryValueKind.DWord);
                        }
                    }
                 
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                // After logging, the method returns, and defaults after the failing step are not
                // written on this run. If the marker was already stored, later runs skip them too.
                App.log.Error("Access Denied while checking for default ini settings: " + ex.Message);
            }
            catch (System.Security.SecurityException ex)
            {
                App.log.Error("Security error while checking for default ini settings: " + ex.Message);
            }

        }

        //Copy registry keys
        public static void CopyRegistryKey(RegistryKey sourceKey, RegistryKey destKey)
        {
            // Copy values (settings) from the source key to the destination key
            foreach (var valueName in sourceKey.GetValueNames())
            {
                // Values keep their original kind from GetValueKind, so a DWord stays a DWord and
                // binary stays binary; a destination value with the same name is overwritten.
                // GetValue returns REG_EXPAND_SZ text with environment variables already expanded,
                // so the copy stores the expanded text under the expandable kind.
                object value = sourceKey.GetValue(valueName);
                RegistryValueKind valueKind = sourceKey.GetValueKind(valueName);
                destKey.SetValue(valueName, value, valueKind);
            }

            // Recursively copy subkeys (nested settings)
            foreach (var subKeyName in sourceKey.GetSubKeyNames())
            {
                // Each source subkey is opened read-only, and the matching destination subkey is
                // created or opened writable. The same copy then runs on that pair, so the whole
                // tree is copied depth first, and both handles are disposed before the next
                // sibling. destKey must be writable, as the CreateSubKey results passed in by
                // CheckForDefaultIniSettings are.
                using (RegistryKey sourceSubKey = sourceKey.OpenSubKey(subKeyName))
                using (RegistryKey destSubKey = destKey.CreateSubKey(subKeyName))
                {
                    // OpenSubKey gives null for a subkey that no longer exists by the time it is
                    // opened, and that branch is then skipped.
                    if (sourceSubKey != null && destSubKey != null)
                    {
                        CopyRegistryKey(sourceSubKey, destSubKey);
                    }
                }
            }
        }

        /// <summary>
        /// Only a stored value that converts to exactly 1 counts as enabled, and a missing value
        /// converts to 0. When the key itself is absent, the call on the null key throws inside the
        /// try, the message is logged, and false is returned.
        /// </summary>
        public bool IsProxyEnabled()
        {

            try
            {

                using (RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(REGKEY_PROXY, false))
                {
                    if (Convert.ToInt32(RegKey.GetValue(GrapHelpUnitUnit.REGKEY_PROXY_ENABLE)) == 1)
                    {

                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                App.log.Error("IsProxyEnabled " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Returns the host part of the system proxy value, meaning the text before its first
        /// colon. It returns an empty string when the key is missing, the value has no colon, or
        /// reading fails.
        /// </summary>
        public string GetProxyServer()
        {
            string str;

            string ProxyServer;

            try
            {

                using (RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(REGKEY_PROXY, false))
                {
                    if (RegKey != null)
                    {
                        ProxyServer = Convert.ToString(RegKey.GetValue(GrapHelpUnitUnit.REGKEY_PROXY_SERVER));
                        // IndexOf gives -1 when there is no colon, so lstrLoc is 0 and the branch
                        // is skipped. For abc:8080 the colon is at index 3, lstrLoc is 4, and
                        // SafeSubstring(0, 3) yields abc.
                        var lstrLoc = ProxyServer.IndexOf(":") + 1;
                        if (lstrLoc > 0)
                        {
                            str = ProxyServer.SafeSubstring(0, lstrLoc - 1);
                            return str;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.log.Error("GetProxyServer " + ex.Message);
            }

            return string.Empty;
        }

        public int GetProxyPort()
        {
            string str;

            string ProxyServer;
            try
            {

                using (RegistryKey RegKey = Registry.CurrentUser.OpenSubKey(REGKEY_PROXY, false))
                {
                    if (RegKey != null)
                    {
                        ProxyServer = Convert.ToString(RegKey.GetValue(GrapHelpUnitUnit.REGKEY_PROXY_SERVER));
                        // Uses the same colon search as GetProxyServer; a value with several
                        // colons splits at the first one.
                        var lstrLoc = ProxyServer.IndexOf(":") + 1;
                        if (lstrLoc > 0)
                        {
                            // For abc:8080, lstrLoc is 4, so the start index lstrLoc + 1 - 1 is 4
                            // and the length is 8 - 4 = 4, the text after the colon;
                            // Convert.ToInt32 turns it into 8080. Text after the colon that is not
                            // a whole number makes Convert.ToInt32 throw, and the catch then leads
                            // to NOT_DEFINED.
                            str = ProxyServer.SafeSubstring(lstrLoc + 1 - 1, ProxyServer.Length - lstrLoc);
                            return Convert.ToInt32(str);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.log.Error("GetProxyPort " + ex.Message);
            }

            return NOT_DEFINED;
        }

        /// <summary>
        /// Reads the program's own proxy switch under the settings folder instead of Windows
        /// Internet Settings. CreateSubKey creates the folder and the custom proxy subkey when
        /// absent, so even this read leaves them behind; a missing value uses the default 0 and
        /// reports false.
        /// </summary>
        public bool IsCustomProxyEnabled()
        {

            try
            {

                using (RegistryKey RegKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_CUSTOM_PROXY))
                {

                    if (RegKey != null)
                    {
                        if (Convert.ToInt32(RegKey?.GetValue(GrapHelpUnitUnit.REGKEY_PROXY_ENABLE, 0)) == 1)
                        {

                            return true;
                        }
                    }

                }
            }

            catch (Exception ex)
            {
                App.log.Error("IsCustomProxyEnabled " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Applies the same parsing as GetProxyServer to the custom proxy value. Its empty-string
        /// default means a missing value takes the no-colon path and returns empty.
        /// </summary>
        public string GetCustomProxyServer()
        {
            string str;

            string ProxyServer;

            try
            {

                using (RegistryKey RegKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_CUSTOM_PROXY))
                {

                    if (RegKey != null)
                    {
                        ProxyServer = Convert.ToString(RegKey?.GetValue(GrapHelpUnitUnit.REGKEY_PROXY_SERVER, string.Empty));
                        var lstrLoc = ProxyServer.IndexOf(":") + 1;
                        if (lstrLoc > 0)
                        {
                            str = ProxyServer.SafeSubstring(0, lstrLoc - 1);

                            return str;
                        }
                    }

                }
            }

            catch (Exception ex)
            {
                App.log.Error("GetCustomProxyServer " + ex.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Applies the same parsing as GetProxyPort to the custom proxy value. It returns
        /// NOT_DEFINED when there is no colon, the port is not numeric, or the registry call fails.
        /// </summary>
        public int GetCustomProxyPort()
        {
            string str;

            string ProxyServer;

            try
            {

                using (RegistryKey RegKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_CUSTOM_PROXY))
                {

                    if (RegKey != null)
                    {
                        ProxyServer = Convert.ToString(RegKey?.GetValue(GrapHelpUnitUnit.REGKEY_PROXY_SERVER, string.Empty));
                        var lstrLoc = ProxyServer.IndexOf(":") + 1;
                        if (lstrLoc > 0)
                        {
                            str = ProxyServer.SafeSubstring(lstrLoc + 1 - 1, ProxyServer.Length - lstrLoc);
                            return Convert.ToInt32(str);
                        }
                    }

                }

            }

            catch (Exception ex)
            {
                App.log.Error("GetCustomProxyPort " + ex.Message);
            }

            return NOT_DEFINED;
        }

        /// <summary>
        /// Stores Bytes as a REG_BINARY value under Key in the hive given by RootKey. RootKey is
        /// cast to RegistryHive, so it must carry one of the predefined hive handles, for example
        /// 0x80000001 for HKEY_CURRENT_USER. RegistryView.Registry32 selects the 32-bit view, which
        /// on 64-bit Windows can map to a different key than the 64-bit view. A missing key makes
        /// the call return without writing, since the key is opened rather than created.
        /// </summary>
        public void WriteBytes(ref byte[] Bytes, ulong RootKey, string Key, string Value)
        {
            using (RegistryKey regKeyBase = RegistryKey.OpenBaseKey((RegistryHive)RootKey, RegistryView.Registry32))
            {
                using (RegistryKey regKey = regKeyBase.OpenSubKey(Key, true))
                {
                    if (regKey == null) return;
                    regKey.SetValue(Value, Bytes, RegistryValueKind.Binary);
                }
            }
        }

        /// <summary>
        /// Reads from the same 32-bit view and returns true only when both the key and the value
        /// exist. The direct cast to byte[] throws InvalidCastException for a value of another
        /// kind, so the value is expected to be binary; a missing value leaves Bytes null and
        /// returns false.
        /// </summary>
        public bool ReadBytes(ref byte[] Bytes, ulong RootKey, string Key, string Value)
        {
            using (RegistryKey regKeyBase = RegistryKey.OpenBaseKey((RegistryHive)RootKey, RegistryView.Registry32))
            {
                using (RegistryKey regKey = regKeyBase?.OpenSubKey(Key, false))
                {
                    if (regKey == null) return false;
                    Bytes = (byte[])regKey.GetValue(Value);
                    if (Bytes == null) return false;
                }
            }

            return true;
        }

        public int GetZoomSelection(string strn)
        {
            // CreateSubKey with writable false creates subkey strn under the settings folder if
            // needed and opens it read-only.
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(strn, false))
            {
                // An absent zoom value gives CommonConstants.PREVIEW_ZOOM_DEFAULT_SELECT, while a
                // null key makes the whole expression null, which Convert.ToInt32 turns into 0.
                return Convert.ToInt32(regKey?.GetValue(GrapHelpUnitUnit.REGKEY_PREVIEW60_ZOOM, CommonConstants.PREVIEW_ZOOM_DEFAULT_SELECT));
            }
        }

        public void SetZoomSelection(string strn, int zoomSelect)
        {
            using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(GrapHelpUnitUnit.SIM_SYNCHRO_INI_FOLDER)?.CreateSubKey(strn))
            {
                if (regKey == null) return;
                // zoomSelect is an int, which SetValue stores as a DWord under the same subkey and
                // name that GetZoomSelection reads.
                regKey.SetValue(GrapHelpUnitUnit.REGKEY_PREVIEW60_ZOOM, zoomSelect);
            }
        }

        // Registry methods ***********************************************************************************
        public string GetLicenseKey(string aProductRegistryKey)
        {
            // Education mode reads from HKEY_LOCAL_MACHINE read-only, and every other mode reads
            // from HKEY_CURRENT_USER. In both branches the base location must exist before the
            // product subkey is looked up. The product name is appended to the location string
            // directly, so any separator between them must be part of one of the two strings. A
            // missing key or a missing value gives an empty string, since Convert.ToString of null
            // returns empty.
            if (LicensingUnit.gAppMode == eAppMode.amEducation)
            {
                using (RegistryKey oKey1 = Registry.LocalMachine.OpenSubKey(LicensingUnit.LicenseKeyRegistryLocation, false))
                {
                    if (oKey1 != null)
                    {
                        using (RegistryKey oKey2 = Registry.LocalMachine.OpenSubKey(LicensingUnit.LicenseKeyRegistryLocation + aProductRegistryKey, false))
                        {
                            if (oKey2 != null)
                            {
                                return Convert.ToString(oKey2.GetValue(LicensingUnit.LicenseKeyRegistryKey));
                            }
                        }
                    }
                }
            }
            else
            {
                using (RegistryKey oKey1 = Registry.CurrentUser.OpenSubKey(LicensingUnit.LicenseKeyRegistryLocation))
                {
                    if (oKey1 != null)
                    {
                        using (RegistryKey oKey2 = Registry.CurrentUser.OpenSubKey(LicensingUnit.LicenseKeyRegistryLocation + aProductRegistryKey))
                        {
                            if (oKey2 != null)
                            {
                                return Convert.ToString(oKey2.GetValue(LicensingUnit.LicenseKeyRegistryKey));
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }

        public string GetRegisteredSynchroName()
        {
            using (RegistryKey oKey1 = Registry.CurrentUser.OpenSubKey(@"Software\Syrolio\Synchro Studio 12\SynchroPlusSimTraffic12\"))
            {
                if (oKey1 != null)
                {
                    // A missing name value converts to empty, so a key with only FirstName A gives
                    // "A " with a trailing space. An absent key gives the empty string below.
                    return Convert.ToString(oKey1.GetValue(@"FirstName")) + " " + Convert.ToString(oKey1.GetValue(@"LastName"));
                }
            }

            return string.Empty;
        }

        public void WriteSimReportSettings(CoreNetwork net, SimReportSettings settings)
        {
            // Writes report settings to two stores: every field goes to the network's ini object,
            // and the options and section numbers are also written to the registry under
            // SimConstants.iniSect and the report's section name.
            int n = 0;

            using (RegistryKey regKeyForPath = Registry.CurrentUser.CreateSubKey(SimConstants.iniSect)?.CreateSubKey(settings.sect))
            {
                // The ini object comes from the project of net and is disposed when this block
                // ends.
                using (ISimSettings ini = ((CoreProject)net.project).CreateNetIniFileObject())
                {
                    // The ini section and the registry subkey both use settings.sect, so the two
                    // stores match by section name.
                    ini.WriteInteger(settings.sect, "InUse", 1);
                    ini.WriteInteger(settings.sect, "IntSel", settings.intSel);
                    ini.WriteString(settings.sect, "Zone", settings.curZone);
                    ini.WriteInteger(settings.sect, GrapHelpUnitUnit.REGKEY_REPORT_ST50_OPTIONS, settings.options.ToInt32());
                    // The options set is converted to one integer, so the same number is stored in
                    // the ini and in the registry, where SetValue makes it a DWord.
                    regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_REPORT_ST50_OPTIONS, settings.options.ToInt32());
                    ini.WriteInteger(settings.sect,GrapHelpUnitUnit.REGKEY_REPORT_ST50_SECTION, (int)settings.section);
                    regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_REPORT_ST50_SECTION, (int)settings.section);

                    n = 0;
                    // Writes arterial names from index 0 upward and stops after the first empty
                    // name, which is itself written as the end marker, or after index maxArt.
                    // Example: maxArt 3 with names a, b and empty writes entries 0, 1 and 2, the
                    // last one empty. arts needs maxArt + 1 entries, or an empty one earlier, for
                    // the indexing to stay inside it.
                    while (n <= settings.maxArt)
                    {
                        ini.WriteString(settings.sect, "Arterial" + GrapHelpUnitUnit.dStr(n), settings.arts[n]);
                        if (settings.arts[n] == string.Empty)
                        {
                            break;
                        }
                        else
                        {
                            n++;
                        }
                    }
                }
            }
        }

        public void WriteSynNetworkSettings(TimeSpaceSettings settings)
        {
            // Writes under SynConstants.INISect and the time-space subkey; every write is guarded
            // by the null-conditional, so a null key writes nothing.
            using (RegistryKey regKeyForPath = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_NET_TS6))
            {
                regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSHORZ, settings.timeSpaceHorzScale);
                regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSVERT, settings.timeSpaceVertScale);

                // Indices 0 through 5 inclusive, six colors in all; timeSpaceColors must hold at
                // least six entries.
                for (int i = 0; i <= 5; ++i)
                {
                    regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR + GrapHelpUnitUnit.dStr(i), settings.timeSpaceColors[i]);
                }

                // The option set is saved as its integer form, which SetValue stores as a DWord,
                // the kind ReadSynNetworkSettings casts back.
                regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSOPTIONS, settings.options.ToInt32());
            }
        }

        public TimeSpaceSettings ReadSynNetworkSettings(TimeSpaceSettings currentSettings)
        {
            // Passes each current value as the GetValue default, so any absent value keeps what
            // the caller already had, then returns the updated settings.
            using (RegistryKey regKeyForPath = Registry.CurrentUser.CreateSubKey(SynConstants.INISect))
            {
                using (RegistryKey regKey = regKeyForPath?.CreateSubKey(GrapHelpUnitUnit.REGKEY_NET_TS6, false))
                {
                    currentSettings.timeSpaceHorzScale = Convert.ToInt16(regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSHORZ, currentSettings.timeSpaceHorzScale));
                    currentSettings.timeSpaceVertScale = Convert.ToInt16(regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSVERT, currentSettings.timeSpaceVertScale));

                    for (int i = 0; i <= 5; ++i)
                    {
                        // The value is cast directly to int, so it must be stored as a DWord,
                        // which is how the seeded defaults write it.
                        currentSettings.timeSpaceColors[i] = (int)regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSCOLOR + GrapHelpUnitUnit.dStr(i), currentSettings.timeSpaceColors[i]);
                    }

                    // The option set makes a round trip through its integer form: the current set
                    // becomes the fallback int, the stored int is read back, and SetOf.FromInt32
                    // rebuilds the set from it.
                    var intTime = currentSettings.options.ToInt32();
                    intTime = (int)regKey?.GetValue(GrapHelpUnitUnit.REGKEY_NET_TS6_TSOPTIONS, intTime);
                    currentSettings.options = SynchroStudioCore.Common.SupportClasses.SetOf<sTSSetOptsEnum>.FromInt32(intTime);
                }
            }

            return currentSettings;
        }

        public RecoveryInfo ReadRecoveryInfo()
        {
            RecoveryInfo info;
            info = new RecoveryInfo();

            // Reads the state and both file names, then resets the stored state to 0, so a nonzero
            // state is seen by one read only. The next call returns 0 unless WriteRecoveryInfo
            // sets it again. Absent values give 0 and empty strings.
            using (RegistryKey regKeyForPath = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_RECOVERY))
            {
                info.state = Convert.ToInt32(regKeyForPath?.GetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_STATE, 0));
                info.filename = Convert.ToString(regKeyForPath?.GetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_FILENAME, string.Empty));
                info.savefilename = Convert.ToString(regKeyForPath?.GetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_SAVEFN, string.Empty));

                regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_STATE, 0, RegistryValueKind.DWord);
            }

            return info;
        }

        public void WriteRecoveryInfo(RecoveryInfo info)
        {
            // Both names are written as REG_SZ and the state as a DWord, under the same subkey
            // that ReadRecoveryInfo reads and then resets.
            using (RegistryKey regKeyForPath = Registry.CurrentUser.CreateSubKey(SynConstants.INISect)?.CreateSubKey(GrapHelpUnitUnit.REGKEY_RECOVERY))
            {
                regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_FILENAME, info.filename, RegistryValueKind.String);
                regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_SAVEFN, info.savefilename, RegistryValueKind.String);
                regKeyForPath?.SetValue(GrapHelpUnitUnit.REGKEY_RECOVERY_STATE, info.state, RegistryValueKind.DWord);
            }
        }
    }
}
