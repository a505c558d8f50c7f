/*
 * Edits the JPEG writer's quality, size limit, EXIF choice and filename prefix in a modal form.
 * The writer builds the panel, copies its values in through setValues and opens it from Setup, and
 * the form copies the values back into the writer's public fields when Save is clicked. Every text
 * change reruns validateInput, which turns the Save button on or off and sets the status line. The
 * size limit is shown in KB or MB but stored in bytes, using powers of 1024 in both directions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrameRex
{
	/// <summary>
	/// Settings dialog that writes into the owning JPGWriter's fields only when Save is clicked.
	/// Cancel leaves them unchanged.
	/// </summary>
	public class JPGWriterPanel : System.Windows.Forms.Form
	{
		
		#region Form_Controls
		private System.Windows.Forms.TextBox txtPrependText;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton rbMB;
		private System.Windows.Forms.RadioButton rbKB;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.TextBox txtMaxSize;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblJPGQuality;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox chkMaintainExif;
		#endregion
		
		/// <summary>
		/// The writer whose public fields CmdSaveClick overwrites. It is set once, in the
		/// constructor.
		/// </summary>
		private JPGWriter jpgWriter;
		
        #region Các biến chung
        private System.ComponentModel.IContainer components;
        

        #endregion
        
        /// <summary>
        /// Khởi tạo Form
        /// </summary>
        public JPGWriterPanel(JPGWriter _jpgWriter)
        {
            // Xử lý khi khởi tạo các componets của form
            InitializeComponent();
            
            
            //Khoi tao values
			lblJPGQuality.Text = trackBar1.Value.ToString();
			
			jpgWriter = _jpgWriter;
			// Runs once so the status label and Save button match the initial field contents.
			validateInput();
			
        
        }
        //===============================================Event==============================
        //==================================================================================
        void TxtMaxSizeTextChanged(object sender, EventArgs e)
        {
        	
        	// A non-blank max size overrides quality when saving, so the quality controls are
        	// greyed out.
        	if (!txtMaxSize.Text.Trim().Equals(""))
        	{
        		trackBar1.Enabled = false;
				label3.Enabled = false;
				lblJPGQuality.Enabled = false;
        	}
			else
			{
				trackBar1.Enabled = true;
				label3.Enabled = true;
				lblJPGQuality.Enabled = true;
			}
        	// Runs after the enable switch, so a size that does not parse keeps Save disabled even
        	// while the quality controls are greyed.
        	validateInput();
        }
        
        #region Form Setup

		void TrackBar1Scroll(object sender, EventArgs e)
		{
			lblJPGQuality.Text = trackBar1.Value.ToString();
		}

        
        /// <summary>
        /// Shows the byte limit in the unit that keeps it under 1024. For example, 3145728 bytes
        /// becomes 3072 KB, then 3.00 MB; 512000 bytes becomes 500.00 KB.
        /// </summary>
        public void setValues (int quality, long maxSize, bool isMaintainExif, string prependFilename)
        {
        	// TrackBar accepts only 1 to 100 here, which is the same range CheckParameters
        	// enforces.
        	trackBar1.Value = quality;
        	// Setting Value in code does not raise Scroll, so the label is updated here directly.
        	lblJPGQuality.Text = quality.ToString();
        	if (maxSize > 0)
        	{
        		float tmpValue = maxSize / 1024f;
        		if (tmpValue >= 1024f)
        		{
        			tmpValue = tmpValue / 1024;
        			rbMB.Checked = true;
        		}
        		else
        			rbKB.Checked = true;
        		
        		// Assigning Text raises TextChanged, which greys the quality controls when a limit
        		// is shown and reruns validateInput.
        		txtMaxSize.Text = tmpValue.ToString("0.00");
        	}
        	else
        	{
        		// A limit of zero or less means no limit and is shown as an empty field.
        		txtMaxSize.Text = "";
        	}
        	
        	
        	chkMaintainExif.Checked = isMaintainExif;
        	// This assignment raises TextChanged too, so the status line reflects the loaded
        	// prefix.
        	txtPrependText.Text = prependFilename;
        }
        
        
        /// <summary>
        /// Save is enabled only when max size is blank or parses as a float and the prefix has none
        /// of \ / * : ? &lt; &gt; " |. The message of the last failed check is shown.
        /// </summary>
        private void validateInput () 
        {
        	bool isOK = true;
        	// Used only as a parse target. CmdSaveClick parses the text again.
        	float resultMaxSize;
        	
        	//Kiem tra Max value
			if (!txtMaxSize.Text.Trim().Equals(""))
			{
				// float.TryParse uses the current culture's decimal separator.
				if (!float.TryParse(txtMaxSize.Text.Trim(),out resultMaxSize))
				{
					isOK = false;
					lblStatus.Text= "Invalid value for max file size" ;
				}
			}	
			else
				isOK = true;
			
            //Check legal string for fileName
			string tmpStr = txtPrependText.Text;
			
			//Check filename legality
			if ((tmpStr.Contains("\\")) || (tmpStr.Contains("/")) ||
			    (tmpStr.Contains("*")) || (tmpStr.Contains(":")) ||
			    (tmpStr.Contains("?")) || (tmpStr.Contains("<")) ||
			    (tmpStr.Contains(">")) || (tmpStr.Contains("\""))||
			    (tmpStr.Contains("|")))
			{
				isOK = false;
				lblStatus.Text= "Text for prepending filename cannot contain \\ / * : ? < > \"  |" ;				         
			}
			
			// The designer starts Save disabled, and only this line turns it on.
			cmdSave.Enabled = isOK;
        	if (isOK)
        	{
				// A passing check replaces any earlier error text.
				lblStatus.Text = "All Parameters are OK";
				lblStatus.ForeColor = Color.Blue;
        	}
			else
        		lblStatus.ForeColor = Color.Red;
        	
        }
        
        
        void CmdCancelClick(object sender, EventArgs e)
		{
			// On a form opened with ShowDialog, Close hides it without disposing, so Setup can
			// show the same panel again.
			this.Close();
		}
        
        /// <summary>
        /// Writes straight into the writer's fields without going through CheckParameters.
        /// </summary>
        void CmdSaveClick(object sender, EventArgs e)
		{
			// Quality is stored even when a size limit is set. JPGWriter.Save ignores it whenever
			// maxSize is positive.
			jpgWriter.quality = trackBar1.Value;
			// Starting from -1 means a blank or unparsable entry ends up as no limit.
			jpgWriter.maxSize = -1;
			
			if (!txtMaxSize.Text.Trim().Equals(""))
        	{
				float maxSize;
        		// Negative and zero entries parse: -5 in KB gives -5120 bytes, which
        		// JPGWriter.Save treats as no limit.
        		if (float.TryParse(txtMaxSize.Text.Trim(),out maxSize))
        		{
	        		// Units are powers of 1024, and the cast drops any fraction: 1.5 MB gives
	        		// 1572864 bytes.
	        		if (rbKB.Checked == true)
	        			jpgWriter.maxSize = (long)(maxSize*1024);
	        		else
	        			jpgWriter.maxSize = (long)(maxSize*1024*1024);
        		}
        		
        		
        		
        	} else jpgWriter.maxSize = -1;
			
        	jpgWriter.isMaintainExif = chkMaintainExif.Checked;
        	
			// Not rechecked here. validateInput keeps Save disabled while the prefix holds a
			// forbidden character.
			jpgWriter.prependFileName = txtPrependText.Text;
			
			this.Close();
			
		}
        
        #endregion
        void TxtPrependTextTextChanged(object sender, EventArgs e)
        {
        	// Shares the size check, so fixing one field can re-enable Save only if the other is
        	// also valid.
        	validateInput();
        }
        
        
        
        
        #region Windows Generate Code
        
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Layout code. It sets the quality range to 1–100 at 100, KB as the default unit, EXIF
        /// kept, and Save disabled.
        /// </summary>
        private void InitializeComponent()
		{
			this.chkMaintainExif = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.lblJPGQuality = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbMB = new System.Windows.Forms.RadioButton();
			this.rbKB = new System.Windows.Forms.RadioButton();
			this.txtMaxSize = new System.Windows.Forms.TextBox();
			this.cmdSave = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.txtPrependText = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkMaintainExif
			// 
			this.chkMaintainExif.Checked = true;
			this.chkMaintainExif.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkMaintainExif.Location = new System.Drawing.Point(182, 146);
			this.chkMaintainExif.Name = "chkMaintainExif";
			this.chkMaintainExif.Size = new System.Drawing.Size(144, 24);
			this.chkMaintainExif.TabIndex = 27;
			this.chkMaintainExif.Text = "Maintain Exif Information";
			this.chkMaintainExif.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(10, 25);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(67, 38);
			this.label3.TabIndex = 26;
			this.label3.Text = "Choose JPG Quality:";
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(83, 19);
			this.trackBar1.Maximum = 100;
			this.trackBar1.Minimum = 1;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(198, 50);
			this.trackBar1.TabIndex = 25;
			this.trackBar1.TickFrequency = 10;
			this.trackBar1.Value = 100;
			this.trackBar1.Scroll += new System.EventHandler(this.TrackBar1Scroll);
			// 
			// lblJPGQuality
			// 
			this.lblJPGQuality.Location = new System.Drawing.Point(278, 25);
			this.lblJPGQuality.Name = "lblJPGQuality";
			this.lblJPGQuality.Size = new System.Drawing.Size(36, 23);
			this.lblJPGQuality.TabIndex = 28;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 63);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 29);
			this.label1.TabIndex = 29;
			this.label1.Text = "Or specify max file size:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbMB);
			this.groupBox1.Controls.Add(this.rbKB);
			this.groupBox1.Controls.Add(this.txtMaxSize);
			this.groupBox1.Controls.Add(this.trackBar1);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.lblJPGQuality);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(336, 118);
			this.groupBox1.TabIndex = 30;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Quality and File Size";
			// 
			// rbMB
			// 
			this.rbMB.Location = new System.Drawing.Point(158, 90);
			this.rbMB.Name = "rbMB";
			this.rbMB.Size = new System.Drawing.Size(104, 24);
			this.rbMB.TabIndex = 32;
			this.rbMB.Text = "MB";
			this.rbMB.UseVisualStyleBackColor = true;
			// 
			// rbKB
			// 
			this.rbKB.Checked = true;
			this.rbKB.Location = new System.Drawing.Point(158, 68);
			this.rbKB.Name = "rbKB";
			this.rbKB.Size = new System.Drawing.Size(104, 24);
			this.rbKB.TabIndex = 31;
			this.rbKB.TabStop = true;
			this.rbKB.Text = "KB";
			this.rbKB.UseVisualStyleBackColor = true;
			// 
			// txtMaxSize
			// 
			this.txtMaxSize.Location = new System.Drawing.Point(88, 75);
			this.txtMaxSize.Name = "txtMaxSize";
			this.txtMaxSize.Size = new System.Drawing.Size(64, 20);
			this.txtMaxSize.TabIndex = 30;
			this.txtMaxSize.TextChanged += new System.EventHandler(this.TxtMaxSizeTextChanged);
			// 
			// cmdSave
			// 
			this.cmdSave.Enabled = false;
			this.cmdSave.Location = new System.Drawing.Point(180, 178);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.Size = new System.Drawing.Size(81, 36);
			this.cmdSave.TabIndex = 31;
			this.cmdSave.Text = "Save and Close";
			this.cmdSave.UseVisualStyleBackColor = true;
			this.cmdSave.Click += new System.EventHandler(this.CmdSaveClick);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(267, 178);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(81, 36);
			this.cmdCancel.TabIndex = 32;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.UseVisualStyleBackColor = true;
			this.cmdCancel.Click += new System.EventHandler(this.CmdCancelClick);
			// 
			// txtPrependText
			// 
			this.txtPrependText.Location = new System.Drawing.Point(90, 148);
			this.txtPrependText.Name = "txtPrependText";
			this.txtPrependText.Size = new System.Drawing.Size(84, 20);
			this.txtPrependText.TabIndex = 33;
			this.txtPrependText.TextChanged += new System.EventHandler(this.TxtPrependTextTextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 139);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 29);
			this.label2.TabIndex = 33;
			this.label2.Text = "Prepend text to filename:";
			// 
			// lblStatus
			// 
			this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblStatus.Location = new System.Drawing.Point(12, 171);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(162, 43);
			this.lblStatus.TabIndex = 34;
			// 
			// JPGWriterPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(355, 222);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtPrependText);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdSave);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.chkMaintainExif);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "JPGWriterPanel";
			this.Text = "JPEG File Setting";
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion
		
	}
}
