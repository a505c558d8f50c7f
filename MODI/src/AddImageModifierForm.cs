/*
 * Lets the user pick a plug-in from MainForm's list and set its parameters through a panel the
 * plug-in supplies. Choosing a list entry clears the old panel, disables OK and asks the plug-in
 * for a new panel, passing two delegates that the panel calls to enable OK or to show an error. On
 * OK the plug-in's current parameters are checked. Then a new ImageModifier goes to MainForm, or a
 * modifier given to the second constructor gets the new parameters in place.
 */
using System;
using System.Windows.Forms;
using Plugin;

namespace MODI {
    /// <summary>
    /// The Add Modifier dialog; given an ImageModifier it edits that modifier's parameters.
    /// </summary>
    public class AddImageModifierForm : Form {
        private System.ComponentModel.IContainer components;
        private MainForm mainForm;
        private ImageModifier imageModifier;
        public AddImageModifierForm(MainForm _mainForm) {
            InitializeComponent();
            this.mainForm = _mainForm;
            foreach(Plugin.Plugin p in mainForm.getAvailablePlugins()) {
                this.lstPlugins.Items.Add(p);
            }
        }
        /// <summary>
        /// Edit mode. imageModifier is assigned before SelectedItem because setting the selection
        /// raises LstPluginsSelectedIndexChanged, which reads it to fill the panel. The list is
        /// then disabled so the plug-in cannot change.
        /// </summary>
        public AddImageModifierForm(MainForm _mainForm, ImageModifier _imageModifier) : this(_mainForm) {
            this.imageModifier = _imageModifier;
            this.lstPlugins.SelectedItem = imageModifier.GetPlugin();
            this.lstPlugins.Enabled = false;
        }
        void LstPluginsSelectedIndexChanged(object sender, EventArgs e) {
            this.pnlParameters.Controls.Clear();
            this.cmdOK.Enabled = false;
            this.lblMessage.Text = "";
            // A cleared selection (index -1) leaves an empty description and no panel.
            if(this.lstPlugins.SelectedIndex < 0) {
                this.txtDescription.Text = "";
                return;
            }
            Plugin.Plugin plugin = (Plugin.Plugin)this.lstPlugins.SelectedItem;
            this.txtDescription.Text = plugin.GetDescription();
            // The panel may call either delegate while it is being made; null means no settings.
            UserControl panel = plugin.GetParametersPanel(new ParametersOKDelegate(parametersOK), new ParametersErrorDelegate(parametersError), mainForm.getFilesList(), mainForm.getSelectedFilesList());
            if(panel != null) {
                this.pnlParameters.Controls.Add(panel);
            }
            // Only in edit mode: the stored parameters overwrite the panel's initial values.
            if(this.imageModifier != null) {
                plugin.SetParametersPanelValue(this.imageModifier.GetParameters());
            }
        }
        void parametersOK() {
            this.cmdOK.Enabled = true;
            this.lblMessage.Text = "";
        }
        void parametersError(string Message) {
            this.cmdOK.Enabled = false;
            this.lblMessage.Text = Message;
        }
        void CmdOKClick(object sender, EventArgs e) {
            Plugin.Plugin plugin = (Plugin.Plugin)this.lstPlugins.SelectedItem;
            Parameter[] parameters = plugin.GetParameters();
            string errMsg;
            // On a failed check the message is shown and the dialog stays open.
            if(!plugin.CheckParameters(parameters, out errMsg)) {
                this.lblMessage.Text = errMsg;
                return;
            }
            // A null modifier means add mode. In edit mode the same object is updated, so every
            // holder of that object sees the change.
            if(this.imageModifier == null) {
                mainForm.addImageModifier(new ImageModifier(plugin, parameters));
            } else {
                this.imageModifier.SetParameters(parameters);
            }
            this.Close();
        }
        void CmdCancelClick(object sender, EventArgs e) {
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
            this.lstPlugins = new System.Windows.Forms.ListBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.pnlParameters = new System.Windows.Forms.Panel();
            this.lblMessage = new System.Windows.Forms.Label();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(160, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "Image Modifiers";
            // 
            // lstPlugins
            // 
            this.lstPlugins.FormattingEnabled = true;
            this.lstPlugins.Location = new System.Drawing.Point(12, 31);
            this.lstPlugins.Name = "lstPlugins";
            this.lstPlugins.Size = new System.Drawing.Size(160, 342);
            this.lstPlugins.TabIndex = 1;
            this.lstPlugins.SelectedIndexChanged += new System.EventHandler(this.LstPluginsSelectedIndexChanged);
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(180, 31);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ReadOnly = true;
            this.txtDescription.Size = new System.Drawing.Size(570, 56);
            this.txtDescription.TabIndex = 2;
            // 
            // pnlParameters
            // 
            this.pnlParameters.AutoScroll = true;
            this.pnlParameters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlParameters.Location = new System.Drawing.Point(180, 93);
            this.pnlParameters.Name = "pnlParameters";
            this.pnlParameters.Size = new System.Drawing.Size(570, 280);
            this.pnlParameters.TabIndex = 3;
            // 
            // lblMessage
            // 
            this.lblMessage.ForeColor = System.Drawing.Color.Red;
            this.lblMessage.Location = new System.Drawing.Point(12, 384);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(590, 30);
            this.lblMessage.TabIndex = 4;
            // 
            // cmdOK
            // 
            this.cmdOK.Enabled = false;
            this.cmdOK.Location = new System.Drawing.Point(608, 384);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(68, 23);
            this.cmdOK.TabIndex = 5;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.CmdOKClick);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(682, 384);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(68, 23);
            this.cmdCancel.TabIndex = 6;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.CmdCancelClick);
            // 
            // AddImageModifierForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(762, 419);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pnlParameters);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lstPlugins);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddImageModifierForm";
            this.Text = "Add Modifier";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        Label label1;
        ListBox lstPlugins;
        TextBox txtDescription;
        Panel pnlParameters;
        Label lblMessage;
        Button cmdOK;
        Button cmdCancel;
    }
}
