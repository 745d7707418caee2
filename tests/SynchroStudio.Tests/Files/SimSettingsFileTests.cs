/*
 * Tests that MemIniFile writes its .sim file back only when AutoSave is on. Values written with
 * AutoSave are read back by a new instance, while edits and an erase without it leave the file
 * unchanged. A renamed section is saved under its new name only.
 */
using System;
using System.IO;
using SynchroStudioCore.Common.SupportClasses;
using Xunit;

namespace SynchroStudioTests.Files
{
    // The .sim settings beside a project file are kept in a MemIniFile: edited in a temporary copy and written
    // back only when AutoSave is on.
    public class SimSettingsFileTests : IDisposable
    {
        private readonly string FSim = Path.Combine(Path.GetTempPath(), "simset-" + Guid.NewGuid().ToString("N") + ".sim");

        public void Dispose()
        {
            // File.Delete does nothing when the file is missing, so disposal does not depend on
            // the test having written it.
            File.Delete(FSim);
        }

        [Fact]
        public void AutoSavedSettingsAreReadBackFromTheSimFile()
        {
            using (var ini = new MemIniFile(FSim) { AutoSave = true })
            {
                ini.WriteString("Back70:", "CenterX", "1250");
                ini.WriteInteger("Back70:", "Count", 2);
                ini.WriteBool("Back70:", "Hidden", true);
            }

            using (var ini = new MemIniFile(FSim))
            {
                // The section was written as "Back70:" and is found as "back70:", so section names
                // match without regard to case.
                Assert.True(ini.SectionExists("back70:"));
                Assert.Equal("1250", ini.ReadString("Back70:", "CenterX", ""));
                Assert.Equal(2, ini.ReadInteger("Back70:", "Count", 0));
                Assert.True(ini.ReadBool("Back70:", "Hidden", false));
                Assert.Equal(7, ini.ReadInteger("Back70:", "Missing", 7));
            }
        }

        [Fact]
        public void WithoutAutoSaveTheSimFileIsLeftAlone()
        {
            File.WriteAllText(FSim, "[Back70:]\r\nCenterX=5\r\n");
            using (var ini = new MemIniFile(FSim))
            {
                ini.WriteString("Back70:", "CenterX", "99");
                ini.EraseSection("Back70:");
                // The erase shows at once in memory, yet the reopened file below still holds the
                // original "5".
                Assert.False(ini.SectionExists("Back70:"));
            }

            using var again = new MemIniFile(FSim);
            Assert.Equal("5", again.ReadString("Back70:", "CenterX", ""));
        }

        [Fact]
        public void ARenamedSectionIsWrittenBackUnderItsNewName()
        {
            File.WriteAllText(FSim, "[STMap60]\r\nZoom=3\r\n");
            using (var ini = new MemIniFile(FSim) { AutoSave = true })
            {
                ini.RenameSection("STMap60", "STMap60-{1}");
            }

            using var again = new MemIniFile(FSim);
            Assert.Equal("3", again.ReadString("STMap60-{1}", "Zoom", ""));
            Assert.False(again.SectionExists("STMap60"));
        }
    }
}
