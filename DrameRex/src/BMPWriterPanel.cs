/*
 * Modal dialog that edits the filename prefix of a BMPWriter. Every change to the text box reruns
 * validateInput, which enables the Save button only when the text contains none of \ / * : ? < > "
 * |. The result is shown in the status label, in blue when the prefix is valid and red when it is
 * not. Pressing Save copies the text into the writer's public field and closes; Cancel closes
 * without touching the writer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrameRex
{
	public class BMPWriterPanel : System.Windows.Forms.Form
	{
		
		#region Form_Controls
		
		private System.Windows.Forms.Button cmdSave;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.TextBox txtPrependText;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblStatus;
		#endregion
		
		/// <summary>
		/// Writer whose prefix the Save button sets; the dialog never reads it back, so
		/// BMPWriter.SetParameters pushes values in through setValues.
		/// </summary>
		private BMPWriter writer;
		
        #region Các biến chung
        private System.ComponentModel.IContainer components;
        

        #endregion
        
        /// <summary>
        /// Khởi tạo Form
        /// </summary>
        public BMPWriterPanel(BMPWriter _writer)
        {
            // Xử lý khi khởi tạo các componets của form
            InitializeComponent();
            
            writer = _writer;
			// The designer leaves cmdSave disabled, so this first check is what enables it for the
			// initially empty text, which passes validation.
			validateInput();
        
        }
        //===============================================Event==============================
        //==================================================================================
		public void setValues(string prependFilename)
        {

        	// Setting Text raises TextChanged, so a value pushed in from the writer is validated
        	// and the Save button state is updated as well.
        	txtPrependText.Text = prependFilename;
        }
        
        
        void CmdCloseClick(object sender, EventArgs e)
		{
			this.Close();
		}

        void TxtPrependTextTextChanged(object sender, EventArgs e)
        {
        	validateInput();
        }
        
        private void validateInput () 
        {
        	bool isOK = true;

            //Check legal string for fileName
			string tmpStr = txtPrependText.Text;
			
			//Check filename
			if ((tmpStr.Contains("\\")) || (tmpStr.Contains("/")) ||
			    (tmpStr.Contains("*")) || (tmpStr.Contains(":")) ||
			    (tmpStr.Contains("?")) || (tmpStr.Contains("<")) ||
			    (tmpStr.Contains(">")) || (tmpStr.Contains("\""))||
			    (tmpStr.Contains("|")))
			{
				isOK = false;
				lblStatus.Text= "Text for prepending filename cannot contain \\ / * : ? < > \"  |" ;				         
			}
			
			// The status text is replaced only for a valid prefix; for an invalid one the warning
			// set above stays and is shown in red.
			cmdSave.Enabled = isOK;
        	if (isOK)
        	{
				lblStatus.Text = "All Parameters are OK";
				lblStatus.ForeColor = Color.Blue;
        	}
			else
        		lblStatus.ForeColor = Color.Red;
        	
        }
        
        
        void CmdCancelClick(object sender, EventArgs e)
		{
			this.Close();
		}
        
        void CmdSaveClick(object sender, EventArgs e)
		{

        	writer.prependFileName = txtPrependText.Text;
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
        
        private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtPrependText = new System.Windows.Forms.TextBox();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdSave = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblStatus.Location = new System.Drawing.Point(12, 46);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(162, 43);
			this.lblStatus.TabIndex = 39;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 29);
			this.label2.TabIndex = 38;
			this.label2.Text = "Prepend text to filename:";
			// 
			// txtPrependText
			// 
			this.txtPrependText.Location = new System.Drawing.Point(90, 19);
			this.txtPrependText.Name = "txtPrependText";
			this.txtPrependText.Size = new System.Drawing.Size(84, 20);
			this.txtPrependText.TabIndex = 37;
			this.txtPrependText.TextChanged += new System.EventHandler(this.TxtPrependTextTextChanged);
			// 
			// cmdCancel
			// 
			this.cmdCancel.Location = new System.Drawing.Point(180, 53);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(81, 36);
			this.cmdCancel.TabIndex = 36;
			this.cmdCancel.Text = "Cancel";
			this.cmdCancel.UseVisualStyleBackColor = true;
			this.cmdCancel.Click += new System.EventHandler(this.CmdCancelClick);
			// 
			// cmdSave
			// 
			this.cmdSave.Enabled = false;
			this.cmdSave.Location = new System.Drawing.Point(180, 12);
			this.cmdSave.Name = "cmdSave";
			this.cmdSave.Size = new System.Drawing.Size(81, 36);
			this.cmdSave.TabIndex = 35;
			this.cmdSave.Text = "Save and Close";
			this.cmdSave.UseVisualStyleBackColor = true;
			this.cmdSave.Click += new System.EventHandler(this.CmdSaveClick);
			// 
			// BMPWriterPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(276, 100);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtPrependText);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdSave);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BMPWriterPanel";
			this.Text = "BMP Writer";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion

	}
}
