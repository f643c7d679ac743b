// Stand-in for the torneTec.Common framework of the host program: the enum description
// attribute, the message base class, and the host's settings store (an INI-file profile
// reached through the service provider), written from the library's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using torneTec.Common.Serialization;

namespace torneTec.Common.PropertyGrid
{
    /// <summary>Readable text of an enum value, stored under a key in an assembly's resources.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LocalizableEnumDescription : torneTec.Visualization.PropertyGrid.LocalizableDescriptionAttribute
    {
        public LocalizableEnumDescription(string key, string resourceBaseName, string resourceSetName)
            : base(key, resourceBaseName, resourceSetName)
        {
        }
    }
}

namespace torneTec.Common.MessageHandler
{
    /// <summary>Answers to a message, valued as WinForms' DialogResult.</summary>
    public enum DialogResultCode
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }

    /// <summary>A message to the user: its text and, for a question, the answers offered.</summary>
    public abstract class BaseMessage
    {
        protected BaseMessage(string text, params DialogResultCode[] answers)
        {
            Text = text;
            Answers = answers;
        }

        public string Text { get; private set; }

        public DialogResultCode[] Answers { get; private set; }

        public bool IsQuestion
        {
            get { return Answers.Length > 0; }
        }
    }
}

namespace torneTec.Common.Serialization
{
    [Guid("6C1B3D52-2F0A-4E8B-9A57-3E1D0C7B4A10")]
    public interface IProfile
    {
    }

    public interface IProfile2 : IProfile
    {
        IProfile2 CreateSubProfile(string name);

        int get_ProfileInt(string section, string entry, int defaultValue);
    }
}

namespace torneTec.Common.ServiceProvider
{
    /// <summary>
    /// The host's service provider. It serves the settings profile, read from the INI files in the
    /// folder named by the environment variable ROADGENERATOR_PROFILE_DIR.
    /// </summary>
    public class ServiceProviderClass
    {
        public const string ProfileFolderVariable = "ROADGENERATOR_PROFILE_DIR";

        public object GetService(Guid serviceId)
        {
            if (serviceId == typeof(IProfile).GUID)
            {
                return new IniProfile(Environment.GetEnvironmentVariable(ProfileFolderVariable), null);
            }

            return null;
        }

        private class IniProfile : IProfile2
        {
            private readonly string m_Folder;
            private readonly Dictionary<string, string> m_Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public IniProfile(string folder, string fileName)
            {
                m_Folder = folder;
                if (string.IsNullOrEmpty(folder) || fileName == null || !File.Exists(Path.Combine(folder, fileName)))
                {
                    return;
                }

                string section = string.Empty;
                foreach (string rawLine in File.ReadAllLines(Path.Combine(folder, fileName)))
                {
                    string line = rawLine.Trim();
                    int equals = line.IndexOf('=');
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        section = line.Substring(1, line.Length - 2).Trim();
                    }
                    else if (equals > 0 && !line.StartsWith(";"))
                    {
                        m_Values[section + "\n" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                    }
                }
            }

            public IProfile2 CreateSubProfile(string name)
            {
                return new IniProfile(m_Folder, name + ".ini");
            }

            public int get_ProfileInt(string section, string entry, int defaultValue)
            {
                string text;
                int value;
                return m_Values.TryGetValue(section + "\n" + entry, out text) && int.TryParse(text, out value) ? value : defaultValue;
            }
        }
    }
}
