/*
 * Implements unsharp-mask sharpening as a plugin: it states its name and accepted host version,
 * builds a ParametersPanel, checks and transfers Amount, Radius and Threshold, and runs the
 * filter. Execute clones the image and blurs the clone with a separable Gaussian. It then pushes
 * each channel away from its blurred value by Amount percent wherever the difference reaches
 * Threshold. The panel field is set only by GetParametersPanel, so GetParameters and
 * SetParametersPanelValue need that call first. Parameters are positional: Amount, Radius,
 * Threshold.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace UnsharpMask
{
    public class USMPlugin : Plugin.Plugin
    {
        private ParametersPanel parametersPanel;

        /// <summary>
        /// Only the exact float 1.33 is accepted, so any higher or lower version returns false.
        /// </summary>
        public override bool isAcceptProgramVersion(float version)
        {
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
            return new Plugin.Parameter[]{
            new Plugin.Parameter(typeof(double), "Amount", (double)this.parametersPanel.trackBar1.Value),
            new Plugin.Parameter(typeof(double), "Radius", Math.Round(Math.Pow(2, ((float)this.parametersPanel.trackBar2.Value / (float)100) - 3.32), 1)),
            new Plugin.Parameter(typeof(double), "Threshold", (double)this.parametersPanel.trackBar3.Value)
            };
        }

        /// <summary>
        /// A null array reports a count of 0. Each value is unboxed straight to double, so a
        /// parameter holding another type throws instead of returning false. Checks stop at the
        /// first failure, in the order Amount, Radius, Threshold.
        /// </summary>
        public override bool CheckParameters(Plugin.Parameter[] parameters, out string Message)
        {
            if (parameters == null)
            {
                Message = "Invalid parameter counts (0 instead of 3)";
                return false;
            }
            else if (parameters.Length != 3)
            {
                Message = "Invalid parameter counts (" + parameters.Length.ToString() + " instead of 3)";
                return false;
            }
            double amount = (double)parameters[0].GetValue();
            if (amount < 0 || amount > 500)
            {
                Message = "Amount must be between 0 and 500";
                return false;
            }
            double radius = (double)parameters[1].GetValue();
            if (radius < 0.1 || radius > 250)
            {
                Message = "Radius must be between 0.1 and 250";
                return false;
            }
            double threshold = (double)parameters[2].GetValue();
            if (threshold < 0 || threshold > 255)
            {
                Message = "Threshold must be between 0 and 255";
                return false;
            }

            Message = "OK";
            return true;
        }

        public override string GetName()
        {
            return "Unsharp Mask";
        }

        public override string GetDescription()
        {
            return "Sharpen your image using unsharp mask technic";
        }

        public override UserControl GetParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
        {
            parametersPanel = new ParametersPanel(_parameterOKMethod, _parameterErrorMethod, this);
            return parametersPanel;
        }

        public override void SetParametersPanelValue(Plugin.Parameter[] parameters)
        {
            // The TrackBar.Value setter throws when given a value outside that bar's
            // Minimum..Maximum.
            this.parametersPanel.trackBar1.Value = (int)(double)parameters[0].GetValue();
            this.parametersPanel.lblAmount.Text = this.parametersPanel.trackBar1.Value.ToString();
            // Inverts the panel's radius mapping as 100·(log2 r + 3.32), truncated toward zero. A
            // radius of 1 gives 332. A radius of 0.1 gives about −0.19, which truncates to 0. The
            // label shows the given radius rounded, not a value recomputed from the slider.
            this.parametersPanel.trackBar2.Value = (int)((Math.Log((double)parameters[1].GetValue(), 2) + 3.32) * 100);
            this.parametersPanel.lblRadius.Text = (Math.Round((double)parameters[1].GetValue(), 1)).ToString();
            this.parametersPanel.trackBar3.Value = (int)(double)parameters[2].GetValue();
            this.parametersPanel.lblThreshold.Text = this.parametersPanel.trackBar3.Value.ToString();
        }

        public override string ToString()
        {
            return GetName();
        }

        /// <summary>
        /// Reads the three values by position without calling CheckParameters. Only the upper
        /// bounds of radius and threshold are clamped here.
        /// </summary>
        public override bool Execute(Image img, FileInfo fi, Plugin.Parameter[] parameters, out Image modifiedImage, out string Message)
        {
            Message = "OK";
            double amount = (double)parameters[0].GetValue();
            double radius = (double)parameters[1].GetValue();
            double threshold = (double)parameters[2].GetValue();

            if (radius > 250)
                radius = 250;
            if (threshold > 255)
                threshold = 255;

            // A zero radius returns the input image itself, not a copy, which is why the panel
            // compares references before it disposes its last preview.
            if (radius == 0) {
                modifiedImage = img;
                return true;
            }

            // The clone is cast to Bitmap below, so img must be a Bitmap. Every lock uses 24bpp
            // RGB, whose bytes run blue, green, red; hence the +2 offset for red and +0 for blue.
            modifiedImage = (Image)img.Clone();
            int width = modifiedImage.Width;
            int height = modifiedImage.Height;
            Bitmap blurImg = new Bitmap(width, height);

            //Gauss blur
            int wh = (int)Math.Ceiling(2 * radius) + 1; //kernel的大小
            // The exponent divides by 2·radius², so radius acts as the standard deviation. Radius
            // 0.1 gives wh = 2 and radius 2.5 gives 6; when wh is even, the centre falls between
            // two taps. For radius 1, wh = 3 and the raw weights are proportional to e^−0.5, 1,
            // e^−0.5. Divided by their sum, these become about 0.274, 0.452, 0.274, and the
            // leading constant cancels.
            double[] guass = new double[wh];
            // factor sums the weights. Dividing each pass's total by it, less the weights of the
            // taps outside the image, scales the taps used to a weight of 1.
            double factor = 0;
            for (int i = 0; i < wh; i++)
            {
                double expoC = (((double)wh - 1) / 2);//高斯分布函数中的期望
                guass[i] = 1 / Math.Sqrt(2 * Math.PI * radius) * Math.Pow(Math.E, (-(expoC - (double)i) * (expoC - (double)i)) / (2 * radius * radius));
                factor += guass[i];      
            }
            BitmapData sourceData = ((Bitmap)modifiedImage).LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            BitmapData destData = blurImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            Bitmap tempImg = new Bitmap(width, height);
            BitmapData tempData = tempImg.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            double R = 0;
            double G = 0;
            double B = 0;
            double skipped = 0;
            unsafe
            {
                byte* sourcePtr = (byte*)sourceData.Scan0;
                byte* destPtr = (byte*)destData.Scan0;
                byte* tempPtr = (byte*)tempData.Scan0;
                int position;
                //水平模糊
                for (int x = 0; x < width; x++)
                {
                    // The horizontal pass reads the clone and writes blurImg. The vertical pass
                    // then reads blurImg and writes tempImg, so the clone stays unblurred for the
                    // sharpening step.
                    for (int y = 0; y < height; y++)
                    {
                        R = 0;
                        G = 0;
                        B = 0;
                        skipped = 0;
                        for (int j = 0; j < wh; j++)
                        {
                            // Taps start (wh − 1) / 2 left of x, so wh = 4 covers x − 1 to x + 2.
                            // Taps falling outside the row are skipped and their weights noted.
                            int pos = x - ((wh - 1) >> 1) + j;
                            if (pos >= 0 && pos < width)//列坐标的取值必须在[0,widht]之间
                            {
                                position = pos * 3 + (sourceData.Stride * y);
                                double r = (double)sourcePtr[position + 2];
                                double g = (double)sourcePtr[position + 1];
                                double b = (double)sourcePtr[position];
                                R = R + r * guass[j];
                                G = G + g * guass[j];
                                B = B + b * guass[j];
                            }
                            else
                                skipped += guass[j];

                        }
                        position = x * 3 + (destData.Stride * y);
                        // Divides by the summed weights of only the taps inside the row. For
                        // radius 1 at x = 0, the left tap (about 0.274 of the total) is skipped,
                        // and the two remaining weights are rescaled to sum to 1, so edges are not
                        // darkened. The byte cast truncates the fraction.
                        destPtr[position + 2] = (byte)(R / (factor - skipped));
                        destPtr[position + 1] = (byte)(G / (factor - skipped));
                        destPtr[position] = (byte)(B / (factor - skipped));
                    }
                }
                //垂直模糊
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        R = 0;
                        G = 0;
                        B = 0;
                        skipped = 0;
                        for (int i = 0; i < wh; i++)
                        {
                            // Uses the same tap layout as the horizontal pass, but along the
                            // column, reading the horizontally blurred pixels in blurImg.
                            int pos = y - ((wh - 1) >> 1) + i;
                            if (pos >= 0 && pos < height)//行坐标的取值必须在[0,height]之间
                            {
                                position = x * 3 + destData.Stride * pos;
                                double r = (double)destPtr[position + 2];
                                double g = (double)destPtr[position + 1];
                                double b = (double)destPtr[position];
                                R = R + r * guass[i];
                                G = G + g * guass[i];
                                B = B + b * guass[i];

                            }
                            else
                                skipped += guass[i];

                        }
                        position = x * 3 + tempData.Stride * y;
                        tempPtr[position + 2] = (byte)(R / (factor - skipped));
                        tempPtr[position + 1] = (byte)(G / (factor - skipped));
                        tempPtr[position] = (byte)(B / (factor - skipped));
                    }
                }
            }
            // blurImg is needed only between the two passes, so it is freed here. sourceData and
            // tempData stay locked for the sharpening loop.
            blurImg.UnlockBits(destData);
            blurImg.Dispose();

            unsafe
            {
                byte* sourcePtr = (byte*)sourceData.Scan0;
                byte* tempPtr = (byte*)tempData.Scan0;
                // tempImg and the clone share width, height and pixel format, so one pointer
                // offset walks both in step, pixel by pixel, stepping over each row's padding.
                for (int i = 0; i < height * width; i++)
                {
                    int rSrc = sourcePtr[2];
                    int gSrc = sourcePtr[1];
                    int bSrc = sourcePtr[0];
                    int rTmp = tempPtr[2];
                    int gTmp = tempPtr[1];
                    int bTmp = tempPtr[0];
                    // For each channel, new = src + amount/100·(src − blur) when |src − blur| ≥
                    // threshold; otherwise src is kept. Example: src 120, blur 100 and amount 50
                    // give 130, but with threshold 25 the difference of 20 is too small and 120
                    // stays. Each channel is tested on its own. The (int) cast truncates toward
                    // zero, so −2.7 becomes −2.
                    int newRSrc = (int)((amount / 100 * (rSrc - rTmp)) * (Math.Abs(rSrc - rTmp) >= threshold ? 1 : 0)) + rSrc;
                    int newGSrc = (int)((amount / 100 * (gSrc - gTmp)) * (Math.Abs(gSrc - gTmp) >= threshold ? 1 : 0)) + gSrc;
                    int newBSrc = (int)((amount / 100 * (bSrc - bTmp)) * (Math.Abs(bSrc - bTmp) >= threshold ? 1 : 0)) + bSrc;

                    // Clamps to the byte range. For example, src 250, blur 200 and amount 100 give
                    // 300, which is stored as 255.
                    if (newRSrc < 0)
                        newRSrc = 0;
                    if (newRSrc > 255)
                        newRSrc = 255;
                    if (newGSrc < 0)
                        newGSrc = 0;
                    if (newGSrc > 255)
                        newGSrc = 255;
                    if (newBSrc < 0)
                        newBSrc = 0;
                    if (newBSrc > 255)
                        newBSrc = 255;

                    if ((rSrc != newRSrc) || (gSrc != newGSrc) || (bSrc != newBSrc))
                    {
                        sourcePtr[0] = (byte)newBSrc;
                        sourcePtr[1] = (byte)newGSrc;
                        sourcePtr[2] = (byte)newRSrc;
                    }
                    sourcePtr = sourcePtr + 3;
                    tempPtr = tempPtr + 3;
                    if ((i + 1) % width == 0)
                    {
                        sourcePtr = sourcePtr + sourceData.Stride - width * 3;
                        tempPtr = tempPtr + tempData.Stride - width * 3;
                    }
                }
            }
            ((Bitmap)modifiedImage).UnlockBits(sourceData);
            // Unlocking the clone just before this writes its edited pixels back, so modifiedImage
            // now carries the sharpened result.
            tempImg.UnlockBits(tempData);
            tempImg.Dispose();

            return true;

        }

        /// <summary>
        /// Applies a filterWidth×filterHeight kernel in place; each channel becomes
        /// factor·Σ(pixel·mask) + bias, clamped to 0..255. mask is indexed [column, row].
        /// Neighbours past an edge wrap to the opposite side, so at x = 0 a width-3 filter's left
        /// tap reads column width − 1.
        /// </summary>
        public unsafe void convolution(Bitmap img, double[,] mask, double factor, double bias, int filterWidth, int filterHeight)
        {
            int width = img.Width;
            int height = img.Height;
            int position;
            // Results are collected here and copied back only after every pixel is computed, so
            // all sums read unfiltered pixels.
            Color[,] buffer = new Color[img.Width, img.Height];
            BitmapData sourceData = img.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            byte* sourcePtr = (byte*)sourceData.Scan0;

            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    double red = 0, green = 0, blue = 0;
                    for (int j = 0; j < filterWidth; ++j)
                    {
                        for (int i = 0; i < filterHeight; ++i)
                        {
                            int posX = (x - filterWidth / 2 + j + width) % width;
                            int posY = (y - filterHeight / 2 + i + height) % height;
                            position = posY * sourceData.Stride + 3 * posX;
                            red += (double)sourcePtr[position + 2] * mask[j, i];
                            green += (double)sourcePtr[position + 1] * mask[j, i];
                            blue += (double)sourcePtr[position] * mask[j, i];
                        }
                        // These are recomputed after each mask column j. The value left in buffer
                        // comes from the last j, which includes the full sum.
                        int r = Math.Min(Math.Max((int)(factor * red + bias), 0), 255);
                        int g = Math.Min(Math.Max((int)(factor * green + bias), 0), 255);
                        int b = Math.Min(Math.Max((int)(factor * blue + bias), 0), 255);

                        buffer[x, y] = Color.FromArgb(r, g, b);
                    }
                }
            }
            for (int x = 0; x < width; ++x)
            {
                for (int y = 0; y < height; ++y)
                {
                    position = y * sourceData.Stride + 3 * x;
                    sourcePtr[position + 2] = buffer[x, y].R;
                    sourcePtr[position + 1] = buffer[x, y].G;
                    sourcePtr[position] = buffer[x, y].B;
                }
            }
            img.UnlockBits(sourceData);
        }
    }


}
