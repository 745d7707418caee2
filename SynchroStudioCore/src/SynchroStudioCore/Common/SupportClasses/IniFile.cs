/*
 * Reads, edits and writes an INI-style text file, held in memory as a dictionary of IniSection
 * objects keyed by the upper-cased section name, so section lookups ignore case. The constructor
 * parses an existing file once. After that, reads and writes touch only memory, and the file is
 * rewritten from memory only when Dispose runs, so the object belongs in a using block if changes
 * must reach disk. The typed Read and Write methods all go through IniReadValue and IniWriteValue,
 * which trim section and key names and treat a null key or value as a delete request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SynchroStudioCore.Common.Interfaces;

namespace SynchroStudioCore.Common.SupportClasses
{
    public partial class IniFile : IIniFile, IDisposable
    {
        public const char SEMICOLON_SEPARATOR = ';';
        public const char NUMBER_SEPARATOR = '#';
        public const char KEY_SEPARATOR = '=';
        public const char SECT_START = '[';
        public const char SECT_END = ']';

        public string Path { get; protected set; }

        protected bool disposed;

        private Dictionary<string, IniSection> _sections = new Dictionary<string, IniSection>();

        /// <summary>
        /// A missing file is not an error: the object starts with no sections, and Dispose creates
        /// the file.
        /// </summary>
        public IniFile(string INIPath)
        {
            Path = INIPath;
            if (File.Exists(Path))
            {
                ParseIni();
            }
        }

        /// <summary>
        /// Leaves Path null and adds no sections, not even the empty root one, so a derived class
        /// must set Path before calling ParseIni or SaveIni.
        /// </summary>
        protected IniFile()
        { }

        /// <summary>
        /// Must run on an empty dictionary: the empty-named root section, which takes every line
        /// before the first header, is added unconditionally, so a second call throws on that
        /// duplicate key.
        /// </summary>
        protected void ParseIni()
        {
            using (StreamReader streamReader = File.OpenText(Path))
            {
                IniSection currentSection = new IniSection(string.Empty);
                _sections.Add(string.Empty, currentSection);
                while (!streamReader.EndOfStream)
                {
                    string strLine = streamReader.ReadLine().Trim();

                    // Blank lines are dropped here and are not written back on save.
                    if (strLine == string.Empty)
                        continue;
                    else if (strLine[0] == NUMBER_SEPARATOR)
                    {
                        currentSection.AddNumberComment(strLine);
                    }
                    else if (strLine[0] == SEMICOLON_SEPARATOR)
                    {
                        currentSection.AddSemicolonComment(strLine);
                    }
                    else if ((strLine[0] == SECT_START) && (strLine[(strLine.Length - 1)] == SECT_END))
                    {
                        // A repeated header in any casing reopens the earlier section, and new
                        // keys append to it. "[ Main ]" gives the name Main, while "[]" maps to
                        // the root section.
                        string strTmp = strLine.Substring(1, (strLine.Length - 2)).Trim();
                        if (SectionExists(strTmp))
                        {
                            currentSection = _sections[strTmp.ToUpper()];
                        }
                        else
                        {
                            currentSection = new IniSection(strTmp);
                            _sections.Add(strTmp.ToUpper(), currentSection);
                        }
                    }
                    else
                    {
                        // Splits at the first '=', so "a = b=c" gives key "a" and value "b=c".
                        // Lines with no '=' are discarded and do not survive a save.
                        int iSplit = strLine.IndexOf(KEY_SEPARATOR);
                        if (iSplit != -1)
                        {
                            string sIdent = strLine.Substring(0, iSplit).Trim();
                            string sValue = strLine.Substring(iSplit + 1).Trim();
                            currentSection.AddData(sIdent, sValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the file section by section in the dictionary's enumeration order. Each
        /// section gets a header in its original casing, except the root section, which has none,
        /// followed by its tokens. Data lines come out as Key=Value without the source's spacing.
        /// </summary>
        protected void SaveIni()
        {
            using (StreamWriter streamWriter = File.CreateText(Path))
            {
                foreach (var section in _sections)
                {
                    if (section.Key != "")
                    {
                        streamWriter.WriteLine(SECT_START.ToString() + section.Value.CaseSensitiveName + SECT_END.ToString());
                    }
                    string[] tokens = this._sections[section.Key].GetAllTokens().ToArray();
                    for (int i = 0; i < tokens.Length; i++)
                    {
                        streamWriter.WriteLine(tokens[i]);
                    }
                }
            }
        }

        public void WriteString(string section, string key, string value)
        {
            IniWriteValue(section, key, value);
        }

        public void WriteInteger(string section, string key, int value)
        {
            IniWriteValue(section, key, value.ToString());
        }

        /// <summary>
        /// bool.ToString writes True or False, which ReadBool parses back.
        /// </summary>
        public void WriteBool(string section, string key, bool value)
        {
            IniWriteValue(section, key, value.ToString());
        }

        /// <summary>
        /// A null key deletes the whole section, and a null value deletes just that key. Otherwise
        /// the key is added or overwritten, creating the section first if needed. A null section
        /// throws at Trim.
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            section = section.Trim();
            string sectionUpper = section.ToUpper();
            bool sectionExists = SectionExists(section);
            if (key == null)
            {
                if (sectionExists)
                {
                    //If the key is null, but the section exists, that means we need to remove the section.
                    _sections.Remove(sectionUpper);
                }
            }
            else
            {
                if (!sectionExists)
                {
                    _sections.Add(sectionUpper, new IniSection(section));
                }
                if (value == null)
                {
                    //If the value is null, but the key/section exists, that means we need to remove that kay/value pair.
                    _sections[sectionUpper].RemoveData(key.Trim());
                }
                else
                {
                    _sections[sectionUpper].AddData(key.Trim(), value.Trim());
                }
            }
        }

        public string ReadString(string section, string key, string defaultValue)
        {
            return IniReadValue(section, key, defaultValue);
        }

        /// <summary>
        /// An absent section or key, or an empty stored value, returns the default. Text that is
        /// not an integer, such as "abc", makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public int ReadInteger(string section, string key, int defaultValue)
        {
            string iniReadValueDouble = IniReadValue(section, key, "");
            if (iniReadValueDouble == "")
            {
                return defaultValue;
            }
            return Convert.ToInt32((iniReadValueDouble));
        }

        public double ReadFloat(string section, string key, double defaultValue)
        {
            string iniReadValueDouble = IniReadValue(section, key, "");
            if (iniReadValueDouble == "")
            {
                return defaultValue;
            }
            return Convert.ToDouble((iniReadValueDouble));
        }

        /// <summary>
        /// Uses the same default rule; Convert.ToBoolean accepts true or false in any casing and
        /// throws FormatException on other text.
        /// </summary>
        public bool ReadBool(string section, string key, bool defaultValue)
        {
            string iniReadValueDouble = IniReadValue(section, key, "");
            if (iniReadValueDouble == "")
            {
                return defaultValue;
            }
            return Convert.ToBoolean((iniReadValueDouble));
        }

        /// <summary>
        /// Both names are trimmed and matched without regard to case, because sections are keyed
        /// upper-case and IniKey compares lower-case.
        /// </summary>
        public string IniReadValue(string section, string key, string defaultValue = "")
        {
            section = section.Trim();
            if (SectionExists(section))
            {
                return _sections[section.ToUpper()].GetData(key.Trim(), defaultValue);
            }
            else
            {
                return defaultValue;
            }
        }

        public bool ValueExists(string section, string ident)
        {
            bool exists = false;
            IniFile tmpFile = this;
            // A null default tells a missing section or key apart from one whose stored value is
            // an empty string.
            string readValueTmp = tmpFile.IniReadValue(section, ident, null);
            exists = (readValueTmp != null);
            return exists;
        }

        public bool SectionExists(string section)
        {
            section = section.Trim();
            return _sections.ContainsKey(section.ToUpper());
        }

        public void EraseSection(string section)
        {
            // Uses IniWriteValue's null-key branch; erasing an absent section does nothing.
            WriteString(section, null, null);
        }

        /// <summary>
        /// The old section is removed before the target is checked. Renaming "main" to "Main"
        /// therefore builds a fresh section with the new casing. If the target already exists, old
        /// keys it lacks are appended, its own values win and comments are always appended. An
        /// absent old section leaves everything unchanged.
        /// </summary>
        public void RenameSection(string oldSection, string newSection)
        {
            oldSection = oldSection.Trim();
            newSection = newSection.Trim();
            string oldSectionUpper = oldSection.ToUpper();
            string newSectionUpper = newSection.ToUpper();
            if (SectionExists(oldSection))
            {
                IniSection tmp = _sections[oldSectionUpper];
                _sections.Remove(oldSectionUpper);
                if (!SectionExists(newSection))
                {
                    IniSection renamed = new IniSection(newSection);
                    tmp.CopyWithoutDuplicates(renamed);
                    _sections.Add(newSectionUpper, renamed);
                }
                else
                {
                    tmp.CopyWithoutDuplicates(_sections[newSectionUpper]);
                }
            }
        }

        public string[] GetAllSectionNames()
        {
            // Includes the empty root-section name whenever that section exists.
            return _sections.Values.Select(x => x.CaseSensitiveName).ToArray();
        }

        /// <summary>
        /// Returns Key=Value strings for data only, without comments; an unknown section yields an
        /// empty array.
        /// </summary>
        public string[] ReadSection(string section)
        {
            section = section.Trim();
            if (SectionExists(section))
            {
                return this._sections[section.ToUpper()].GetAllData();
            }
            else
            {
                return new string[0];
            }
        }

        #region IDisposable
        /// <summary>
        /// Saves only on the first Dispose(true); the disposed flag turns later calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    SaveIni();
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
