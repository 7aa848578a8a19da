/*
 * Checks IniFileUtility's INI reading and writing against files in a private temporary folder. It
 * covers reading before a file exists, writing keys into the embedded CONFIG template, and the
 * rules for matching sections, comments and keys. Each test builds its own files, so the order the
 * tests run in does not matter.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CommonUtility;
using Xunit;

namespace FlashAirSetupTool.Tests
{
    /// <summary>
    /// The INI rules that the licence acceptance, the firmware check and the CONFIG writing rest on.
    /// </summary>
    public class IniFileUtilityTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own GUID-named folder
        /// and never sees another test's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "IniFileUtilityTests-" + Guid.NewGuid().ToString("N"));

        public IniFileUtilityTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive, so the files a test wrote are removed together with the
            // folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void LicenceAcceptanceIsStoredInANewFileAndReadBack()
        {
            string settingPath = Path.Combine(folder, "Setting.ini");

            // The file does not exist yet; a missing file reads as an empty string rather than an
            // error, and the first write creates it.
            Assert.Equal("", IniFileUtility.GetPrivateProfileString("Preference", "EULA", settingPath));
            Assert.True(IniFileUtility.WritePrivateProfileString("Preference", "EULA", "OK", settingPath));
            Assert.Equal("OK", IniFileUtility.GetPrivateProfileString("Preference", "EULA", settingPath));
        }

        [Fact]
        public void KittingWritesTheFourKeysIntoTheTemplateConfig()
        {
            string configPath = Path.Combine(folder, "CONFIG");
            File.WriteAllBytes(configPath, Properties.Resources.CONFIG);
            // These lines are taken before any write, so the comparison at the end shows that
            // writing keys leaves every '#' line unchanged and in order.
            string[] comments = File.ReadAllLines(configPath).Where(l => l.StartsWith("#")).ToArray();

            Assert.True(IniFileUtility.WritePrivateProfileString("Vendor", "APPSSID", "MySsid", configPath));
            Assert.True(IniFileUtility.WritePrivateProfileString("Vendor", "APPNETWORKKEY", "12345678", configPath));
            Assert.True(IniFileUtility.WritePrivateProfileString("Vendor", "APPAUTOTIME", "300000", configPath));
            Assert.True(IniFileUtility.WritePrivateProfileString("Vendor", "VERSION", "W1/16GB/4.00.01", configPath));

            Assert.Equal("MySsid", IniFileUtility.GetPrivateProfileString("Vendor", "APPSSID", configPath));
            Assert.Equal("12345678", IniFileUtility.GetPrivateProfileString("Vendor", "APPNETWORKKEY", configPath));
            Assert.Equal("300000", IniFileUtility.GetPrivateProfileString("Vendor", "APPAUTOTIME", configPath));
            Assert.Equal("W1/16GB/4.00.01", IniFileUtility.GetPrivateProfileString("Vendor", "VERSION", configPath));
            // The version comment that CheckWebVersion compares with the tool's own version.
            var version = typeof(IniFileUtility).Assembly.GetName().Version;
            Assert.Contains("# FlashAir Version " + version.ToString(3), comments);
            Assert.Equal(comments, File.ReadAllLines(configPath).Where(l => l.StartsWith("#")).ToArray());
            byte[] bytes = File.ReadAllBytes(configPath);
            // Writing must not add a UTF-8 byte order mark at the start of the template.
            Assert.False(bytes.Take(3).SequenceEqual(Encoding.UTF8.GetPreamble()));
        }

        [Fact]
        public void SectionsCommentsAndKeysFollowTheRules()
        {
            string path = Path.Combine(folder, "rules.ini");
            // Names differ in case and padding from the lookups, and the same key also appears in
            // a ';' comment, a '#' comment and another section.
            File.WriteAllText(path, "; APPSSID=comment\r\n[Other]\r\nAPPSSID=other\r\n\r\n[ vendor ]\r\n#APPSSID=hash\r\nnoequals\r\n  appssid = old \r\nKEY2=two\r\n\r\n[Last]\r\nX=1\r\n");

            // Case and whitespace around names are ignored; comments and other sections never match.
            Assert.Equal("old", IniFileUtility.GetPrivateProfileString("Vendor", "APPSSID", path));
            // A line without '=' is not a key, even when its text matches the key asked for.
            Assert.Equal("", IniFileUtility.GetPrivateProfileString("Vendor", "noequals", path));
            Assert.Equal("", IniFileUtility.GetPrivateProfileString("Missing", "X", path));

            // Replace in place, add a missing key at the end of its section and a missing section at the end.
            Assert.True(IniFileUtility.WritePrivateProfileString("Vendor", "APPSSID", "new", path));
            Assert.True(IniFileUtility.WritePrivateProfileString("Vendor", "KEY3", "three", path));
            Assert.True(IniFileUtility.WritePrivateProfileString("Added", "Y", "2", path));
            // The replaced line is written without padding, while the '[ vendor ]' header keeps
            // its spelling; KEY3 goes after KEY2 and before the blank line, and the new section
            // follows X=1 with no blank line between.
            Assert.Equal(
                new[] { "; APPSSID=comment", "[Other]", "APPSSID=other", "", "[ vendor ]", "#APPSSID=hash", "noequals", "APPSSID=new", "KEY2=two", "KEY3=three", "", "[Last]", "X=1", "[Added]", "Y=2" },
                File.ReadAllLines(path));

            // The folder does not exist, and the write returns false instead of creating it.
            Assert.False(IniFileUtility.WritePrivateProfileString("Vendor", "APPSSID", "x", Path.Combine(folder, "missing", "CONFIG")));
        }
    }
}
