/*
 * Tints the outer part of an image with a radial gradient of one colour. The host reads the
 * plugin's name, version check and parameter panel. The panel's sliders and colour box are read
 * back by GetParameters and written by SetParametersPanelValue, so GetParametersPanel must run
 * first to create that panel. Parameters travel as three ints in a fixed order: maximum alpha,
 * ring size in percent, and ARGB colour. Execute paints the top-left quadrant of an overlay,
 * mirrors it into the other quadrants and blends it onto a copy of the input.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace Vignette
{
    /// <summary>
    /// Plugin that adds a vignette to an image
    /// </summary>
    public class VignettePlugin : Plugin.Plugin
    {
        /// <summary>
        /// Set only by GetParametersPanel; GetParameters and SetParametersPanelValue dereference
        /// it.
        /// </summary>
        ParametersPanel parametersPanel;

        /// <summary>
        /// This function return True if the plugin is accepted by the version of the program
        /// </summary>
        public override bool isAcceptProgramVersion(float version)
        {
            // Exact float comparison, so only a value equal to the float 1.33f is accepted.
            if (version == 1.33f) return true;
            return false;
        }

        /// <summary>
        /// Return the version of the program accepted by this plugin
        /// </summary>
        /// <returns></returns>
        public override string GetAcceptedProgramVersion()
        {
            return "1.33"; //version of the program
        }

        /// <summary>
        /// Return the parameters of the plugin
        /// </summary>
        public override Plugin.Parameter[] GetParameters()
        {
            // Reads the current control values in the same order that
            // ParametersPanel.updatePreview builds them.
            Plugin.Parameter[] parameters = new Plugin.Parameter[3];

            parameters[0] = new Plugin.Parameter(typeof(int), "MaxAlpha", parametersPanel.trackBar1.Value);
            parameters[1] = new Plugin.Parameter(typeof(int), "Size", parametersPanel.trackBar2.Value);
            parameters[2] = new Plugin.Parameter(typeof(int), "Color", parametersPanel.pbColor.BackColor.ToArgb());

            return parameters;
        }

        /// <summary>
        /// This function check if the parameters are  okay acording to the plugins requirements
        /// </summary>
        public override bool CheckParameters(Plugin.Parameter[] parameters, out string Message)
        {
            // A null array is reported as a count of zero.
            if (parameters == null)
            {
                Message = "Invalid parameter counts (0 instead of 3)";
                return false;
            }

            if (parameters.Length != 3)
            {
                Message = "Invalid parameter counts (" + parameters.Length + " instead of 3)";
                return false;
            }

            int maxAlpha = (int)parameters[0].GetValue();
            if (maxAlpha < 0 || maxAlpha > 255)
            {
                Message = "MaxAlpha must be between 0 and 255";
                return false;
            }

            int size = (int)parameters[1].GetValue();
            if (size < 10 || size > 100)
            {
                Message = "Size must be between 10 and 100";
                return false;
            }

            // Only the first two values are range-checked; any int is a valid packed ARGB colour,
            // so this one is read but not bounded.
            int color = (int)parameters[2].GetValue();
            
            Message = "OK";
            return true;
        }

        /// <summary>
        /// Return the name of the plugin
        /// </summary>
        public override string GetName()
        {
            return "Vignette";
        }

        /// <summary>
        /// Return a short description about the plugin
        /// </summary>
        public override string GetDescription()
        {
            return "Add vignette to your image";
        }

        /// <summary>
        /// Return the plugin panel
        /// </summary>
        public override System.Windows.Forms.UserControl GetParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
        {
            string imgPath = null;
            // The preview uses the first selected image, else the first listed one, else null,
            // which makes the panel show its embedded image.
            if (selectedImg.Count > 0)
                imgPath = selectedImg[0];
            else
                if (imgList.Count > 0)
                    imgPath = imgList[0];

            parametersPanel = new ParametersPanel(_parameterOKMethod, _parameterErrorMethod, this, imgPath);
            return parametersPanel;
        }

        public override void SetParametersPanelValue(Plugin.Parameter[] parameters)
        {
            // Values are applied in the index order that CheckParameters validates; the labels are
            // set explicitly because assigning TrackBar.Value in code does not raise Scroll.
            parametersPanel.trackBar1.Value=(int) parameters[0].GetValue();
            parametersPanel.lblAmount.Text = parametersPanel.trackBar1.Value.ToString();
            parametersPanel.trackBar2.Value = (int)parameters[1].GetValue();
            parametersPanel.lblRadius.Text = parametersPanel.trackBar2.Value.ToString()+"%";
            parametersPanel.pbColor.BackColor = Color.FromArgb((int)parameters[2].GetValue());
            parametersPanel.updatePreview();
        }

        /// <summary>
        /// Return the name of the plugin
        /// </summary>
        public override string ToString()
        {
            return this.GetName();
        }

        /// <summary>
        /// Execute the plugin
        /// </summary>
        public override bool Execute(Image img, FileInfo fi, Plugin.Parameter[] parameters, out Image modifiedImage, out string Message)
        {
            Message = "OK";

            //get parameters
            int MaxAlpha = (int)parameters[0].GetValue();
            // Size arrives as a percent and becomes a fraction, so 20 becomes 0.2.
            float Size = ((int)parameters[1].GetValue())/100.0f;

            Color VignetteColor = Color.FromArgb((int)parameters[2].GetValue());

            // The effect is drawn on a copy, which leaves the input unchanged; the panel depends
            // on this because it passes in its kept original.
            modifiedImage = (Bitmap) img.Clone();

            // A new Bitmap starts fully transparent, so pixels left unpainted leave the image
            // unchanged when the overlay is composited.
            Bitmap VignetteImage = new Bitmap(img.Width, img.Height);

            //calculate max radius
            float MaxRadius = (float)Math.Sqrt(Math.Pow((double)(img.Width), 2) + Math.Pow((double)(img.Height), 2)) / 2;

            // Example with a 400x300 image and Size 0.2: MaxRadius is half the diagonal, 250, and
            // InnerRadius is 200. Alpha then grows linearly from 0 on the inner circle to MaxAlpha
            // at the corners, which lie exactly MaxRadius from the centre. Size 1 gives
            // InnerRadius 0, so the gradient starts at the centre.
            float InnerRadius = MaxRadius - MaxRadius * Size;
            float RealRadius = MaxRadius;

            //Calculate center
            int CenterX = img.Width / 2;
            int CenterY = img.Height / 2;


            Graphics G = Graphics.FromImage(modifiedImage);
            Graphics VG = Graphics.FromImage(VignetteImage);

            int Alpha;
            int hx;
            float dx;
            Brush CurrentBrush;

            // Only rows above the centre and columns left of hx are painted, which is the top-left
            // quadrant; the flips below fill the rest.
            for (int y = 0; y < CenterY; y++)
            {
                // If the inner circle does not reach this row, the whole half row lies outside it;
                // otherwise hx is where the circle crosses the row. Example with CenterX 200,
                // CenterY 150, InnerRadius 200 and y 0: sqrt(40000 - 22500) is about 132.3, so hx
                // is 67.
                if (InnerRadius < CenterY - y)
                {
                    hx = CenterX;
                }
                else
                {
                    hx = (int)(CenterX - Math.Sqrt(Math.Pow((double)InnerRadius, 2) - Math.Pow((double)(CenterY - y), 2)));
                }

                for (int x2 = 0; x2 < hx; x2++)
                {
                    dx = (float)Math.Sqrt(Math.Pow((double)(CenterX - x2), 2) + Math.Pow((double)(CenterY - y), 2));

                    // Painted pixels lie outside the inner circle, so Alpha runs from about 0 up
                    // to MaxAlpha; at corner (0,0) in the example dx is 250 and Alpha equals
                    // MaxAlpha.
                    Alpha = (int)(MaxAlpha * (dx - InnerRadius) / (RealRadius - InnerRadius));

                    CurrentBrush = new SolidBrush(Color.FromArgb(Alpha, VignetteColor.R, VignetteColor.G, VignetteColor.B));

                    VG.FillRectangle(CurrentBrush, new Rectangle(x2, y, 1, 1));
                    CurrentBrush.Dispose();
                }
            }

            //horizontal 
            Bitmap tmp = (Bitmap)VignetteImage.Clone();
            // Drawing the horizontally mirrored copy over the overlay adds the top-right quadrant;
            // transparent parts of the copy leave existing pixels unchanged.
            tmp.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
            VG.DrawImage(tmp, 0, 0, tmp.Width, tmp.Height);
            tmp.Dispose();

            //vertical
            tmp = (Bitmap)VignetteImage.Clone();
            // Rotate180 followed by FlipX is a vertical flip, so this copy, which already holds
            // both top quadrants, fills the bottom half.
            tmp.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
            VG.DrawImage(tmp, 0, 0, tmp.Width, tmp.Height);
            tmp.Dispose();

            //draw
            G.DrawImage(VignetteImage, 0, 0, VignetteImage.Width, VignetteImage.Height);
            G.Dispose();
            VG.Dispose();
            VignetteImage.Dispose();

            // Always reports success, with Message left as OK.
            return true;
        }
    }
}
