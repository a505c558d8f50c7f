/*
 * Windows Forms control that edits watermark settings: image path, opacity, rotation, resize
 * toggle and percentage, X and Y offsets, and one of ten positions. Each handler funnels into
 * validateParameters, which tests the fields in a fixed order and reports through the two
 * delegates passed to the constructor. The position lives only in LocationText, taken from the
 * clicked button's name, while the other values stay in the controls themselves. The plugin reads
 * values through the getters and restores them through the setters, and the setters raise the same
 * change handlers, so restoring also revalidates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using Plugin;

namespace ImageWatermark
{
	/// <summary>
	/// Parameter editor that reports its state through the two delegates after every edit,
	/// position change or resize toggle.
	/// </summary>
	public class ParametersPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Called with no arguments only when every check passes, while the error delegate receives
		/// one message string.
		/// </summary>
		private Plugin.ParametersOKDelegate parameterOKMethod;
		private Plugin.ParametersErrorDelegate parameterErrorMethod;
		
		/// <summary>
		/// Owns the tool tip created in InitializeComponent, so disposing this container releases
		/// it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Unlike the other boxes, the two offset boxes are public and have no getter or setter
		/// here.
		/// </summary>
		public System.Windows.Forms.TextBox txtOffsetY;
		public System.Windows.Forms.TextBox txtOffsetX;
		private System.Windows.Forms.Label lblOffset;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox txtResizePercentage;
		private System.Windows.Forms.CheckBox chkResize;
		private System.Windows.Forms.TextBox txtRotation;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtOpacity;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button cmdTile;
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
		private System.Windows.Forms.Button cmdBrowse;
		private System.Windows.Forms.TextBox txtWatermarkPath;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Matches cmdCenter, which the designer leaves disabled as the initial selection.
		/// </summary>
		private string LocationText = "Center";
		
		public ParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod)
		{
			InitializeComponent ();
			
			// The delegates must be stored before validateParameters runs. The designer sets the
			// text before attaching the TextChanged handlers, so nothing validates inside
			// InitializeComponent.
			parameterOKMethod = _parameterOKMethod;
			parameterErrorMethod = _parameterErrorMethod;
			
			validateParameters();
		}
		
		/// <summary>
		/// Checks in the order and with the messages of ImageWatermarkPlugin.CheckParameters, stops
		/// at the first failure and reports only that message. The resize percentage must always
		/// parse, but its range counts only when resizing a non-tiled watermark.
		/// </summary>
		private void validateParameters()
		{
			// Reused for every parsed field. Each range check reads the value from the parse just
			// before it.
			int i;

			try
			{
				// Opens the file only to prove it loads as an image, then disposes it at once so
				// the file is not left locked. The designer leaves the path empty, so a new panel
				// first reports "Cannot load image ".
				Image.FromFile(txtWatermarkPath.Text).Dispose();
			}
			catch (Exception)
			{
				parameterErrorMethod("Cannot load image " + txtWatermarkPath.Text);
				// Returning after each report means one validation calls exactly one of the two
				// delegates.
				return;
			}

			if (!int.TryParse(txtOpacity.Text, out i))
			{
				parameterErrorMethod("Invalid opacity value");
				return;
			}

			if (i<1 || i>100) 
			{
				parameterErrorMethod("Opacity must be between 1 and 100");
				return;
			} 
			
			if (!int.TryParse(txtRotation.Text, out i))
			{
				parameterErrorMethod("Invalid rotation value");
				return;
			}
			
			if (i<-180 || i>180) 
			{
				parameterErrorMethod("Rotation must be between -180 and 180");
				return;
			} 
			
			if (!int.TryParse(txtResizePercentage.Text, out i))
			{
				parameterErrorMethod("Invalid resize percentage value");
				return;
			}
			
			// With resize checked, 150 fails for Center but passes for Tile. With resize
			// unchecked, any integer such as 0 passes.
			if (chkResize.Checked && !LocationText.Equals("Tile") && (i<1 || i>100)) 
			{
				parameterErrorMethod("Watermark Resize Percentage must be between 1 and 100 (%)");
				return;
			} 
			
			// Offsets have no range check, so negative values pass as long as they parse.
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
			// Re-enables all ten buttons and disables the chosen one, so the disabled button
			// marks the current position.
			cmdTopLeft.Enabled = true;		
			cmdTop.Enabled = true;
			cmdTopRight.Enabled = true;
			cmdLeft.Enabled=true;
			cmdCenter.Enabled=true;
			cmdRight.Enabled=true;
			cmdBottomLeft.Enabled=true;
			cmdBottom.Enabled=true;
			cmdBottomRight.Enabled=true;
			cmdTile.Enabled=true;
			((Control)sender).Enabled=false;
			// The position is the button name after "cmd", so renamed buttons must keep the prefix
			// and match the names CheckParameters accepts.
			this.LocationText = ((Control)sender).Name.Substring(3);		
			
			// Revalidates here because the resize range check depends on whether the position is
			// Tile.
			validateParameters();
		}
	
		public string getPosition()
		{
			return this.LocationText;
		}
	
		/// <summary>
		/// Goes through LocationChange with null event arguments, which LocationChange never reads,
		/// so restoring also updates the buttons and revalidates.
		/// </summary>
		public void setPosition(string position)
		{
			// An unknown name leaves the current position unchanged.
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
				case "Tile":		this.LocationChange(cmdTile, null); 		break;
			}
		}
		
		public string getWatermarkPath()
		{
			return txtWatermarkPath.Text;
		}
		
		public void setWatermarkPath(string path)
		{
			// Raises TxtWatermarkPathTextChanged when the text differs, which refreshes the tool
			// tip and revalidates. The other setters trigger their own handlers the same way.
			txtWatermarkPath.Text = path;
		}
		
		// The int getters parse the boxes and throw on text that validateParameters rejects, so
		// they are read only while the panel reports OK.
		public int getOpacity()
		{
			return int.Parse(txtOpacity.Text);
		}
		
		public void setOpacity(int opacity)
		{
			txtOpacity.Text = opacity.ToString();
		}
		
		public int getRotation()
		{
			return int.Parse(txtRotation.Text);
		}
		
		public void setRotation(int rotation)
		{
			txtRotation.Text = rotation.ToString();
		}
		
		public bool getIsResize()
		{
			return chkResize.Checked;
		}
		
		public void setIsResize(bool isResize)
		{
			// CheckedChanged fires only when the value actually changes, so restoring the current
			// state does not revalidate.
			chkResize.Checked = isResize;
		}
		
		public int getResizePercentage()
		{
			return int.Parse(txtResizePercentage.Text);
		}
		
		public void setResizePercentage(int percentage)
		{
			txtResizePercentage.Text = percentage.ToString();
		}
		
		void CmdBrowseClick(object sender, EventArgs e)
		{
			// Only an OK result replaces the path. Cancelling keeps the old one, and a new path is
			// validated through its TextChanged handler.
			if (fileBrowser.ShowDialog() == DialogResult.OK)
				txtWatermarkPath.Text = fileBrowser.FileName;
		}
		
		void TxtWatermarkPathTextChanged(object sender, EventArgs e)
		{
			// The box is narrower than most paths, so the tool tip shows the whole one.
			watermarkImgToolTip.SetToolTip(txtWatermarkPath, txtWatermarkPath.Text);
			// Runs on every keystroke, so each typed character tries to load the partial path as
			// an image.
			validateParameters();
		}
		
		void TxtOpacityTextChanged(object sender, EventArgs e)
		{
			validateParameters();
		}
		
		void TxtRotationTextChanged(object sender, EventArgs e)
		{
			validateParameters();
		}
		
		void ChkResizeCheckedChanged(object sender, EventArgs e)
		{
			validateParameters();
		}
		
		void TxtResizePercentageTextChanged(object sender, EventArgs e)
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
				
		/// <summary>
		/// Components holds only non-control parts such as the tool tip. The child controls in
		/// Controls are released by base.Dispose.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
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
			this.txtWatermarkPath = new System.Windows.Forms.TextBox();
			this.cmdBrowse = new System.Windows.Forms.Button();
			this.fileBrowser = new System.Windows.Forms.OpenFileDialog();
			this.watermarkImgToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.label5 = new System.Windows.Forms.Label();
			this.txtOpacity = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtRotation = new System.Windows.Forms.TextBox();
			this.cmdTopLeft = new System.Windows.Forms.Button();
			this.cmdTop = new System.Windows.Forms.Button();
			this.cmdTopRight = new System.Windows.Forms.Button();
			this.cmdLeft = new System.Windows.Forms.Button();
			this.cmdCenter = new System.Windows.Forms.Button();
			this.cmdRight = new System.Windows.Forms.Button();
			this.cmdBottomLeft = new System.Windows.Forms.Button();
			this.cmdBottom = new System.Windows.Forms.Button();
			this.cmdBottomRight = new System.Windows.Forms.Button();
			this.cmdTile = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.lblOffset = new System.Windows.Forms.Label();
			this.txtOffsetY = new System.Windows.Forms.TextBox();
			this.txtOffsetX = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.chkResize = new System.Windows.Forms.CheckBox();
			this.txtResizePercentage = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(43, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Image";
			// 
			// txtWatermarkPath
			// 
			this.txtWatermarkPath.Location = new System.Drawing.Point(61, 8);
			this.txtWatermarkPath.Name = "txtWatermarkPath";
			this.txtWatermarkPath.Size = new System.Drawing.Size(160, 20);
			this.txtWatermarkPath.TabIndex = 1;
			this.txtWatermarkPath.TextChanged += new System.EventHandler(this.TxtWatermarkPathTextChanged);
			// 
			// cmdBrowse
			// 
			this.cmdBrowse.Location = new System.Drawing.Point(227, 7);
			this.cmdBrowse.Name = "cmdBrowse";
			this.cmdBrowse.Size = new System.Drawing.Size(60, 22);
			this.cmdBrowse.TabIndex = 2;
			this.cmdBrowse.Text = "Browse";
			this.cmdBrowse.UseVisualStyleBackColor = true;
			this.cmdBrowse.Click += new System.EventHandler(this.CmdBrowseClick);
			// 
			// fileBrowser
			// 
			this.fileBrowser.Filter = "Image Files|*.jpg;*.jpeg;*.bmp;*.png;*.gif;*.tif;*.tiff|All Files|*.*";
			this.fileBrowser.Title = "Select Watermark Image";
			// 
			// watermarkImgToolTip
			// 
			this.watermarkImgToolTip.AutoPopDelay = 5000;
			this.watermarkImgToolTip.InitialDelay = 10;
			this.watermarkImgToolTip.ReshowDelay = 10;
			this.watermarkImgToolTip.ToolTipTitle = "Watermark Image Path";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(12, 40);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(48, 17);
			this.label5.TabIndex = 3;
			this.label5.Text = "Opacity";
			// 
			// txtOpacity
			// 
			this.txtOpacity.Location = new System.Drawing.Point(61, 37);
			this.txtOpacity.Name = "txtOpacity";
			this.txtOpacity.Size = new System.Drawing.Size(45, 20);
			this.txtOpacity.TabIndex = 4;
			this.txtOpacity.Text = "50";
			this.txtOpacity.TextChanged += new System.EventHandler(this.TxtOpacityTextChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(122, 40);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(50, 17);
			this.label6.TabIndex = 5;
			this.label6.Text = "Rotation";
			// 
			// txtRotation
			// 
			this.txtRotation.Location = new System.Drawing.Point(176, 37);
			this.txtRotation.Name = "txtRotation";
			this.txtRotation.Size = new System.Drawing.Size(45, 20);
			this.txtRotation.TabIndex = 6;
			this.txtRotation.Text = "0";
			this.txtRotation.TextChanged += new System.EventHandler(this.TxtRotationTextChanged);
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
			// cmdTile
			// 
			this.cmdTile.Location = new System.Drawing.Point(12, 161);
			this.cmdTile.Name = "cmdTile";
			this.cmdTile.Size = new System.Drawing.Size(91, 21);
			this.cmdTile.TabIndex = 19;
			this.cmdTile.Text = "Tile";
			this.cmdTile.UseVisualStyleBackColor = true;
			this.cmdTile.Click += new System.EventHandler(this.LocationChange);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(12, 71);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(59, 15);
			this.label3.TabIndex = 20;
			this.label3.Text = "Position";
			// 
			// lblOffset
			// 
			this.lblOffset.Location = new System.Drawing.Point(122, 72);
			this.lblOffset.Name = "lblOffset";
			this.lblOffset.Size = new System.Drawing.Size(43, 15);
			this.lblOffset.TabIndex = 33;
			this.lblOffset.Text = "Offset";
			// 
			// txtOffsetY
			// 
			this.txtOffsetY.Location = new System.Drawing.Point(140, 116);
			this.txtOffsetY.Name = "txtOffsetY";
			this.txtOffsetY.Size = new System.Drawing.Size(45, 20);
			this.txtOffsetY.TabIndex = 32;
			this.txtOffsetY.Text = "0";
			this.txtOffsetY.TextChanged += new System.EventHandler(this.TxtOffsetYTextChanged);
			// 
			// txtOffsetX
			// 
			this.txtOffsetX.Location = new System.Drawing.Point(140, 90);
			this.txtOffsetX.Name = "txtOffsetX";
			this.txtOffsetX.Size = new System.Drawing.Size(45, 20);
			this.txtOffsetX.TabIndex = 31;
			this.txtOffsetX.Text = "0";
			this.txtOffsetX.TextChanged += new System.EventHandler(this.TxtOffsetXTextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(122, 93);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(15, 17);
			this.label2.TabIndex = 34;
			this.label2.Text = "X";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(122, 119);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(15, 17);
			this.label4.TabIndex = 35;
			this.label4.Text = "Y";
			// 
			// chkResize
			// 
			this.chkResize.Location = new System.Drawing.Point(12, 190);
			this.chkResize.Name = "chkResize";
			this.chkResize.Size = new System.Drawing.Size(120, 22);
			this.chkResize.TabIndex = 36;
			this.chkResize.Text = "Resize watermark to";
			this.chkResize.UseVisualStyleBackColor = true;
			this.chkResize.CheckedChanged += new System.EventHandler(this.ChkResizeCheckedChanged);
			// 
			// txtResizePercentage
			// 
			this.txtResizePercentage.Location = new System.Drawing.Point(135, 191);
			this.txtResizePercentage.Name = "txtResizePercentage";
			this.txtResizePercentage.Size = new System.Drawing.Size(45, 20);
			this.txtResizePercentage.TabIndex = 37;
			this.txtResizePercentage.Text = "50";
			this.txtResizePercentage.TextChanged += new System.EventHandler(this.TxtResizePercentageTextChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(183, 194);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(70, 17);
			this.label7.TabIndex = 38;
			this.label7.Text = "% of image";
			// 
			// ParametersPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label7);
			this.Controls.Add(this.txtResizePercentage);
			this.Controls.Add(this.chkResize);
			this.Controls.Add(this.txtOffsetY);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtOffsetX);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblOffset);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cmdTile);
			this.Controls.Add(this.cmdBottomRight);
			this.Controls.Add(this.cmdBottom);
			this.Controls.Add(this.cmdBottomLeft);
			this.Controls.Add(this.cmdRight);
			this.Controls.Add(this.cmdCenter);
			this.Controls.Add(this.cmdLeft);
			this.Controls.Add(this.cmdTopRight);
			this.Controls.Add(this.cmdTop);
			this.Controls.Add(this.cmdTopLeft);
			this.Controls.Add(this.txtRotation);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txtOpacity);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.cmdBrowse);
			this.Controls.Add(this.txtWatermarkPath);
			this.Controls.Add(this.label1);
			this.Name = "ParametersPanel";
			this.Size = new System.Drawing.Size(300, 220);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
