namespace DrameRex
{
    partial class TIFFWriterPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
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
        
        #region Windows Form Designer generated code

        
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblFileName = new System.Windows.Forms.Label();
            this.txtPrependText = new System.Windows.Forms.TextBox();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdSave = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.rdSeperateFiles = new System.Windows.Forms.RadioButton();
            this.rdMultipage = new System.Windows.Forms.RadioButton();
            this.cbCompression = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkDeleteFirst = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblStatus.Location = new System.Drawing.Point(12, 121);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(162, 43);
            this.lblStatus.TabIndex = 44;
            // 
            // lblFileName
            // 
            this.lblFileName.Location = new System.Drawing.Point(140, 67);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(134, 18);
            this.lblFileName.TabIndex = 43;
            this.lblFileName.Text = "Prepend text to filename:";
            // 
            // txtPrependText
            // 
            this.txtPrependText.Location = new System.Drawing.Point(141, 90);
            this.txtPrependText.Name = "txtPrependText";
            this.txtPrependText.Size = new System.Drawing.Size(198, 20);
            this.txtPrependText.TabIndex = 42;
            this.txtPrependText.TextChanged += new System.EventHandler(this.TxtPrependTextTextChanged);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(267, 121);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(81, 36);
            this.cmdCancel.TabIndex = 41;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.CmdCancelClick);
            // 
            // cmdSave
            // 
            this.cmdSave.Enabled = false;
            this.cmdSave.Location = new System.Drawing.Point(180, 121);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Size = new System.Drawing.Size(81, 36);
            this.cmdSave.TabIndex = 40;
            this.cmdSave.Text = "Save and Close";
            this.cmdSave.UseVisualStyleBackColor = true;
            this.cmdSave.Click += new System.EventHandler(this.CmdSaveClick);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(22, 33);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 21);
            this.label4.TabIndex = 46;
            this.label4.Text = "Save images as:";
            // 
            // rdSeperateFiles
            // 
            this.rdSeperateFiles.Checked = true;
            this.rdSeperateFiles.Location = new System.Drawing.Point(22, 46);
            this.rdSeperateFiles.Name = "rdSeperateFiles";
            this.rdSeperateFiles.Size = new System.Drawing.Size(104, 24);
            this.rdSeperateFiles.TabIndex = 47;
            this.rdSeperateFiles.TabStop = true;
            this.rdSeperateFiles.Text = "seperate files";
            this.rdSeperateFiles.UseVisualStyleBackColor = true;
            this.rdSeperateFiles.CheckedChanged += new System.EventHandler(this.RdSeperateFilesCheckedChanged);
            // 
            // rdMultipage
            // 
            this.rdMultipage.Location = new System.Drawing.Point(22, 64);
            this.rdMultipage.Name = "rdMultipage";
            this.rdMultipage.Size = new System.Drawing.Size(104, 24);
            this.rdMultipage.TabIndex = 48;
            this.rdMultipage.TabStop = true;
            this.rdMultipage.Text = "a multipage TIFF file";
            this.toolTip1.SetToolTip(this.rdMultipage, "If a file with the same name exists, results will be appended to this file. Delet" +
                    "e the file manually first if you does not want existing pages.");
            this.rdMultipage.UseVisualStyleBackColor = true;
            // 
            // cbCompression
            // 
            this.cbCompression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCompression.FormattingEnabled = true;
            this.cbCompression.Items.AddRange(new object[] {
            "None",
            "LZW"});
            this.cbCompression.Location = new System.Drawing.Point(104, 9);
            this.cbCompression.Name = "cbCompression";
            this.cbCompression.Size = new System.Drawing.Size(180, 21);
            this.cbCompression.TabIndex = 50;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(22, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 21);
            this.label1.TabIndex = 49;
            this.label1.Text = "Compression:";
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipTitle = "Info";
            // 
            // chkDeleteFirst
            // 
            this.chkDeleteFirst.Enabled = false;
            this.chkDeleteFirst.Location = new System.Drawing.Point(22, 84);
            this.chkDeleteFirst.Name = "chkDeleteFirst";
            this.chkDeleteFirst.Size = new System.Drawing.Size(113, 33);
            this.chkDeleteFirst.TabIndex = 51;
            this.chkDeleteFirst.Text = "Delete the existing file first";
            this.chkDeleteFirst.UseVisualStyleBackColor = true;
            // 
            // TIFFWriterPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(354, 169);
            this.Controls.Add(this.chkDeleteFirst);
            this.Controls.Add(this.cbCompression);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rdMultipage);
            this.Controls.Add(this.rdSeperateFiles);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.txtPrependText);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TIFFWriterPanel";
            this.Text = "TIFF Writer";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox chkDeleteFirst;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RadioButton rdSeperateFiles;
        private System.Windows.Forms.RadioButton rdMultipage;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbCompression;
        private System.Windows.Forms.Button cmdSave;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.TextBox txtPrependText;
        private System.Windows.Forms.Label lblStatus;
    }
}
