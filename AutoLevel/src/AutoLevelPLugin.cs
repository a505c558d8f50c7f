/*
 * Implements an image filter plugin that stretches the brightness range of a picture. Execute
 * clones the input and locks it as 24-bit RGB, then makes one pass that counts how many pixels
 * fall on each of 256 brightness levels. It finds the lowest and highest occupied levels and pulls
 * both halfway toward the ends of the scale. A second pass converts each pixel to hue, saturation
 * and brightness, remaps brightness linearly from the widened range onto 0..1, and clamps it. It
 * then rebuilds RGB through colorFromHSL and hueToChannel and writes the result back in place. The
 * plugin declares no parameters and reports its settings as ready as soon as its panel is
 * requested.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using Plugin;

namespace AutoLevel
{
    public class AutoLevelPLugin : Plugin.Plugin
    {
        /// <summary>
        /// Accepts a host version equal to 1.33 and rejects every other value;
        /// GetAcceptedProgramVersion returns the matching text.
        /// </summary>
        public override bool isAcceptProgramVersion(float version)
        {
            if (version == 1.33f)
                return true;
            else
                return false;
        }

        public override string GetAcceptedProgramVersion()
        {
            return "1.33";
        }

        /// <summary>
        /// Returning null gives the host no parameter list; Execute never reads its parameters
        /// argument.
        /// </summary>
        public override Parameter[] GetParameters()
        {
            return null;
        }

        /// <summary>
        /// Any parameter array, including null, passes with the message OK, since the filter has no
        /// settings to check.
        /// </summary>
        public override bool CheckParameters(Parameter[] parameters, out string Message)
        {
            Message = "OK";
            return true;
        }

        public override string GetName()
        {
            return "Auto Level";
        }

        public override string GetDescription()
        {
            return "Enhance image by applying auto level. This is implemented by adjusting brightness Histogram of your image. You may find this a little bit slow on large image";
        }

        /// <summary>
        /// Calls the OK callback straight away to tell the host there is nothing to set, and
        /// returns null instead of a panel.
        /// </summary>
        public override UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
        {
            _parameterOKMethod();
            return null;
        }

        public override void SetParametersPanelValue(Parameter[] parameters)
        {
        }

        public override string ToString()
        {
            return GetName();
        }

        public override bool Execute(Image img, FileInfo fi, Parameter[] parameters, out Image modifiedImage, out string Message)
        {
            Message = "OK";
            // One counter per brightness level 0..255; long keeps the counts of very large images
            // from overflowing.
            long[] AccumBrightness = new long[256];
            // Work is done on a clone so the caller's image is left as it was; the casts to Bitmap
            // below assume the clone is a Bitmap.
            modifiedImage = (Image)img.Clone();

            unsafe //performance critical, so we use unsafe memory mapping
            {
                // Locking as Format24bppRgb gives three bytes per pixel in blue, green, red order,
                // which is why reads and writes use offsets 2, 1 and 0 for R, G and B. UnlockBits
                // must run before the image is used again.
                BitmapData bitmapData = ((Bitmap)modifiedImage).LockBits(new Rectangle(0, 0, modifiedImage.Width, modifiedImage.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                int BytesPerPixel = 3; //3 bytes per pixel (RGB), since Format24bppRgb

                //build histogram from brightness
                for (int y = 0; y < bitmapData.Height; y++) //for each row
                {
                    // Stride, not Width times 3, is the byte distance between rows, because rows
                    // may be padded.
                    byte* row = (byte*)((long)bitmapData.Scan0 + ((long)y * (long)bitmapData.Stride));
                    for (int x = 0; x < bitmapData.Width; x++) //for each column
                    {
                        Color clr = Color.FromArgb(255, row[x * BytesPerPixel + 2], row[x * BytesPerPixel + 1], row[x * BytesPerPixel + 0]);
                        // GetBrightness returns 0..1, so scaling by 255 and truncating picks a bin
                        // from 0 to 255; for example 0.5 lands in bin 127.
                        AccumBrightness[(int)(clr.GetBrightness() * 255)]++;
                    }
                }

                //find start and end of brightness in histogram
                int low = 0;
                int high = 255;
                // Scans upward for the first nonempty bin; if the image has no pixels, low stays 0
                // and high stays 255.
                for (int i = 0; i <= 255; i++)
                {
                    if (AccumBrightness[i] != 0)
                    {
                        low = i;
                        break;
                    }
                }
                for (int i = 255; i >= 0; i--)
                {
                    if (AccumBrightness[i] != 0)
                    {
                        high = i;
                        break;
                    }
                }

                //Compress histogram so image don't over enhanced
                low = low - (int)(low * 0.5);
                // Widening example: a first nonzero level of 20 becomes 20 - 10 = 10, and a last
                // nonzero level of 200 becomes 200 + 27 = 227.
                high = high + (int)((255 - high) * 0.5);

                //apply auto-level filter
                for (int y = 0; y < bitmapData.Height; y++) //for each row
                {
                    byte* row = (byte*)((long)bitmapData.Scan0 + ((long)y * (long)bitmapData.Stride));
                    for (int x = 0; x < bitmapData.Width; x++) //for each column
                    {
                        Color clr = Color.Black;

                        clr = Color.FromArgb(255, row[x * BytesPerPixel + 2], row[x * BytesPerPixel + 1], row[x * BytesPerPixel + 0]);
                        float hue = clr.GetHue();
                        float saturation = clr.GetSaturation();
                        float brightness = clr.GetBrightness() * 255; //convert brightness to 256 base color

                        //auto ajust brightness [np = (n-low)*255/(high-low)]
                        brightness = (brightness - low) * 255 / (high - low);
                        // With low 10 and high 227, a brightness of 118.5 maps to (118.5 - 10) *
                        // 255 / 217 = 127.5, and dividing by 255 gives 0.5.
                        brightness = brightness / 255; //convert 256 base color to 1

                        //make sure correct HSL value
                        if (brightness <= 0.0f)
                            brightness = 0;
                        else if (brightness >= 1.0f)
                            brightness = 1;

                        // GetHue returns degrees from 0 to 360, so dividing by 360 gives the 0..1
                        // hue that colorFromHSL expects.
                        Color temp = colorFromHSL(hue / 360.0f, saturation, brightness); //convert HSL to RGB

                        //write auto-leveled colors into image
                        row[x * BytesPerPixel + 2] = temp.R;
                        row[x * BytesPerPixel + 1] = temp.G;
                        row[x * BytesPerPixel + 0] = temp.B;
                    }
                }
                ((Bitmap)modifiedImage).UnlockBits(bitmapData);
            }

            // Reports success with the message OK that was set at the start.
            return true;
        }

        /// <summary>
        /// Convert HSL to RGB
        /// Source from http://www.easyrgb.com/math.html
        /// </summary>
        /// <param name="H">Hue</param>
        /// <param name="S">Saturation</param>
        /// <param name="L">Brightness</param>
        /// <returns></returns>
        public Color colorFromHSL(float H, float S, float L)
        {
            // Zero saturation means a grey, so all three channels take L scaled to 0..255; the
            // shifts pack alpha 255 and R, G, B into one ARGB integer.
            if (S == 0)
            {
                return Color.FromArgb(255 << 24 | (int)(L * 255) << 16 | (int)(L * 255) << 8 | (int)(L * 255));
            }
            else
            {
                float lower, upper, C1, C2;
                // upper and lower are the largest and smallest channel levels for this lightness
                // and saturation; for L 0.5 and S 1, upper is 1 and lower is 0.
                if (L < 0.5)
                    upper = L * (1 + S);
                else
                    upper = (L + S) - (L * S);
                lower = 2 * L - upper;
                // Red, green and blue sample the hue a third of a turn apart, and the checks below
                // wrap each offset back into 0..1.
                C1 = H + 1.0f / 3.0f;
                C2 = H;
                float C3 = H - 1.0f / 3.0f;
                if (C1 < 0)
                    C1++;
                if (C2 < 0)
                    C2++;
                if (C3 < 0)
                    C3++;
                if (C1 > 1)
                    C1--;
                if (C2 > 1)
                    C2--;
                if (C3 > 1)
                    C3--;
                C1 = hueToChannel(C1, upper, lower) * 255;
                C2 = hueToChannel(C2, upper, lower) * 255;
                C3 = hueToChannel(C3, upper, lower) * 255;
                return Color.FromArgb(255 << 24 | (int)C1 << 16 | (int)C2 << 8 | (int)C3);
            }
        }

        /// <summary>
        /// Returns a channel level between lower and upper for a hue position in 0..1. The level
        /// rises linearly over the first sixth, stays at upper until one half, falls until two
        /// thirds, and sits at lower after that. For example, hue 0.1 gives lower + (upper - lower)
        /// * 0.6, and hue 0.75 gives lower.
        /// </summary>
        public float hueToChannel(float hue, float upper, float lower)
        {
            float result = hue;
            if ((6 * result) < 1)
                result = (lower + ((upper - lower) * 6 * result));
            else if ((2 * result) < 1)
                result = upper;
            else if ((3 * result) < 2)
                result = (lower + (upper - lower) * (0.6666667f - result) * 6);
            else
                result = lower;
            return result;
        }
    }
}
