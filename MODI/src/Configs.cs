/*
 * Keeps program settings in a name-to-object dictionary and round-trips them through Config.xml.
 * load must run before getConfig, setConfig or saveConfig, because it sets the file path and
 * creates the dictionary. It seeds two defaults, then each stored config element overwrites a
 * default or adds a value. saveConfig writes every entry back with its runtime type name so that
 * load can rebuild a value of the same type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MODI {
    /// <summary>
    /// Program settings, kept in Config.xml in the given folder as name, type and value.
    /// </summary>
    public class Configs {
        string configPath;
        Dictionary<string, object> configs;
        public void load(string folder) {
            configPath = Path.Combine(folder, "Config.xml");
            configs = new Dictionary<string, object>();
            // Defaults when nothing is stored yet.
            configs["defaultoutdir"] = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MODI Output");
            configs["checkupdate"] = true;
            if(File.Exists(configPath)) {
                XmlDocument doc = new XmlDocument();
                doc.Load(configPath);
                foreach(XmlNode node in doc.SelectNodes("/configs/config")) {
                    // The saved type name is resolved and the value is parsed with the invariant
                    // culture, matching how saveConfig wrote it; e.g. value "False" with type
                    // System.Boolean reads back as bool false.
                    Type type = Type.GetType(node.Attributes["type"].Value);
                    configs[node.Attributes["name"].Value] = Convert.ChangeType(node.Attributes["value"].Value, type, CultureInfo.InvariantCulture);
                }
            }
        }
        public object getConfig(string name) {
            return configs[name];
        }
        public void setConfig(string name, object value) {
            configs[name] = value;
        }
        public void saveConfig() {
            XmlDocument doc = new XmlDocument();
            XmlNode root = doc.AppendChild(doc.CreateElement("configs"));
            foreach(KeyValuePair<string, object> config in configs) {
                XmlElement node = doc.CreateElement("config");
                node.SetAttribute("name", config.Key);
                node.SetAttribute("type", config.Value.GetType().ToString());
                node.SetAttribute("value", Convert.ToString(config.Value, CultureInfo.InvariantCulture));
                root.AppendChild(node);
            }
            doc.Save(configPath);
        }
    }
}
