/*
 * Edits the three vignette parameters and shows a live preview of them. The constructor loads a
 * preview image scaled to fit 200 by 200 pixels and falls back to the embedded image; both picture
 * boxes start with that same image. Moving a slider updates its label and arms timer1, whose tick
 * calls updatePreview, while a colour pick calls it at once. updatePreview always renders from
 * pbOrgPreview's image, so repeated previews never stack the effect on top of itself.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Vignette
{
    public partial class ParametersPanel : UserControl
    {
        /// <summary>
        /// Host callbacks stored by the constructor; the OK callback is invoked there right away,
        /// before any preview is built.
        /// </summary>
        Plugin.ParametersOKDelegate parameterOKMethod;
        Plugin.ParametersErrorDelegate parameterErrorMethod;
        /// <summary>
        /// Used by updatePreview to render the preview through the same Execute the host calls.
        /// </summary>
        VignettePlugin plugin;


        public ParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod, VignettePlugin _plugin, string previewImg)
		{
            InitializeComponent();
            this.parameterOKMethod = _parameterOKMethod;
            this.parameterErrorMethod = _parameterErrorMethod;
            this.plugin = _plugin;

            parameterOKMethod();

            Bitmap image = null;

            bool ImageValid = false;
            if (previewImg != null)
            {
                try
                {
                    Bitmap originalImage = (Bitmap)Image.FromFile(previewImg);
                    // Images that fit within 200 by 200 are used as they are; larger ones are
                    // shrunk so the longer side becomes 200 while the aspect ratio is kept.
                    if (originalImage.Width > 200 || originalImage.Height > 200)
                    {
                        // Example: 800x400 gives 200x100; 300x600 takes the else branch and gives
                        // 100x200; a square 400x400 also lands there and gives 200x200.
                        if (originalImage.Width > originalImage.Height)
                        {
                            image = new Bitmap(200, (int)(200f * originalImage.Height / originalImage.Width));
                            Graphics g = Graphics.FromImage(image);

                            g.DrawImage(originalImage, new Rectangle(0, 0, 200,
                                (int)(200f * originalImage.Height / originalImage.Width)),
                                    new Rectangle(0, 0, originalImage.Width, originalImage.Height), GraphicsUnit.Pixel);
                            g.Dispose();
                        }
                        else
                        {
                            image = new Bitmap((int)(200f * originalImage.Width / originalImage.Height), 200);
                            Graphics g = Graphics.FromImage(image);

                            g.DrawImage(originalImage, new Rectangle(0, 0,
                                (int)(200f * originalImage.Width / originalImage.Height), 200),
                                    new Rectangle(0, 0, originalImage.Width, originalImage.Height), GraphicsUnit.Pixel);
                            g.Dispose();
                        }
                        // Only the full-size source is disposed here; in the small case the source
                        // itself becomes the preview.
                        originalImage.Dispose();
                    }
                    else
                    {
                        image = originalImage;
                    }
                    ImageValid = true;
                }
                catch (Exception)
                {
                }
            }
            // Reached when no path was given or when loading or scaling threw, since that
            // exception is swallowed above.
            if (!ImageValid)
            {
                System.ComponentModel.ComponentResourceManager resources =
                    new System.ComponentModel.ComponentResourceManager(typeof(ParametersPanel));

                image = (Bitmap)resources.GetObject("pbPreview.Image");
            }

            // Both boxes share one Bitmap, and updatePreview relies on this reference equality so
            // that it never disposes the source.
            pbPreview.Image = image;
            pbOrgPreview.Image = image;
            updatePreview();
        }

        void TrackBar1Scroll(object sender, EventArgs e)
        {

            lblAmount.Text = trackBar1.Value.ToString();
            // The preview is not rendered on every scroll step; Timer1Tick renders it once, 500 ms
            // later, and then disables the timer.
            timer1.Interval = 500;
            timer1.Enabled = true;
        }

        void TrackBar2Scroll(object sender, EventArgs e)
        {
            lblRadius.Text = trackBar2.Value.ToString()+"%";
            timer1.Interval = 500;
            timer1.Enabled = true;
        }

        public void updatePreview()
        {
            // Same names, order and encoding as VignettePlugin.GetParameters: alpha, size in
            // percent, and colour as a packed ARGB int.
            Plugin.Parameter[] parameters = new Plugin.Parameter[3];

            parameters[0] = new Plugin.Parameter(typeof(int), "MaxAlpha", trackBar1.Value);
            parameters[1] = new Plugin.Parameter(typeof(int), "Size", trackBar2.Value);
            parameters[2] = new Plugin.Parameter(typeof(int), "Color", pbColor.BackColor.ToArgb());
         
            Image modifiedImage;
            string Message;
            plugin.Execute(pbOrgPreview.Image, null, parameters, out modifiedImage, out Message);
            // The last preview is freed, but never the original it was made from.
            if (pbPreview.Image != pbOrgPreview.Image) pbPreview.Image.Dispose();
            pbPreview.Image = modifiedImage;

            // Forces an immediate repaint instead of waiting for the message loop.
            pbPreview.Update();
        }

        void Timer1Tick(object sender, System.EventArgs e)
        {
            updatePreview();

            timer1.Enabled = false;
        }
        void PbColorClick(object sender, System.EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                pbColor.BackColor = colorDialog1.Color;
            }
            // Runs even when the dialog is cancelled, re-rendering with the unchanged colour.
            updatePreview();

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				// This container holds timer1, which was created with it.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        void CmdOrgImgMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // pbOrgPreview sits at the same location and size as pbPreview, so showing it covers
            // the effect for as long as the button is held.
            pbOrgPreview.Visible = true;
        }

        void CmdOrgImgMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            pbOrgPreview.Visible = false;
        }
    }
}
