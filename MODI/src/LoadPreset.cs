/*
 * Lists the preset names MainForm reports; on Load it asks MainForm to apply the selected preset,
 * then closes. Load starts disabled and is enabled only while a name is selected, so CmdLoadClick
 * always has a name to pass.
 */
using System;
using System.Windows.Forms;

namespace MODI {
    /// <summary>
    /// LoadPreset Dialog.
    /// </summary>
    public class LoadPreset : Form {
        private System.ComponentModel.IContainer components;
        private MainForm mainForm;
        public LoadPreset(MainForm _mainForm) {
            InitializeComponent();
            this.mainForm = _mainForm;
            this.lstPresetNames.Items.AddRange(mainForm.getPresetNames());
        }
        void LstPresetNamesSelectedIndexChanged(object sender, EventArgs e) {
            // Deselection (index -1) disables Load again.
            this.cmdLoad.Enabled = this.lstPresetNames.SelectedIndex >= 0;
        }
        void CmdCancelClick(object sender, EventArgs e) {
            this.Close();
        }
        void CmdLoadClick(object sender, EventArgs e) {
            // The list holds the strings from getPresetNames, so this cast matches what was added.
            mainForm.loadPreset((string)this.lstPresetNames.SelectedItem);
            this.Close();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.lstPresetNames = new System.Windows.Forms.ListBox();
            this.cmdLoad = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "Presets";
            // 
            // lstPresetNames
            // 
            this.lstPresetNames.FormattingEnabled = true;
            this.lstPresetNames.Location = new System.Drawing.Point(12, 31);
            this.lstPresetNames.Name = "lstPresetNames";
            this.lstPresetNames.Size = new System.Drawing.Size(225, 134);
            this.lstPresetNames.TabIndex = 1;
            this.lstPresetNames.SelectedIndexChanged += new System.EventHandler(this.LstPresetNamesSelectedIndexChanged);
            // 
            // cmdLoad
            // 
            this.cmdLoad.Enabled = false;
            this.cmdLoad.Location = new System.Drawing.Point(109, 175);
            this.cmdLoad.Name = "cmdLoad";
            this.cmdLoad.Size = new System.Drawing.Size(61, 23);
            this.cmdLoad.TabIndex = 2;
            this.cmdLoad.Text = "Load";
            this.cmdLoad.UseVisualStyleBackColor = true;
            this.cmdLoad.Click += new System.EventHandler(this.CmdLoadClick);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(176, 175);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(61, 23);
            this.cmdCancel.TabIndex = 3;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.CmdCancelClick);
            // 
            // LoadPreset
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(247, 207);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdLoad);
            this.Controls.Add(this.lstPresetNames);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoadPreset";
            this.Text = "LoadPreset";
            this.ResumeLayout(false);
        }
        Button cmdCancel;
        Button cmdLoad;
        Label label1;
        ListBox lstPresetNames;
    }
}
