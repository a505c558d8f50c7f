/*
 * Modal dialog for a TIFFWriter's settings: filename prefix, one of five compression types,
 * multipage mode and whether to delete an existing combined file. setValues loads the writer's
 * values into the controls. The Save button checks the prefix, writes the controls straight into
 * the writer's public fields and closes; Cancel closes without changing anything. Values set this
 * way do not pass through TIFFWriter.CheckParameters, and unlike the BMP dialog the prefix is
 * checked only when Save is pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DrameRex
{
	public class TIFFWriterPanel : System.Windows.Forms.Form
	{
		
		#region Form_Control Declaration
		/// <summary>
		/// Writer whose public fields the Save button overwrites; the dialog learns the current
		/// values only through setValues.
		/// </summary>
		private TIFFWriter tiffWriter;
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.TextBox txtPrependText;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbCCITT3;
		private System.Windows.Forms.RadioButton rbCCITT4;
		private System.Windows.Forms.RadioButton rbLZW;
		private System.Windows.Forms.RadioButton rbNone;
		private System.Windows.Forms.RadioButton rbRLE;
		private System.Windows.Forms.CheckBox chkMutiPage;
		private System.Windows.Forms.CheckBox chkDeleteExist;
		#endregion
		
		
		
        #region Các biến chung
        private System.ComponentModel.IContainer components;
        

        #endregion
        
        /// <summary>
        /// Khởi tạo Form
        /// </summary>
        public TIFFWriterPanel(TIFFWriter _tiffWriter)
        {
            // Xử lý khi khởi tạo các componets của form
            InitializeComponent();
            tiffWriter = _tiffWriter;
        }
        //===============================================Event==============================
        //==================================================================================
        public void setValues (string prependFilename, long compression, bool isMultiPage, bool isDeleteExist)
        {
        	txtPrependText.Text = prependFilename;
        	// An unknown code matches no case and leaves whichever radio button was already
        	// checked.
        	switch (compression)
        	{
        		case (long)EncoderValue.CompressionCCITT3:
        			rbCCITT3.Checked = true;
        			break;
        		case (long)EncoderValue.CompressionCCITT4:
        			rbCCITT4.Checked = true;
        			break;
        		case (long)EncoderValue.CompressionLZW:
        			rbLZW.Checked = true;
        			break;
        		case (long)EncoderValue.CompressionNone:
        			rbNone.Checked = true;
        			break;
        		case (long)EncoderValue.CompressionRle:
        			rbRLE.Checked = true;
        			break;
        		default:
        			break;
        	}
        	
        	chkMutiPage.Checked = isMultiPage;
        	chkDeleteExist.Checked = isDeleteExist;
        }
        
        void CmdCancelClick(object sender, EventArgs e)
		{
			this.Close();
		}
        
        void CmdSaveClick(object sender, EventArgs e)
		{
        	//Check legal string for fileName
			string tmpStr = txtPrependText.Text;
			
			//Check filename
			if ((tmpStr.Contains("\\")) || (tmpStr.Contains("/")) ||
			    (tmpStr.Contains("*")) || (tmpStr.Contains(":")) ||
			    (tmpStr.Contains("?")) || (tmpStr.Contains("<")) ||
			    (tmpStr.Contains(">")) || (tmpStr.Contains("\""))||
			    (tmpStr.Contains("|")))
			{
				// The dialog stays open so the text can be corrected, and nothing is written to
				// the writer.
				MessageBox.Show("Filename cannot contain \\ / * : ? < > \"  |"); 
				return;
			}
			tiffWriter.prependFileName = txtPrependText.Text;
			
			// The radio buttons share one group box, so at most one is checked; if none is,
			// compression keeps its previous value.
			if (rbCCITT3.Checked == true)
				tiffWriter.compression = (long)EncoderValue.CompressionCCITT3;
			else if (rbCCITT4.Checked == true)
				tiffWriter.compression = (long)EncoderValue.CompressionCCITT4;
			else if (rbLZW.Checked == true)
				tiffWriter.compression = (long)EncoderValue.CompressionLZW;
			else if (rbNone.Checked == true)
				tiffWriter.compression = (long)EncoderValue.CompressionNone;
			else if (rbRLE.Checked == true)
				tiffWriter.compression = (long)EncoderValue.CompressionRle;


			
			// The delete option is stored even when multipage is off, but the writer acts on it
			// only in multipage mode.
			tiffWriter.isMultipage = chkMutiPage.Checked;
			
			tiffWriter.isDeleteFile = chkDeleteExist.Checked;
			
			this.Close();
			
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
        /// The designer defaults (LZW checked, prefix "r_", delete checked) are replaced whenever
        /// setValues runs with the writer's values.
        /// </summary>
        private void InitializeComponent()
		{
			this.chkMutiPage = new System.Windows.Forms.CheckBox();
			this.chkDeleteExist = new System.Windows.Forms.CheckBox();
			this.lblStatus = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtPrependText = new System.Windows.Forms.TextBox();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdSave = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbRLE = new System.Windows.Forms.RadioButton();
			this.rbNone = new System.Windows.Forms.RadioButton();
			this.rbLZW = new System.Windows.Forms.RadioButton();
			this.rbCCITT4 = new System.Windows.Forms.RadioButton();
			this.rbCCITT3 = new System.Windows.Forms.RadioButton();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkMutiPage
			// 
			this.chkMutiPage.Location = new System.Drawing.Point(84, 178);
			this.chkMutiPage.Name = "chkMutiPage";
			this.chkMutiPage.Size = new System.Drawing.Size(185, 17);
			this.chkMutiPage.TabIndex = 39;
			this.chkMutiPage.Text = "MultiPage (Save all images to one file)";
			this.chkMutiPage.UseVisualStyleBackColor = true;
			// 
			// chkDeleteExist
			// 
			this.chkDeleteExist.Checked = true;
			this.chkDeleteExist.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDeleteExist.Location = new System.Drawing.Point(84, 198);
			this.chkDeleteExist.Name = "chkDeleteExist";
			this.chkDeleteExist.Size = new System.Drawing.Size(155, 24);
			this.chkDeleteExist.TabIndex = 40;
			this.chkDeleteExist.Text = "Delete existing file to start new";
			this.chkDeleteExist.UseVisualStyleBackColor = true;
			// 
			// lblStatus
			// 
			this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblStatus.Location = new System.Drawing.Point(12, 197);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(66, 43);
			this.lblStatus.TabIndex = 39;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 161);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 29);
			this.label2.TabIndex = 38;
			this.label2.Text = "Filename:";
			// 
			// txtPrependText
			// 
			this.txtPrependText.Location = new System.Drawing.Point(90, 170);
			this.txtPrependText.Name = "txtPrependText";
			this.txtPrependText.Size = new System.Drawing.Size(100, 20);
			this.txtPrependText.TabIndex = 37;
			this.txtPrependText.Text = "r_";
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(157, 237);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(81, 36);
			this.cmdCancel.TabIndex = 36;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.UseVisualStyleBackColor = true;
			this.cmdCancel.Click += new System.EventHandler(this.CmdCancelClick);
			// 
			// cmdSave
			// 
			this.cmdSave.Location = new System.Drawing.Point(36, 237);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.Size = new System.Drawing.Size(81, 36);
			this.cmdSave.TabIndex = 35;
			this.cmdSave.Text = "Save and Close";
			this.cmdSave.UseVisualStyleBackColor = true;
			this.cmdSave.Click += new System.EventHandler(this.CmdSaveClick);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.rbRLE);
			this.groupBox1.Controls.Add(this.rbNone);
			this.groupBox1.Controls.Add(this.rbLZW);
			this.groupBox1.Controls.Add(this.rbCCITT4);
			this.groupBox1.Controls.Add(this.rbCCITT3);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(256, 113);
			this.groupBox1.TabIndex = 41;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Compression Type";
			// 
			// rbRLE
			// 
			this.rbRLE.Location = new System.Drawing.Point(131, 68);
			this.rbRLE.Name = "rbRLE";
			this.rbRLE.Size = new System.Drawing.Size(104, 24);
			this.rbRLE.TabIndex = 32;
			this.rbRLE.Text = "Rle";
			this.rbRLE.UseVisualStyleBackColor = true;
			// 
			// rbNone
			// 
			this.rbNone.Location = new System.Drawing.Point(18, 68);
			this.rbNone.Name = "rbNone";
			this.rbNone.Size = new System.Drawing.Size(104, 24);
			this.rbNone.TabIndex = 31;
			this.rbNone.Text = "None";
			this.rbNone.UseVisualStyleBackColor = true;
			// 
			// rbLZW
			// 
			this.rbLZW.Checked = true;
			this.rbLZW.Location = new System.Drawing.Point(131, 45);
			this.rbLZW.Name = "rbLZW";
			this.rbLZW.Size = new System.Drawing.Size(104, 24);
			this.rbLZW.TabIndex = 30;
			this.rbLZW.TabStop = true;
			this.rbLZW.Text = "LZW";
			this.rbLZW.UseVisualStyleBackColor = true;
			// 
			// rbCCITT4
			// 
			this.rbCCITT4.Location = new System.Drawing.Point(18, 45);
			this.rbCCITT4.Name = "rbCCITT4";
			this.rbCCITT4.Size = new System.Drawing.Size(104, 24);
			this.rbCCITT4.TabIndex = 29;
			this.rbCCITT4.Text = "Ccitt 4";
			this.rbCCITT4.UseVisualStyleBackColor = true;
			// 
			// rbCCITT3
			// 
			this.rbCCITT3.Location = new System.Drawing.Point(131, 22);
			this.rbCCITT3.Name = "rbCCITT3";
			this.rbCCITT3.Size = new System.Drawing.Size(104, 24);
			this.rbCCITT3.TabIndex = 28;
			this.rbCCITT3.Text = "Ccitt 3";
			this.rbCCITT3.UseVisualStyleBackColor = true;
			// 
			// TIFFWriterPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(288, 289);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtPrependText);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdSave);
			this.Controls.Add(this.chkMutiPage);
			this.Controls.Add(this.chkDeleteExist);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TIFFWriterPanel";
			this.Text = "TIFFWriter";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		
	}
}
