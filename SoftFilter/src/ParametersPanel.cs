/*
 * Builds the settings panel for the soft filter: a glow slider, a radius slider, a 200 by 200
 * preview and a button that shows the unfiltered image while it is held down. The constructor fits
 * the chosen photo into the preview square, or falls back to an embedded image, and both picture
 * boxes start out sharing that one bitmap. Moving a slider updates its label and arms a timer,
 * whose tick runs the plugin's Execute on the original preview and swaps in the result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SoftFilter
{
	public partial class ParametersPanel : UserControl
	{
		public ParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod, SoftFilterPlugin _plugin, string previewImg)
		{
			InitializeComponent();
			
			parameterOKMethod = _parameterOKMethod;
			parameterErrorMethod = _parameterErrorMethod;
			plugin = _plugin;
			
			// Set parameter value to default parameters
			parameterOKMethod();
			Bitmap bmp = null;
			bool imgLoaded = false;
			if (previewImg != null) {
				try {
					Bitmap loadImg = (Bitmap)Image.FromFile(previewImg);
					bmp = new Bitmap(200,200);
					Graphics g = Graphics.FromImage(bmp);
					float proportion = 1.0f;
					// The longer side is scaled to 200 and the shorter side is centred; a 400 by
					// 200 photo gives proportion 0.5 and height 100, drawn from y = 50 to 150.
					if (loadImg.Width > loadImg.Height) {
						proportion = (float)loadImg.Height / (float)loadImg.Width;
						int new_Height = (int)((float)200 * proportion);
						g.DrawImage(loadImg,new Rectangle(0,100-new_Height/2,200,new_Height),new Rectangle(0,0,loadImg.Width,loadImg.Height),GraphicsUnit.Pixel);
					}
					else {
						proportion = (float)loadImg.Width / (float)loadImg.Height;
						int new_Width = (int)((float)200 * proportion);
						g.DrawImage(loadImg,new Rectangle(100-new_Width/2,0,new_Width,200),new Rectangle(0,0,loadImg.Width,loadImg.Height),GraphicsUnit.Pixel);
					}
					g.Dispose();
					loadImg.Dispose();
					imgLoaded = true;
				} catch (Exception) {}
			}
			
			// A null path, or any failure to read or draw the file, leaves the embedded resource
			// image in use.
			if (!imgLoaded) {
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersPanel));			
				bmp = (Bitmap)resources.GetObject("pbPreview.Image");
			}
			
			pbOrgPreview.Image = pbPreview.Image = bmp;

			updatePreview();
		}

		void TrackBar1Scroll(object sender, System.EventArgs e)
		{
			lblAmount.Text = trackBar1.Value.ToString();
			
			// Each scroll rearms the timer, so a run of scroll events leads to one preview render
			// on a tick instead of one render per event.
			timer1.Interval = 500;
			timer1.Enabled = true;
		}

		void TrackBar2Scroll(object sender, System.EventArgs e)
		{
			// Maps slider values 0 to 800 onto a radius of about 0.1 to 25.6 on a base-2 scale;
			// the default 562 gives 2^2.3, shown as 4.9.
			lblRadius.Text = Math.Round(Math.Pow(2,((float)trackBar2.Value/100-3.32)),1).ToString();
			
			timer1.Interval = 500;
			timer1.Enabled = true;
		}
		
		private void updatePreview()
		{
			Plugin.Parameter[] param = new Plugin.Parameter[2];
			param[0] = new Plugin.Parameter(0.GetType(), "Glow", trackBar1.Value);
			param[1] = new Plugin.Parameter(0.0.GetType(), "Radius", Math.Round(Math.Pow(2,((float)trackBar2.Value/100-3.32)),1));

			Image output;
			string message;
			plugin.Execute(pbOrgPreview.Image, null, param, out output, out message);
			
			// The last preview is freed, but never the original it was made from.
			if (pbPreview.Image != pbOrgPreview.Image) pbPreview.Image.Dispose();
			pbPreview.Image = output;
			pbPreview.Update();
		}
		
		void Timer1Tick(object sender, System.EventArgs e)
		{
			updatePreview();
			
			// Stop main timer
			timer1.Enabled = false;
		}
		
		void CmdOrgImgMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pbOrgPreview.Visible = true;
		}
		
		void CmdOrgImgMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			pbOrgPreview.Visible = false;
		}
	}
}
