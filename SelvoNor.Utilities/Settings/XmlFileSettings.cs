using System.IO;
using System.Xml;

namespace SelvoNor.Utilities.Settings
{
    /// <summary>
    /// Settings kept in an XML file:
    /// <c>&lt;Settings&gt;&lt;Setting Key="name"&gt;value&lt;/Setting&gt;...&lt;/Settings&gt;</c>.
    /// Nothing is read or written until <see cref="Load"/> or <see cref="Save"/> is called.
    /// </summary>
    public class XmlFileSettings : SettingsBase
    {
        public XmlFileSettings(string path)
        {
            Path = path;
        }

        /// <summary>
        /// The settings file.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Replaces the values held with those in the file. A missing file gives no values.
        /// </summary>
        public void Load()
        {
            Values.Clear();
            if (!File.Exists(Path))
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Path);
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("Setting"))
            {
                XmlAttribute key = node.Attributes["Key"];
                if (key != null)
                {
                    Values[key.Value] = node.InnerText;
                }
            }
        }

        /// <summary>
        /// Writes all values to the file, creating its folder when needed.
        /// </summary>
        public void Save()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Settings");
            doc.AppendChild(root);
            foreach (var pair in Values)
            {
                XmlElement setting = doc.CreateElement("Setting");
                setting.SetAttribute("Key", pair.Key);
                setting.InnerText = pair.Value;
                root.AppendChild(setting);
            }

            string folder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path));
            Directory.CreateDirectory(folder);
            doc.Save(Path);
        }
    }
}
