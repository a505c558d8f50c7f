namespace ResizePlugin
{
    public partial class ParametersPanel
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.cmbResizeSize = new System.Windows.Forms.ComboBox();
            this.chkMaintainAsRatio = new System.Windows.Forms.CheckBox();
            this.cmbHeight = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 57);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(133, 28);
            this.label1.TabIndex = 0;
            this.label1.Text = "Max Width/Height";
            // 
            // cmbResizeSize
            // 
            this.cmbResizeSize.FormattingEnabled = true;
            this.cmbResizeSize.Items.AddRange(new object[] {
            "10%",
            "20%",
            "33%",
            "50%",
            "75%",
            "150%",
            "200%",
            "300%"});
            this.cmbResizeSize.Location = new System.Drawing.Point(145, 54);
            this.cmbResizeSize.Margin = new System.Windows.Forms.Padding(4);
            this.cmbResizeSize.Name = "cmbResizeSize";
            this.cmbResizeSize.Size = new System.Drawing.Size(139, 24);
            this.cmbResizeSize.TabIndex = 1;
            this.cmbResizeSize.TextChanged += new System.EventHandler(this.CmbResizeSizeTextChanged);
            // 
            // chkMaintainAsRatio
            // 
            this.chkMaintainAsRatio.Checked = true;
            this.chkMaintainAsRatio.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkMaintainAsRatio.Location = new System.Drawing.Point(4, 21);
            this.chkMaintainAsRatio.Name = "chkMaintainAsRatio";
            this.chkMaintainAsRatio.Size = new System.Drawing.Size(172, 24);
            this.chkMaintainAsRatio.TabIndex = 2;
            this.chkMaintainAsRatio.Text = "Maintain Aspect Ratio";
            this.chkMaintainAsRatio.UseVisualStyleBackColor = true;
            this.chkMaintainAsRatio.CheckedChanged += new System.EventHandler(this.ChkMaintainAsRatioCheckedChanged);
            // 
            // cmbHeight
            // 
            this.cmbHeight.FormattingEnabled = true;
            this.cmbHeight.Items.AddRange(new object[] {
            "10%",
            "20%",
            "33%",
            "50%",
            "75%",
            "150%",
            "200%",
            "300%"});
            this.cmbHeight.Location = new System.Drawing.Point(145, 82);
            this.cmbHeight.Margin = new System.Windows.Forms.Padding(4);
            this.cmbHeight.Name = "cmbHeight";
            this.cmbHeight.Size = new System.Drawing.Size(139, 24);
            this.cmbHeight.TabIndex = 4;
            this.cmbHeight.Visible = false;
            this.cmbHeight.TextChanged += new System.EventHandler(this.CmbHeightTextChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 85);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(133, 28);
            this.label2.TabIndex = 3;
            this.label2.Text = "Height";
            this.label2.Visible = false;
            // 
            // ParametersPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbHeight);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkMaintainAsRatio);
            this.Controls.Add(this.cmbResizeSize);
            this.Controls.Add(this.label1);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ParametersPanel";
            this.Size = new System.Drawing.Size(299, 123);
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox cmbHeight;
        public System.Windows.Forms.CheckBox chkMaintainAsRatio;
        public System.Windows.Forms.ComboBox cmbResizeSize;
        private System.Windows.Forms.Label label1;
    }
}
