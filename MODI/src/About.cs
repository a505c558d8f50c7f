/*
 * Shows a fixed-size dialog with the program name, version and homepage read from static members
 * of MainForm; its one button closes the form.
 */
using System;
using System.Windows.Forms;

namespace MODI {
    /// <summary>
    /// The About Dialog.
    /// </summary>
    public class About : Form {
        private System.ComponentModel.IContainer components;
        public About() {
            InitializeComponent();
            // The labels are filled only after InitializeComponent, because the label objects
            // exist only once it has run.
            this.lblProgram.Text = MainForm.ProgramName + " version " + MainForm.programVersion;
            this.lblHomepage.Text = MainForm.Homepage;
        }
        void CmdCloseClick(object sender, EventArgs e) {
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
            this.lblProgram = new System.Windows.Forms.Label();
            this.lblHomepage = new System.Windows.Forms.Label();
            this.cmdClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblProgram
            // 
            this.lblProgram.Location = new System.Drawing.Point(12, 9);
            this.lblProgram.Name = "lblProgram";
            this.lblProgram.Size = new System.Drawing.Size(260, 19);
            this.lblProgram.TabIndex = 0;
            // 
            // lblHomepage
            // 
            this.lblHomepage.Location = new System.Drawing.Point(12, 34);
            this.lblHomepage.Name = "lblHomepage";
            this.lblHomepage.Size = new System.Drawing.Size(260, 19);
            this.lblHomepage.TabIndex = 1;
            // 
            // cmdClose
            // 
            this.cmdClose.Location = new System.Drawing.Point(211, 62);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(61, 23);
            this.cmdClose.TabIndex = 2;
            this.cmdClose.Text = "Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.CmdCloseClick);
            // 
            // About
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 95);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.lblHomepage);
            this.Controls.Add(this.lblProgram);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.Text = "About";
            this.ResumeLayout(false);
        }
        Button cmdClose;
        Label lblHomepage;
        Label lblProgram;
    }
}
