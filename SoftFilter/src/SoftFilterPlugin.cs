/*
 * Implements a soft-focus filter for the host's plugin interface: it blurs the image with a
 * separable Gaussian and lays that blur over the original at a chosen opacity. The host gets the
 * settings panel through GetParametersPanel, which stores it in a field. GetParameters and
 * SetParametersPanelValue read and write that panel's sliders, so they rely on the panel having
 * been created first. The same two parameters, an int Glow and a double Radius, are built here and
 * by the panel, checked by CheckParameters and consumed by Execute.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace SoftFilter
{
	public class SoftFilterPlugin : Plugin.Plugin
	{
		private ParametersPanel parametersPanel;

		public override bool isAcceptProgramVersion(float version)
		{
			// Only an exact float match with 1.33f is accepted.
			if (version == 1.33f)
				return true;
			
			return false;
		}

		public override string GetAcceptedProgramVersion()
		{
			return "1.33";
		}

		public override Plugin.Parameter[] GetParameters()
		{
			Plugin.Parameter[] p = new Plugin.Parameter[2];
            p[0] = new Plugin.Parameter(0.GetType(), "Glow", parametersPanel.trackBar1.Value);
			// Radius is two to the power of (slider value / 100 − 3.32), rounded to one decimal,
			// which is the same formula the panel uses for its label and its preview.
			p[1] = new Plugin.Parameter(0.0.GetType(), "Radius", Math.Round(Math.Pow(2,((float)parametersPanel.trackBar2.Value/100-3.32)),1));
            return p;
		}

		public override bool CheckParameters(Plugin.Parameter[] parameters, out string Message)
		{
			
			if (parameters == null) {
				Message = "Invalid parameter counts (0 instead of 2)";
				return false;
			}

			if (parameters.Length != 2) {
				Message = "Invalid parameter counts (" + parameters.Length + " instead of 2)";
				return false;
			}

			// Glow is read as an int and Radius as a double, in that order, matching the parameter
			// types that GetParameters builds.
			int Glow = (int)parameters[0].GetValue();
			if (Glow < 0 || Glow > 100) {
				Message = "Glow must be between 0 and 100";
				return false;
			}

			double Radius = (double)parameters[1].GetValue();
			if (Radius < 0.1 || Radius > 250.0) {
				Message = "Radius must be between 0.1 and 250";
				return false;
			}

			Message = "OK";
			return true;
		}

		public override string GetName()
		{
			return "Soft Filter";
		}
		
		public override string GetDescription()
		{
			return "Simulate the soft focus lens effect on your photo. It creates a blur image using Gaussian Blur and blend that image with the original image to create a softer look of an image.";
		}

		public override UserControl GetParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
		{
			string chImg = null;
			// The first selected image is preferred, then the first image in the list; with
			// neither, the panel gets null and shows its embedded image.
			if (selectedImg.Count > 0) {
				chImg = selectedImg[0];
			} else if (imgList.Count > 0) {
				chImg = imgList[0];
			}
			parametersPanel = new ParametersPanel(_parameterOKMethod, _parameterErrorMethod, this, chImg);
			return parametersPanel;
		}
		
		public override void SetParametersPanelValue(Plugin.Parameter[] parameters)
		{
			parametersPanel.trackBar1.Value = (int) parameters[0].GetValue();
			parametersPanel.lblAmount.Text = parametersPanel.trackBar1.Value.ToString();
            // Inverts the radius mapping and truncates the result: a radius of 4.9 gives log2 4.9
            // ≈ 2.293, plus 3.32 is 5.613, so the slider is set to 561.
            parametersPanel.trackBar2.Value = (int)((Math.Log((double)parameters[1].GetValue(), 2) + 3.32) * 100);
			parametersPanel.lblRadius.Text = Math.Round((double)parameters[1].GetValue(),1).ToString();
		}

		public override string ToString()
		{
			return GetName();
		}
		
		public override unsafe bool Execute(Image img, FileInfo fi, Plugin.Parameter[] parameters, out Image modifiedImage, out string Message)
		{
			Message = "OK";
			
			// A Glow of 60 becomes an opacity of 0.6 for the blurred layer.
			float glow = (int)parameters[0].GetValue()/100.0f;
			Double radius = (double) parameters[1].GetValue();

			modifiedImage = new Bitmap(img.Width, img.Height);
            Bitmap  out_image = new Bitmap(img.Width, img.Height);
            
            // Both images are locked as 24-bit RGB, so each pixel is three bytes in blue, green,
            // red order and rows are Stride bytes apart. The index arithmetic below depends on
            // this layout.
            BitmapData img_bitmapData = ((Bitmap)img).LockBits(new Rectangle(0,0,modifiedImage.Width,modifiedImage.Height),ImageLockMode.ReadWrite,PixelFormat.Format24bppRgb);
            BitmapData temp_bitmapData = out_image.LockBits(new Rectangle(0,0,modifiedImage.Width,modifiedImage.Height),ImageLockMode.ReadWrite,PixelFormat.Format24bppRgb);

            double kernelSum = 0.0;
            byte* img_ptr = (byte*)img_bitmapData.Scan0.ToPointer();
            byte* temp_ptr = (byte*)temp_bitmapData.Scan0.ToPointer();

            // For radius 4.9 the width is ceil(9.8) + 1 = 11 taps, centred on tap 5.
            int kernelWidth = (int)Math.Ceiling(2 * radius) + 1; // Kernel width ~ 2 * radius

            // Create Gaussian Blur Kernel
            double[] Kernel = new double[kernelWidth];
            kernelSum = 0.0;
            for (int i = 0; i < kernelWidth; i++)
            {
                double mean = (kernelWidth - 1.0) / 2.0;
                // Each weight is a Gaussian of the tap's distance from the centre, with the radius
                // used as the standard deviation.
                Kernel[i] = (1 / (Math.Sqrt(2 * Math.PI * radius)) * (Math.Pow(Math.E, -1 * (mean - i) * (mean - i) / (2 * radius * radius))));
                // Results are divided by kernelSum, less the taps that fall outside the image, so
                // the weights total 1 and the constant factor before the exponential has no effect.
                kernelSum += Kernel[i];
            }

            double Blue = 0.0;
            double Green = 0.0;
            double Red = 0.0;
            double Skipped = 0.0;

            // Horizontal pass
            for (int x = 0; x < modifiedImage.Width; x++)
            {
                for (int y = 0; y < modifiedImage.Height; y++)
                {
                    Red = 0.0;
                    Green = 0.0;
                    Blue = 0.0;
                    Skipped = 0.0;

                    //pass kernel to every pixel
                    for (int i = 0; i < kernelWidth; i++)
                    {
                        // The window spans (kernelWidth - 1) / 2 pixels either side of x. Taps
                        // that fall outside the image add nothing and are left out of the sum.
                        int wi = x - ((kernelWidth - 1) >> 1) + i; // Window for Gaussian
                        if ((wi >= 0) && (wi < modifiedImage.Width))
                        {
                            int srcIndex = wi * 3 + img_bitmapData.Stride * y;
                            Red += img_ptr[srcIndex + 2] * Kernel[i];
                            Green += img_ptr[srcIndex + 1] * Kernel[i];
                            Blue += img_ptr[srcIndex] * Kernel[i];
                        }
                        else
                            Skipped += Kernel[i];
                    }
                    
                    int dstIndex = x * 3 + temp_bitmapData.Stride * y;
                    // With 11 taps, x = 0 skips the five taps before column 0. The six remaining
                    // weights then form the divisor, so the result stays a weighted average within
                    // 0 to 255.
                    temp_ptr[dstIndex + 2] = (byte)(Red / (kernelSum - Skipped));
                    temp_ptr[dstIndex + 1] = (byte)(Green / (kernelSum - Skipped));
                    temp_ptr[dstIndex] = (byte)(Blue / (kernelSum - Skipped));

                }
            }

            // Copying Stride × Height bytes takes every row along with its padding, so the same
            // srcIndex arithmetic works on the array.
            byte[] horizontal = new byte[temp_bitmapData.Stride * modifiedImage.Height];
            System.Runtime.InteropServices.Marshal.Copy(temp_bitmapData.Scan0, horizontal, 0, horizontal.Length);

            // Vertical pass
            for (int x = 0; x < modifiedImage.Width; x++)
            {
                for (int y = 0; y < modifiedImage.Height; y++)
                {
                    Red = 0.0;
                    Green = 0.0;
                    Blue = 0.0;
                    Skipped = 0.0;

                    // Pass kernel to every pixel
                    for (int i = 0; i < kernelWidth; i++)
                    {
                        // The same kernel runs down column x, with the same edge handling as the
                        // horizontal pass.
                        int wj = y - ((kernelWidth - 1) >> 1) + i; // Window for Gaussian
                        if ((wj >= 0) && (wj < modifiedImage.Height))
                        {
                            // This pass reads a copy of the horizontally blurred data in out_image,
                            // not the original, and not the rows it has already written.
                            int srcIndex = x * 3 + temp_bitmapData.Stride * wj;
                            Red += horizontal[srcIndex + 2] * Kernel[i];
                            Green += horizontal[srcIndex + 1] * Kernel[i];
                            Blue += horizontal[srcIndex] * Kernel[i];
                        }
                        else
                            Skipped += Kernel[i];
                    }

                    int dstIndex = x * 3 + temp_bitmapData.Stride * y;
                    temp_ptr[dstIndex + 2] = (byte)(Red / (kernelSum - Skipped));
                    temp_ptr[dstIndex + 1] = (byte)(Green / (kernelSum - Skipped));
                    temp_ptr[dstIndex] = (byte)(Blue / (kernelSum - Skipped));
                    
                }
            }

            // Unlock the bits.						
            ((Bitmap) img).UnlockBits(img_bitmapData);
            // Both bitmaps must be unlocked before Graphics can draw from out_image and img.
            out_image.UnlockBits(temp_bitmapData);

			// Blur image over original image at transparency glow
            Graphics g;
			g = Graphics.FromImage(modifiedImage);
			// The original is drawn first and the blur goes on top, so for opaque pixels each
			// channel ends up near glow × blurred + (1 − glow) × original.
			g.DrawImage(img,0,0,img.Width,img.Height);
			// Only the alpha diagonal differs from the identity matrix, so the blurred image's
			// alpha is scaled by glow and its colours are left unchanged.
			float[][] ptsArray ={
				new float[] {1, 0, 0, 0, 0},
				new float[] {0, 1, 0, 0, 0},
				new float[] {0, 0, 1, 0, 0},
				new float[] {0, 0, 0, glow, 0}, 
				new float[] {0, 0, 0, 0, 1}
				};
			ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
			ImageAttributes imgAttributes = new ImageAttributes();
			imgAttributes.SetColorMatrix(clrMatrix,
			                             ColorMatrixFlag.Default,
			                             ColorAdjustType.Bitmap);
			g.CompositingQuality = CompositingQuality.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.DrawImage(out_image,new Rectangle(0,0,img.Width,img.Height), 0, 0, img.Width,img.Height,GraphicsUnit.Pixel, imgAttributes);
			g.Dispose();
			imgAttributes.Dispose();
			out_image.Dispose();
			// modifiedImage is handed to the caller, which owns it; the preview panel disposes
			// each earlier result.
			return true;
		}
	}
}
