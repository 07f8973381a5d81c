/*
 * Exercises AppConfig, INIFile and DebugWriter against the Setting.ini and Debug.log files in the
 * roaming SollaNo\FoneSign folder. Each test runs on a new instance whose constructor makes the
 * folder and deletes Setting.ini, so every test starts with no settings file.
 */
using System;
using System.IO;
using FoneSign.Class;
using Xunit;

namespace FoneSign.Tests
{
    // The roaming folder is the one the test command points at a temporary folder.
    public class SettingsTests
    {
        static readonly string SettingFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SollaNo", "FoneSign");
        static readonly string SettingPath = Path.Combine(SettingFolder, "Setting.ini");

        public SettingsTests()
        {
            // MainWindow.CheckSettingFile makes the folder before any setting is written.
            Directory.CreateDirectory(SettingFolder);
            // File.Delete does not throw when the file is absent.
            File.Delete(SettingPath);
        }

        [Fact]
        public void AppConfigWritesSettingsToSettingIniAndReadsThemBack()
        {
            AppConfig config = new AppConfig();
            config.UILang = (int)AppConfig.Lang.CHS;
            config.AutoRun = (int)AppConfig.ON_OFF.OFF;
            config.AutoFit = (int)AppConfig.ON_OFF.ON;

            // A second instance sees the values, so they come from the file and not from the first
            // object; CHS is 2, OFF 0 and ON 1.
            AppConfig other = new AppConfig();
            Assert.Equal(2, other.UILang);
            Assert.Equal(0, other.AutoRun);
            Assert.Equal(1, other.AutoFit);
            // AutoRun is stored as key Auto in section [AutoRun].
            Assert.Equal("0", new INIFile(SettingPath).Read("AutoRun", "Auto"));
        }

        [Fact]
        public void MissingOrNonNumericSettingsGiveTheirDefaults()
        {
            AppConfig config = new AppConfig();
            Assert.Equal((int)eAutoRun.AUTORUN_FLAG_ON, config.AutoRun);
            Assert.Equal((int)eAutoUpdate.AUTOUPDATE_FLAG_ON, config.AutoUpdate);
            Assert.Equal((int)eAutoFit.AUTOFIT_FLAG_OFF, config.AutoFit);
            // Reading defaults never creates the file.
            Assert.False(File.Exists(SettingPath));

            INIFile ini = new INIFile(SettingPath);
            // A non-numeric value, an empty one and one beyond int range each fall back to the
            // default, and the same config object sees them, so every get reads the file again.
            ini.Write("AutoRun", "Auto", "yes");
            ini.Write("Update", "Auto", "");
            ini.Write("AutoFit", "Auto", "99999999999");
            Assert.Equal(1, config.AutoRun);
            Assert.Equal(1, config.AutoUpdate);
            Assert.Equal(0, config.AutoFit);
        }

        [Fact]
        public void IniWriteReplacesOnlyItsKeyAndReadFindsKeysInTheirSection()
        {
            INIFile ini = new INIFile(SettingPath);
            // Traced: [Wizard] and FirstRun=0 are created, [UILang] is appended, Other=x is
            // inserted before [UILang], and FirstRun is then replaced in place, giving [Wizard],
            // FirstRun=1, Other=x, [UILang], LangID=3.
            ini.Write("Wizard", "FirstRun", "0");
            ini.Write("UILang", "LangID", "3");
            ini.Write("Wizard", "Other", "x");
            ini.Write("Wizard", "FirstRun", "1");

            Assert.Equal("1", ini.Read("Wizard", "FirstRun"));
            Assert.Equal("x", ini.Read("Wizard", "Other"));
            Assert.Equal("3", ini.Read("UILang", "LangID"));
            // A key is found only inside its own section.
            Assert.Equal("", ini.Read("UILang", "FirstRun"));
            Assert.Equal("", ini.Read("Update", "Auto"));
            // Exactly one FirstRun line proves the value was replaced, not added.
            Assert.Single(File.ReadAllLines(SettingPath), l => l.StartsWith("FirstRun="));
        }

        [Fact]
        public void DebugLogIsWrittenOnlyAfterDebugOn()
        {
            // GUIDs keep these texts unique, since the log is appended to across runs.
            string before = "before " + Guid.NewGuid();
            string after = "after " + Guid.NewGuid();

            DebugWriter.WriteLog(before);
            DebugWriter.DebugOn();
            DebugWriter.WriteLog(after);

            string log = File.ReadAllText(Path.Combine(SettingFolder, "Debug.log"));
            Assert.DoesNotContain(before, log);
            Assert.Contains(after, log);
        }
    }
}
