using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Plugin;
 namespace DrameRex
{
	/// <summary>
	/// Writer plug-in that saves TIFF files, either one per image or all images appended as pages
	/// of one file named from the prefix.
	/// </summary>
	public class TIFFWriter : OPlugin
	{
		TIFFWriterPanel parametersPanel;
		public string prependFileName;
		public long compression;
		public bool isMultipage;
		/// <summary>
		/// Read only in multipage mode, in FirstImageStart.
		/// </summary>
		public bool isDeleteFile;
		public ImageCodecInfo currentCodec;
		
		public override bool Initialize(out string Message)
		{
			Message = "OK";
			//Initialize for default parameters
			prependFileName = "r_";
			isMultipage = false;
			isDeleteFile = true;
			
			// Stored as long so it can go straight into the Encoder.Compression parameter.
			compression = (long)EncoderValue.CompressionNone;
			
			//创建开启对话框
			parametersPanel = new TIFFWriterPanel(this);
			
			//4. 获得画图编码器
			currentCodec = getEncoderInfo("image/tiff");
			
			if (currentCodec == null) {
				
				Message = "No BMP Encoder available";
				return false;
			}
			
			// Runs after the panel exists, so the dialog shows None rather than its designer
			// default of LZW.
			setPanelValue();
			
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
			// Index order is the contract with CheckParameters and SetParameters: 0 prefix, 1
			// compression, 2 multipage, 3 delete existing.
			Parameter[] parameters = new Parameter[4];
			parameters[0] = new Parameter("String".GetType(), "Filename", prependFileName);
			parameters[1] = new Parameter(compression.GetType(), "Compression", compression);
			parameters[2] = new Parameter(isMultipage.GetType(), "Multipage", isMultipage);
			parameters[3] = new Parameter(isDeleteFile.GetType(), "Multipage", isDeleteFile);
			
			
			
			return parameters;
		}
		
		public override string GetName()
		{
			return "TIFF Writer 1.3";
		}
		
		public override string GetDescription()
		{
			return "Save images as TIFF file format";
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
			
			long tmpCompress = (long)parameters[1].GetValue();
			
			// Only the five EncoderValue compression members are accepted.
			if ((tmpCompress != (long)EncoderValue.CompressionCCITT3) && 
			    (tmpCompress != (long)EncoderValue.CompressionCCITT4) &&
			    (tmpCompress != (long)EncoderValue.CompressionLZW) &&
			    (tmpCompress != (long)EncoderValue.CompressionNone) &&
			    (tmpCompress != (long)EncoderValue.CompressionRle) )
			{
				Message = "Unknow compression"; 
				return false;
			}
			return true;
		}
		
		//Set Parameter for MyWriter
		public override void SetParameters(Parameter[] parameters)
		{
			prependFileName = (string)parameters[0].GetValue();
			compression = (long)parameters[1].GetValue();
			isMultipage = (bool)parameters[2].GetValue();
			isDeleteFile = (bool)parameters[3].GetValue();
			setPanelValue();

		}
		
		private void setPanelValue ()
		{
			parametersPanel.setValues(prependFileName,compression,isMultipage,isDeleteFile);
		}
		
		
		//============================================
		public override void Setup()
		{
			parametersPanel.ShowDialog();
		}
		
		/// <summary>
		/// Runs before the first image of a batch. With multipage and delete both set, it removes
		/// the previous combined file and the temp copy, so the batch starts a fresh file.
		/// Otherwise new pages go onto an existing file.
		/// </summary>
		public override bool FirstImageStart(string outputPath, string fileName, out string Message)
		{
			Message = "OK";
			if (isMultipage && isDeleteFile)
			{
				// The multipage name uses only the prefix, e.g. C:\out\r_.tif. Save builds the
				// same name.
				string fullFileName = outputPath + Path.DirectorySeparatorChar + prependFileName + ".tif"; 
				string tempFileName = outputPath + Path.DirectorySeparatorChar + "temp.tmp"; 
				if (File.Exists (fullFileName))
					File.Delete(fullFileName);
				if (File.Exists (tempFileName))
					File.Delete(tempFileName);
			}
			return true;
		}
		
		public override bool Save(Image img, string outputPath, string fileName, out string Message)
		{
			Message = "OK";
			
			EncoderParameter compressParameter;
			
			string fullFileName;
			
			string tempFileName;
			
			try
			{
				compressParameter = new EncoderParameter(Encoder.Compression, compression);
				
				if (isMultipage)  
				{
					fullFileName = outputPath + Path.DirectorySeparatorChar + prependFileName + ".tif"; 
					tempFileName = outputPath + Path.DirectorySeparatorChar + "temp.tmp"  ; 	

					//Multipage neu file da ton tai
					if (File.Exists(fullFileName))
					{
						// The existing file is copied aside so its pages can be read while
						// fullFileName is rewritten.
						File.Copy(fullFileName,tempFileName,true);

						EncoderParameters myEncoderParameters;
						myEncoderParameters = new EncoderParameters(2);
						myEncoderParameters.Param[0] = compressParameter;
						myEncoderParameters.Param[1] = new EncoderParameter(Encoder.SaveFlag,(long)EncoderValue.MultiFrame);
						
						// The stream stays open during the rebuild because Image.FromStream reads
						// frames from it.
						FileStream fs = File.Open(tempFileName,FileMode.Open,FileAccess.ReadWrite);
						Image tImg = Image.FromStream(fs);
						tImg.SelectActiveFrame(FrameDimension.Page,0);
						Image tImg1;
						
						// The first old page, copied into a new Bitmap and saved with MultiFrame,
						// starts a new file. The remaining old pages follow, and the new image
						// goes last. A 3-page file becomes 4 pages.
						tImg1 = new Bitmap(tImg);
						tImg1.Save(fullFileName,currentCodec,myEncoderParameters);
						
						int framesCount = tImg.GetFrameCount(FrameDimension.Page);

						myEncoderParameters.Param[1] = new EncoderParameter(Encoder.SaveFlag,(long)EncoderValue.FrameDimensionPage);
						
						for (int i = 1; i < framesCount; i++)
				        {
				            tImg.SelectActiveFrame(FrameDimension.Page, i);
				            tImg1.SaveAdd(tImg,myEncoderParameters);
				        }
						tImg1.SaveAdd(img,myEncoderParameters);
						
						
						tImg1.Dispose();
				        fs.Close();
				        
				        // Deleted only after the stream is closed, since an open file cannot be
				        // deleted on Windows.
				        File.Delete(tempFileName);
						
					} else
					{
						EncoderParameters myEncoderParameters;
						myEncoderParameters = new EncoderParameters(1);
						myEncoderParameters.Param[0] = compressParameter;
						// The first image of a multipage run is saved as a single-page file. Later
						// calls rebuild it page by page.
						img.Save(fullFileName,currentCodec,myEncoderParameters);
						// On this path and the single-file path, Save disposes the caller's image.
						img.Dispose();
					}
				}
				else   // Save file bình thường
				{

					EncoderParameters myEncoderParameters;
					myEncoderParameters = new EncoderParameters(1);
					myEncoderParameters.Param[0] = compressParameter;
					
					// In single-file mode the source name is added, e.g. C:\out\r_cat.tif.
					fullFileName = outputPath + Path.DirectorySeparatorChar + prependFileName + fileName + ".tif"; 
					
					img.Save(fullFileName,currentCodec,myEncoderParameters);
					img.Dispose();
				}
		
			} catch (Exception er) {
				
				Message = er.Message;
				return false;
			}
			return true;
	
		}
		
		
	} 
}
