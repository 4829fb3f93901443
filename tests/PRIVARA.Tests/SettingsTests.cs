/*
 * Tests the settings parser on text. Also tests the global settings, which prefer a Settings.txt
 * in the folder above the data path over the built-in file. Tests that touch the global settings
 * clear its private cached parser by reflection, so the next Get reads the files again.
 */
using System.Collections.Generic;
using System.IO;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    public class SettingsTests : TestEngine
    {
        [Fact]
        public void SettingsAreReadWithTheirTypesSkippingComments()
        {
            // The first line starts with //, so it is skipped and Enabled ends up True. Each value
            // is the rest of the line after the key, so Title is "A Book".
            var parser = new SettingsParser("// Enabled false\nEnabled True\nCount 12\nLevel Warning\nFilters a|b\nTitle A Book\n");
            parser.Initialize();

            // The key is looked up in lower case, so matching is expected to ignore case.
            Assert.True(parser.GetSetting<bool>("enabled"));
            Assert.Equal(12, parser.GetSetting<int>("Count"));
            Assert.Equal(LogLevel.Warning, parser.GetSetting<LogLevel>("Level"));
            // A | separates the list items.
            Assert.Equal(new List<string> { "a", "b" }, parser.GetSetting<List<string>>("Filters"));
            Assert.Equal("A Book", parser.GetSetting<string>("Title"));
            // A missing key returns the given default instead of throwing.
            Assert.Equal(7, parser.GetSetting("Missing", 7));
            // Title exists, but "A Book" is not an int, so the conversion throws.
            Assert.Throws<SettingsParserException>(() => parser.GetSetting<int>("Title"));
        }

        [Fact]
        public void SettingsFileBesideTheProgramReplacesTheBuiltInOne()
        {
            Assert.True(PRIVARASettings.Get<bool>("K9EditorLoggerEnabled"));

            // The written file lacks the logger flag. The asserts below therefore show that the
            // file replaces the built-in settings rather than merging with them.
            File.WriteAllText(Path.Combine(Directory.GetParent(Application.dataPath).FullName, "Settings.txt"), "CDNPath http://127.0.0.1:1/\n");
            typeof(PRIVARASettings).GetField("_settingsParser", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);

            Assert.Equal("http://127.0.0.1:1/", PRIVARASettings.Get<string>("CDNPath"));
            Assert.False(PRIVARASettings.Has("K9EditorLoggerEnabled"));
        }

        [Fact]
        public void SettingsFileBesideTheProgramWithABadLineLeavesTheBuiltInOne()
        {
            File.WriteAllText(Path.Combine(Directory.GetParent(Application.dataPath).FullName, "Settings.txt"), "CDNPath http://127.0.0.1:1/\nBad\n");
            typeof(PRIVARASettings).GetField("_settingsParser", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);

            // A line with a key and no value makes the first Get throw. The Get after it is
            // expected to fall back to the built-in settings.
            Assert.Throws<SettingsParserException>(() => PRIVARASettings.Get<string>("CDNPath"));
            Assert.True(PRIVARASettings.Get<bool>("K9EditorLoggerEnabled"));
        }

        [Fact]
        public void BadLineIsRefused()
        {
            // One bad line fails the whole parse, even after a good line.
            Assert.Throws<SettingsParserException>(() => new SettingsParser("Good 1\nBad\n").Initialize());
        }
    }
}
