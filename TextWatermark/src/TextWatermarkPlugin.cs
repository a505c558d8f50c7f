/*
 * Adds a text watermark to images as a plugin for host version 1.33. GetParametersPanel builds a
 * settings panel. GetParameters reads it back as a fixed array of 16 Parameter entries,
 * CheckParameters validates such an array, and Execute applies one to an image.
 * SetParametersPanelValue loads a saved array back into the panel. The array's index order is the
 * shared contract: text at 0, color 1, opacity 2, rotation 3, location 4, font fields 5 to 12,
 * border 13 and offsets 14 and 15.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Plugin;

namespace TextWatermark
{
    public class TextWatermarkPlugin : Plugin.Plugin
    {
        /// <summary>
        /// Created only in GetParametersPanel. GetParameters and SetParametersPanelValue read it
        /// without a null check, so they need that call to have happened first.
        /// </summary>
        private ParametersPanel parametersPanel;

        /// <summary>
        /// Accepts only a version exactly equal to the float 1.33f, matching the string returned by
        /// GetAcceptedProgramVersion; any other value, such as 1.34f, returns false.
        /// </summary>
        public override Boolean isAcceptProgramVersion(float version)
        {
            if (version == 1.33f)
            {
                return true;
            }
            else return false;
        }

        #region Plugin Members

        public override string GetAcceptedProgramVersion()
        {
            return "1.33";
        }

        /// <summary>
        /// Reads the panel into 16 entries whose indices CheckParameters, createFont and Execute
        /// rely on, so the order must not change. The font is split into name, size, charset,
        /// vertical flag and four style flags so createFont can rebuild it. int.Parse throws
        /// FormatException if the border or offset box holds non-numeric text, including an empty
        /// box.
        /// </summary>
        public override Parameter[] GetParameters()
        {
            string watermarkText = parametersPanel.txtWatermarkText.Text;
            Font font = parametersPanel.getFont();
            Color color = parametersPanel.pbFontColor.BackColor;
            int opacity = parametersPanel.trackBar1.Value;
            int rotation = parametersPanel.trackBar2.Value;
            string watermarkLocation = parametersPanel.WatermarkLocation;
            int border = int.Parse(parametersPanel.txtBorder.Text);

            Parameter[] parameters = new Parameter[16];
            parameters[0] = new Parameter(typeof(String), "Watermark Text", watermarkText);
            // Color is stored as its packed ARGB int, for example Color.Blue as 0xFF0000FF;
            // Execute later replaces the alpha byte with the opacity.
            parameters[1] = new Parameter(typeof(int), "color", color.ToArgb());
            parameters[2] = new Parameter(typeof(int), "opacity", opacity);
            parameters[3] = new Parameter(typeof(int), "rotation", rotation);
            parameters[4] = new Parameter(typeof(String), "Watermark Location", watermarkLocation);
            parameters[5] = new Parameter(typeof(String), "Font Name", font.FontFamily.Name);
            parameters[6] = new Parameter(typeof(float), "Font Size", font.Size);
            parameters[7] = new Parameter(typeof(Byte), "Font Charset", font.GdiCharSet);
            parameters[8] = new Parameter(typeof(bool), "Font Vertical", font.GdiVerticalFont);
            parameters[9] = new Parameter(typeof(bool), "Font Bold", font.Bold);
            parameters[10] = new Parameter(typeof(bool), "Font Italic", font.Italic);
            parameters[11] = new Parameter(typeof(bool), "Font Underline", font.Underline);
            parameters[12] = new Parameter(typeof(bool), "Font Strikeout", font.Strikeout);
            parameters[13] = new Parameter(typeof(int), "Border Size", border);
            parameters[14] = new Parameter(typeof(int), "OffsetX", int.Parse(parametersPanel.txtOffsetX.Text));
            parameters[15] = new Parameter(typeof(int), "OffsetY", int.Parse(parametersPanel.txtOffsetY.Text));
            return parameters;
        }

        /// <summary>
        /// Checks the count first, so a null or wrong-length array is rejected before any index is
        /// read. It then checks each field in turn and returns on the first failure, with its text
        /// in Message. The font is checked by actually building one with createFont, so any
        /// constructor or cast exception message is passed on.
        /// </summary>
        public override Boolean CheckParameters(Parameter[] parameters, out String Message)
        {
            Message = "OK";
            if (parameters == null)
            {
                Message = "Invalid parameter count (0 instead of 16)";
                return false;
            }

            if (parameters.Length != 16)
            {
                Message = "Invalid parameter count (" + parameters.Length + " instead of 16)";
                return false;
            }

            // Only the cast to int is tried here; the value is not range-checked, since every int
            // is a valid ARGB value.
            try { int color = (int)parameters[1].GetValue(); }
            catch (Exception) { Message = "Invalid color value" + parameters[1].GetValue(); return false; }

            int opacity = (int)parameters[2].GetValue();
            if (opacity < 1 || opacity > 100)
            {
                Message = "Opacity must be between 1 and 100";
                return false;
            }

            int rotation = (int)parameters[3].GetValue();
            if (rotation < -180 || rotation > 180)
            {
                Message = "Rotation must be between -180 and 180";
                return false;
            }

            // Zero is allowed, save with empty text below; only negative borders fail.
            int border = (int)parameters[13].GetValue();
            if (border < 0)
            {
                Message = "Border size must be positive integer";
                return false;
            }
            // Empty text with no border measures 0 by 0, a box Execute cannot build.
            if (border == 0 && ((string)parameters[0].GetValue()).Length == 0)
            {
                Message = "Watermark text is empty";
                return false;
            }

            // Matched case-sensitively against the ten names Execute handles: nine anchors plus
            // Tile.
            String watermarkLocation = (string)parameters[4].GetValue();
            if (!watermarkLocation.Equals("TopLeft") && !watermarkLocation.Equals("Top")
                && !watermarkLocation.Equals("TopRight") && !watermarkLocation.Equals("Left")
                && !watermarkLocation.Equals("Center") && !watermarkLocation.Equals("Right")
                && !watermarkLocation.Equals("BottomLeft") && !watermarkLocation.Equals("Bottom")
                && !watermarkLocation.Equals("BottomRight") && !watermarkLocation.Equals("Tile"))
            {
                Message = "Invalid Watermark Location";
                return false;
            }

            try
            {
                createFont(parameters);
            }
            catch (Exception ex)
            {
                Message = ex.Message;
                return false;
            }
            return true;
        }

        public override String GetName()
        {
            return "Text Watermark";
        }

        public override string GetDescription()
        {
            return "Add Text Watermark on images";
        }

        public override UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod, List<String> imgList, List<string> selectedImg)
        {
            // Each call replaces any earlier panel with a new one, which setPanelValue then fills
            // with defaults.
            parametersPanel = new ParametersPanel(_parameterOKMethod, _parameterErrorMethod);
            setPanelValue();
            return parametersPanel;
        }

        /// <summary>
        /// Defaults are the text, a blue color, 16 point sans serif, border 10 and zero offsets;
        /// the track bars keep whatever values the panel starts with. Validation runs before the
        /// preview is drawn.
        /// </summary>
        private void setPanelValue()
        {
            parametersPanel.txtWatermarkText.Text = "MODI";
            parametersPanel.pbFontColor.BackColor = Color.Blue;
            parametersPanel.setFont(FontFamily.GenericSansSerif.Name, 16, FontStyle.Regular);
            parametersPanel.txtBorder.Text = "10";
            parametersPanel.txtOffsetX.Text = "0";
            parametersPanel.txtOffsetY.Text = "0";
            parametersPanel.validateParameters();

            parametersPanel.updatePreview();
        }


        /// <summary>
        /// Reverses GetParameters using the same indices. Assigning a track bar Value outside its
        /// Minimum to Maximum range throws ArgumentOutOfRangeException. The text boxes beside the
        /// track bars are set by hand, for example opacity 50 shows as "50%".
        /// </summary>
        public override void SetParametersPanelValue(Parameter[] parameters)
        {
            parametersPanel.txtWatermarkText.Text = (string)parameters[0].GetValue();
            parametersPanel.pbFontColor.BackColor = Color.FromArgb((int)parameters[1].GetValue());

            parametersPanel.trackBar1.Value = (int)parameters[2].GetValue();
            parametersPanel.txtOpacity.Text = parametersPanel.trackBar1.Value + "%";

            parametersPanel.trackBar2.Value = (int)parameters[3].GetValue();
            parametersPanel.txtRotation.Text = parametersPanel.trackBar2.Value.ToString();

            parametersPanel.setPosition((string)parameters[4].GetValue());
            parametersPanel.txtBorder.Text = parameters[13].GetValue().ToString();

            parametersPanel.txtOffsetX.Text = parameters[14].GetValue().ToString();
            parametersPanel.txtOffsetY.Text = parameters[15].GetValue().ToString();

            parametersPanel.setFont(createFont(parameters));
            parametersPanel.updatePreview();

            parametersPanel.validateParameters();
        }

        /// <summary>
        /// Combines flags 9 to 12 into one FontStyle with bitwise OR, so bold plus underline gives
        /// Bold | Underline. It then builds a point-sized font with the stored charset and vertical
        /// flag. An entry boxed as another type makes its cast throw InvalidCastException, which
        /// CheckParameters turns into its message.
        /// </summary>
        private Font createFont(Parameter[] parameters)
        {
            FontStyle fontStyle = FontStyle.Regular;
            if ((bool)parameters[9].GetValue()) fontStyle |= FontStyle.Bold;
            if ((bool)parameters[10].GetValue()) fontStyle |= FontStyle.Italic;
            if ((bool)parameters[11].GetValue()) fontStyle |= FontStyle.Underline;
            if ((bool)parameters[12].GetValue()) fontStyle |= FontStyle.Strikeout;

            return new Font(parameters[5].GetValue().ToString(), //Font Name
                (float)parameters[6].GetValue(),                      //Font Size
                fontStyle,                                            //Font Style
                GraphicsUnit.Point,
                (Byte)parameters[7].GetValue(),                       //Font charset
                (bool)parameters[8].GetValue());                      //Font Vertical
        }

        public override string ToString()
        {
            return GetName();
        }

        #endregion Plugin Members


        #region IPlugin Members

        /// <summary>
        /// Draws the text straight onto a copy of the image. The separate box bitmap supplies the
        /// size that sets both the anchor position and the rotation pivot. Each GDI+ object created
        /// here is disposed before returning, and the method returns true with Message "OK".
        /// </summary>
        public override bool Execute(Image img, FileInfo fi, Parameter[] parameters, out Image modifiedImage, out String Message)
        {
            Message = "OK";
            String watermarkText = (string)parameters[0].GetValue();
            int opacity = (int)parameters[2].GetValue();
            int rotation = (int)parameters[3].GetValue();
            int border = (int)parameters[13].GetValue();

            // Opacity percent is scaled to an alpha byte in the top 8 bits, and the mask keeps
            // only the RGB of the chosen color. For example, opacity 50 gives 255 * 50 / 100 = 127
            // (0x7F), so blue 0xFF0000FF becomes 0x7F0000FF.
            Color semiTransColor = Color.FromArgb(((255 * opacity / 100) << 24) | ((int)parameters[1].GetValue() & 0x00FFFFFF));
            String watermarkLocation = (string)parameters[4].GetValue();

            Font font = createFont(parameters);
            Brush semiTransBrush = new SolidBrush(semiTransColor);

            int offsetX = (int)parameters[14].GetValue();
            int offsetY = (int)parameters[15].GetValue();

            // A 1 by 1 bitmap exists only to obtain a Graphics object for MeasureString, and it is
            // released right after.
            Bitmap measureImage = new Bitmap(1, 1);
            Graphics graphics = Graphics.FromImage(measureImage);
            SizeF stringSize = graphics.MeasureString(watermarkText, font);
            graphics.Dispose();
            measureImage.Dispose();
            // The box is the measured size truncated to int plus the border on each side. Text
            // measuring 60.7 by 25.3 with border 10 gives an 80 by 45 box.
            Image watermarkImage = new Bitmap((int)stringSize.Width + 2 * border, (int)stringSize.Height + 2 * border);
            Graphics watermarkGraphics = Graphics.FromImage(watermarkImage);
            watermarkGraphics.DrawString(watermarkText, font, semiTransBrush, 0, 0);
            watermarkGraphics.Dispose();
            // A new bitmap of the same size receives the original through DrawImage, so the input
            // image itself is not drawn on.
            modifiedImage = new Bitmap(img.Width, img.Height);
            int x = 0;
            int y = 0;
            // Each anchor aligns the box to an edge or centers it, and centering uses integer
            // division: image width 800 and box width 80 give x = 360. Tile, or any other name,
            // leaves x and y at 0.
            if (watermarkLocation.Equals("TopLeft"))
            {
                x = 0;
                y = 0;
            }
            else if (watermarkLocation.Equals("Top"))
            {
                x = (img.Width - watermarkImage.Width) / 2;
                y = 0;
            }
            else if (watermarkLocation.Equals("TopRight"))
            {
                x = img.Width - watermarkImage.Width;
                y = 0;
            }
            else if (watermarkLocation.Equals("Left"))
            {
                x = 0;
                y = (img.Height - watermarkImage.Height) / 2;
            }
            else if (watermarkLocation.Equals("Center"))
            {
                x = (img.Width - watermarkImage.Width) / 2;
                y = (img.Height - watermarkImage.Height) / 2;
            }
            else if (watermarkLocation.Equals("Right"))
            {
                x = img.Width - watermarkImage.Width;
                y = (img.Height - watermarkImage.Height) / 2;
            }
            else if (watermarkLocation.Equals("BottomLeft"))
            {
                x = 0;
                y = img.Height - watermarkImage.Height;
            }
            else if (watermarkLocation.Equals("Bottom"))
            {
                x = (img.Width - watermarkImage.Width) / 2;
                y = img.Height - watermarkImage.Height;
            }
            else if (watermarkLocation.Equals("BottomRight"))
            {
                x = img.Width - watermarkImage.Width;
                y = img.Height - watermarkImage.Height;
            }
            // Border and offsets are added after anchoring for every location, which puts the text
            // start inside the box's border. Center becomes 360 + 10 + 0 = 370. TopRight becomes
            // 800 - 80 + 10 = 730, so 60 pixels of text end 10 pixels from the right edge.
            x = x + border + offsetX;
            y = y + border + offsetY;

            Graphics modifiedImgGraphics = Graphics.FromImage(modifiedImage);
            // The original is drawn before the quality settings are applied, so those settings
            // affect only the watermark text drawn afterwards.
            modifiedImgGraphics.DrawImage(img, 0, 0, img.Width, img.Height);
            modifiedImgGraphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            modifiedImgGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            modifiedImgGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // Tiles start at 0,0 and step by the box size until they pass the image edge, so the
            // last row and column may be cut off. Border and offsets are not applied to tiles.
            if (watermarkLocation.Equals("Tile"))
            {
                for (int tileX = 0; tileX < img.Width; tileX += watermarkImage.Width)
                {
                    for (int tileY = 0; tileY < img.Height; tileY += watermarkImage.Height)
                    {
                        // Each tile rotates around its own box center. The code translates to the
                        // center, rotates, and draws the text offset by minus half the box. It
                        // then undoes the rotation and translation in reverse order, so the next
                        // tile starts from an untransformed Graphics.
                        modifiedImgGraphics.TranslateTransform(tileX + watermarkImage.Width / 2, tileY + watermarkImage.Height / 2);
                        modifiedImgGraphics.RotateTransform(rotation);
                        modifiedImgGraphics.DrawString(watermarkText, font, semiTransBrush, new PointF(-watermarkImage.Width / 2, -watermarkImage.Height / 2));
                        modifiedImgGraphics.RotateTransform(-rotation);
                        modifiedImgGraphics.TranslateTransform(-(tileX + watermarkImage.Width / 2), -(tileY + watermarkImage.Height / 2));
                    }
                }
            }
            else
            {
                // Uses the same pivot method as a tile, centered on the box at x, y. With rotation
                // 0 the text lands exactly at x, y, because W / 2 and -W / 2 cancel even for odd
                // widths.
                modifiedImgGraphics.TranslateTransform(x + watermarkImage.Width / 2, y + watermarkImage.Height / 2);
                modifiedImgGraphics.RotateTransform(rotation);
                modifiedImgGraphics.DrawString(watermarkText, font, semiTransBrush, new PointF(-watermarkImage.Width / 2, -watermarkImage.Height / 2));
                modifiedImgGraphics.RotateTransform(-rotation);
                modifiedImgGraphics.TranslateTransform(-(x + watermarkImage.Width / 2), -(y + watermarkImage.Height / 2));
            }
            // The Graphics is released before the bitmap, brush and font it drew with.
            modifiedImgGraphics.Dispose();
            watermarkImage.Dispose();
            semiTransBrush.Dispose();
            font.Dispose();
            return true;
        }
        #endregion
    }
}
