/*
 * Crops images for the host program. The host gets an editing panel from GetParametersPanel, then
 * reads it with GetParameters or fills it with SetParametersPanelValue. It validates the values
 * with CheckParameters and calls Execute for each image. The four parameters are passed as a
 * positional array: a ratio-or-pixels flag, width, height and one of nine anchor names. The panel
 * field is shared, so GetParametersPanel must run before the two methods that read or fill the
 * panel.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

using Plugin;

namespace Crop
{
	public class CropPlugin : Plugin.Plugin
	{
		ParametersPanel parametersPanel;
		
		public override bool isAcceptProgramVersion(float version)
		{
			// Only the exact float 1.33f is accepted. Any other version returns false.
			if (version==1.33f) 
				return true;
			return false;
		}
		
		public override string GetAcceptedProgramVersion()
		{
			return "1.33";
		}
		
		public override Plugin.Parameter[] GetParameters()
        {
            // Execute and CheckParameters read these by index 0 to 3, so the order matters.
            // int.Parse throws if a box holds text that is not an integer.
            Plugin.Parameter[] parameters = new Plugin.Parameter[4];
            parameters[0] = new Plugin.Parameter(typeof(bool), "isRatio", parametersPanel.rbRatio.Checked);
            parameters[1] = new Plugin.Parameter(typeof(int), "Width", int.Parse(parametersPanel.txtWidth.Text));
            parameters[2] = new Plugin.Parameter(typeof(int), "Height", int.Parse(parametersPanel.txtHeight.Text));            
            parameters[3] = new Plugin.Parameter(typeof(string), "Location", parametersPanel.GetLocation());
            return parameters;
        }
		
		public override bool CheckParameters(Plugin.Parameter[] parameters, out string Message)
		{			
			Message = "OK";
			
			// A null array is reported as zero parameters before any indexing happens.
			if (parameters==null) {
				Message = "Invalid parameter counts (0 instead of 4)";
				return false;
			}
			
			if (parameters.Length!=4) {
				Message = "Invalid parameter counts (" +parameters.Length +" instead of 4)";
				return false;
			}
			
			// Width and height must each be at least 1. In ratio mode Execute divides by both.
			if ((int)parameters[1].GetValue()<=0) 
			{
				Message= "Width value must be positive integer greater than 0";
				return false;
			} 
			
			if ((int)parameters[2].GetValue()<=0) 
			{
				Message= "Height value must be positive integer greater than 0";
				return false;
			} 			

			string location = (string)parameters[3].GetValue();
			
			// Accepts exactly the nine names the panel produces from its button names. The
			// comparison is case-sensitive.
			if (!location.Equals("TopLeft") && !location.Equals("Top") && !location.Equals("TopRight") && !location.Equals("Left") && !location.Equals("Center") &&
			    !location.Equals("Right") && !location.Equals("BottomLeft") && !location.Equals("Bottom") && !location.Equals("BottomRight")) {
				Message = "Invalid Location";
				return false;
			}
			
			return true;
		}
		
		public override string GetName()
		{
			return "Crop";
		}
		
		public override string GetDescription()
		{
			return "Crop your image by specifying ratio or actual pixel";
		}
		
		public override System.Windows.Forms.UserControl GetParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
		{
			parametersPanel = new ParametersPanel(_parameterOKMethod, _parameterErrorMethod);
			
			return parametersPanel;
		}
		
		public override void SetParametersPanelValue(Plugin.Parameter[] parameters)
        {            
       		// Both radio buttons are set so the pair stays consistent. SetLocation goes through
       		// the panel's click handler, which also revalidates.
       		parametersPanel.rbRatio.Checked = (bool) parameters[0].GetValue();
       		parametersPanel.rbPixel.Checked = !((bool) parameters[0].GetValue());
       		parametersPanel.txtWidth.Text =parameters[1].GetValue().ToString();
       		parametersPanel.txtHeight.Text =parameters[2].GetValue().ToString();
       		parametersPanel.SetLocation(parameters[3].GetValue().ToString());
        }

		public override string ToString()
        {   
            return GetName();
        }
   	
		public override bool Execute(Image img, FileInfo fi, Plugin.Parameter[] parameters, out Image modifiedImage, out string Message)
		{
			Message = "OK";

			bool isRatio = (bool) parameters[0].GetValue();
			int width = (int) parameters[1].GetValue();
			int height = (int) parameters[2].GetValue();
			string location = (string) parameters[3].GetValue();

			int imgWidth;
			int imgHeight;
			
			// Ratio mode first tries the full image width with the derived height, and switches to
			// the full height if that height does not fit. Example at 3:2: a 400x300 image gives
			// pixelHeight 266, which fits, so the crop is 400x266. A 600x300 image gives
			// pixelHeight 400, which does not fit, so the crop is 450x300.
			if (isRatio)
			{				
				int pixelWidth = img.Width;
				int pixelHeight = (int) ((float) img.Width / (float) width  *  height);
				
				int heightWidth = (int) ((float) img.Height / (float) height  *  width);
				int heightHeight = img.Height;
				
				if (pixelHeight<img.Height)
				{
					imgWidth = pixelWidth;
					imgHeight = pixelHeight;
				}
				else
				{
					imgWidth = heightWidth;
					imgHeight = heightHeight;
				}
			}
			else
			{
				// Pixel mode clamps each side to the image, so a 1000x50 request on a 400x300
				// image crops 400x50.
				imgWidth = width>img.Width ? img.Width : width;
				imgHeight = height>img.Height ? img.Height : height;
			}

			// Centred axes use half the leftover space, and integer division drops the odd pixel.
			// For the 400x266 crop anchored at Center, offsetX is 0 and offsetY is (300-266)/2 =
			// 17. Any name not matched below keeps both offsets at 0.
			int offsetX = 0;
			int offsetY = 0;
			if (location.Equals("TopLeft")) {
				offsetX = 0;
				offsetY = 0;
			} else if (location.Equals("Top")) {
				offsetX = (img.Width-imgWidth)/2;
				offsetY = 0;
			} else if (location.Equals("TopRight")) {
				offsetX = img.Width-imgWidth;
				offsetY = 0;
			} else if (location.Equals("Left")) {
				offsetX = 0;
				offsetY = (img.Height-imgHeight)/2;
			} else if (location.Equals("Center")) {
				offsetX = (img.Width-imgWidth)/2;
				offsetY = (img.Height-imgHeight)/2;
			} else if (location.Equals("Right")) {
				offsetX = img.Width-imgWidth;
				offsetY = (img.Height-imgHeight)/2;
			} else if (location.Equals("BottomLeft")) {
				offsetX = 0;
				offsetY = img.Height-imgHeight;
			} else if (location.Equals("Bottom")) {
				offsetX = (img.Width-imgWidth)/2;
				offsetY = img.Height-imgHeight;
			} else if (location.Equals("BottomRight")) {
				offsetX = img.Width-imgWidth;
				offsetY = img.Height-imgHeight; 
			}			
			
			modifiedImage = new Bitmap(imgWidth, imgHeight);
			
			Graphics graphic = Graphics.FromImage(modifiedImage);
			// The source and destination rectangles are the same size, so the region is copied
			// pixel for pixel without scaling.
			graphic.DrawImage(img, new Rectangle(0, 0, imgWidth, imgHeight), new Rectangle(offsetX, offsetY, imgWidth, imgHeight), GraphicsUnit.Pixel);		
			graphic.Dispose();
			
			return true;
		}		
	}
}
