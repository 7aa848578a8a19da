/*
 * Checks the embedded kitting resources and that a developer debug line reaches the log file NLog
 * is configured to write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using FlashAirSetupTool.Log;
using NLog;
using NLog.Layouts;
using Xunit;

namespace FlashAirSetupTool.Tests
{
    public class PayloadAndLogTests
    {
        [Fact]
        public void PayloadHoldsTheMarkerFileWithEachFolderEntryBeforeItsFiles()
        {
            using (var archive = new ZipArchive(new MemoryStream(Properties.Resources.SD_WLAN)))
            {
                var seen = new List<string>();
                foreach (var entry in archive.Entries)
                {
                    // ExecuteKitting creates a folder only from a folder entry.
                    string parent = entry.FullName.Substring(0, entry.FullName.TrimEnd('/').LastIndexOf('/') + 1);
                    Assert.True(parent.Length == 0 || seen.Contains(parent), entry.FullName);
                    seen.Add(entry.FullName);
                }
                Assert.Contains("SD_WLAN/js/SHContentDistributor.js", seen);
            }
            Assert.NotEmpty(Properties.Resources.TMP);
        }

        [Fact]
        public void DebugLineLandsInTheConfiguredLogFile()
        {
            string message = "test line " + Guid.NewGuid();

            DeveloperLogger.Debug(message);

            // The target path is a layout string; rendering it with an empty event resolves its
            // placeholders to the real file name.
            string path = Layout.FromString(DeveloperLogger.GetLogFilePath().Single()).Render(LogEventInfo.CreateNullEvent());
            Assert.Contains("Cdist-SetupTool", path);
            // Debug calls are expected to be labelled TRACE, with each line ending in one space
            // after the message.
            Assert.Contains(File.ReadAllLines(path), line => line.Contains("TRACE") && line.EndsWith(message + " "));
        }
    }
}
