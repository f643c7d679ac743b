using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;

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
        /// Returns a reader inside &lt;r&gt;&lt;x&gt;written&lt;/x&gt;&lt;x /&gt;&lt;after /&gt;&lt;/r&gt;, standing on the first x.
        /// </summary>
        public static XmlReader WrappedXml(Action<XmlWriter> Write)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("r");
                writer.WriteStartElement("x");
                Write(writer);
                writer.WriteEndElement();
                writer.WriteStartElement("x");
                writer.WriteEndElement();
                writer.WriteElementString("after", "");
                writer.WriteEndElement();
            }
            XmlReader reader = XmlReader.Create(new StringReader(text.ToString()));
            reader.ReadStartElement("r");
            return reader;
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
