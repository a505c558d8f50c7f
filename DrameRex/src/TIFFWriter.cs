/*
 * Plugin that saves images as TIFF with a chosen compression. It writes either one file per image
 * or, in multipage mode, every image as a page of a single file named only by the prefix.
 * Initialize sets the defaults and finds the GDI+ TIFF encoder. FirstImageStart can delete an
 * earlier combined file so a run starts fresh. In multipage mode each Save rebuilds the combined
 * file from a copy of it and adds the new image as the last page; where Image.SaveAdd is not
 * implemented, appendTiff splices pages into the raw TIFF bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Plugin;
 namespace DrameRex
{
	public class TIFFWriter : OPlugin
	{
		TIFFWriterPanel parametersPanel;
		public string prependFileName;
		/// <summary>
		/// One of the EncoderValue compression codes cast to long; CheckParameters accepts only the
		/// five it lists.
		/// </summary>
		public long compression;
		public bool isMultipage;
		/// <summary>
		/// Read only by FirstImageStart, and acted on only when isMultipage is also set.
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
			
			compression = (long)EncoderValue.CompressionNone;
			
			//创建开启对话框
			parametersPanel = new TIFFWriterPanel(this);
			
			//4. 获得画图编码器
			currentCodec = getEncoderInfo("image/tiff");
			
			if (currentCodec == null) {
				
				Message = "No BMP Encoder available";
				return false;
			}
			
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
			Parameter[] parameters = new Parameter[4];
			// These indices are the ones CheckParameters and SetParameters read: prefix,
			// compression, multipage flag, delete flag.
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
		
		public override bool FirstImageStart(string outputPath, string fileName, out string Message)
		{
			Message = "OK";
			// Without this step, a new run keeps appending pages to a file left by an earlier run.
			// The two names must match the ones Save builds.
			if (isMultipage && isDeleteFile)
			{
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
			
			// Held here so that a failed append still closes them.
			FileStream fs = null;
			Image existingImage = null;
			Image multipage = null;
			
			try
			{
				compressParameter = new EncoderParameter(Encoder.Compression, compression);
				
				if (isMultipage)  
				{
					// The image's own fileName is not used here, so every image lands in the same
					// file, and the temporary copy has a fixed name in the output folder.
					fullFileName = outputPath + Path.DirectorySeparatorChar + prependFileName + ".tif"; 
					tempFileName = outputPath + Path.DirectorySeparatorChar + "temp.tmp"  ; 	

					//Multipage neu file da ton tai
					if (File.Exists(fullFileName))
					{
						// Pages are read from this copy because fullFileName is overwritten below
						// while they are still being read.
						File.Copy(fullFileName,tempFileName,true);

						EncoderParameters myEncoderParameters;
						myEncoderParameters = new EncoderParameters(2);
						myEncoderParameters.Param[0] = compressParameter;
						myEncoderParameters.Param[1] = new EncoderParameter(Encoder.SaveFlag,(long)EncoderValue.MultiFrame);
						
						fs = File.Open(tempFileName,FileMode.Open,FileAccess.ReadWrite);
						existingImage = Image.FromStream(fs);
						// A Bitmap of page 0 starts the new file with the MultiFrame flag. Later
						// pages are added with FrameDimensionPage through saveAdd, and the new
						// image goes last; for example, a two-page file plus img yields three
						// pages.
						existingImage.SelectActiveFrame(FrameDimension.Page,0);
						
						multipage = new Bitmap(existingImage);
						multipage.Save(fullFileName,currentCodec,myEncoderParameters);
						
						int framesCount = existingImage.GetFrameCount(FrameDimension.Page);

						myEncoderParameters.Param[1] = new EncoderParameter(Encoder.SaveFlag,(long)EncoderValue.FrameDimensionPage);
						
						for (int i = 1; i < framesCount; i++)
				        {
				            existingImage.SelectActiveFrame(FrameDimension.Page, i);
				            saveAdd(multipage,existingImage,fullFileName,myEncoderParameters);
				        }
						saveAdd(multipage,img,fullFileName,myEncoderParameters);
						
						
						multipage.Dispose();
						existingImage.Dispose();
				        fs.Close();
				        
				        File.Delete(tempFileName);
						
					} else
					{
						EncoderParameters myEncoderParameters;
						myEncoderParameters = new EncoderParameters(1);
						myEncoderParameters.Param[0] = compressParameter;
						img.Save(fullFileName,currentCodec,myEncoderParameters);
						// The caller's image is disposed here, so it cannot be used again after
						// Save returns.
						img.Dispose();
					}
				}
				else   // Save file bình thường
				{

					EncoderParameters myEncoderParameters;
					myEncoderParameters = new EncoderParameters(1);
					myEncoderParameters.Param[0] = compressParameter;
					
					fullFileName = outputPath + Path.DirectorySeparatorChar + prependFileName + fileName + ".tif"; 
					
					img.Save(fullFileName,currentCodec,myEncoderParameters);
					img.Dispose();
				}
		
			} catch (Exception er) {
				
				// Releases whatever the multipage path opened, including the handle on the temp
				// copy, before reporting the failure.
				if (multipage != null) multipage.Dispose();
				if (existingImage != null) existingImage.Dispose();
				if (fs != null) fs.Close();
				Message = er.Message;
				return false;
			}
			return true;
	
		}
		
		/// <summary>
		/// Image.SaveAdd where the platform has it. Mono's libgdiplus has not, so there the page is
		/// saved as a TIFF of its own and appended to the file that Save started.
		/// </summary>
		private void saveAdd(Image multipage, Image page, string fullFileName, EncoderParameters encoderParameters)
		{
			try
			{
				multipage.SaveAdd(page, encoderParameters);
			} catch (NotImplementedException)
			{
				// A fresh Bitmap of the page is encoded into memory with the same parameters.
				// ms.ToArray then holds a complete TIFF whose offsets appendTiff rebases.
				MemoryStream ms = new MemoryStream();
				new Bitmap(page).Save(ms, currentCodec, encoderParameters);
				appendTiff(fullFileName, ms.ToArray());
			}
		}
		
		/// <summary>
		/// Appends the pages of a TIFF held in memory to a TIFF file of the same byte order: the
		/// page's offsets are moved by where it lands, and the file's last directory links to it.
		/// </summary>
		private static void appendTiff(string fileName, byte[] page)
		{
			byte[] file = File.ReadAllBytes(fileName);
			// A TIFF file begins with "II" for little-endian or "MM" for big-endian byte order.
			bool le = file[0] == 'I';
			// New data starts at the file length rounded up to even, since TIFF offsets are word
			// aligned: a 1001-byte file gives shift 1002, and a 1000-byte file gives 1000. Every
			// offset inside the page grows by shift.
			uint shift = (uint)(file.Length + (file.Length & 1));
			// Byte size of each TIFF field type, indexed by type code 1 to 12. Code 0 and unknown
			// codes count as 0, so their values are never treated as offsets.
			uint[] typeSizes = { 0, 1, 1, 2, 4, 8, 1, 1, 2, 4, 8, 4, 8 };
			
			// Header offset 4 holds the first directory's position, and each directory ends with a
			// 4-byte link to the next one, zero for the last. The loop follows the links until
			// link points at that zero, which is then overwritten with the page's first directory.
			// Example: a directory at 8 with 10 entries has its link at 8 + 2 + 120 = 130.
			uint link = 4;
			while (tiffRead(file, link, 4, le) != 0)
			{
				uint ifd = tiffRead(file, link, 4, le);
				link = ifd + 2 + 12 * tiffRead(file, ifd, 2, le);
			}
			uint dir = tiffRead(page, 4, 4, le);
			tiffWrite(file, link, dir + shift, 4, le);
			while (dir != 0)
			{
				uint count = tiffRead(page, dir, 2, le);
				for (uint e = dir + 2; e < dir + 2 + 12 * count; e += 12)
				{
					uint tag = tiffRead(page, e, 2, le);
					uint type = tiffRead(page, e + 2, 2, le);
					uint n = tiffRead(page, e + 4, 4, le);
					uint size = type < typeSizes.Length ? typeSizes[type] : 0;
					// Values longer than 4 bytes stand elsewhere, at an offset; strip and tile
					// offsets (tags 273 and 324) are offsets themselves.
					uint at = e + 8;
					if (n * size > 4)
					{
						// at now points at the value list inside the page array; it stays
						// unshifted because it indexes that array, not the final file.
						at = tiffRead(page, e + 8, 4, le);
						tiffWrite(page, e + 8, at + shift, 4, le);
					}
					// Each strip or tile offset, read in the field's own byte size, is also moved
					// by shift.
					if (tag == 273 || tag == 324)
						for (uint i = 0; i < n; i++, at += size)
							tiffWrite(page, at, tiffRead(page, at, (int)size, le) + shift, (int)size, le);
				}
				uint next = dir + 2 + 12 * count;
				dir = tiffRead(page, next, 4, le);
				// A zero link stays zero, so the chain still ends at the page's last directory.
				if (dir != 0)
					tiffWrite(page, next, dir + shift, 4, le);
			}
			using (FileStream fs = File.Open(fileName, FileMode.Create))
			{
				fs.Write(file, 0, file.Length);
				// Pads one byte when shift exceeds the file length. The page's own 8-byte header
				// is written too, but no link points to it.
				fs.SetLength(shift);
				fs.Seek(shift, SeekOrigin.Begin);
				fs.Write(page, 0, page.Length);
			}
		}
		
		/// <summary>
		/// Reads len bytes at pos as an unsigned number in the given byte order: bytes 01 02 give
		/// 0x0201 (513) little-endian and 0x0102 (258) big-endian.
		/// </summary>
		private static uint tiffRead(byte[] data, uint pos, int len, bool le)
		{
			uint value = 0;
			for (int i = 0; i < len; i++)
				value |= (uint)data[pos + (le ? i : len - 1 - i)] << (8 * i);
			return value;
		}
		
		/// <summary>
		/// Inverse of tiffRead: stores the low len bytes of value at pos and drops any higher bits.
		/// </summary>
		private static void tiffWrite(byte[] data, uint pos, uint value, int len, bool le)
		{
			for (int i = 0; i < len; i++)
				data[pos + (le ? i : len - 1 - i)] = (byte)(value >> (8 * i));
		}
		
		
	} 
}
