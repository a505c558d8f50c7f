/*
 * Provides the mode picker for AutoRotatePlugin: a drop-down list of eight entries whose positions
 * map to the mode strings the plugin checks and executes. GetRotateMode and SetRotateMode
 * translate between index and string, and both fall through to index 7, "270 Degree", for anything
 * unmatched. The OK callback is invoked on construction and after every SetRotateMode call, each
 * time with a selection already in place.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AutoRotate
{
    public class ParametersPanel : UserControl
    {
        private Plugin.ParametersOKDelegate parameterOKMethod;
        private Plugin.ParametersErrorDelegate parameterErrorMethod;

        public ParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod)
        {
            InitializeComponent();
            this.parameterErrorMethod = _parameterErrorMethod;
            this.parameterOKMethod = _parameterOKMethod;
            // Selecting index 0 before invoking the callback means GetRotateMode already returns
            // "Exif" when the host responds.
            this.cbRotateMode.SelectedIndex = 0;
            _parameterOKMethod();
        }

        /// <summary>
        /// Index order must match the Items list in InitializeComponent; for example, index 2,
        /// shown as "All Landscape - Rotate CCW", maps to "LandscapeCCW". The list uses
        /// DropDownList, so the index changes only by code or by picking an entry.
        /// </summary>
        public string GetRotateMode()
        {
            switch (cbRotateMode.SelectedIndex)
            {
                case 0:
                    return "Exif";
                case 1:
                    return "Landscape";
                case 2:
                    return "LandscapeCCW";
                case 3:
                    return "Portrait";
                case 4:
                    return "PortraitCCW";
                case 5:
                    return "90 Degree";
                case 6:
                    return "180 Degree";
                default:
                    return "270 Degree";
            }
        }

        /// <summary>
        /// An unrecognised string selects index 7, the same 270-degree result that Execute's
        /// default branch gives.
        /// </summary>
        public void SetRotateMode(string mode)
        {
            switch (mode)
            {
                case "Exif":
                    cbRotateMode.SelectedIndex = 0;
                    break;
                case "Landscape":
                    cbRotateMode.SelectedIndex = 1;
                    break;
                case "LandscapeCCW":
                    cbRotateMode.SelectedIndex = 2;
                    break;
                case "Portrait":
                    cbRotateMode.SelectedIndex = 3;
                    break;
                case "PortraitCCW":
                    cbRotateMode.SelectedIndex = 4;
                    break;
                case "90 Degree":
                    cbRotateMode.SelectedIndex = 5;
                    break;
                case "180 Degree":
                    cbRotateMode.SelectedIndex = 6;
                    break;
                default:
                    cbRotateMode.SelectedIndex = 7;
                    break;
            }
            // The OK callback fires after every call, including when the string was unrecognised
            // and the default index was chosen.
            parameterOKMethod();

        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.cbRotateMode = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 14);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 42);
            this.label1.TabIndex = 0;
            this.label1.Text = "Auto Rotate using constraint";
            // 
            // cbRotateMode
            // 
            this.cbRotateMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRotateMode.FormattingEnabled = true;
            this.cbRotateMode.Items.AddRange(new object[] {
            "Exif Information",
            "All Landscape - Rotate CW",
            "All Landscape - Rotate CCW ",
            "All Portrait - Rotate CW",
            "All Portrait - Rotate CCW ",
            "90 Degree",
            "180 Degree",
            "270 Degree"});
            this.cbRotateMode.Location = new System.Drawing.Point(130, 11);
            this.cbRotateMode.Margin = new System.Windows.Forms.Padding(4);
            this.cbRotateMode.Name = "cbRotateMode";
            this.cbRotateMode.Size = new System.Drawing.Size(204, 24);
            this.cbRotateMode.TabIndex = 1;
            // 
            // ParametersPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbRotateMode);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ParametersPanel";
            this.Size = new System.Drawing.Size(338, 61);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private ComboBox cbRotateMode;
        private Label label1;
    }
}
