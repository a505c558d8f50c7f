/*
 * Adds an image watermark to a picture through the host program's plugin interface. The panel's
 * controls feed an eight-entry parameter array (path, opacity, rotation, position, resize flag,
 * resize percent, X offset, Y offset). CheckParameters validates that array, Execute consumes it,
 * and SetParametersPanelValue writes it back into the panel. GetParametersPanel must run before
 * GetParameters or SetParametersPanelValue, because both use the panel field it creates. Execute
 * loads the watermark, can scale it relative to the target, clears near-black pixels, then draws
 * it with opacity and rotation at a named anchor or tiled across the image.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Plugin;

namespace ImageWatermark
{
    public class ImageWatermarkPlugin : Plugin.Plugin
    {
        /// <summary>
        /// Set by GetParametersPanel and null until then, so GetParameters and
        /// SetParametersPanelValue depend on that call having happened first.
        /// </summary>
        private ParametersPanel parametersPanel;
        #region Common Plugin Properties
        /// <summary>
        /// Only an exact float match with 1.33f is accepted; any other value, such as 1.3 or 1.34,
        /// returns false.
        /// </summary>
        public override bool isAcceptProgramVersion(float version)
        {
            //This plugin will only work on PBH2 v1.33
            if (version == 1.33f)
                return true;
            else
                return false;
        }

        public override string GetAcceptedProgramVersion()
        {
            return "1.33";
        }

        public override Plugin.Parameter[] GetParameters()
        {
            // This index order is the contract shared with CheckParameters,
            // SetParametersPanelValue and Execute, which all read entries by position rather than
            // by name.
            Parameter[] parameterArray = new Parameter[8];
            parameterArray[0] = new Parameter(typeof(string), "Image Location", parametersPanel.getWatermarkPath());
            parameterArray[1] = new Parameter(typeof(int), "Opacity", parametersPanel.getOpacity());
            parameterArray[2] = new Parameter(typeof(int), "Rotation", parametersPanel.getRotation());
            parameterArray[3] = new Parameter(typeof(string), "Position", parametersPanel.getPosition());
            parameterArray[4] = new Parameter(typeof(bool), "Resize Watermark", parametersPanel.getIsResize());
            parameterArray[5] = new Parameter(typeof(int), "Resize Percent", parametersPanel.getResizePercentage());
            // int.Parse throws a FormatException when an offset box holds text that is not a whole
            // number, such as "" or "1.5".
            parameterArray[6] = new Parameter(typeof(int), "OffsetX", int.Parse(parametersPanel.txtOffsetX.Text));
            parameterArray[7] = new Parameter(typeof(int), "OffsetY", int.Parse(parametersPanel.txtOffsetY.Text));
            return parameterArray;
        }

        public override bool CheckParameters(Parameter[] parameters, out string Message)
        {
            Message = "OK";
            string sWatermarkImagePath = (string)parameters[0].GetValue();
            try
            {
                // The load only probes that the file opens as an image; it is disposed at once,
                // and Execute loads it again from the same path.
                Image.FromFile(sWatermarkImagePath).Dispose();
            }
            catch (Exception)
            {
                Message = "Cannot load image " + sWatermarkImagePath;
                return false;
            }
            int iOpacity = (int)parameters[1].GetValue();
            // Opacity is a percent that Execute divides by 100 into the alpha scale, so 1 to 100
            // maps to 0.01 to 1.0.
            if (iOpacity < 1 || iOpacity > 100)
            {
                Message = "Opacity must be between 1 and 100";
                return false;
            }
            int iRotation = (int)parameters[2].GetValue();
            // Degrees, passed unchanged to RotateTransform in Execute.
            if (iRotation < -180 || iRotation > 180)
            {
                Message = "Rotation must be between -180 and 180";
                return false;
            }
            string sPosition = (string)parameters[3].GetValue();
            // Equals here is ordinal and case-sensitive, so "center" is rejected. Nine names match
            // Execute's anchor branches, while "Tile" takes Execute's tiling loop instead.
            if (!sPosition.Equals("TopLeft") && !sPosition.Equals("Top") && !sPosition.Equals("TopRight") && !sPosition.Equals("Left") && !sPosition.Equals("Center") && !sPosition.Equals("Right") && !sPosition.Equals("BottomLeft") && !sPosition.Equals("Bottom") && !sPosition.Equals("BottomRight") && !sPosition.Equals("Tile"))
            {
                Message = "Invalid Watermark Location";
                return false;
            }

            bool isResize = (bool)parameters[4].GetValue();
            int ipResize = (int)parameters[5].GetValue();
            //Check the parameter items
            if (parameters == null || parameters.Length != 8)
            {
                Message = "Invalid Parameter Count";
                return false;
            }
            //Check the value of parameters
            if (!sPosition.Equals("Tile"))
            {
                // The percent is checked only when not tiling and resize is on, matching Execute,
                // which reads it only in that case; Tile with a percent of 0 passes.
                if (isResize)
                {
                    if (ipResize < 1 || ipResize > 100)
                    {
                        Message = "Watermark Resize Percentage must be between 1 and 100 (%)";
                        return false;
                    }
                }
            }

            return true;
        }

        public override string GetName()
        {
            return "Image Watermark";
        }

        public override string GetDescription()
        {
            return "Add Image Watermark on images";
        }

        public override UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
        {
            // Each call builds a new panel that replaces any earlier one, and hands it the host's
            // OK and error delegates.
            parametersPanel = new ParametersPanel(_parameterOKMethod, _parameterErrorMethod);
            return parametersPanel;
        }

        public override void SetParametersPanelValue(Parameter[] parameters)
        {
            string sWatermarkImagePath = (string)parameters[0].GetValue();
            int iOpacity = (int)parameters[1].GetValue();
            int iRotation = (int)parameters[2].GetValue();
            string sPosition = (string)parameters[3].GetValue();
            bool isResize = (bool)parameters[4].GetValue();
            int ipResize = (int)parameters[5].GetValue();
            parametersPanel.setWatermarkPath(sWatermarkImagePath);
            parametersPanel.setOpacity(iOpacity);
            parametersPanel.setRotation(iRotation);
            parametersPanel.setPosition(sPosition);
            parametersPanel.setIsResize(isResize);
            parametersPanel.setResizePercentage(ipResize);
            // The offsets are written back as decimal text, the form GetParameters parses.
            parametersPanel.txtOffsetX.Text = parameters[6].GetValue().ToString();
            parametersPanel.txtOffsetY.Text = parameters[7].GetValue().ToString();
        }

        public override string ToString()
        {
            return "Image Watermark";
        }

        public override bool Execute(Image img, FileInfo fi, Parameter[] parameters, out Image modifiedImage, out string Message)
        {
            Message = "OK";
            int iOpacity = (int)parameters[1].GetValue();
            int iRotation = (int)parameters[2].GetValue();
            string sPosition = (string)parameters[3].GetValue();
            bool isResize = (bool)parameters[4].GetValue();
            string sWatermarkImagePath = parameters[0].GetValue().ToString();
            int iOffsetX = (int)parameters[6].GetValue();
            int iOffsetY = (int)parameters[7].GetValue();


            Image watermarkImage = Image.FromFile(sWatermarkImagePath);

            // The result is a new bitmap of the source size; img is only read, through its size
            // and one DrawImage call, and is not changed.
            modifiedImage = new Bitmap(img.Width, img.Height);

            int i_W_newWidth = 0;
            int i_W_newHeight = 0;
            Bitmap resizeImage;
            if (!sPosition.Equals("Tile") && isResize != false)
            {
                int ipResizePercentage = (int)parameters[5].GetValue();
                //Resize watermark
                i_W_newHeight = (int)((float)img.Height * (float)ipResizePercentage / 100f);

                // The watermark's longer side is scaled to the given percent of the same target
                // side, and the other side keeps the watermark's aspect ratio. Example: target
                // 1000x800, 20%, watermark 400x200 takes the landscape branch: width 200, factor
                // 0.5, height 100. A square watermark takes the portrait branch.
                if (watermarkImage.Width > watermarkImage.Height)
                {
                    //Landscape
                    i_W_newWidth = (int)((float)img.Width * (float)ipResizePercentage / 100f);
                    float Scalefactor = (float)i_W_newWidth / (float)watermarkImage.Width;
                    i_W_newHeight = (int)(watermarkImage.Height * Scalefactor);
                }
                else
                {
                    //Portrait
                    i_W_newHeight = (int)((float)img.Height * (float)ipResizePercentage / 100f);
                    float Scalefactor = (float)i_W_newHeight / (float)watermarkImage.Height;
                    i_W_newWidth = (int)(watermarkImage.Width * Scalefactor);
                }

                // A percentage so small that a side truncates to 0 keeps that side at 1 pixel, as
                // the Bitmap constructor throws for 0.
                resizeImage = new Bitmap(Math.Max(i_W_newWidth, 1), Math.Max(i_W_newHeight, 1));

                Graphics resizeG = Graphics.FromImage(resizeImage);
                resizeG.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                resizeG.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                resizeG.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // The whole source rectangle is stretched into the new bitmap, so the aspect ratio
                // comes only from the sizes computed above.
                resizeG.DrawImage(watermarkImage, new Rectangle(0, 0, resizeImage.Width, resizeImage.Height), new Rectangle(0, 0, watermarkImage.Width, watermarkImage.Height), GraphicsUnit.Pixel);
                resizeG.Dispose();
            }
            else
            {
                // A 32-bit ARGB copy, as the resize branch makes, so opacity and the near-black
                // key below also apply to a watermark without alpha.
                resizeImage = new Bitmap(watermarkImage);
            }
            // Only resizeImage is used from here on.
            watermarkImage.Dispose();


            int position_x = 0; int position_y = 0;

            // The anchor is the watermark's top-left corner. Centring uses integer division, so a
            // 1001-wide target with a 200-wide watermark gives x = 400. A watermark larger than
            // the target gives a negative coordinate, placing part of it off the canvas. Tile
            // matches no branch and leaves 0,0, which its loop does not use.
            if (sPosition.Equals("TopLeft"))
            {
                position_x = 0;
                position_y = 0;
            }
            else if (sPosition.Equals("Top"))
            {
                position_x = (img.Width - resizeImage.Width) / 2;
                position_y = 0;
            }
            else if (sPosition.Equals("TopRight"))
            {
                position_x = img.Width - resizeImage.Width;
                position_y = 0;
            }
            else if (sPosition.Equals("Left"))
            {
                position_x = 0;
                position_y = (img.Height - resizeImage.Height) / 2;
            }
            else if (sPosition.Equals("Center"))
            {
                position_x = (img.Width - resizeImage.Width) / 2;
                position_y = (img.Height - resizeImage.Height) / 2;
            }
            else if (sPosition.Equals("Right"))
            {
                position_x = img.Width - resizeImage.Width;
                position_y = (img.Height - resizeImage.Height) / 2;
            }
            else if (sPosition.Equals("BottomLeft"))
            {
                position_x = 0;
                position_y = img.Height - resizeImage.Height;
            }
            else if (sPosition.Equals("Bottom"))
            {
                position_x = (img.Width - resizeImage.Width) / 2;
                position_y = img.Height - resizeImage.Height;
            }
            else if (sPosition.Equals("BottomRight"))
            {
                position_x = img.Width - resizeImage.Width;
                position_y = img.Height - resizeImage.Height;
            }

            //Add Offset
            if (!sPosition.Equals("Tile"))
            {
                // Offsets are in pixels: positive X moves right and positive Y moves down. Tiling
                // ignores them.
                position_x = position_x + iOffsetX;
                position_y = position_y + iOffsetY;
            }


            Graphics g = Graphics.FromImage(modifiedImage);
            // The source is drawn first so the watermark is composited on top of it.
            g.DrawImage(img, 0, 0, img.Width, img.Height);

            // This is an identity matrix except the alpha diagonal, so each pixel's alpha is
            // multiplied by opacity/100. At opacity 40, alpha 255 becomes 102, while colours are
            // unchanged.
            float[][] ptsArray ={ 
                                          new float[] {1, 0, 0, 0, 0},
                                          new float[] {0, 1, 0, 0, 0},
                                          new float[] {0, 0, 1, 0, 0},
                                          new float[] {0, 0, 0, (float)iOpacity / 100, 0}, 
                                          new float[] {0, 0, 0, 0, 1}};
            ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
            ImageAttributes imgAttributes = new ImageAttributes();
            // ColorAdjustType.Bitmap applies the matrix to bitmap drawing, which covers both
            // DrawImage calls below.
            imgAttributes.SetColorMatrix(clrMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            //Make near-black region transparent: red, green and blue each at most 6
            for (int x = 0; x < resizeImage.Width; x++)
            {
                for (int y = 0; y < resizeImage.Height; y++)
                {
                    // Any pixel whose red, green and blue are all 6 or less, such as (5,5,5),
                    // becomes fully transparent whatever its alpha. This runs on the scaled copy,
                    // so dark pixels produced by interpolation are cleared too. GetPixel and
                    // SetPixel are per pixel, so cost grows with the watermark's area.
                    Color c = resizeImage.GetPixel(x, y);
                    if (c.R <= 6 && c.G <= 6 && c.B <= 6)
                    {
                        resizeImage.SetPixel(x, y, Color.Transparent);
                    }
                }
            }
            // These settings affect the final rotated draw, including edge smoothing when
            // iRotation is not a multiple of 90.
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            if (sPosition.Equals("Tile"))
            {
                // Tiles start at the top-left corner and step by the watermark size until passing
                // the right and bottom edges; the last row and column are clipped. A 1000-wide
                // target with a 300-wide watermark gives columns at 0, 300, 600 and 900.
                for (int xOffset = 0; xOffset < img.Width; xOffset += resizeImage.Width)
                {
                    for (int yOffset = 0; yOffset < img.Height; yOffset += resizeImage.Height)
                    {
                        // The transform moves the origin to the tile's centre before rotating, and
                        // the rectangle is drawn around that origin, so each tile turns about its
                        // own centre. Halving uses integer division, so a width of 201 gives 100.
                        g.TranslateTransform(xOffset + resizeImage.Width / 2, yOffset + resizeImage.Height / 2);
                        g.RotateTransform(iRotation);

                        g.DrawImage(resizeImage, new Rectangle(-resizeImage.Width / 2, -resizeImage.Height / 2, resizeImage.Width, resizeImage.Height), 0, 0, resizeImage.Width, resizeImage.Height, GraphicsUnit.Pixel, imgAttributes);

                        // The rotation is undone first and then the translation, in reverse order,
                        // restoring the transform before the next tile is drawn.
                        g.RotateTransform(-iRotation);
                        g.TranslateTransform(-xOffset - resizeImage.Width / 2, -yOffset - resizeImage.Height / 2);
                    }
                }
            }
            else
            {
                // The single placement uses the same centre-rotate-draw-restore sequence as one
                // tile, starting from the anchor plus offset.
                g.TranslateTransform(position_x + resizeImage.Width / 2, position_y + resizeImage.Height / 2);
                g.RotateTransform(iRotation);

                g.DrawImage(resizeImage, new Rectangle(-resizeImage.Width / 2, -resizeImage.Height / 2, resizeImage.Width, resizeImage.Height), 0, 0, resizeImage.Width, resizeImage.Height, GraphicsUnit.Pixel, imgAttributes);

                g.RotateTransform(-iRotation);
                g.TranslateTransform(-position_x - resizeImage.Width / 2, -position_y - resizeImage.Height / 2);
            }
            // modifiedImage goes to the caller and is not disposed here. This method never returns
            // false; an unreadable watermark file throws from Image.FromFile instead.
            g.Dispose();
            imgAttributes.Dispose();
            resizeImage.Dispose();
            return true;
        }

        #endregion
    }
}
