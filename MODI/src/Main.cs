/*
 * Supports the main window with four pieces: an update check, a store of named presets, and two
 * dialogs. UpdateChecker.work reads a two-line release file and, when its version is higher,
 * passes the download link to MainForm.updateAvailable on the form's thread. Presets keeps Preset
 * objects in insertion order, finds them by name ignoring case, and joins their XML inside one
 * presets element. Each Preset stores Clone results of its modifiers and writer. The SavePreset
 * dialog lists MainForm's preset names and passes the typed name to MainForm.SavePreset, while
 * XMLSchema shows editable text loaded from form resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using Plugin;
using System.Xml;
using System.Net;

namespace MODI {
    /// <summary>
    /// Checks online for a newer version and passes its download link to MainForm.
    /// </summary>
    public class UpdateChecker {
        /// <summary>
        /// Target of Invoke when a newer version is found.
        /// </summary>
        MainForm mainForm;
        public UpdateChecker(MainForm _mainForm) {
            this.mainForm = _mainForm;
        }
        /// <summary>
        /// Does blocking network I/O; the result reaches MainForm only through Invoke, which runs
        /// updateAvailable on the thread that owns the form.
        /// </summary>
        public void work() {
            System.Net.WebRequest req;
            System.Net.WebResponse res = null;
            // Network errors, a missing first line or an unparsable version are all silently
            // ignored.
            try {
                req = System.Net.WebRequest.Create(MainForm.CheckUpdateURL);
                res = req.GetResponse();
                System.IO.StreamReader sr = new System.IO.StreamReader(res.GetResponseStream());
                // The first response line is the version, parsed with invariant culture so "1.5"
                // reads the same under comma-decimal locales.
                float version = float.Parse(sr.ReadLine(), System.Globalization.CultureInfo.InvariantCulture);
                // The second line is the download link; ReadLine returns null when the file has
                // only a version line.
                string updateURL = sr.ReadLine();
                // Frees the connection; open responses would hold up later checks.
                res.Close();
                // A one-line release file falls back to a fixed download page.
                if(updateURL == null) updateURL = "http://downloads.example/download.php";
                // Only a strictly greater version prompts; an equal or older one stays silent.
                if(version > MainForm.programVersion) {
                    // Invoke runs updateAvailable on the UI thread and blocks until it returns.
                    mainForm.Invoke(new UpdateAvailableDel(mainForm.updateAvailable), new object[] { updateURL });
                }
            } catch(System.Exception) {
                
            } finally {
                // The connection is freed also when the release file does not parse.
                if(res != null) res.Close();
            }
        }
        /// <summary>
        /// Invoke takes a Delegate, so this type matches the signature of updateAvailable.
        /// </summary>
        delegate void UpdateAvailableDel(string downloadURL);
    }
    public class Presets {
        /// <summary>
        /// Insertion order is kept and decides the order of getPresetNames and Serialize output.
        /// </summary>
        List<Preset> presetList;
        public Presets() {
            presetList = new List<Preset>();
        }
        public void addPreset(string name, ImageModifier[] imageModifiers, OPlugin writer) {
            this.presetList.Add(new Preset(name,imageModifiers, writer));
        }
        /// <summary>
        /// Names follow list order; with no presets the result is an empty array.
        /// </summary>
        public string[] getPresetNames() {
            string[] names = new string[this.presetList.Count];
            int i = 0;
            foreach(Preset p in presetList) {
                names[i++] = p.GetName();
            }
            return names;
        }
        /// <summary>
        /// A null presetName throws at ToLower.
        /// </summary>
        public Preset getPreset(string presetName) {
            foreach(Preset p in presetList) {
                if(p.GetName().ToLower() == presetName.ToLower()) {
                    return p;
                }
            }
            // Null when no name matches; if several names differ only in case, the first one wins.
            return null;
        }
        /// <summary>
        /// Preset.Serialize adds no line breaks, so two presets give "&lt;presets&gt;\r\n&lt;preset
        /// .../&gt;&lt;preset .../&gt;&lt;/presets&gt;\r\n".
        /// </summary>
        public string Serialize() {
            string output = "";
            output += "<presets>\r\n";
            foreach(Preset p in presetList) {
                output += p.Serialize();
            }
            output += "</presets>\r\n";
            return output;
        }
        /// <summary>
        /// Overwrites the preset matching the trimmed name ignoring case, keeping its stored
        /// casing, else appends a new one; " Foo " replaces "foo".
        /// </summary>
        public void SavePreset(string name, ImageModifier[] imgModifiers, OPlugin writer) {
            Preset currentPreset = null;
            // The trimmed name is used both for matching and as the stored name of a new preset.
            name = name.Trim();
            foreach(Preset p in presetList) {
                if(p.GetName().ToLower() == name.ToLower()) {
                    currentPreset = p;
                    break;
                }
            }
            if(currentPreset != null) {
                currentPreset.SetModifiers(imgModifiers);
                currentPreset.SetWriter(writer);
            } else {
                currentPreset = new Preset(name, imgModifiers, writer);
                this.presetList.Add(currentPreset);
            }
        }
    }
    /// <summary>
    /// Stores Clone results of the given modifiers and writer, not the caller's objects.
    /// </summary>
    public class Preset {
        string name;
        /// <summary>
        /// Holds this preset's own clones, filled only through SetModifiers.
        /// </summary>
        ImageModifier[] modifiers;
        OPlugin writer;
        public Preset(string _name, ImageModifier[] _modifiers, OPlugin _writer) {
            // A null array throws here; an empty one gives a chain with no modifiers.
            SetModifiers(_modifiers);
            name = _name;
            // A null writer throws here.
            writer = _writer.Clone();
        }
        public string GetName() {
            return this.name;
        }
        public void SetModifiers(ImageModifier[] _modifiers) {
            ImageModifier[] copyOfModifiers = new ImageModifier[_modifiers.Length];
            for(int i = 0; i < _modifiers.Length; i++) {
                // A null element in the array throws before this.modifiers is replaced, so the old
                // chain stays.
                copyOfModifiers[i] = _modifiers[i].Clone();
            }
            this.modifiers = copyOfModifiers;
        }
        /// <summary>
        /// Returns new Clone results on each call; the stored modifier objects themselves are never
        /// handed out.
        /// </summary>
        public ImageModifier[] GetModifiers() {
            ImageModifier[] copyOfModifiers = new ImageModifier[modifiers.Length];
            int i = 0;
            foreach(ImageModifier item in modifiers) {
                copyOfModifiers[i++] = item.Clone();
            }
            return copyOfModifiers;
        }
        /// <summary>
        /// Unlike GetModifiers, returns the stored clone itself, so changes made through it reach
        /// this preset.
        /// </summary>
        public OPlugin GetWriter() {
            return this.writer;
        }
        public void SetWriter(OPlugin _writer) {
            this.writer = _writer.Clone();
        }
        public string Serialize() {
            // One document both creates the nodes and parses modifier XML. LoadXml only replaces
            // the document's own children; presetNode is never attached to doc, so it survives
            // each reload. Because doc.FirstChild belongs to the same document, it can be appended
            // without ImportNode.
            XmlDocument doc = new XmlDocument();
            XmlNode presetNode = doc.CreateNode(XmlNodeType.Element, "preset", "");
            XmlAttribute att = doc.CreateAttribute("name");
            att.Value = name;
            presetNode.Attributes.Append(att);
            foreach(ImageModifier modifier in modifiers) {
                // The modifier XML must start with its element, not a declaration, because
                // FirstChild is what gets appended.
                doc.LoadXml(modifier.Serialize());
                presetNode.AppendChild(doc.FirstChild);
            }
            // The writer element comes after all modifier elements and carries the writer's uid.
            XmlNode wNode = doc.CreateNode(XmlNodeType.Element, "writer", "");
            att = doc.CreateAttribute("uid");
            att.Value = this.writer.uid;
            wNode.Attributes.Append(att);
            // A writer without parameters gets an empty writer element.
            if(this.writer.GetParameters() != null) {
                foreach(Plugin.Parameter p in this.writer.GetParameters()) {
                    XmlNode pNode = doc.CreateNode(XmlNodeType.Element, "parameter", "");
                    att = doc.CreateAttribute("type");
                    att.Value = p.GetParameterType().ToString();
                    pNode.Attributes.Append(att);
                    att = doc.CreateAttribute("name");
                    att.Value = p.GetParameterName();
                    pNode.Attributes.Append(att);
                    att = doc.CreateAttribute("value");
                    // The value is stored as its ToString text; a null value throws.
                    att.Value = p.GetValue().ToString();
                    pNode.Attributes.Append(att);
                    wNode.AppendChild(pNode);
                }
            }
            presetNode.AppendChild(wNode);
            // No declaration is emitted, so results can be concatenated inside <presets>.
            return presetNode.OuterXml;
        }
    }
    /// <summary>
    /// SavePreset Dialog.
    /// </summary>
    public class SavePreset : Form {
        private System.ComponentModel.IContainer components;
        private MainForm mainForm;
        public SavePreset(MainForm _mainForm) {
            InitializeComponent();
            this.mainForm = _mainForm;
            // The list is filled once when the dialog is built, from MainForm's current presets.
            this.cmbPresetName.Items.AddRange(mainForm.getPresetNames());
        }
        /// <summary>
        /// Fires for typing and for picking a list item, so either enables Save.
        /// </summary>
        void CmbPresetNameTextChanged(object sender, EventArgs e) {
            // Whitespace-only names cannot be saved, matching the trim in Presets.SavePreset.
            if(this.cmbPresetName.Text.Trim() == "") {
                this.cmdSave.Enabled = false;
            } else {
                this.cmdSave.Enabled = true;
            }
        }
        void CmdCancelClick(object sender, EventArgs e) {
            this.Close();
        }
        /// <summary>
        /// Any exception from MainForm.SavePreset is shown in a message box instead of being
        /// thrown.
        /// </summary>
        void CmdSaveClick(object sender, EventArgs e) {
            try {
                // Closes only after a successful save; on failure the dialog stays open.
                mainForm.SavePreset(this.cmbPresetName.Text);
                this.Close();
            } catch(Exception ex) {
                MessageBox.Show("Error saving presets xml file: " + ex.Message);
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // components owns toolTip1, so disposing it also frees the tooltip.
            if(disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the controls and layout; Save starts disabled until the name box holds non-blank
        /// text.
        /// </summary>
        void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbPresetName = new System.Windows.Forms.ComboBox();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "Preset Name";
            // 
            // cmbPresetName
            // 
            this.cmbPresetName.FormattingEnabled = true;
            this.cmbPresetName.Location = new System.Drawing.Point(12, 31);
            this.cmbPresetName.Name = "cmbPresetName";
            this.cmbPresetName.Size = new System.Drawing.Size(225, 21);
            this.cmbPresetName.TabIndex = 1;
            this.toolTip1.SetToolTip(this.cmbPresetName, "Select an existing preset to overwrite or enter a new name to create a new preset" +
                ".");
            this.cmbPresetName.TextChanged += new System.EventHandler(this.CmbPresetNameTextChanged);
            // 
            // cmdSave
            // 
            this.cmdSave.Enabled = false;
            this.cmdSave.Location = new System.Drawing.Point(109, 67);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Size = new System.Drawing.Size(61, 23);
            this.cmdSave.TabIndex = 2;
            this.cmdSave.Text = "Save";
            this.cmdSave.UseVisualStyleBackColor = true;
            this.cmdSave.Click += new System.EventHandler(this.CmdSaveClick);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(176, 67);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(61, 23);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.CmdCancelClick);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 10;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ToolTipTitle = "Preset Name";
            // 
            // SavePreset
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(247, 99);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdSave);
            this.Controls.Add(this.cmbPresetName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SavePreset";
            this.Text = "SavePreset";
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Created in InitializeComponent, which the constructor runs first.
        /// </summary>
        Button cmdCancel;
        Button cmdSave;
        Label label1;
        ToolTip toolTip1;
        ComboBox cmbPresetName;
    }
    /// <summary>
    /// The XMLSchema Dialog.
    /// </summary>
    public class XMLSchema : Form {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txtSchema;

        /// <summary>
        /// The schema text comes from resources during InitializeComponent.
        /// </summary>
        public XMLSchema() {
            InitializeComponent();
        }
        /// <summary>
        /// Returns the box's current text, which includes any edits the user made.
        /// </summary>
        public string getSchema() {
            return this.txtSchema.Text;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The text box is filled from the resource entry named "txtSchema.Text".
        /// </summary>
        void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XMLSchema));
            this.txtSchema = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtSchema
            // 
            this.txtSchema.Location = new System.Drawing.Point(12, 12);
            this.txtSchema.Multiline = true;
            this.txtSchema.Name = "txtSchema";
            this.txtSchema.Size = new System.Drawing.Size(260, 238);
            this.txtSchema.TabIndex = 0;
            this.txtSchema.Text = resources.GetString("txtSchema.Text");
            // 
            // XMLSchema
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.txtSchema);
            this.Name = "XMLSchema";
            this.Text = "XMLSchema";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
