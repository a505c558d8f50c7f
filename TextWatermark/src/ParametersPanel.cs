/*
 * A Windows Forms panel for editing a text watermark: font family, size and style, colour,
 * opacity, rotation, one of ten positions, X and Y offsets and a border. Opacity and rotation each
 * have a text box and a track bar kept in step, and the track bar values feed updatePreview, which
 * draws the text rotated and semi-transparent on a contrasting background. getFont combines the
 * font list, size box and style boxes into one Font. setFont and setPosition push saved values
 * back into the controls, which raises the same change handlers as a user edit. The constructor
 * needs InitializeComponent, then the font list, then the delegates, before the first validation
 * and preview.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Plugin;


namespace TextWatermark
{
	/// <summary>
	/// Settings panel for the text watermark. Every edit re-runs validation, which reports through
	/// exactly one of the two delegates, and most edits also redraw the sample in pbPreview.
	/// </summary>
	public class ParametersPanel : System.Windows.Forms.UserControl
	{
		
		/// <summary>
		/// Called with no arguments when every field parses, or with a message on the first
		/// failure; validateParameters only ever calls one per run.
		/// </summary>
		private Plugin.ParametersOKDelegate parameterOKMethod;
		private Plugin.ParametersErrorDelegate parameterErrorMethod;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label12;
		public System.Windows.Forms.TextBox txtOffsetY;
		public System.Windows.Forms.TextBox txtOffsetX;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		public System.Windows.Forms.TextBox txtBorder;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.PictureBox pbPreview;
		private System.Windows.Forms.ComboBox cbFontSize;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox chkStrikeThrough;
		private System.Windows.Forms.CheckBox chkUnderline;
		private System.Windows.Forms.CheckBox chkItalic;
		private System.Windows.Forms.CheckBox chkBold;
		private System.Windows.Forms.ComboBox cbFonts;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		public System.Windows.Forms.PictureBox pbFontColor;
		private System.Windows.Forms.Label label5;
		public System.Windows.Forms.TextBox txtRotation;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.TextBox txtOpacity;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Set by LocationChange from the clicked button's name, so each value it writes is one of
		/// the ten names setPosition accepts.
		/// </summary>
		public string WatermarkLocation = "Center";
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
		/// <summary>
		/// trackBar2 holds the rotation in degrees, -180 to 180; trackBar1 holds the opacity, 1 to
		/// 100.
		/// </summary>
		public System.Windows.Forms.TrackBar trackBar2;
		public System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.TextBox txtWatermarkText;
		private System.Windows.Forms.Label label1;

		public ParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod)
		{
			InitializeComponent();

			// Reading Handle creates the control's window so a Graphics can be taken from it. The
			// list is filled before validation, but nothing is selected yet, so the first check
			// reports the missing font.
			foreach (System.Drawing.FontFamily oneFontFamily in System.Drawing.FontFamily.GetFamilies(
						System.Drawing.Graphics.FromHwnd(this.Handle)))
			{
				cbFonts.Items.Add(oneFontFamily.Name);
			}

			// set the parameter methods as local variables for later use
			this.parameterOKMethod = _parameterOKMethod;
			// Both delegates must be set before validateParameters first runs, or invoking them
			// would throw.
			this.parameterErrorMethod = _parameterErrorMethod;

			validateParameters();

			// draw initial preview
			updatePreview();
		}
		/// <summary>
		/// ValueChanged also fires when TxtOpacityTextChanged sets the value, which is how typed
		/// opacity reaches the preview.
		/// </summary>
		void TrackBar1ValueChanged(object sender, System.EventArgs e)
		{
			this.updatePreview();
		}
		/// <summary>
		/// This reports only the first failure, checking in the order font, size, border, offset X,
		/// offset Y. The OK delegate is called only when all of them parse.
		/// </summary>
		public void validateParameters()
		{
			// An empty font list also leaves SelectedIndex at -1, so this catches that case too.
			if (cbFonts.SelectedIndex<0)
			{
				this.parameterErrorMethod("Please select a font from the list");
				return;
			}
			float FloatResult;
			int IntResult;
			
			// Only parsing is checked, with the current culture, so sizes like "0" and offsets
			// like "-5" pass here.
			if (!float.TryParse(this.cbFontSize.Text, out FloatResult))
			{
				this.parameterErrorMethod("Invalid Font Size");
				return;
			}
			if (!Int32.TryParse(this.txtBorder.Text, out IntResult))
			{
				this.parameterErrorMethod("Invalid Border value");
				return;
			}
			if (!Int32.TryParse(this.txtOffsetX.Text, out IntResult))
			{
				this.parameterErrorMethod("Invalid Offset X value");
				return;
			}
			if (!Int32.TryParse(this.txtOffsetY.Text, out IntResult))
			{
				this.parameterErrorMethod("Invalid Offset Y value");
				return;
			}

			this.parameterOKMethod();
		}
		/// <summary>
		/// An unrecognised name matches no case and leaves WatermarkLocation unchanged.
		/// </summary>
		public void setPosition(string position ){
			// Matching is case-sensitive; "topleft" matches nothing.
			switch (position) {
				case "TopLeft":
					this.LocationChange(cmdTopLeft, null);
					break;
				case "Top":
					this.LocationChange(cmdTop, null);
					break;
				case "TopRight":
					this.LocationChange(cmdTopRight, null);
					break;
				case "Left":
					this.LocationChange(cmdLeft, null);
					break;
				case "Center":
					this.LocationChange(cmdCenter, null);
					break;
				case "Right":
					this.LocationChange(cmdRight, null);
					break;
				case "BottomLeft":
					this.LocationChange(cmdBottomLeft, null);
					break;
				case "Bottom":
					this.LocationChange(cmdBottom, null);
					break;
				case "BottomRight":
					this.LocationChange(cmdBottomRight, null);
					break;
				case "Tile":
					this.LocationChange(cmdTile, null);
					break;
			}
		}
		void TrackBar2ValueChanged(object sender, System.EventArgs e)
		{
			this.updatePreview();
		}
		// Public method called by the form to ask to draw a preview of watermark
		public void updatePreview()
		{
			// The alpha comes from the track bar (1..100) and replaces the top byte of the picked
			// colour, as Execute does.
			Color newColor = Color.FromArgb((255*trackBar1.Value/100 << 24)|pbFontColor.BackColor.ToArgb() & 0x00ffffff);

			// The alpha above uses integer division: opacity 50 gives 255 * 50 / 100 = 127, so red
			// 0xFFFF0000 becomes 0x7FFF0000.
			int width = this.pbPreview.Size.Width;
			int height = this.pbPreview.Size.Height;
			Image andaCanvasImage = new Bitmap(width, height);

			Graphics andaSurface = Graphics.FromImage(andaCanvasImage);

			// Dark text gets a white background and light text a black one, so the sample stays
			// readable.
			if ((newColor.R * 0.3 + newColor.G * 0.59 + newColor.B * 0.11) < 125)
			{
				// The weights give a brightness of 0 to 255. Pure red gives 76.5, below 125, so
				// white; yellow gives 226.95, so black.
				andaSurface.FillRectangle(Brushes.White, new Rectangle(0, 0, width, height));
			}
			else
			{
				andaSurface.FillRectangle(Brushes.Black, new Rectangle(0, 0, width, height));
			}
			Font oneFont = this.getFont();
			// When no font can be built, this returns before the new bitmap is assigned, so
			// the preview keeps its previous image.
			if (oneFont==null)  return;

			// The int.MaxValue width keeps the text on one line, so its measured size can centre
			// it.
			SizeF textSize = andaSurface.MeasureString(this.txtWatermarkText.Text, oneFont, int.MaxValue);
			SolidBrush oneBrush = new SolidBrush(newColor);

			// The text turns about the preview's centre by the rotation bar, as Execute turns it
			// about the centre of its box.
			andaSurface.TranslateTransform(width / 2, height / 2);
			andaSurface.RotateTransform(trackBar2.Value);
			// Drawing at minus half the text size puts the text's centre on the origin, which the
			// translation moved to the preview's centre.
			andaSurface.DrawString(this.txtWatermarkText.Text, oneFont, oneBrush, -textSize.Width / 2, -textSize.Height / 2);

			this.pbPreview.Image = andaCanvasImage;
		}// function updatePreview


		
		public Font getFont()
		{
			try
			{
				// The four style flags are combined with OR, so bold and italic together give Bold
				// | Italic.
				FontStyle Style = FontStyle.Regular;
				if (this.chkBold.Checked)
					Style = Style | FontStyle.Bold;
				if (this.chkItalic.Checked)
					Style = Style | FontStyle.Italic;
				if (this.chkUnderline.Checked)
					Style = Style | FontStyle.Underline;
				if (this.chkStrikeThrough.Checked)
					Style = Style | FontStyle.Strikeout;
				return new Font(this.cbFonts.SelectedItem.ToString(), float.Parse(this.cbFontSize.Text), Style, GraphicsUnit.Point);
			}
			// "new Font" throws when no font is selected or the size does not parse; the caller
			// takes null as "no font".
			catch (Exception)
			{
				return null;
			}
		}
		
		public void setFont(Font font)
		{
			// The family name, size and style are copied out; the Font object itself is not kept.
			setFont(font.FontFamily.Name,font.Size,font.Style);
		}
		public void setFont(string fontFamily, float size, FontStyle fs)
		{
			// Index 0 is the fallback when the family is not in the list. This throws if the list is
			// empty.
			this.cbFonts.SelectedIndex = 0;
			for (int Counter = 0; Counter < cbFonts.Items.Count ; Counter++)
			{
				// The string comparison is exact and case-sensitive, so a family listed under
				// another spelling falls back to index 0.
				if (cbFonts.Items[Counter].Equals(fontFamily))
				{
					cbFonts.SelectedIndex = Counter;
					break;
				}
			}
			// For example, 12 becomes "12.00" in the current culture, which is the same culture
			// float.Parse uses in getFont.
			cbFontSize.Text = size.ToString("0.00");
			// Each change of Checked raises CheckedChanged, running EventFontChanged, so a restore
			// validates and redraws several times.
			chkBold.Checked = (fs & FontStyle.Bold) != 0;
			chkItalic.Checked = (fs & FontStyle.Italic) != 0;
			chkUnderline.Checked = (fs & FontStyle.Underline) != 0;
			chkStrikeThrough.Checked = (fs & FontStyle.Strikeout) != 0;
		}
		
		/// <summary>
		/// sender must be a Button; setPosition passes one of the ten buttons with null event args.
		/// </summary>
		void LocationChange(object sender, System.EventArgs e)
		{
			// Re-enable all ten buttons, then disable the chosen one. The disabled button marks
			// the current position, which is why cmdCenter starts disabled to match "Center".
			cmdTopLeft.Enabled = true;
			cmdTop.Enabled = true;
			cmdTopRight.Enabled = true;
			cmdLeft.Enabled = true;
			cmdCenter.Enabled = true;
			cmdRight.Enabled = true;
			cmdBottomLeft.Enabled = true;
			cmdBottom.Enabled = true;
			cmdBottomRight.Enabled = true;
			cmdTile.Enabled = true;
			
			((Button)sender).Enabled = false;
			
			// This strips the "cmd" prefix, e.g. "cmdBottomLeft" becomes "BottomLeft", the same
			// strings setPosition accepts. Renaming a button changes the stored location.
			this.WatermarkLocation = ((Button)sender).Name.Substring(3);
			
			// Running validation here reports the new location to the caller through the OK
			// delegate when the other fields parse.
			this.validateParameters();
		}
		
		void TxtOpacityTextChanged(object sender, System.EventArgs e)
		{
			int IntResult = 50;
			// Whitespace and "%" are removed so that "50%" and "50" both parse. Values outside
			// 1..100 are ignored and the track bar keeps its old value.
			if (Int32.TryParse(this.txtOpacity.Text.Trim().Replace("%",""), out IntResult))
			{
				if ((IntResult >=1) && (IntResult <= 100))
				{
					// Setting Value raises ValueChanged, which redraws the preview.
					this.trackBar1.Value = IntResult;
				}
			}
		}
		
		void TrackBar1Scroll(object sender, System.EventArgs e)
		{
			// Writing the text re-enters TxtOpacityTextChanged, which assigns the same value back,
			// so no further change event follows.
			this.txtOpacity.Text = this.trackBar1.Value + "%";
			this.updatePreview();
		}
		
		void TxtRotationTextChanged(object sender, System.EventArgs e)
		{
			int IntResult = 0;
			// Values outside -180..180 are ignored and the track bar keeps its old value.
			if (Int32.TryParse(this.txtRotation.Text.Trim(), out IntResult))
			{
				if ((IntResult >= -180) && (IntResult <= 180))
				{
					// As with opacity, setting Value raises ValueChanged and redraws the preview.
					this.trackBar2.Value = IntResult;
				}
			}
		}
		
		void TrackBar2Scroll(object sender, System.EventArgs e)
		{
			// This re-enters TxtRotationTextChanged, which sets the same value back.
			this.txtRotation.Text = this.trackBar2.Value.ToString();
			this.updatePreview();
		}
		
		void TxtWatermarkTextTextChanged(object sender, System.EventArgs e)
		{
			// The text is not checked by validation, so an empty watermark still reports OK when
			// the other fields parse.
			this.updatePreview();
			this.validateParameters();
		}
		
		void PbFontColorClick(object sender, System.EventArgs e)
		{
			// Cancelling the dialog keeps the previous colour, but the preview is still redrawn.
			if (this.colorDialog1.ShowDialog()==DialogResult.OK)
			{
				this.pbFontColor.BackColor = this.colorDialog1.Color;
			}
			this.updatePreview();
		}
		/// <summary>
		/// Shared by the font list, the size box and the four style boxes.
		/// </summary>
		void EventFontChanged(object sender, System.EventArgs e)
		{
			validateParameters();
			updatePreview();
		}
		/// <summary>
		/// Border and offsets are not drawn in the preview, so these handlers only validate.
		/// </summary>
		void TxtBorderTextChanged(object sender, System.EventArgs e)
		{
			validateParameters();
		}
		
		void TxtOffsetXTextChanged(object sender, System.EventArgs e)
		{
			validateParameters();
		}
		
		void TxtOffsetYTextChanged(object sender, System.EventArgs e)
		{
			validateParameters();
		}
		

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each default here is set before its handler is attached, so none of these assignments
		/// run a handler before the delegates are stored. The defaults match one another: trackBar1
		/// 100 with txtOpacity "100%", rotation 0, border 10, offsets 0, and cmdCenter disabled for
		/// "Center".
		/// </summary>
		void InitializeComponent() {
			this.pbPreview = new System.Windows.Forms.PictureBox();
			this.label2 = new System.Windows.Forms.Label();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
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
			this.txtOpacity = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkStrikeThrough = new System.Windows.Forms.CheckBox();
			this.chkUnderline = new System.Windows.Forms.CheckBox();
			this.chkItalic = new System.Windows.Forms.CheckBox();
			this.chkBold = new System.Windows.Forms.CheckBox();
			this.cbFontSize = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.cbFonts = new System.Windows.Forms.ComboBox();
			this.pbFontColor = new System.Windows.Forms.PictureBox();
			this.label5 = new System.Windows.Forms.Label();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.txtOffsetX = new System.Windows.Forms.TextBox();
			this.txtOffsetY = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.trackBar2 = new System.Windows.Forms.TrackBar();
			this.txtRotation = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.txtBorder = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtWatermarkText = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.pbPreview)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbFontColor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
			this.SuspendLayout();
			// 
			// pbPreview
			// 
			this.pbPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pbPreview.Location = new System.Drawing.Point(3, 13);
			this.pbPreview.Name = "pbPreview";
			this.pbPreview.Size = new System.Drawing.Size(383, 81);
			this.pbPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pbPreview.TabIndex = 1;
			this.pbPreview.TabStop = false;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(2, 196);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(45, 23);
			this.label2.TabIndex = 4;
			this.label2.Text = "Opacity";
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(53, 196);
			this.trackBar1.Maximum = 100;
			this.trackBar1.Minimum = 1;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(256, 50);
			this.trackBar1.TabIndex = 5;
			this.trackBar1.TickFrequency = 10;
			this.trackBar1.Value = 100;
			this.trackBar1.ValueChanged += new System.EventHandler(this.TrackBar1ValueChanged);
			this.trackBar1.Scroll += new System.EventHandler(this.TrackBar1Scroll);
			// 
			// cmdTopLeft
			// 
			this.cmdTopLeft.Location = new System.Drawing.Point(313, 105);
			this.cmdTopLeft.Name = "cmdTopLeft";
			this.cmdTopLeft.Size = new System.Drawing.Size(16, 16);
			this.cmdTopLeft.TabIndex = 10;
			this.cmdTopLeft.UseVisualStyleBackColor = true;
			this.cmdTopLeft.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdTop
			// 
			this.cmdTop.Location = new System.Drawing.Point(328, 105);
			this.cmdTop.Name = "cmdTop";
			this.cmdTop.Size = new System.Drawing.Size(40, 16);
			this.cmdTop.TabIndex = 11;
			this.cmdTop.UseVisualStyleBackColor = true;
			this.cmdTop.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdTopRight
			// 
			this.cmdTopRight.Location = new System.Drawing.Point(367, 105);
			this.cmdTopRight.Name = "cmdTopRight";
			this.cmdTopRight.Size = new System.Drawing.Size(16, 16);
			this.cmdTopRight.TabIndex = 12;
			this.cmdTopRight.UseVisualStyleBackColor = true;
			this.cmdTopRight.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdLeft
			// 
			this.cmdLeft.Location = new System.Drawing.Point(313, 120);
			this.cmdLeft.Name = "cmdLeft";
			this.cmdLeft.Size = new System.Drawing.Size(16, 24);
			this.cmdLeft.TabIndex = 13;
			this.cmdLeft.UseVisualStyleBackColor = true;
			this.cmdLeft.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdCenter
			// 
			this.cmdCenter.Enabled = false;
			this.cmdCenter.Location = new System.Drawing.Point(328, 120);
			this.cmdCenter.Name = "cmdCenter";
			this.cmdCenter.Size = new System.Drawing.Size(40, 24);
			this.cmdCenter.TabIndex = 14;
			this.cmdCenter.UseVisualStyleBackColor = true;
			this.cmdCenter.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdRight
			// 
			this.cmdRight.Location = new System.Drawing.Point(367, 120);
			this.cmdRight.Name = "cmdRight";
			this.cmdRight.Size = new System.Drawing.Size(16, 24);
			this.cmdRight.TabIndex = 15;
			this.cmdRight.UseVisualStyleBackColor = true;
			this.cmdRight.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdBottomLeft
			// 
			this.cmdBottomLeft.Location = new System.Drawing.Point(313, 144);
			this.cmdBottomLeft.Name = "cmdBottomLeft";
			this.cmdBottomLeft.Size = new System.Drawing.Size(16, 16);
			this.cmdBottomLeft.TabIndex = 16;
			this.cmdBottomLeft.UseVisualStyleBackColor = true;
			this.cmdBottomLeft.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdBottom
			// 
			this.cmdBottom.Location = new System.Drawing.Point(328, 144);
			this.cmdBottom.Name = "cmdBottom";
			this.cmdBottom.Size = new System.Drawing.Size(40, 16);
			this.cmdBottom.TabIndex = 17;
			this.cmdBottom.UseVisualStyleBackColor = true;
			this.cmdBottom.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdBottomRight
			// 
			this.cmdBottomRight.Location = new System.Drawing.Point(367, 144);
			this.cmdBottomRight.Name = "cmdBottomRight";
			this.cmdBottomRight.Size = new System.Drawing.Size(16, 16);
			this.cmdBottomRight.TabIndex = 18;
			this.cmdBottomRight.UseVisualStyleBackColor = true;
			this.cmdBottomRight.Click += new System.EventHandler(this.LocationChange);
			// 
			// cmdTile
			// 
			this.cmdTile.Location = new System.Drawing.Point(354, 160);
			this.cmdTile.Name = "cmdTile";
			this.cmdTile.Size = new System.Drawing.Size(32, 21);
			this.cmdTile.TabIndex = 19;
			this.cmdTile.Text = "Tile";
			this.cmdTile.UseVisualStyleBackColor = true;
			this.cmdTile.Click += new System.EventHandler(this.LocationChange);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(313, 164);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(41, 15);
			this.label3.TabIndex = 20;
			this.label3.Text = "Position";
			// 
			// txtOpacity
			// 
			this.txtOpacity.Location = new System.Drawing.Point(3, 218);
			this.txtOpacity.Name = "txtOpacity";
			this.txtOpacity.Size = new System.Drawing.Size(44, 20);
			this.txtOpacity.TabIndex = 21;
			this.txtOpacity.Text = "100%";
			this.txtOpacity.TextChanged += new System.EventHandler(this.TxtOpacityTextChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.chkStrikeThrough);
			this.groupBox1.Controls.Add(this.chkUnderline);
			this.groupBox1.Controls.Add(this.chkItalic);
			this.groupBox1.Controls.Add(this.chkBold);
			this.groupBox1.Controls.Add(this.cbFontSize);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.cbFonts);
			this.groupBox1.Controls.Add(this.pbFontColor);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Location = new System.Drawing.Point(3, 100);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(304, 93);
			this.groupBox1.TabIndex = 22;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Font Setting";
			// 
			// chkStrikeThrough
			// 
			this.chkStrikeThrough.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Strikeout, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chkStrikeThrough.Location = new System.Drawing.Point(216, 63);
			this.chkStrikeThrough.Name = "chkStrikeThrough";
			this.chkStrikeThrough.Size = new System.Drawing.Size(72, 24);
			this.chkStrikeThrough.TabIndex = 46;
			this.chkStrikeThrough.Text = "Strikeout";
			this.chkStrikeThrough.UseVisualStyleBackColor = true;
			this.chkStrikeThrough.CheckedChanged += new System.EventHandler(this.EventFontChanged);
			// 
			// chkUnderline
			// 
			this.chkUnderline.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chkUnderline.Location = new System.Drawing.Point(216, 40);
			this.chkUnderline.Name = "chkUnderline";
			this.chkUnderline.Size = new System.Drawing.Size(72, 24);
			this.chkUnderline.TabIndex = 45;
			this.chkUnderline.Text = "Underline";
			this.chkUnderline.UseVisualStyleBackColor = true;
			this.chkUnderline.CheckedChanged += new System.EventHandler(this.EventFontChanged);
			// 
			// chkItalic
			// 
			this.chkItalic.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chkItalic.Location = new System.Drawing.Point(167, 63);
			this.chkItalic.Name = "chkItalic";
			this.chkItalic.Size = new System.Drawing.Size(54, 24);
			this.chkItalic.TabIndex = 44;
			this.chkItalic.Text = "Italic";
			this.chkItalic.UseVisualStyleBackColor = true;
			this.chkItalic.CheckedChanged += new System.EventHandler(this.EventFontChanged);
			// 
			// chkBold
			// 
			this.chkBold.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chkBold.Location = new System.Drawing.Point(167, 40);
			this.chkBold.Name = "chkBold";
			this.chkBold.Size = new System.Drawing.Size(54, 24);
			this.chkBold.TabIndex = 43;
			this.chkBold.Text = "Bold";
			this.chkBold.UseVisualStyleBackColor = true;
			this.chkBold.CheckedChanged += new System.EventHandler(this.EventFontChanged);
			// 
			// cbFontSize
			// 
			this.cbFontSize.FormattingEnabled = true;
			this.cbFontSize.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
			this.cbFontSize.Location = new System.Drawing.Point(205, 15);
			this.cbFontSize.Name = "cbFontSize";
			this.cbFontSize.Size = new System.Drawing.Size(64, 21);
			this.cbFontSize.TabIndex = 42;
			this.cbFontSize.TextChanged += new System.EventHandler(this.EventFontChanged);
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(167, 15);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(32, 23);
			this.label7.TabIndex = 41;
			this.label7.Text = "Size";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(5, 42);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(32, 13);
			this.label6.TabIndex = 40;
			this.label6.Text = "Color";
			// 
			// cbFonts
			// 
			this.cbFonts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.cbFonts.FormattingEnabled = true;
			this.cbFonts.Location = new System.Drawing.Point(40, 15);
			this.cbFonts.Name = "cbFonts";
			this.cbFonts.Size = new System.Drawing.Size(121, 72);
			this.cbFonts.TabIndex = 39;
			this.cbFonts.TextChanged += new System.EventHandler(this.EventFontChanged);
			// 
			// pbFontColor
			// 
			this.pbFontColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbFontColor.Location = new System.Drawing.Point(8, 58);
			this.pbFontColor.Name = "pbFontColor";
			this.pbFontColor.Size = new System.Drawing.Size(26, 21);
			this.pbFontColor.TabIndex = 38;
			this.pbFontColor.TabStop = false;
			this.pbFontColor.Click += new System.EventHandler(this.PbFontColorClick);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(6, 15);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(32, 23);
			this.label5.TabIndex = 37;
			this.label5.Text = "Font";
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(313, 181);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(48, 15);
			this.label10.TabIndex = 44;
			this.label10.Text = "Offset";
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(315, 202);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(16, 15);
			this.label11.TabIndex = 45;
			this.label11.Text = "X";
			// 
			// txtOffsetX
			// 
			this.txtOffsetX.Location = new System.Drawing.Point(328, 199);
			this.txtOffsetX.Name = "txtOffsetX";
			this.txtOffsetX.Size = new System.Drawing.Size(29, 20);
			this.txtOffsetX.TabIndex = 46;
			this.txtOffsetX.Text = "0";
			this.txtOffsetX.TextChanged += new System.EventHandler(this.TxtOffsetXTextChanged);
			// 
			// txtOffsetY
			// 
			this.txtOffsetY.Location = new System.Drawing.Point(328, 223);
			this.txtOffsetY.Name = "txtOffsetY";
			this.txtOffsetY.Size = new System.Drawing.Size(29, 20);
			this.txtOffsetY.TabIndex = 48;
			this.txtOffsetY.Text = "0";
			this.txtOffsetY.TextChanged += new System.EventHandler(this.TxtOffsetYTextChanged);
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(315, 226);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(16, 15);
			this.label12.TabIndex = 47;
			this.label12.Text = "Y";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(2, 246);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(50, 23);
			this.label4.TabIndex = 23;
			this.label4.Text = "Rotation";
			// 
			// trackBar2
			// 
			this.trackBar2.LargeChange = 15;
			this.trackBar2.Location = new System.Drawing.Point(53, 246);
			this.trackBar2.Maximum = 180;
			this.trackBar2.Minimum = -180;
			this.trackBar2.Name = "trackBar2";
			this.trackBar2.Size = new System.Drawing.Size(256, 50);
			this.trackBar2.TabIndex = 24;
			this.trackBar2.TickFrequency = 30;
			this.trackBar2.ValueChanged += new System.EventHandler(this.TrackBar2ValueChanged);
			this.trackBar2.Scroll += new System.EventHandler(this.TrackBar2Scroll);
			// 
			// txtRotation
			// 
			this.txtRotation.Location = new System.Drawing.Point(3, 268);
			this.txtRotation.Name = "txtRotation";
			this.txtRotation.Size = new System.Drawing.Size(44, 20);
			this.txtRotation.TabIndex = 25;
			this.txtRotation.Text = "0";
			this.txtRotation.TextChanged += new System.EventHandler(this.TxtRotationTextChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(313, 250);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(48, 15);
			this.label8.TabIndex = 49;
			this.label8.Text = "Border";
			// 
			// txtBorder
			// 
			this.txtBorder.Location = new System.Drawing.Point(328, 268);
			this.txtBorder.Name = "txtBorder";
			this.txtBorder.Size = new System.Drawing.Size(29, 20);
			this.txtBorder.TabIndex = 50;
			this.txtBorder.Text = "10";
			this.txtBorder.TextChanged += new System.EventHandler(this.TxtBorderTextChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(2, 299);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(45, 15);
			this.label1.TabIndex = 2;
			this.label1.Text = "Text";
			// 
			// txtWatermarkText
			// 
			this.txtWatermarkText.Location = new System.Drawing.Point(53, 296);
			this.txtWatermarkText.Name = "txtWatermarkText";
			this.txtWatermarkText.Size = new System.Drawing.Size(330, 20);
			this.txtWatermarkText.TabIndex = 3;
			this.txtWatermarkText.TextChanged += new System.EventHandler(this.TxtWatermarkTextTextChanged);
			// 
			// ParametersPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.txtWatermarkText);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtBorder);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.txtRotation);
			this.Controls.Add(this.trackBar2);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtOffsetY);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.txtOffsetX);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.txtOpacity);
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
			this.Controls.Add(this.trackBar1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.pbPreview);
			this.Name = "ParametersPanel";
			this.Size = new System.Drawing.Size(389, 322);
			((System.ComponentModel.ISupportInitialize)(this.pbPreview)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbFontColor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
