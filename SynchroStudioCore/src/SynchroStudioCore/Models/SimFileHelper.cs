/*
 * Copies a map-settings INI file to a new path and renames its sections to match the target's
 * network layout. When the source holds several networks and the target holds one, sections tagged
 * with the active network's GUID lose that tag. In the opposite direction, untagged sections gain
 * the GUID of the first network scenario. Sections tagged with other networks, and names outside
 * the listed prefixes, keep their names. When both flags are equal, only the copy is made.
 */
using System;
using System.IO;
using System.Collections.Generic;

using SynchroStudioCore.Common.SupportClasses;
using SynchroStudioCore.Common.Constants;
using SynchroStudioCore.Common.MappedFields;

namespace SynchroStudioCore.Models
{
    public static class SimFileHelper
    {
        public static void ConvertMapSettingsIniFile(SynchroProjectModel synchroProjectModel, string pathSource, string pathTarget, bool isMultipleNetworksInSource, bool isMultipleNetworksInTarget)
        {
            //if same file must not copy the file

            if (File.Exists(pathSource) && pathSource.ToUpper() != pathTarget.ToUpper())
            {
                File.Copy(pathSource, pathTarget, true);
            }
            
            // Format "B" gives the braced GUID form, 38 characters long: 32 hex digits, four
            // hyphens and the two braces.
            string sourceNetId = synchroProjectModel.CurrentProject.ActiveNetwork.NetworkID.ToString("B");
            // The target id comes from the first network scenario, not from the active network. It
            // is used only when tagging sections for a multi-network target.
            string targetNetId = synchroProjectModel.CurrentProject.NetworkScenarios[0].NetworkID.ToString("B");
            // idLength is 39: the 38-character GUID plus the "-" that joins it to the base section
            // name, as in "Vehicles60-{guid}".
            int idLength = sourceNetId.Length + 1;

            if (isMultipleNetworksInSource && !isMultipleNetworksInTarget)
            {
                using (IniFile iniTMPMapSettings = new IniFile(pathTarget))
                {
                    foreach (string name in iniTMPMapSettings.GetAllSectionNames())
                    {
                        // Only sections tagged with the active network are converted. Sections
                        // belonging to other networks are skipped and keep their names.
                        if ((!name.EndsWith(sourceNetId)))
                        { continue; }

                        if ((name.StartsWith("STMap60"))
                            || (name.StartsWith("Drivers60"))
                            || (name.StartsWith("DriversM60"))
                            || (name.StartsWith("Vehicles60"))
                            || (name.StartsWith("VehiclesM60")))
                        {
                            // Cuts the trailing "-{guid}" (39 characters), so "Drivers60-{guid}"
                            // becomes "Drivers60".
                            iniTMPMapSettings.RenameSection(name, name.Remove(name.Length - idLength, idLength));
                            continue;
                        }

                        if (name.StartsWith("Intervals7_"))
                        {
                            // Intervals7_ sections come in two shapes.
                            // "Intervals7_<suffix>-{guid}" loses the dash and the GUID.
                            // "Intervals7_{guid}" has no dash, so it loses only the 38 GUID
                            // characters and becomes "Intervals7_".
                            if (name.Length > "Intervals7_".Length && name["Intervals7_".Length] != '{')
                            {
                                iniTMPMapSettings.RenameSection(name, name.Remove(name.Length - idLength, idLength));
                            }
                            else
                            {
                                iniTMPMapSettings.RenameSection(name, name.Remove(name.Length - idLength + 1, idLength - 1));
                            }
                            continue;
                        }
                    }
                }
            }
            else if (!isMultipleNetworksInSource & isMultipleNetworksInTarget)
            {
                using (IniFile iniTMPMapSettings = new IniFile(pathTarget))
                {
                    foreach (string name in iniTMPMapSettings.GetAllSectionNames())
                    {
                        // Only exact base names are matched, so a name that already carries a
                        // "-{guid}" suffix is not tagged here.
                        if (name == "STMap60" || name == "Drivers60" || name == "DriversM60" || name == "Vehicles60" || name == "VehiclesM60")
                        {
                            iniTMPMapSettings.RenameSection(name, name + "-" + targetNetId);
                            continue;
                        }

                        if (name.StartsWith("Intervals7_"))
                        {
                            // Mirrors the split above: the bare "Intervals7_" gets the GUID with
                            // no dash, and any longer Intervals7_ name gets "-" plus the GUID.
                            if(name == "Intervals7_")
                            {
                                iniTMPMapSettings.RenameSection(name, name + targetNetId);
                            }
                            else
                            {
                                iniTMPMapSettings.RenameSection(name, name + "-" + targetNetId);
                            }
                            
                            continue;
                        }
                    }
                }
            }
        }
    }
}
