/*
 * Pairs a plug-in with a parameter array to form one entry of a modifier chain, and writes that
 * pair as a plugin XML element. Clone shares the plug-in object but builds a new array of
 * Parameter.Clone results, so replacing or editing the clone's array leaves the original's array
 * as it was. SetParameters replaces the array reference without copying it.
 */
using System;
using System.Xml;
using Plugin;

namespace MODI {
    /// <summary>
    /// One step of the modifier chain: a shared plug-in with its own parameters.
    /// </summary>
    public class ImageModifier {
        Plugin.Plugin plugin;
        Parameter[] parameters;
        public ImageModifier(Plugin.Plugin _plugin, Parameter[] _parameters) {
            this.plugin = _plugin;
            this.parameters = _parameters;
        }
        public Plugin.Plugin GetPlugin() {
            return this.plugin;
        }
        /// <summary>
        /// May be null for plug-ins without settings.
        /// </summary>
        public Parameter[] GetParameters() {
            return this.parameters;
        }
        public void SetParameters(Parameter[] _parameters) {
            this.parameters = _parameters;
        }
        /// <summary>
        /// Same plug-in, parameters copied with Parameter.Clone.
        /// </summary>
        public ImageModifier Clone() {
            // A null parameter array stays null in the clone and does not become empty.
            Parameter[] copyOfParameters = null;
            if(this.parameters != null) {
                copyOfParameters = new Parameter[this.parameters.Length];
                for(int i = 0; i < this.parameters.Length; i++) {
                    copyOfParameters[i] = this.parameters[i].Clone();
                }
            }
            return new ImageModifier(this.plugin, copyOfParameters);
        }
        public override string ToString() {
            return this.plugin.GetName();
        }
        /// <summary>
        /// The plugin element of Presets.xml, without an XML declaration.
        /// </summary>
        public string Serialize() {
            XmlDocument doc = new XmlDocument();
            // The element gets a uid attribute and one parameter child per parameter, each holding
            // type, name and value strings; e.g. bool true gives type "System.Boolean" and value
            // "True".
            XmlNode pluginNode = doc.CreateNode(XmlNodeType.Element, "plugin", "");
            XmlAttribute att = doc.CreateAttribute("uid");
            att.Value = this.plugin.uid;
            pluginNode.Attributes.Append(att);
            // With no parameters the result is a plugin element holding only its uid.
            if(this.parameters != null) {
                foreach(Parameter p in this.parameters) {
                    XmlNode pNode = doc.CreateNode(XmlNodeType.Element, "parameter", "");
                    att = doc.CreateAttribute("type");
                    att.Value = p.GetParameterType().ToString();
                    pNode.Attributes.Append(att);
                    att = doc.CreateAttribute("name");
                    att.Value = p.GetParameterName();
                    pNode.Attributes.Append(att);
                    att = doc.CreateAttribute("value");
                    att.Value = p.GetValue().ToString();
                    pNode.Attributes.Append(att);
                    pluginNode.AppendChild(pNode);
                }
            }
            // OuterXml of the detached node yields just the element, with no declaration, ready to
            // embed in a larger document.
            return pluginNode.OuterXml;
        }
    }
}
