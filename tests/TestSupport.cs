using System;
using System.Diagnostics;
using System.IO;

namespace RoadGeneratorData.Tests
{
    internal static class TestSupport
    {
        /// <summary>
        /// Runs the action with a listener on the process-wide Trace and returns what the library
        /// wrote there, with "\n" line ends.
        /// </summary>
        public static string CaptureTrace(Action Run)
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                Run();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            return writer.ToString().Replace("\r", "");
        }

        /// <summary>
        /// Runs the action with the settings profile read from a RoadGenerator.ini holding the given text.
        /// </summary>
        public static void WithProfile(string Ini, Action Run)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "RoadGenerator.ini"), Ini);
            string old = Environment.GetEnvironmentVariable("ROADGENERATOR_PROFILE_DIR");
            try
            {
                Environment.SetEnvironmentVariable("ROADGENERATOR_PROFILE_DIR", folder);
                Run();
            }
            finally
            {
                Environment.SetEnvironmentVariable("ROADGENERATOR_PROFILE_DIR", old);
                Directory.Delete(folder, true);
            }
        }
    }
}
