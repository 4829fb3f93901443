/*
 * Checks the PRIVARADebug logger component: entries below the minimum level are dropped, a second
 * logger object is destroyed while the first keeps logging, and stack traces appear only from the
 * level set in the settings. Each test steps several frames before reading Output.
 */
using PRIVARA.Common.UnityLogger;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    public class LoggerTests : TestEngine
    {
        [Fact]
        public void EntryBelowTheMinimumLevelIsDroppedAndOneAboveReachesTheEditorLog()
        {
            new GameObject("Bootstrap").AddComponent<PRIVARADebug>();

            PRIVARADebug.LogDebug("Test.Below", "too detailed");
            PRIVARADebug.Log("Test.Above", LogLevel.Warning, "page {0} is missing", 3);
            Frames(5);

            Assert.Contains("Test.Above - page 3 is missing", Output.ToString());
            Assert.DoesNotContain("too detailed", Output.ToString());
        }

        [Fact]
        public void SecondLoggerObjectIsDestroyedAndTheFirstKeepsLogging()
        {
            new GameObject("Bootstrap").AddComponent<PRIVARADebug>();
            var second = new GameObject("Duplicate");
            second.AddComponent<PRIVARADebug>();
            Frames(1);

            PRIVARADebug.Log("Test.After", LogLevel.Error, "still logging");
            Frames(5);

            // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
            // that the duplicate was destroyed.
            Assert.True(second == null);
            Assert.Contains("Test.After - still logging", Output.ToString());
        }

        [Fact]
        public void EntryWithoutANameGetsAStackTraceOnlyFromTheSettingsLevel()
        {
            new GameObject("Bootstrap").AddComponent<PRIVARADebug>();

            PRIVARADebug.Log(LogLevel.Warning, "page is missing");
            PRIVARADebug.Log(LogLevel.Exception, "page failed");
            Frames(5);

            string output = Output.ToString();
            int traced = output.IndexOf("page failed");
            // Everything before the "page failed" entry, the Warning included, must have no stack
            // frame lines, and the Exception entry must have them.
            Assert.DoesNotContain("   at ", output.Substring(0, traced));
            Assert.Contains("   at ", output.Substring(traced));
        }
    }
}
