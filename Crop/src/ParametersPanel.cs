/*
 * Provides the crop plugin's editing panel: mode radio buttons, width and height boxes, and a 3x3
 * grid of anchor buttons. Each text edit and each anchor click reruns validateParameters. That
 * method reports to the host through one of the two delegates passed to the constructor. The
 * chosen anchor is kept as a string, and its button is disabled to mark the selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Plugin;

namespace Crop
{
	public class ParametersPanel : System.Windows.Forms.UserControl
	{
		private Plugin.ParametersOKDelegate parameterOKMethod;
		private Plugin.ParametersErrorDelegate parameterErrorMethod;
		
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.TextBox txtOffsetY;
		public System.Windows.Forms.TextBox txtOffsetX;
		private System.Windows.Forms.Label lblOffset;
		private System.Windows.Forms.Label label7;
		public System.Windows.Forms.TextBox txtHeight;
		public System.Windows.Forms.TextBox txtWidth;
		private System.Windows.Forms.Label label6;
		public System.Windows.Forms.RadioButton rbPixel;
		public System.Windows.Forms.RadioButton rbRatio;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button cmdBottomLeft;
		private System.Windows.Forms.Button cmdBottom;
		private System.Windows.Forms.Button cmdBottomRight;
		private System.Windows.Forms.Button cmdRight;
		private System.Windows.Forms.Button cmdCenter;
		private System.Windows.Forms.Button cmdLeft;
		private System.Windows.Forms.Button cmdTopRight;
		private System.Windows.Forms.Button cmdTop;
		private System.Windows.Forms.Button cmdTopLeft;
		private System.Windows.Forms.Label label4;
		
		private System.Windows.Forms.ToolTip watermarkImgToolTip;
		
		private System.Windows.Forms.OpenFileDialog fileBrowser;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Starts as "Center", which matches cmdCenter being disabled in the designer setup.
		/// </summary>
		private string LocationText = "Center";
		
		public ParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod)
		{
			InitializeComponent ();
			
			parameterOKMethod = _parameterOKMethod;
			parameterErrorMethod = _parameterErrorMethod;
			
			// Runs only after the delegates are stored, because validation invokes them. This
			// gives the host an initial result for the default 3:2 values.
			validateParameters();
		}
		
		/// <summary>
		/// Checks width, height, offset X and offset Y in that order. It stops at the first failure
		/// and sends that message to the error delegate. The OK delegate is called only when every
		/// check passes. Width and height must parse and be at least 1. The offsets only have to
		/// parse, so negative values pass.
		/// </summary>
		private void validateParameters()
		{
			int i;

			if (!int.TryParse(txtWidth.Text, out i))
			{
				parameterErrorMethod("Invalid width value");
				return;
			}

			if (i<=0) 
			{
				parameterErrorMethod("Width value must be positive integer greater than 0");
				return;
			} 
			
			if (!int.TryParse(txtHeight.Text, out i))
			{
				parameterErrorMethod("Invalid height value");
				return;
			}
			
			if (i<=0) 
			{
				parameterErrorMethod("Height value must be positive integer greater than 0");
				return;
			} 
			
			if (!int.TryParse(txtOffsetX.Text, out i))
			{
				parameterErrorMethod("Invalid offset x value");
				return;
			}
			
			if (!int.TryParse(txtOffsetY.Text, out i))
			{
				parameterErrorMethod("Invalid offset y value");
				return;
			}

			parameterOKMethod();
		}
		
		void LocationChange(object sender, EventArgs e)
		{
			// Re-enabling all nine buttons and then disabling the sender leaves exactly one button
			// disabled: the current anchor.
			cmdTopLeft.Enabled = true;		
			cmdTop.Enabled = true;
			cmdTopRight.Enabled = true;
			cmdLeft.Enabled=true;
			cmdCenter.Enabled=true;
			cmdRight.Enabled=true;
			cmdBottomLeft.Enabled=true;
			cmdBottom.Enabled=true;
			cmdBottomRight.Enabled=true;
			((Control)sender).Enabled=false;
			// Strips the three-letter "cmd" prefix, so "cmdBottomRight" becomes "BottomRight".
			// Button names must therefore match the names that CheckParameters and Execute compare
			// against.
			this.LocationText = ((Control)sender).Name.Substring(3);		
			
			validateParameters();
		}
	
		public string GetLocation()
		{
			return this.LocationText;
		}
	
		public void SetLocation(string position)
		{
			// Passes the matching button to the click handler with null event args. An unknown
			// name leaves the current anchor unchanged.
			switch (position) {
				case "TopLeft": 	this.LocationChange(cmdTopLeft, null); 		break;
				case "Top":			this.LocationChange(cmdTop, null);			break;
				case "TopRight":	this.LocationChange(cmdTopRight, null); 	break;
				case "Left":		this.LocationChange(cmdLeft, null);			break;
				case "Center":		this.LocationChange(cmdCenter, null); 		break;
				case "Right":		this.LocationChange(cmdRight, null); 		break;
				case "BottomLeft":	this.LocationChange(cmdBottomLeft, null); 	break;
				case "Bottom":		this.LocationChange(cmdBottom, null); 		break;
				case "BottomRight":	this.LocationChange(cmdBottomRight, null); 	break;
			}
		}
		
		void RbRatioCheckedChanged(object sender, EventArgs e)
		{
			// Only rbRatio has this handler, but it still fires when either button is chosen,
			// because checking one unchecks the other. The separator shows ":" for a ratio and "x"
			// for pixel sizes.
			if (rbRatio.Checked)
				label6.Text = ":";
			else
				label6.Text = "x";
		}
		
		void TxtWidthTextChanged(object sender, EventArgs e)
		{
			validateParameters();
		}
		
		void TxtHeightTextChanged(object sender, EventArgs e)
		{
			validateParameters();
		}
		
		void TxtOffsetXTextChanged(object sender, EventArgs e)
		{
			validateParameters();
		}
		
		void TxtOffsetYTextChanged(object sender, EventArgs e)
		{
			validateParameters();
		}
				
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns the tooltip, so disposing it releases the tooltip.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.fileBrowser = new System.Windows.Forms.OpenFileDialog();
			this.watermarkImgToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cmdTopLeft = new System.Windows.Forms.Button();
			this.cmdTop = new System.Windows.Forms.Button();
			this.cmdTopRight = new System.Windows.Forms.Button();
			this.cmdLeft = new System.Windows.Forms.Button();
			this.cmdCenter = new System.Windows.Forms.Button();
			this.cmdRight = new System.Windows.Forms.Button();
			this.cmdBottomLeft = new System.Windows.Forms.Button();
			this.cmdBottom = new System.Windows.Forms.Button();
			this.cmdBottomRight = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.rbRatio = new System.Windows.Forms.RadioButton();
			this.rbPixel = new System.Windows.Forms.RadioButton();
			this.label6 = new System.Windows.Forms.Label();
			this.txtWidth = new System.Windows.Forms.TextBox();
			this.txtHeight = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.lblOffset = new System.Windows.Forms.Label();
			this.txtOffsetY = new System.Windows.Forms.TextBox();
			this.txtOffsetX = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(43, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Mode";
			// 
			// watermarkImgToolTip
			// 
			this.watermarkImgToolTip.AutoPopDelay = 5000;
			this.watermarkImgToolTip.InitialDelay = 10;
			this.watermarkImgToolTip.ReshowDelay = 10;
			this.watermarkImgToolTip.ToolTipTitle = "Watermark Image Path";
			// 
			// cmdTopLeft
			// 
			this.cmdTopLeft.Location = new System.Drawing.Point(12, 89);
			this.cmdTopLeft.Name = "cmdTopLeft";
			this.cmdTopLeft.Size = new System.Drawing.Size(23, 21);
			this.cmdTopLeft.TabIndex = 10;
			this.cmdTopLeft.UseVisualStyleBackColor = true;
			this.cmdTopLeft.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdTop
			// 
			this.cmdTop.Location = new System.Drawing.Point(34, 89);
			this.cmdTop.Name = "cmdTop";
			this.cmdTop.Size = new System.Drawing.Size(47, 21);
			this.cmdTop.TabIndex = 11;
			this.cmdTop.UseVisualStyleBackColor = true;
			this.cmdTop.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdTopRight
			// 
			this.cmdTopRight.Location = new System.Drawing.Point(80, 89);
			this.cmdTopRight.Name = "cmdTopRight";
			this.cmdTopRight.Size = new System.Drawing.Size(23, 21);
			this.cmdTopRight.TabIndex = 12;
			this.cmdTopRight.UseVisualStyleBackColor = true;
			this.cmdTopRight.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdLeft
			// 
			this.cmdLeft.Location = new System.Drawing.Point(12, 109);
			this.cmdLeft.Name = "cmdLeft";
			this.cmdLeft.Size = new System.Drawing.Size(23, 29);
			this.cmdLeft.TabIndex = 13;
			this.cmdLeft.UseVisualStyleBackColor = true;
			this.cmdLeft.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdCenter
			// 
			this.cmdCenter.Enabled = false;
			this.cmdCenter.Location = new System.Drawing.Point(34, 109);
			this.cmdCenter.Name = "cmdCenter";
			this.cmdCenter.Size = new System.Drawing.Size(47, 29);
			this.cmdCenter.TabIndex = 14;
			this.cmdCenter.UseVisualStyleBackColor = true;
			this.cmdCenter.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdRight
			// 
			this.cmdRight.Location = new System.Drawing.Point(80, 109);
			this.cmdRight.Name = "cmdRight";
			this.cmdRight.Size = new System.Drawing.Size(23, 29);
			this.cmdRight.TabIndex = 15;
			this.cmdRight.UseVisualStyleBackColor = true;
			this.cmdRight.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdBottomLeft
			// 
			this.cmdBottomLeft.Location = new System.Drawing.Point(12, 137);
			this.cmdBottomLeft.Name = "cmdBottomLeft";
			this.cmdBottomLeft.Size = new System.Drawing.Size(23, 21);
			this.cmdBottomLeft.TabIndex = 16;
			this.cmdBottomLeft.UseVisualStyleBackColor = true;
			this.cmdBottomLeft.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdBottom
			// 
			this.cmdBottom.Location = new System.Drawing.Point(34, 137);
			this.cmdBottom.Name = "cmdBottom";
			this.cmdBottom.Size = new System.Drawing.Size(47, 21);
			this.cmdBottom.TabIndex = 17;
			this.cmdBottom.UseVisualStyleBackColor = true;
			this.cmdBottom.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdBottomRight
			// 
			this.cmdBottomRight.Location = new System.Drawing.Point(80, 137);
			this.cmdBottomRight.Name = "cmdBottomRight";
			this.cmdBottomRight.Size = new System.Drawing.Size(23, 21);
			this.cmdBottomRight.TabIndex = 18;
			this.cmdBottomRight.UseVisualStyleBackColor = true;
			this.cmdBottomRight.Click += new System.EventHandler(this.LocationChange);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 71);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(59, 15);
			this.label3.TabIndex = 20;
			this.label3.Text = "Position";
			// 
			// rbRatio
			// 
			this.rbRatio.Checked = true;
			this.rbRatio.Location = new System.Drawing.Point(61, 7);
			this.rbRatio.Name = "rbRatio";
			this.rbRatio.Size = new System.Drawing.Size(60, 24);
			this.rbRatio.TabIndex = 25;
			this.rbRatio.TabStop = true;
			this.rbRatio.Text = "Ratio";
			this.rbRatio.UseVisualStyleBackColor = true;
			this.rbRatio.CheckedChanged += new System.EventHandler(this.RbRatioCheckedChanged);
			// 
			// rbPixel
			// 
			this.rbPixel.Location = new System.Drawing.Point(122, 7);
			this.rbPixel.Name = "rbPixel";
			this.rbPixel.Size = new System.Drawing.Size(85, 24);
			this.rbPixel.TabIndex = 26;
			this.rbPixel.Text = "Actual Pixel";
			this.rbPixel.UseVisualStyleBackColor = true;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(106, 51);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(15, 16);
			this.label6.TabIndex = 27;
			this.label6.Text = ":";
			// 
			// txtWidth
			// 
			this.txtWidth.Location = new System.Drawing.Point(61, 48);
			this.txtWidth.Name = "txtWidth";
			this.txtWidth.Size = new System.Drawing.Size(45, 20);
			this.txtWidth.TabIndex = 28;
			this.txtWidth.Text = "3";
			this.txtWidth.TextChanged += new System.EventHandler(this.TxtWidthTextChanged);
			// 
			// txtHeight
			// 
			this.txtHeight.Location = new System.Drawing.Point(122, 48);
			this.txtHeight.Name = "txtHeight";
			this.txtHeight.Size = new System.Drawing.Size(45, 20);
			this.txtHeight.TabIndex = 29;
			this.txtHeight.Text = "2";
			this.txtHeight.TextChanged += new System.EventHandler(this.TxtHeightTextChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(12, 51);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(32, 17);
			this.label7.TabIndex = 30;
			this.label7.Text = "Size";
			// 
			// lblOffset
			// 
			this.lblOffset.Location = new System.Drawing.Point(106, 72);
			this.lblOffset.Name = "lblOffset";
			this.lblOffset.Size = new System.Drawing.Size(43, 15);
			this.lblOffset.TabIndex = 33;
			this.lblOffset.Text = "Offset";
			this.lblOffset.Visible = false;
			// 
			// txtOffsetY
			// 
			this.txtOffsetY.Location = new System.Drawing.Point(122, 116);
			this.txtOffsetY.Name = "txtOffsetY";
			this.txtOffsetY.Size = new System.Drawing.Size(45, 20);
			this.txtOffsetY.TabIndex = 32;
			this.txtOffsetY.Text = "0";
			this.txtOffsetY.Visible = false;
			this.txtOffsetY.TextChanged += new System.EventHandler(this.TxtOffsetYTextChanged);
			// 
			// txtOffsetX
			// 
			this.txtOffsetX.Location = new System.Drawing.Point(122, 90);
			this.txtOffsetX.Name = "txtOffsetX";
			this.txtOffsetX.Size = new System.Drawing.Size(45, 20);
			this.txtOffsetX.TabIndex = 31;
			this.txtOffsetX.Text = "0";
			this.txtOffsetX.Visible = false;
			this.txtOffsetX.TextChanged += new System.EventHandler(this.TxtOffsetXTextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(106, 93);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(27, 17);
			this.label2.TabIndex = 34;
			this.label2.Text = "X";
			this.label2.Visible = false;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(106, 116);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(27, 17);
			this.label4.TabIndex = 35;
			this.label4.Text = "Y";
			this.label4.Visible = false;
			// 
			// ParametersPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtOffsetY);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtOffsetX);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblOffset);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.txtHeight);
			this.Controls.Add(this.txtWidth);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.rbPixel);
			this.Controls.Add(this.rbRatio);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cmdBottomRight);
			this.Controls.Add(this.cmdBottom);
			this.Controls.Add(this.cmdBottomLeft);
			this.Controls.Add(this.cmdRight);
			this.Controls.Add(this.cmdCenter);
			this.Controls.Add(this.cmdLeft);
			this.Controls.Add(this.cmdTopRight);
			this.Controls.Add(this.cmdTop);
			this.Controls.Add(this.cmdTopLeft);
			this.Controls.Add(this.label1);
			this.Name = "ParametersPanel";
			this.Size = new System.Drawing.Size(225, 200);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
