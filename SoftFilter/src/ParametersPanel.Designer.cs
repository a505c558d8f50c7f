using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace SoftFilter
{
	partial class ParametersPanel : System.Windows.Forms.UserControl
	{
		private Plugin.ParametersOKDelegate parameterOKMethod;
		private Plugin.ParametersErrorDelegate parameterErrorMethod;
		private SoftFilterPlugin plugin;
		
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersPanel));
			this.label1 = new System.Windows.Forms.Label();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.trackBar2 = new System.Windows.Forms.TrackBar();
			this.label2 = new System.Windows.Forms.Label();
			this.lblAmount = new System.Windows.Forms.Label();
			this.lblRadius = new System.Windows.Forms.Label();
			this.pbPreview = new System.Windows.Forms.PictureBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.cmdOrgImg = new System.Windows.Forms.Button();
			this.pbOrgPreview = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPreview)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbOrgPreview)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 23);
			this.label1.TabIndex = 0;
			this.label1.Text = "Soft Degree";
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(3, 25);
			this.trackBar1.Maximum = 100;
			this.trackBar1.Minimum = 10;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(210, 45);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.TickFrequency = 10;
			this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBar1.Value = 60;
			this.trackBar1.Scroll += new System.EventHandler(this.TrackBar1Scroll);
			// 
			// trackBar2
			// 
			this.trackBar2.Location = new System.Drawing.Point(3, 76);
			this.trackBar2.Maximum = 800;
			this.trackBar2.Name = "trackBar2";
			this.trackBar2.Size = new System.Drawing.Size(210, 45);
			this.trackBar2.TabIndex = 2;
			this.trackBar2.TickFrequency = 10;
			this.trackBar2.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBar2.Value = 562;
			this.trackBar2.Scroll += new System.EventHandler(this.TrackBar2Scroll);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 59);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 23);
			this.label2.TabIndex = 4;
			this.label2.Text = "Radius";
			// 
			// lblAmount
			// 
			this.lblAmount.Location = new System.Drawing.Point(89, 11);
			this.lblAmount.Name = "lblAmount";
			this.lblAmount.Size = new System.Drawing.Size(48, 11);
			this.lblAmount.TabIndex = 6;
			this.lblAmount.Text = "60";
			// 
			// lblRadius
			// 
			this.lblRadius.Location = new System.Drawing.Point(89, 59);
			this.lblRadius.Name = "lblRadius";
			this.lblRadius.Size = new System.Drawing.Size(48, 17);
			this.lblRadius.TabIndex = 7;
			this.lblRadius.Text = "4.9";
			// 
			// pbPreview
			// 
			this.pbPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbPreview.Image = ((System.Drawing.Image)(resources.GetObject("pbPreview.Image")));
			this.pbPreview.Location = new System.Drawing.Point(211, 7);
			this.pbPreview.Name = "pbPreview";
			this.pbPreview.Size = new System.Drawing.Size(200, 200);
			this.pbPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbPreview.TabIndex = 9;
			this.pbPreview.TabStop = false;
			// 
			// timer1
			// 
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.Timer1Tick);
			// 
			// cmdOrgImg
			// 
			this.cmdOrgImg.Location = new System.Drawing.Point(122, 168);
			this.cmdOrgImg.Name = "cmdOrgImg";
			this.cmdOrgImg.Size = new System.Drawing.Size(83, 39);
			this.cmdOrgImg.TabIndex = 10;
			this.cmdOrgImg.Text = "Show Original Image";
			this.cmdOrgImg.UseVisualStyleBackColor = true;
			this.cmdOrgImg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CmdOrgImgMouseDown);
			this.cmdOrgImg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CmdOrgImgMouseUp);
			// 
			// pbOrgPreview
			// 
			this.pbOrgPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbOrgPreview.Image = ((System.Drawing.Image)(resources.GetObject("pbOrgPreview.Image")));
			this.pbOrgPreview.Location = new System.Drawing.Point(211, 7);
			this.pbOrgPreview.Name = "pbOrgPreview";
			this.pbOrgPreview.Size = new System.Drawing.Size(200, 200);
			this.pbOrgPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbOrgPreview.TabIndex = 11;
			this.pbOrgPreview.TabStop = false;
			this.pbOrgPreview.Visible = false;
			// 
			// ParametersPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pbOrgPreview);
			this.Controls.Add(this.cmdOrgImg);
			this.Controls.Add(this.pbPreview);
			this.Controls.Add(this.lblRadius);
			this.Controls.Add(this.lblAmount);
			this.Controls.Add(this.trackBar2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.trackBar1);
			this.Controls.Add(this.label1);
			this.Name = "ParametersPanel";
			this.Size = new System.Drawing.Size(419, 215);
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPreview)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbOrgPreview)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private System.Windows.Forms.PictureBox pbOrgPreview;
		private System.Windows.Forms.Button cmdOrgImg;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.PictureBox pbPreview;
		public System.Windows.Forms.Label lblRadius;
		public System.Windows.Forms.Label lblAmount;
		public System.Windows.Forms.TrackBar trackBar2;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.Label label1;
	}
}
