/*
 * Plugin that writes each image the host hands it as a BMP file. The file name is built from an
 * output folder, a configurable prefix and the image's own name. Initialize sets the default
 * prefix, builds the settings dialog and looks up the GDI+ BMP encoder that Save then uses; it
 * returns false if no encoder is found. The prefix is shared with BMPWriterPanel: SetParameters
 * pushes it into the dialog, and the dialog's Save button writes it straight back into the public
 * field.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Drawing.Imaging;
using Plugin;


namespace DrameRex
{
	public class BMPWriter : OPlugin
	{
		
		/// <summary>
		/// Settings dialog created in Initialize; Setup and SetParameters both use it, so
		/// Initialize must have run before either is called.
		/// </summary>
		BMPWriterPanel parametersPanel;
		public string prependFileName;
		/// <summary>
		/// BMP encoder found in Initialize; a null value means Initialize returned false and Save
		/// has no encoder to pass.
		/// </summary>
		public ImageCodecInfo currentCodec;
		
		
		public override bool Initialize(out string Message)
		{
			Message = "OK";
			//Initialize for default parameters
			prependFileName = "r_";
			
			
			//创建开启对话框
			parametersPanel = new BMPWriterPanel(this);
			parametersPanel.setValues(prependFileName);

			//Lay kieu dinh dang file OUPUT cho viec save image
			currentCodec = getEncoderInfo("image/bmp");
			
			if (currentCodec == null) {
				
				Message = "No BMP Encoder available";
				return false;
			}
			
			
			return true;

		}
		
		private ImageCodecInfo getEncoderInfo(String mimeType)
		{
		     int j;
		     ImageCodecInfo[] encoders;
		     encoders = ImageCodecInfo.GetImageEncoders();
		     for (j = 0; j < encoders.Length; ++j)
		     {
		         if (encoders[j].MimeType == mimeType)
		             return encoders[j];
		     }
		     return null;
		 }

		/// <summary>
		/// Only an exact float match with 1.33f is accepted, so a value such as 1.331f or 1.3f is
		/// rejected.
		/// </summary>
		public override bool isAcceptProgramVersion(float version)
		{
			//Version: 1.3x.xxxx
			//              ^  ^--- dia chi
			//               \------- version ko tuong thich
			if (version == 1.33f)
				return true;
			
			return false;
		}
		
		public override string GetAcceptedProgramVersion()
		{
			return "1.33";
		}
		public override Parameter[] GetParameters()
		{
			Parameter[] parameters = new Parameter[1];
			// "String".GetType() is simply typeof(string); CheckParameters and SetParameters read
			// this value by its position, index 0.
			parameters[0] = new Parameter("String".GetType(), "Prepend filename", prependFileName);
			
			return parameters;
		}
		
		public override string GetName()
		{
			return "BMP Writer 1.3";
		}
		
		public override string GetDescription()
		{
			return "Save images as BMP file format";
		}
		
		public override string ToString()
		{
			return GetName();
		}
		
		
		public override bool CheckParameters(Parameter[] parameters, out string Message)
		{
			Message = "OK";
			
			//Check Parameters count
			if ((parameters == null) || (parameters.Length != 1))
			{
				Message = "Invalid parameters count";
				return false;
			}
			
			// Unboxing throws InvalidCastException if the value is not a string, and a null value
			// throws at the first Contains call instead of returning false.
			string tmpStr = (string)parameters[0].GetValue();
			
			//Filename không được chứa ký tự sau đây \ / * : ? < > "
			if ((tmpStr.Contains("\\")) || (tmpStr.Contains("/")) ||
			    (tmpStr.Contains("*")) || (tmpStr.Contains(":")) ||
			    (tmpStr.Contains("?")) || (tmpStr.Contains("<")) ||
			    (tmpStr.Contains(">")) || (tmpStr.Contains("\"")) ||
			    (tmpStr.Contains("|")))
			{
				Message = "Text for prepending filename cannot contain \\ / * : ? < > \"  |"; 
				return false;
			}
			return true;
		}
		
		//Set Parameter for MyWriter
		public override void SetParameters(Parameter[] parameters)
		{

			// Casts by position without any checks, so callers are expected to pass only
			// parameters that CheckParameters has accepted.
			prependFileName = (string)parameters[0].GetValue();
			parametersPanel.setValues(prependFileName);
		}
		
		
		
		
		
		//============================================
		public override void Setup()
		{
			parametersPanel.ShowDialog();
		}
		
		public override bool Save(Image img, string outputPath, string fileName, out string Message)
		{

			Message = "OK";
			
			string fullFileName;
			//Tên hoàn thiện
			try
			{
				
				// For example outputPath "out", prefix "r_" and fileName "img1" give
				// "out/r_img1.bmp" where the separator is '/'. Any exception, such as a missing
				// folder, is returned as Message with false.
				fullFileName = outputPath + System.IO.Path.DirectorySeparatorChar + prependFileName + fileName + ".bmp"; 
				
				//Save to file
				img.Save(fullFileName,this.currentCodec,null);
		
				
				
		
			} catch (Exception er) {
				
				Message = er.Message;
				return false;
			}
			return true;
	
		}
		
		
	}
}
