/*
 * Adds a Near IR filter to the host plugin framework: a parameters panel whose three track bars
 * give Glow, Radius and Shadow, a check of those values, and an Execute that applies them to an
 * image. GetParametersPanel must run first, because GetParameters and SetParametersPanelValue read
 * and write the panel's controls through the parametersPanel field. Execute turns the picture into
 * a weighted grey, blurs a copy with a separable Gaussian, screen-blends the blur back at the Glow
 * rate and then darkens by the Shadow amount, all on locked 24bpp pixel buffers.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Plugin;

namespace NearIR
{
	public class NIRPlugin: Plugin.Plugin
	{
		/// <summary>
		/// Assigned only in GetParametersPanel; before that call, GetParameters and
		/// SetParametersPanelValue dereference null.
		/// </summary>
		private ParametersPanel parametersPanel;

		public NIRPlugin()
		{
		}
		
		/// <summary>
		/// Exact float equality, so only a version equal to the literal 1.33f is accepted, matching
		/// the string from GetAcceptedProgramVersion.
		/// </summary>
		public override bool isAcceptProgramVersion(float version){
			if(version == 1.33f){
				return true;
			}else{
				return false;
			}
		}
		public override string GetAcceptedProgramVersion(){
			return "1.33";
		}
		
		public override Parameter[] GetParameters(){
			Parameter[] parameters = new Parameter[3];
			parameters[0] = new Parameter(typeof(int), "Glow", parametersPanel.trackBar1.Value);
			// Radius follows an exponential scale of the track bar: 332 gives 2^0 = 1.0, and 0
			// gives 2^-3.32, about 0.1, the lower bound CheckParameters enforces.
			parameters[1] = new Parameter(typeof(double), "Radius", Math.Round(Math.Pow(2.0,(parametersPanel.trackBar2.Value/100f)-3.32),1));
			parameters[2] = new Parameter(typeof(int), "Shadow", parametersPanel.trackBar3.Value);
			return parameters;
		}
		/// <summary>
		/// A null array is reported as a count of zero. Each value is then range-checked in order
		/// (Glow 0–100, Radius 0.1–250, Shadow 0–128), and the first failure sets Message.
		/// </summary>
		public override bool CheckParameters(Parameter[] parameters, out string Message){
			if(parameters==null){
				Message = "Invalid parameter counts (0 instead of 3)";
				return false;
			}
			if(parameters.Length !=3){
				Message = "Invalid parameter counts (" + parameters.Length + " instead of 3)";
				return false;
			}
			int amount = (int)parameters[0].GetValue();
			if(amount < 0 || amount > 100){
				Message = "Glow must be between 0 and 100";
				return false;
			}
			double radius = (double)parameters[1].GetValue();
			if(radius < 0.1 || radius > 250){
				Message = "Radius must be between 0.1 and 250";
				return false;
			}
			int shadow = (int)parameters[2].GetValue();
			if(shadow < 0 || shadow > 128){
				Message = "Shadow must be between 0 and 128";
				return false;
			}
			Message = "OK";
			return true;
		}
		public override string GetName(){
			return "Near IR";
		}

		public override string GetDescription(){
			return "Simulate the Near Infrared Photo Graphy by applying a set of digital image processings";
		}

		public override UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
		{
			string previewImg=null;
			if(selectedImg.Count>0){
				previewImg = selectedImg[0];
			}else if(imgList.Count>0){
				previewImg = imgList[0];
			}
			parametersPanel = new ParametersPanel(_parameterOKMethod, _parameterErrorMethod, this, previewImg);
			return parametersPanel;
		}
		
		public override void SetParametersPanelValue(Parameter[] parameters){
			parametersPanel.trackBar1.Value = (int)parameters[0].GetValue();
			parametersPanel.lblAmount.Text = parametersPanel.trackBar1.Value.ToString();
			// Inverts the mapping in GetParameters, with log2 plus 3.32 scaled by 100 and
			// truncated: a radius of 1.0 gives 332.
			double d = Math.Log((double)parameters[1].GetValue(),2.0) +3.32;
			parametersPanel.trackBar2.Value = (int)(d*100.0);
			// The label shows the radius rounded to one decimal, while the track bar keeps its own
			// truncated position.
			parametersPanel.lblRadius.Text = Math.Round((double)parameters[1].GetValue(),1).ToString();
			parametersPanel.trackBar3.Value = (int)parameters[2].GetValue();
			parametersPanel.lblShadow.Text = parametersPanel.trackBar3.Value.ToString();
		}

		public override string ToString()
		{
			return GetName();
		}
		
		public override bool Execute(Image img, FileInfo fi, Parameter[] parameters, out Image modifiedImage, out string Message)
		{
			Message = "OK";
			// Glow becomes a 0–1 blend weight, so Glow 40 gives 0.4.
			float percentage = (float)((int)parameters[0].GetValue()/100.0);
			double radius = (double)parameters[1].GetValue();
			modifiedImage = new Bitmap(img.Width,img.Height);
			
			Bitmap workImage = new Bitmap(img.Width,img.Height);

			// All three bitmaps have the same size and 24bpp format, so their strides match. That
			// lets one scanline offset address the same pixel in each buffer.
			BitmapData modifiedImageData = ((Bitmap)modifiedImage).LockBits(new Rectangle(0, 0, modifiedImage.Width, modifiedImage.Height),
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			BitmapData orgImageData = ((Bitmap)img).LockBits(new Rectangle(0, 0, modifiedImage.Width, modifiedImage.Height),
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
			BitmapData workImageData = workImage.LockBits(new Rectangle(0, 0, modifiedImage.Width, modifiedImage.Height),
					ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

			double grey = 0;
			
			unsafe
			{
				byte * modifiedImagePixel = (byte *)(void *)modifiedImageData.Scan0;
				byte * orgImagePix = (byte *) (void *)orgImageData.Scan0;
				byte * workImagePixel = (byte *) (void *)workImageData.Scan0;

				int scanline;
				int pR;
				int pG;
				int pB;

				// Step1 : Get saturation and then convert the image to monochromatic
				
				for(int x=0;x< img.Width;x++){
					for(int y=0;y< img.Height;y++){
						// Bytes are stored blue, green, red, so offset +2 is red and offset 0 is
						// blue.
						scanline = x*3 + y*orgImageData.Stride;
						pR = orgImagePix[scanline+2];
						pG = orgImagePix[scanline+1];
						pB = orgImagePix[scanline  ];

						// Green counts most and blue subtracts. R=G=B=100 gives (80+300-60)/3 ≈
						// 106.7, stored as 106. The result is clamped before the byte cast so it
						// cannot wrap.
						grey = ((pR * 0.8f + 3 * pG -0.6f*pB) / 3f);
						if(grey<0){
							grey = 0;
						}else if(grey>255){
							grey=255;
						}
						modifiedImagePixel[scanline+2] = (byte)grey;
						modifiedImagePixel[scanline+1] = (byte)grey;
						modifiedImagePixel[scanline  ] = (byte)grey;
					}
				}
				// Step2 : Blur effect
				// Define Standard Normal Distribution (SND) in horizontal direction
				int arraySize = (int)Math.Ceiling(2*radius)+1;
				double[] filter = new double[arraySize];
				double kernelSum = 0;

				for(int f=0; f<arraySize;f++){
					double fMean = (arraySize-1)/2.0;
					// Gaussian with the radius as its width. The leading factor cancels, because
					// every output is divided by the sum of the weights it used.
					filter[f] = 1.0/Math.Sqrt(2.0*Math.PI*radius) *
						Math.Pow(Math.E, -((fMean-f)*(fMean-f))/(2*radius*radius));
					kernelSum += filter[f];
				}
				double blurR = 0;
				double blurG = 0;
	            double blurB = 0;
	            double skipped = 0;
	            
	            // The horizontal pass reads the grey pixels from modifiedImage and writes into
	            // workImage, leaving the grey copy intact for the blend in Step 3.
	            for(int wX=0; wX< modifiedImage.Width;wX++){
	            	for(int wY=0; wY< modifiedImage.Height;wY++){
	            		blurR = 0;
	            		blurG = 0;
		                blurB = 0;
		                skipped = 0;
	            		for(int f=0; f<arraySize;f++){
	            			// The window starts (size-1)>>1 taps left of the pixel. For an even
	            			// size such as 2 that is 0, so the taps fall on the pixel and the one
	            			// to its right.
	            			int x = wX - ((arraySize-1) >> 1) + f;
	            			if(x<0 || x>=modifiedImage.Width){
	            				skipped += filter[f];
	            				continue;
	            			}
	            			scanline = x*3 + modifiedImageData.Stride * wY;
	            			pR = modifiedImagePixel[scanline+2];
							pG = modifiedImagePixel[scanline+1];
							pB = modifiedImagePixel[scanline  ];
	            			blurR += pR * filter[f];
		                    blurG += pG * filter[f];
		                    blurB += pB * filter[f];
	            		}
	            		scanline = wX*3 + workImageData.Stride * wY;
	            		// Dividing by the weights of the taps used normalises them, so taps skipped
	            		// at the image border do not darken border pixels.
	            		workImagePixel[scanline+2] = (byte)(blurR/(kernelSum-skipped));
	            		workImagePixel[scanline+1] = (byte)(blurG/(kernelSum-skipped));
	            		workImagePixel[scanline  ] = (byte)(blurB/(kernelSum-skipped));
	            	}
	            }
				double blurR2 = 0;
				double blurG2 = 0;
	            double blurB2 = 0;
	            // The vertical pass reads a copy of the horizontal result, so the rows it has
	            // already written do not feed the rows below them.
	            byte[] workImageCopy = new byte[workImageData.Stride * modifiedImage.Height];
	            System.Runtime.InteropServices.Marshal.Copy(workImageData.Scan0, workImageCopy, 0, workImageCopy.Length);
	            // The vertical pass uses the same kernel and border handling, reading columns from
	            // the copy and writing back into workImage.
	            for(int wX=0; wX< modifiedImage.Width;wX++){
	            	for(int wY=0; wY< modifiedImage.Height;wY++){
	            		blurR2 = 0;
	            		blurG2 = 0;
		                blurB2 = 0;
		                skipped = 0;
	            		for(int f=0; f<arraySize;f++){
	            			int y = wY - ((arraySize-1) >> 1) + f;
	            			if(y<0 || y>=modifiedImage.Height){
	            				skipped += filter[f];
	            				continue;
	            			}
	            			scanline = wX*3 + workImageData.Stride * y;
	            			pR = workImageCopy[scanline+2];
							pG = workImageCopy[scanline+1];
							pB = workImageCopy[scanline  ];
	            			blurR2 += pR * filter[f];
		                    blurG2 += pG * filter[f];
		                    blurB2 += pB * filter[f];
	            		}
	            		scanline = wX*3 + workImageData.Stride * wY;
	            		workImagePixel[scanline+2] = (byte)(blurR2/(kernelSum-skipped));
	            		workImagePixel[scanline+1] = (byte)(blurG2/(kernelSum-skipped));
	            		workImagePixel[scanline  ] = (byte)(blurB2/(kernelSum-skipped));
	            	}
	            }
	   
	            // Step3 : Add blur image with original image at the rate passed by parameter.
				int shadow=(int)parameters[2].GetValue();
				
				// Each channel holds the same grey, so only the blue byte is blended. It is then
				// copied to all three channels.
				for(int sX=0;sX< img.Width;sX++){
					for(int sY=0;sY< img.Height;sY++){
						scanline = sX*3 + sY*modifiedImageData.Stride;
						// This is a screen blend of the grey m with the blur w scaled by
						// percentage, p: m + p·w − m·p·w/255. For m=100, w=200, p=0.5 it gives
						// about 160.8, stored as 160, and it cannot exceed 255.
						modifiedImagePixel[scanline  ]=(byte)((255f-percentage*workImagePixel[scanline  ])/255f*modifiedImagePixel[scanline  ]+percentage*workImagePixel[scanline  ]);
						
						// Darkens in proportion to how far the pixel is from white. For m=160 and
						// shadow=64, 95/191·64 ≈ 31.8, giving 128. Shadow 0 leaves the pixel
						// unchanged, and the 128 cap keeps the divisor positive.
						int rScrRlt = (int)(modifiedImagePixel[scanline  ] - ((255f- modifiedImagePixel[scanline  ])/(255f-shadow)*shadow));
						if(rScrRlt <0){
							rScrRlt = 0;
						}
						
						modifiedImagePixel[scanline+1]=(byte)rScrRlt;
						modifiedImagePixel[scanline+2]=(byte)rScrRlt;
						modifiedImagePixel[scanline  ]=(byte)rScrRlt;
					}
				}
				
			}
			((Bitmap)modifiedImage).UnlockBits(modifiedImageData);
			((Bitmap)img).UnlockBits(orgImageData);
			workImage.UnlockBits(workImageData);
			// Only the intermediate bitmap is disposed; modifiedImage is returned to the caller,
			// which then owns it.
			workImage.Dispose();
			
			// Returns true with Message "OK" on every call; nothing in this method reports
			// failure.
			return true;
		}
	}
}
