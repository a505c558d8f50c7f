/*
 * Plugin that saves each image as a JPEG, either at a fixed quality or, when a size limit is set,
 * by re-encoding at falling qualities until the file fits. Initialize sets the defaults (quality
 * 100, no size limit, keep metadata, prefix "r_"), creates the settings dialog and finds the GDI+
 * JPEG encoder. The four settings travel in one fixed order through GetParameters, CheckParameters
 * and SetParameters. SetParameters also mirrors them into the dialog.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Plugin;
 namespace DrameRex
{
	public class JPGWriter : OPlugin
	{
		JPGWriterPanel parametersPanel;
		public int quality;
		/// <summary>
		/// Size limit in bytes; zero or a negative value means no limit, and the quality setting is
		/// then used.
		/// </summary>
		public long maxSize;
		/// <summary>
		/// When false, Save strips every property item from the caller's image before encoding it.
		/// </summary>
		public bool isMaintainExif;
		public string prependFileName;
		
		ImageCodecInfo jpegCodec;
		
		public override bool Initialize(out string Message)
		{
			//Initialize for default parameters
			quality = 100;
			maxSize = -1;
			isMaintainExif = true;
			prependFileName = "r_";
			
			
			//创建开启对话框
			parametersPanel = new JPGWriterPanel(this);
			
			parametersPanel.setValues(quality,maxSize,isMaintainExif,prependFileName);
			
			jpegCodec = getEncoderInfo("image/jpeg");
			if (jpegCodec == null) {
				
				Message = "No Jpeg Encoder available";
				return false;
			}
			Message = "OK";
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
			// The order is fixed: quality, max size, EXIF flag, prefix. These are the indices that
			// CheckParameters and SetParameters read.
			Parameter[] parameters = new Parameter[4];
			parameters[0] = new Parameter(quality.GetType(), "Quality", quality);
			parameters[1] = new Parameter(maxSize.GetType(), "Max File Size", maxSize);
			parameters[2] = new Parameter(isMaintainExif.GetType(), "Maintain EXIF", isMaintainExif);
			parameters[3] = new Parameter("String".GetType(), "Prepend filename", prependFileName);
			return parameters;
		}
		
		public override string GetName()
		{
			return "JPEG Writer 1.3";
		}
		
		public override string GetDescription()
		{
			return "Save images using jpeg file format";
		}
		
		public override string ToString()
		{
			return GetName();
		}
		
		
		
		public override bool CheckParameters(Parameter[] parameters, out string Message)
		{
			Message = "OK";
			//Check Parameters count
			if ((parameters == null) || (parameters.Length != 4))
			{
				Message = "Invalid parameters count";
				return false;
			}
			
			// Unboxing needs exactly a boxed int, so a long or string value throws
			// InvalidCastException instead of returning false. Only quality and prefix are checked
			// here; max size and the EXIF flag are accepted as they are.
			int tmpQuality = (int)parameters[0].GetValue();
			
			//Check Quality
			if ((tmpQuality < 1) || (tmpQuality > 100))
			{
				Message = "Quality must be an integer between 1 and 100";
				return false;
			}
			
			string tmpStr = (string)parameters[3].GetValue();
			
			//Check Text for prepend filename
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
			quality = (int)parameters[0].GetValue();
			maxSize = (long)parameters[1].GetValue();
			isMaintainExif = (bool)parameters[2].GetValue();
			prependFileName = (string)parameters[3].GetValue();
			parametersPanel.setValues(quality,maxSize,isMaintainExif,prependFileName);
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
			
			try
			{
				//Remove Exif
				if (!isMaintainExif)
					foreach(PropertyItem property in img.PropertyItems)
					{
						// This changes the caller's Image object itself, so the metadata stays
						// removed after Save returns.
						img.RemovePropertyItem(property.Id);
					}
				
				fullFileName = outputPath + Path.DirectorySeparatorChar + prependFileName + fileName + ".jpg"; 
				
				//Create an Encoder object based on the GUID
         		// for the Quality parameter category.
         		System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
            
         		// Create an EncoderParameters object.
         		// An EncoderParameters object has an array of EncoderParameter
         		// objects. In this case, there is only one
         		// EncoderParameter object in the array.
         		EncoderParameters myEncoderParameters = new EncoderParameters(1);			
				
				
				//Save image based on Quality
				EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, quality);
				
				// Starting quality for the size-limited search; on that path the configured
				// quality setting is not used.
				int tempValue = 100;
				
				if (maxSize <= 0) 
				{
					myEncoderParameters.Param[0] = myEncoderParameter;
					img.Save(fullFileName,this.jpegCodec, myEncoderParameters);
					
				} else	//Save jpgto max size
				{
					// The fixed-quality parameter is discarded here because the loop builds a new
					// one for each attempt.
					myEncoderParameter.Dispose();
					while (tempValue > 0)
					{
						myEncoderParameter = new EncoderParameter(myEncoder,tempValue);
						myEncoderParameters.Param[0] = myEncoderParameter;
						img.Save(fullFileName,this.jpegCodec, myEncoderParameters);
						myEncoderParameter.Dispose();
						FileInfo fileinfo = new FileInfo(fullFileName);
						// The test is strictly below maxSize. Qualities tried are 100, 95, … 5, up
						// to 20 saves over the same file. If even quality 5 is too large, the loop
						// ends at 0, the quality-5 file is left in place, and Save still returns
						// true.
						if (fileinfo.Length < maxSize)	//Neu duoi maxsize roi thi thoat ra
							break;
						tempValue = tempValue - 5;
					}
				}
				myEncoderParameters.Dispose();
				
				
			} catch (Exception er)
			{
				// Any exception, from a missing folder to a failed encode or file check, is
				// reported as Message, and Save returns false.
				Message = er.Message;
				return false;
			}
			
			return true;
			
			
		}
		
		
	} 
}
