/*
 * A settings panel with three sliders (Glow, Radius, Shadow) and a live preview of a plugin's
 * effect. The constructor reports OK to the host, shrinks the given image file into a 200x200
 * letterboxed thumbnail (or uses an embedded placeholder), and runs a first preview. Each slider
 * scroll updates its value label and enables a 500 ms timer. The tick builds the three parameters,
 * runs the plugin on the original thumbnail and swaps the result into the preview box. Holding the
 * button shows the original over the preview.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Plugin;

namespace NearIR
{
	public class ParametersPanel : UserControl
	{
		private ParametersOKDelegate parameterOKMethod;
		private ParametersErrorDelegate parameterErrorMethod;
		private NIRPlugin plugin;

		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.Label lblShadow;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.TrackBar trackBar3;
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
		
		/// <summary>
		/// A null previewImg skips loading and goes straight to the placeholder.
		/// </summary>
		public ParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod, NIRPlugin _plugin, string previewImg)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			parameterOKMethod = _parameterOKMethod;
			parameterErrorMethod = _parameterErrorMethod;
			plugin = _plugin;
			// The slider defaults are always valid, so the host is told the parameters are OK at
			// once.
			parameterOKMethod();
			
			// Load image
			Bitmap img = null;
			bool imgLoadSuc = false;
			if(previewImg != null){
				try{
					Bitmap tempImg = (Bitmap)Bitmap.FromFile(previewImg);

					// The thumbnail is always 200x200; bands not covered by the drawn image keep
					// the new bitmap's initial pixels.
					Bitmap tempThumbnail = new Bitmap(200,200);
					Graphics gTemp = System.Drawing.Graphics.FromImage(tempThumbnail);

					float scaleMul = 1;

					// Letterboxes into 200x200, keeping the aspect ratio. A 400x300 image draws at
					// 200x150, offset 25 from the top.
					if(tempImg.Width>tempImg.Height){
						scaleMul = (float)tempImg.Height/(float)tempImg.Width;
						int newHeight = (int)(200*scaleMul);
						gTemp.DrawImage(tempImg,new Rectangle(0,100-newHeight/2,200,newHeight),new Rectangle(0,0,tempImg.Width,tempImg.Height),GraphicsUnit.Pixel);
					}else{
						// Square images take this branch with scaleMul 1, filling the whole
						// 200x200.
						scaleMul = (float)tempImg.Width/(float)tempImg.Height;
						int newWidth = (int)(200*scaleMul);
						gTemp.DrawImage(tempImg,new Rectangle(100-newWidth/2,0,newWidth,200),new Rectangle(0,0,tempImg.Width,tempImg.Height),GraphicsUnit.Pixel);
					}
					gTemp.Dispose();
					tempImg.Dispose();
					imgLoadSuc = true;
					img = tempThumbnail;
				}catch(Exception){
		    		// Error
				}		
			}
			// Any load or decode failure falls back to the embedded placeholder image.
			if(!imgLoadSuc){
				// Reads the same resource the designer uses as pbPreview's default image.
				ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersPanel));
				img = (Bitmap)(resources.GetObject("pbPreview.Image"));
			}
			// The original thumbnail is the source for every preview run.
			pbOrgPreview.Image = pbPreview.Image = img;
			
			updatePreview();
		}
		
		void TrackBar1Scroll(object sender, EventArgs e)
		{
			lblAmount.Text = trackBar1.Value.ToString();
			// Scrolling only arms the timer, so the preview is recomputed on the tick rather than
			// on every scroll event.
			timer1.Interval = 500;
			timer1.Enabled = true;
		}
		void TrackBar2Scroll(object sender, EventArgs e)
		{
			// Maps the 0..800 slider exponentially, doubling every 100 steps: 0 gives 0.1, the
			// default 562 gives 2^2.3 ≈ 4.92, shown as 4.9, and 800 gives about 25.6.
			lblRadius.Text = Math.Round(Math.Pow(2.0,trackBar2.Value/100f-3.32),1).ToString();
			timer1.Interval = 500;
			timer1.Enabled = true;
		}
		void TrackBar3Scroll(object sender, EventArgs e)
		{
			lblShadow.Text = trackBar3.Value.ToString();
			timer1.Interval = 500;
			timer1.Enabled = true;
		}
		/// <summary>
		/// Must build the same three parameters as NIRPlugin.GetParameters.
		/// </summary>
		void updatePreview(){
			Parameter[] parameters = new Parameter[3];
			parameters[0] = new Parameter(typeof(int), "Glow", trackBar1.Value);
			// Uses the same formula as TrackBar2Scroll, so the value passed matches the label the
			// user sees.
			parameters[1] = new Parameter(typeof(double), "Radius", Math.Round(Math.Pow(2.0,(trackBar2.Value/100f)-3.32),1));
			parameters[2] = new Parameter(typeof(int), "Shadow", trackBar3.Value);
			Image img;
			string res;
			plugin.Execute(pbOrgPreview.Image, null, parameters, out img, out res);
			// The last preview is freed, but never the original it was made from.
			if(pbPreview.Image != pbOrgPreview.Image) pbPreview.Image.Dispose();
			pbPreview.Image = img;
			// Forces an immediate repaint instead of waiting for the next paint message.
			pbPreview.Update();
		}
		void Timer1Tick(object sender, EventArgs e)
		{
			updatePreview();
			// One-shot: the timer is disabled after each preview.
			timer1.Enabled = false;
		}
		void CmdOrgImgMouseDown(object sender, MouseEventArgs e)
		{
			// The original overlays the preview at the same location only while the button is
			// held.
			pbOrgPreview.Visible = true;
		}
		void CmdOrgImgMouseUp(object sender, MouseEventArgs e)
		{
			pbOrgPreview.Visible = false;
		}

		/// <summary>
		/// components owns timer1, so disposing it also disposes the timer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls and wires the scroll, tick and mouse handlers. pbOrgPreview has
		/// the same bounds as pbPreview and starts hidden. The constructor replaces both designer
		/// images afterwards. Glow runs 10..100, Radius 0..800 and Shadow 0..128.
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
			this.lblShadow = new System.Windows.Forms.Label();
			this.trackBar3 = new System.Windows.Forms.TrackBar();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPreview)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbOrgPreview)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar3)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 14);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(68, 28);
			this.label1.TabIndex = 0;
			this.label1.Text = "Glow";
			// 
			// trackBar1
			// 
			this.trackBar1.Location = new System.Drawing.Point(4, 31);
			this.trackBar1.Margin = new System.Windows.Forms.Padding(4);
			this.trackBar1.Maximum = 100;
			this.trackBar1.Minimum = 10;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(280, 56);
			this.trackBar1.TabIndex = 1;
			this.trackBar1.TickFrequency = 10;
			this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBar1.Value = 60;
			this.trackBar1.Scroll += new System.EventHandler(this.TrackBar1Scroll);
			// 
			// trackBar2
			// 
			this.trackBar2.Location = new System.Drawing.Point(4, 94);
			this.trackBar2.Margin = new System.Windows.Forms.Padding(4);
			this.trackBar2.Maximum = 800;
			this.trackBar2.Name = "trackBar2";
			this.trackBar2.Size = new System.Drawing.Size(280, 56);
			this.trackBar2.TabIndex = 2;
			this.trackBar2.TickFrequency = 10;
			this.trackBar2.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBar2.Value = 562;
			this.trackBar2.Scroll += new System.EventHandler(this.TrackBar2Scroll);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 73);
			this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(68, 28);
			this.label2.TabIndex = 4;
			this.label2.Text = "Radius";
			// 
			// lblAmount
			// 
			this.lblAmount.Location = new System.Drawing.Point(119, 14);
			this.lblAmount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblAmount.Name = "lblAmount";
			this.lblAmount.Size = new System.Drawing.Size(64, 14);
			this.lblAmount.TabIndex = 6;
			this.lblAmount.Text = "60";
			// 
			// lblRadius
			// 
			this.lblRadius.Location = new System.Drawing.Point(119, 73);
			this.lblRadius.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblRadius.Name = "lblRadius";
			this.lblRadius.Size = new System.Drawing.Size(64, 21);
			this.lblRadius.TabIndex = 7;
			this.lblRadius.Text = "4.9";
			// 
			// pbPreview
			// 
			this.pbPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbPreview.Image = ((System.Drawing.Image)(resources.GetObject("pbPreview.Image")));
			this.pbPreview.Location = new System.Drawing.Point(281, 9);
			this.pbPreview.Margin = new System.Windows.Forms.Padding(4);
			this.pbPreview.Name = "pbPreview";
			this.pbPreview.Size = new System.Drawing.Size(266, 246);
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
			this.cmdOrgImg.Location = new System.Drawing.Point(163, 207);
			this.cmdOrgImg.Margin = new System.Windows.Forms.Padding(4);
			this.cmdOrgImg.Name = "cmdOrgImg";
			this.cmdOrgImg.Size = new System.Drawing.Size(111, 48);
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
			this.pbOrgPreview.Location = new System.Drawing.Point(281, 9);
			this.pbOrgPreview.Margin = new System.Windows.Forms.Padding(4);
			this.pbOrgPreview.Name = "pbOrgPreview";
			this.pbOrgPreview.Size = new System.Drawing.Size(266, 246);
			this.pbOrgPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbOrgPreview.TabIndex = 11;
			this.pbOrgPreview.TabStop = false;
			this.pbOrgPreview.Visible = false;
			// 
			// lblShadow
			// 
			this.lblShadow.Location = new System.Drawing.Point(119, 122);
			this.lblShadow.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblShadow.Name = "lblShadow";
			this.lblShadow.Size = new System.Drawing.Size(64, 21);
			this.lblShadow.TabIndex = 14;
			this.lblShadow.Text = "20";
			// 
			// trackBar3
			// 
			this.trackBar3.Location = new System.Drawing.Point(4, 143);
			this.trackBar3.Margin = new System.Windows.Forms.Padding(4);
			this.trackBar3.Maximum = 128;
			this.trackBar3.Name = "trackBar3";
			this.trackBar3.Size = new System.Drawing.Size(280, 56);
			this.trackBar3.TabIndex = 12;
			this.trackBar3.TickFrequency = 10;
			this.trackBar3.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBar3.Value = 20;
			this.trackBar3.Scroll += new System.EventHandler(this.TrackBar3Scroll);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(4, 122);
			this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(79, 28);
			this.label3.TabIndex = 13;
			this.label3.Text = "Shadow";
			// 
			// ParametersPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pbOrgPreview);
			this.Controls.Add(this.lblShadow);
			this.Controls.Add(this.trackBar3);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cmdOrgImg);
			this.Controls.Add(this.pbPreview);
			this.Controls.Add(this.lblRadius);
			this.Controls.Add(this.lblAmount);
			this.Controls.Add(this.trackBar2);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.trackBar1);
			this.Controls.Add(this.label1);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "ParametersPanel";
			this.Size = new System.Drawing.Size(559, 265);
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbPreview)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbOrgPreview)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBar3)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
