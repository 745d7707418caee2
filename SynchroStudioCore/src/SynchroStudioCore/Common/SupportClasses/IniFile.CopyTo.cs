namespace SynchroStudioCore.Common.SupportClasses
{
    // Copying settings between files (for IniSimSettings.CopyTo, which copies a project's simulation settings into
    // another's).
    public partial class IniFile
    {
        /// <summary>Writes every key of every section of this file into other (keys it already has are overwritten).</summary>
        public void CopyTo(IniFile other)
        {
            foreach (string section in GetAllSectionNames())
            {
                foreach (string data in ReadSection(section))
                {
                    // Splits at the first '=', so a value holding '=' copies whole. An entry with
                    // an empty key (separator at 0) is skipped.
                    int separator = data.IndexOf(KEY_SEPARATOR);
                    if (separator > 0)
                        other.WriteString(section, data.Substring(0, separator), data.Substring(separator + 1));
                }
            }
        }
    }
}
