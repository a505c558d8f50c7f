/*
 * Stamps an image file's own name onto that image as semi-transparent text. GetParametersPanel
 * must run first, because GetParameters and SetParametersPanelValue read and write the panel it
 * stores in a shared field. GetParameters packs color, opacity, location, font attributes and
 * offsets into a 13-entry array, and CheckParameters, createFont and Execute read that array back
 * by the same indexes. Execute measures the name, picks a position from the location name, adds
 * the offsets and draws the text onto a copy of the image.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Plugin;

namespace PrintFileName {
    public class PrintFileNamePlugin : Plugin.Plugin {

        /// <summary>
        /// Set only by GetParametersPanel and null until then, so GetParameters and
        /// SetParametersPanelValue throw NullReferenceException if called before it.
        /// </summary>
        ParametersPanel parametersPanel;

        public override bool isAcceptProgramVersion(float version) {
            // This is an exact float comparison, so only the value 1.33f matches, the same value
            // GetAcceptedProgramVersion reports as text.
            if (version == 1.33f) return true;
            else return false;
        }

        public override String GetAcceptedProgramVersion() {
            return "1.33";
        }

        public override Parameter[] GetParameters() {
            Font tmpFont = parametersPanel.getFont();
            Color tmpColor = parametersPanel.pbFontColor.BackColor;
            int tmpOpacity = parametersPanel.trackBar1.Value;
            String tmpWatermarkLocation = parametersPanel.WatermarkLocation;

            // The order here is the index contract: 0 is color, 1 is opacity, 2 is location, 3 to
            // 10 are font fields, and 11 and 12 are offsets. Color is stored as a packed ARGB int.
            // int.Parse throws FormatException when an offset box holds non-numeric text.
            return new Parameter[] { new Parameter(0.GetType(), "color", tmpColor.ToArgb()),
                                         new Parameter(0.GetType(), "opacity", tmpOpacity),
                                         new Parameter("String".GetType(), "Watermark Location", tmpWatermarkLocation),
                                         new Parameter("String".GetType(), "Font Name", tmpFont.FontFamily.Name),
                                         new Parameter(0f.GetType(), "Font Size", tmpFont.Size),
                                         new Parameter(((byte)0).GetType(), "Font Charset", tmpFont.GdiCharSet),
                                         new Parameter(true.GetType(), "Font Vertical", tmpFont.GdiVerticalFont),
                                         new Parameter(true.GetType(), "Font Bold", tmpFont.Bold),
                                         new Parameter(true.GetType(), "Font Italic", tmpFont.Italic),
                                         new Parameter(true.GetType(), "Font Underline", tmpFont.Underline),
                                         new Parameter(true.GetType(), "Font Strikeout", tmpFont.Strikeout),
                                         new Parameter(0.GetType(), "OffsetX", int.Parse(parametersPanel.txtOffsetX.Text)),
                                         new Parameter(0.GetType(), "OffsetY", int.Parse(parametersPanel.txtOffsetY.Text)),
            };
        }

        public override bool CheckParameters(Parameter[] parameters, out String Message) {
            Message = "OK";

            // A null array is reported as a count of 0.
            if (parameters == null) {
                Message = "Invalid parameter count (0 instead of 13)";
                return false;
            } else if (parameters.Length != 13) {
                Message = "Invalid parameter count (" + parameters.Length + " instead of 13)";
                return false;
            }

            try {
                // The cast unboxes and succeeds only when index 0 holds a boxed int; the value
                // itself is discarded.
                int ForeColor = (int)parameters[0].GetValue();
            } catch (Exception) {
                Message = "Invalid color value" + parameters[0].GetValue();
                return false;
            }

            int tmpOpacity = (int)parameters[1].GetValue();
            // The accepted range is 1 to 100, matching the percentage that Execute turns into
            // alpha.
            if (tmpOpacity < 1 || tmpOpacity > 100) {
                Message = "Opacity must be between 1 and 100";
                return false;
            }

            String tmpWatermarkLocation = (String)parameters[2].GetValue();
            // Nine of these names are anchors that Execute positions on, and Tile draws repeated
            // copies. Equals is ordinal and case-sensitive, so "center" is rejected.
            if ( !tmpWatermarkLocation.Equals("TopLeft")
              && !tmpWatermarkLocation.Equals("Top")
              && !tmpWatermarkLocation.Equals("TopRight")
              && !tmpWatermarkLocation.Equals("Left")
              && !tmpWatermarkLocation.Equals("Center")
              && !tmpWatermarkLocation.Equals("Right")
              && !tmpWatermarkLocation.Equals("BottomLeft")
              && !tmpWatermarkLocation.Equals("Bottom")
              && !tmpWatermarkLocation.Equals("BottomRight")
              && !tmpWatermarkLocation.Equals("Tile")){
              Message = "Invalid Location";
              return false;
            }

            try {
                // Building and disposing a font checks indexes 3 to 10 together, so a cast failure
                // or a Font constructor error becomes the returned message.
                createFont(parameters).Dispose();
            }
            catch (Exception fontEx) {
                Message = fontEx.Message;
                return false;
            }

            return true;
        }

        public override String GetName() {
            return "Print File Name";
        }

        public override String GetDescription() {
            return "Print filename onto your image";
        }

        public override UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg) {
            // Each call creates a new panel that replaces any earlier one, then fills it with
            // defaults before it is handed back.
            parametersPanel = new ParametersPanel(_parameterOKMethod,_parameterErrorMethod);
            initPanel();
            return parametersPanel;
        }

        private void initPanel() {
            parametersPanel.pbFontColor.BackColor = Color.Blue;
            parametersPanel.setFont(FontFamily.GenericSansSerif.Name, 16.0f, FontStyle.Regular);
            parametersPanel.trackBar1.Value = 100;
            parametersPanel.txtOpacity.Text = "100%";
            parametersPanel.txtOffsetX.Text = "0";
            parametersPanel.txtOffsetY.Text = "0";
            // The defaults are blue, 16 point generic sans serif, full opacity and zero offsets.
            // Validation and preview run only after every field is set.
            parametersPanel.validateParameters();
            parametersPanel.updatePreview();
        }

        public override void SetParametersPanelValue(Parameter[] parameters) {
            // This reads the same indexes that GetParameters writes, so a saved array loads back
            // into the panel. Assigning trackBar1.Value throws if the opacity lies outside the
            // trackbar's Minimum and Maximum.
            parametersPanel.pbFontColor.BackColor = Color.FromArgb((int)parameters[0].GetValue());
            parametersPanel.trackBar1.Value = (int)parameters[1].GetValue();
            parametersPanel.txtOpacity.Text = parametersPanel.trackBar1.Value.ToString() + "%";
            parametersPanel.setPosition((String)parameters[2].GetValue());
            parametersPanel.setFont(createFont(parameters));
            parametersPanel.txtOffsetX.Text = parameters[11].GetValue().ToString();
            parametersPanel.txtOffsetY.Text = parameters[12].GetValue().ToString();
            parametersPanel.updatePreview();
            parametersPanel.validateParameters();
        }

        public override String ToString() {
            return GetName();
        }

        private Font createFont(Parameter[] parameters) {
            // Indexes 7 to 10 add the bold, italic, underline and strikeout flags to the style.
            FontStyle style = FontStyle.Regular;
            if ((bool)parameters[7].GetValue()) style |= FontStyle.Bold;
            if ((bool)parameters[8].GetValue()) style |= FontStyle.Italic;
            if ((bool)parameters[9].GetValue()) style |= FontStyle.Underline;
            if ((bool)parameters[10].GetValue()) style |= FontStyle.Strikeout;

            // The size at index 4 is read in points. The unboxing casts need index 4 to be a
            // float, 5 a byte and 6 to 10 bools, the same types that GetParameters supplies.
            return new Font(parameters[3].GetValue().ToString(), (float)parameters[4].GetValue(),
                            style, GraphicsUnit.Point,
                            (byte)parameters[5].GetValue(), (bool)parameters[6].GetValue());  
        }

        public override bool Execute(Image img, System.IO.FileInfo fi, Parameter[] parameters, out System.Drawing.Image modifiedImage, out String Message) {
            Message = "OK";

            // The drawn text is the file name with its extension but without its directory.
            String txt = fi.Name;
            int textWidth = 0;
            int textHeight = 0; 

            int opacity = (int)parameters[1].GetValue();

            int offsetX = (int)parameters[11].GetValue();
            int offsetY = (int)parameters[12].GetValue();

            // Alpha comes from opacity, and the mask drops the stored alpha so only the RGB part
            // is kept. For example, opacity 50 gives 255*50/100 = 127 by integer division, so
            // 0xFF0000FF becomes 0x7F0000FF. At 100 the shift sets the sign bit, and FromArgb
            // reads those same bits back as alpha 255.
            Color color = Color.FromArgb((((255 * opacity) / 100) << 24) | ((int)parameters[0].GetValue() & 0x00FFFFFF));
            String tmpWatermarkLocation = (String)parameters[2].GetValue();

            Font tmpFont = createFont(parameters);

            Brush brush = new SolidBrush(color);
            // The 1x1 bitmap only supplies a Graphics object for measuring. The Int32.MaxValue
            // width keeps the name on one line, and the measured size is truncated to whole
            // pixels.
            Bitmap tmpBitmap = new Bitmap(1, 1);
            Graphics tmpG = Graphics.FromImage(tmpBitmap);
            SizeF stringSize = new SizeF();
            stringSize = tmpG.MeasureString(txt, tmpFont, Int32.MaxValue);
            tmpG.Dispose();
            tmpBitmap.Dispose();
            textHeight = (int)stringSize.Height;
            textWidth = (int)stringSize.Width;

            int tmpPosX = 0;
            int tmpPosY = 0;

            // A location that matches no branch keeps the position at 0,0, the same as TopLeft.
            // Tile is drawn by its own loop below.
            if (tmpWatermarkLocation.Equals("TopLeft")) {
                tmpPosX = 0;
                tmpPosY = 0;
            } else if (tmpWatermarkLocation.Equals("Top")) {
                // Centering uses integer division. For example, an 800 pixel image with 300 pixel
                // text gives X 250. Text wider than the image gives a negative X, so it overhangs
                // both sides equally.
                tmpPosX = (img.Width - textWidth) / 2;
                tmpPosY = 0;
            } else if (tmpWatermarkLocation.Equals("TopRight")) {
                // Right anchoring puts the text's right edge at the image's right edge.
                tmpPosX = img.Width - textWidth;
                tmpPosY = 0;
            } else if (tmpWatermarkLocation.Equals("Left")) {
                tmpPosX = 0;
                tmpPosY = (img.Height - textHeight) / 2;
            } else if (tmpWatermarkLocation.Equals("Center")) {
                tmpPosX = (img.Width - textWidth) / 2;
                tmpPosY = (img.Height - textHeight) / 2;
            } else if (tmpWatermarkLocation.Equals("Right")) {
                tmpPosX = img.Width - textWidth;
                tmpPosY = (img.Height - textHeight) / 2;
            } else if (tmpWatermarkLocation.Equals("BottomLeft")) {
                tmpPosX = 0;
                tmpPosY = img.Height - textHeight;
            } else if (tmpWatermarkLocation.Equals("Bottom")) {
                tmpPosX = (img.Width - textWidth) / 2;
                tmpPosY = img.Height - textHeight;
            } else if (tmpWatermarkLocation.Equals("BottomRight")) {
                tmpPosX = img.Width - textWidth;
                tmpPosY = img.Height - textHeight;
            }

            // The offsets are added after anchoring, so positive values move the text right and
            // down from any anchor.
            tmpPosX += offsetX;
            tmpPosY += offsetY;
            
            // Drawing goes to a new bitmap of the same size, so the input image is only read. The
            // original is drawn first so the text lands on top of it.
            modifiedImage = new Bitmap(img.Width, img.Height);

            Graphics G = Graphics.FromImage(modifiedImage);
            G.DrawImage(img, 0, 0, img.Width, img.Height);
            // These quality settings are set after DrawImage, so they affect only the text.
            G.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            G.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            G.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            if (tmpWatermarkLocation.Equals("Tile")) {
                // Tiling steps by the text size from the top-left corner until it passes the
                // image edge; the last row and column may be cut off. The offsets do not apply.
                for (int tileX = 0; tileX < img.Width; tileX += textWidth)
                    for (int tileY = 0; tileY < img.Height; tileY += textHeight)
                        G.DrawString(txt, tmpFont, brush, new PointF(tileX, tileY));
            } else {
                G.DrawString(txt, tmpFont, brush, new PointF(tmpPosX, tmpPosY));
            }
            // The Graphics, brush and font are released here, and the returned bitmap is left to
            // the caller. Execute returns true on every path that completes without an exception.
            G.Dispose();
            brush.Dispose();
            tmpFont.Dispose();
            return true;
        }
    }
}
