/*
 * Checks how import and export report through Trace: failures show as an indented group under a
 * heading, and the indent level is restored even when an export stops early.
 */
using System;
using System.Diagnostics;
using System.IO;
using torneTec.ModelDesk.RoadGenerator.Data;
using Xunit;

namespace RoadGeneratorData.Tests
{
    public class MessageTests
    {
        [Fact]
        public void FailingImportSubmitsItsMessagesAsAGroup()
        {
            // A new GUID name in the temp folder, so the file does not exist and reading it fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mat");
            string text = TestSupport.CaptureTrace(() => Assert.False(new Road().Heights.ImportMATFile(file)));
            int start = text.IndexOf("Importing Height from '" + file + "'.\n");
            Assert.True(start >= 0 && start < text.IndexOf("\n    The file '" + file + "' could not be read or written.\n"));
            Assert.Contains("\n    The import failed: ", text);
        }

        [Fact]
        public void ExportWithoutFileNameClosesItsGroup()
        {
            int indent = Trace.IndentLevel;

            Assert.False(new Road().Heights.ExportMATFile(null));

            Assert.Equal(indent, Trace.IndentLevel);
        }
    }
}
