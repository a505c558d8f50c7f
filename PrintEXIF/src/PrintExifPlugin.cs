/*
 * Adds a plugin that prints chosen EXIF fields as text onto an image. It also supplies the
 * settings panel for those fields. GetParametersPanel builds the panel and GetParameters packs its
 * controls into a fixed 19-entry Parameter array. CheckParameters validates that array and
 * SetParametersPanelValue loads it back into the panel. Execute reads the same indices, measures
 * all lines to size a text box, places the box by the chosen location, then draws the lines onto a
 * copy of the image. ImageProperty supplies the fixed list of selectable EXIF ids and their
 * display names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Plugin;

using System.Drawing.Drawing2D;

namespace PrintEXIF
{
    /// <summary>
    /// Every method here addresses parameters by position, so the index order set in GetParameters
    /// is shared by CheckParameters, SetParametersPanelValue, createFont and Execute.
    /// </summary>
    public class PrintExifPlugin : Plugin.Plugin
    {
        /// <summary>
        /// Set only by GetParametersPanel, so GetParameters and SetParametersPanelValue must not
        /// run before that call.
        /// </summary>
        private ParametersPanel parametersPanel;

        #region implements Plugin interface
        /// <summary>
        /// Exact float comparison, so only a host passing the literal 1.33f is accepted.
        /// </summary>
        public override bool isAcceptProgramVersion(float version)
        {
            if(version == 1.33f)
                return true;

            return false;
        }
        
        public override string GetAcceptedProgramVersion()
        {
            return "1.33";
        }
        
        /// <summary>
        /// int.Parse on the line spacing, border and offset boxes throws FormatException if any box
        /// holds text that is not an integer.
        /// </summary>
        public override Parameter[] GetParameters()
        {
            string fmt = parametersPanel.txtFormat.Text;
            Font font = parametersPanel.getFont();
            Color fontColor = parametersPanel.pbFontColor.BackColor;
            int opacity = parametersPanel.trackBar1.Value;
            int lineSpacing = int.Parse(parametersPanel.txtLineSpacing.Text);
            int border = int.Parse(parametersPanel.txtBorder.Text);
            string position = parametersPanel.WatermarkLocation;

            // The positions are fixed: 0 format, 1 color, 2 opacity, 3 line spacing, 4 location,
            // 5–12 font, 13 border, 14 EXIF list, 15 one-per-line, 16 auto-skip, 17 and 18
            // offsets. Index 14 starts empty and is filled below.
            Parameter[] ret = 
            {
                new Parameter(typeof(string), "Format Text", fmt),
                new Parameter(typeof(int), "color", fontColor.ToArgb()),
                new Parameter(typeof(int), "opacity", opacity),
                new Parameter(typeof(int), "Line Spacing", lineSpacing),
                new Parameter(typeof(string), "Watermark Location", position),
                // font itself
                new Parameter(typeof(string), "Font Name", font.FontFamily.Name),
                new Parameter(typeof(float),  "Font Size", font.Size),
                new Parameter(typeof(byte),"Font Charset", font.GdiCharSet),
                new Parameter(typeof(Boolean), "Font Vertical", font.GdiVerticalFont),
                new Parameter(typeof(Boolean), "Font Bold", font.Bold),
                new Parameter(typeof(Boolean), "Font Italic", font.Italic),
                new Parameter(typeof(Boolean), "Font Underline", font.Underline),
                new Parameter(typeof(Boolean), "Font Strikeout", font.Strikeout),
                new Parameter(typeof(int), "Border Size", border),
                new Parameter(typeof(string), "EXIF List", ""),
                new Parameter(typeof(bool), "OnePerLine", parametersPanel.chkOnePerLine.Checked),
                new Parameter(typeof(bool), "AutoSkip", parametersPanel.chkAutoSkip.Checked),
                new Parameter(typeof(int), "OffsetX", int.Parse(parametersPanel.txtOffsetX.Text)),
                new Parameter(typeof(int), "OffsetY", int.Parse(parametersPanel.txtOffsetY.Text))
            };

            // Joins the chosen ids with colons; for ids 5 and 7 the loop gives "5:7:", and the
            // trim below drops the trailing colon to give "5:7".
            string list = "";
            foreach (ImageProperty i in parametersPanel.lstChosenExif.Items)
            {
                list += i.id + ":";
            }
            if (list.Length > 0)
                list = list.Substring(0, list.Length - 1);
            ret[14] = new Parameter(typeof(string), "EXIF List", list);

            return ret;
        }

        /// <summary>
        /// Checks run in order and the first failure sets Message and returns false. On success
        /// Message stays "OK".
        /// </summary>
        public override bool CheckParameters(Parameter[] parameters, out string Message)
        {
            Message = "OK";
            if (parameters == null)
            {
                Message = "Invalid parameter count (0 instead of 19)";
                return false;
            }

            // The array must have exactly the 19 entries built by GetParameters, because later
            // checks index up to 18.
            if (parameters.Length != 19)
            {
                Message = "Invalid parameter count (" + parameters.Length + " instead of 19)";
                return false;
            }

            // check the color value is valid
            try
            {
                // The cast throws unless the stored value is a boxed int, which is what the catch
                // turns into a message.
                int col = (int)parameters[1].GetValue();
            }
            catch (Exception)
            {
                Message = "Invalid color value" + parameters[1].GetValue();
                return false;
            }

            // Opacity is a percentage of full alpha; 0 is rejected here even though Execute could
            // compute it.
            int opacity = (int)parameters[2].GetValue();
            if (opacity < 1 || opacity > 100)
            {
                Message = "Opacity must be between 1 and 100";
                return false;
            }

            // "Tile" passes this check, but Execute has no branch for it, so it is drawn from the
            // top-left like "TopLeft".
            string position = (string)parameters[4].GetValue();
            if (!(position.Equals("TopLeft") || position.Equals("Top") ||
                position.Equals("TopRight") || position.Equals("Left") ||
                position.Equals("Center") || position.Equals("Right") ||
                position.Equals("BottomLeft") || position.Equals("Bottom") ||
                position.Equals("BottomRight") || position.Equals("Tile")))
            {
                Message = "Invalid Location";
                return false;
            }

            // Font paremeters
            try
            {
                // Builds the font only to see whether the name, size, charset and style values are
                // accepted. Any exception message becomes the error text.
                createFont(parameters);
            }
            catch (Exception e)
            {
                Message = e.Message;
                return false; // got exception create the Font
            }
            // end font paremeters

            int border = (int)parameters[13].GetValue();
            // Zero is accepted; only negative borders fail.
            if (border < 0)
            {
                Message = "Border around text must be positive integer";
                return false;
            }

            string list = (string)parameters[14].GetValue();
            // Empty pieces are dropped, so "" or ":" yield no ids and fail below.
            string[] ids = list.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);

            if (ids.Length <= 0)
            {
                Message = "EXIF list is empty";
                return false;
            }

            // Ids only need to parse as integers here. getSelectedProperty later drops any that
            // are not in the known list.
            foreach (string s in ids)
            {
                int id;
                if (!int.TryParse(s, out id))
                {
                    Message = "Found invalid EXIF id: " + s;
                    return false;
                }
            }

            return true;
        }
        
        public override string GetName()
        {
            return "Print EXIF";
        }

        public override string GetDescription()
        {
            return "Print EXIF informatin onto your image";
        }

        public override UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
        {
            // A new panel replaces any earlier one on each call.
            parametersPanel = new ParametersPanel(_parameterOKMethod, _parameterErrorMethod);

            //initialize value in panel
            initPanel();

            return parametersPanel;
        }

        /// <summary>
        /// Fills the panel with defaults. The tab in the format lines values up at the tab stop
        /// that Execute sets after the longest name.
        /// </summary>
        private void initPanel()
        {
            // set the default value
            parametersPanel.txtFormat.Text = "<name>\t: <value>";
            parametersPanel.pbFontColor.BackColor = Color.Blue;
            parametersPanel.setFont(FontFamily.GenericSansSerif.Name, 16, FontStyle.Regular);
            parametersPanel.trackBar1.Value = 100;
            parametersPanel.txtOpacity.Text = "100%";
            parametersPanel.txtLineSpacing.Text = "3";
            parametersPanel.txtBorder.Text = "10";
            parametersPanel.txtOffsetX.Text = "0";
            parametersPanel.txtOffsetY.Text = "0";
            parametersPanel.chkOnePerLine.Checked = true;
            parametersPanel.chkAutoSkip.Checked = true;

            //init the list box
            parametersPanel.lstAvailableExif.Items.AddRange(ImageProperty.getKnowProperties().ToArray());

            // Runs after the defaults are set so validation and the preview see a complete set of
            // values.
            parametersPanel.validateParameters();
            parametersPanel.updatePreview();
        }

        /// <summary>
        /// Assumes an array that passed CheckParameters. It casts by index without checks, so a
        /// wrong type or a short array throws.
        /// </summary>
        public override void SetParametersPanelValue(Parameter[] parameters)
        {
            parametersPanel.txtFormat.Text = (string)parameters[0].GetValue();
            parametersPanel.pbFontColor.BackColor = Color.FromArgb((int)parameters[1].GetValue());
            parametersPanel.trackBar1.Value = (int)parameters[2].GetValue();
            parametersPanel.txtOpacity.Text = parametersPanel.trackBar1.Value + "%";
            parametersPanel.txtLineSpacing.Text = parameters[3].GetValue().ToString();
            parametersPanel.setPosition((string)parameters[4].GetValue());
            parametersPanel.setFont(createFont(parameters));
            parametersPanel.txtBorder.Text = parameters[13].GetValue().ToString();

            //init selected EXIF property
            string list = (string)parameters[14].GetValue();
            // Rebuilds list items from the ids, so the chosen list shows the known names in the
            // stored order.
            List<ImageProperty> selectedProperty = getSelectedProperty(list);
            parametersPanel.lstChosenExif.Items.Clear();
            parametersPanel.lstChosenExif.Items.AddRange(selectedProperty.ToArray());
            parametersPanel.chkOnePerLine.Checked = (bool)parameters[15].GetValue();
            parametersPanel.chkAutoSkip.Checked = (bool)parameters[16].GetValue();
            parametersPanel.txtOffsetX.Text = parameters[17].GetValue().ToString();
            parametersPanel.txtOffsetY.Text = parameters[18].GetValue().ToString();

            parametersPanel.updatePreview();
            parametersPanel.validateParameters();
        }

        /// <summary>
        /// Maps a colon-separated id string to known properties in order. Unknown ids are skipped,
        /// duplicates are kept, and a non-numeric piece makes int.Parse throw.
        /// </summary>
        private List<ImageProperty> getSelectedProperty(string list)
        {
            string[] ids = list.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
            List<ImageProperty> available = ImageProperty.getKnowProperties();
            List<ImageProperty> selected = new List<ImageProperty>();
            foreach (string s in ids)
            {
                int id = int.Parse(s);
                foreach (ImageProperty p in available)
                {
                    if (p.id == id)
                    {
                        selected.Add(p);
                        break;
                    }
                }
            }
            return selected;
        }

        public override string ToString()
        {
            return GetName();
        }

        /// <summary>
        /// Combines the four style flags at indices 9–12 with OR. The size at index 6 is in points,
        /// and indices 7 and 8 are the GDI charset and vertical flag.
        /// </summary>
        private Font createFont(Parameter[] parameters)
        {
            FontStyle style = System.Drawing.FontStyle.Regular;
            if ((bool)parameters[9].GetValue())
                style |= FontStyle.Bold;
            if ((bool)parameters[10].GetValue())
                style |= FontStyle.Italic;
            if ((bool)parameters[11].GetValue())
                style |= FontStyle.Underline;
            if ((bool)parameters[12].GetValue())
                style |= FontStyle.Strikeout;

            return new Font(parameters[5].GetValue().ToString(),
                (float)parameters[6].GetValue(), style,
                GraphicsUnit.Point,
                (byte)parameters[7].GetValue(), (bool)parameters[8].GetValue());
        }

        /// <summary>
        /// Works in two passes over the same selected properties with the same skip rule and wrap
        /// test. The first pass sizes the text box and the second draws. Both passes must stay in
        /// step or the box will not match the drawn text. Always returns true.
        /// </summary>
        public override bool Execute(Image img, FileInfo fi, Parameter[] parameters, out Image modifiedImage, out string Message)
        {
            Message = "OK";

            int textWidth = 0;
            int textHeight = 0;
            // Wrapping width is 90% of the image; a 1000-pixel-wide image gives 900.
            int lineWidth = (int)(img.Width * .9f);

            string fmt = (string)parameters[0].GetValue();
            int opacity = (int)parameters[2].GetValue();
            int lineSpacing = (int)parameters[3].GetValue();
            int border = (int)parameters[13].GetValue();
            bool onePerLine = (bool)parameters[15].GetValue();
            bool autoSkip = (bool)parameters[16].GetValue();
            int offsetX = (int)parameters[17].GetValue();
            int offsetY = (int)parameters[18].GetValue();

            // Alpha is replaced and RGB kept. For opacity 50, 255*50/100 is 127 by integer
            // division, so 127 goes into bits 24–31 and the low 24 bits keep the chosen color.
            int colorWithoutOpacity = (int)parameters[1].GetValue();
            Color textColor = Color.FromArgb(
                //value(0-255)*100%/100 shift value into position 24-31 of int
                (255 * opacity / 100) << 24 |
                colorWithoutOpacity & 0x00ffffff);
            string position = (string)parameters[4].GetValue();
            Font font = createFont(parameters);
            Brush brush = new SolidBrush(textColor);

            // Values are read as exif[p.id] cast to string; a null result is treated as an empty
            // value in both passes.
            EXIF exif = new EXIF(ref img);

            List<ImageProperty> selectedProperty = getSelectedProperty((string)parameters[14].GetValue());

            // A 1×1 bitmap gives a Graphics object used only for measuring. Both passes measure
            // with it so their sizes agree.
            Bitmap measureImage = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(measureImage);

            //find out the longest title
            float longest = 0;
            foreach (ImageProperty p in selectedProperty)
            {
                SizeF size = g.MeasureString(p.name, font);
                longest = Math.Max(longest, size.Width);
            }

            StringFormat stringFmt = new StringFormat();

            // where should the actual text start?
            float[] fixedPosition = { longest + font.Size / 2f };
            // Sets one tab stop at the widest name plus half the font size, so a tab in the format
            // puts every value in the same column.
            stringFmt.SetTabStops(0, fixedPosition);

            // count all lines, then figure out the dimension of the text box
            int curX = 0, curY = 0;
            // With onePerLine, the box width is the widest line and the height sums each line's
            // height plus spacing. Otherwise lines are packed into rows.
            foreach (ImageProperty p in selectedProperty)
            {
                string val = (string)exif[p.id];
                if (val == null)
                    val = "";
                
                // With autoSkip, fields with no value produce no line and take no space.
                if (autoSkip && val.Equals(""))
                    continue;

                // Only the first-level <name> and <value> placeholders are replaced. A format
                // without them prints the same text for every field.
                string str = fmt.Replace("<name>", p.name).Replace("<value>", val);
                SizeF size = g.MeasureString(str, font, int.MaxValue, stringFmt);
                if (onePerLine)
                {
                    textWidth = (int)Math.Max(textWidth, size.Width);
                    textHeight += (int)(size.Height + lineSpacing);
                }
                else
                {
                    // An item joins the current row while its width plus both borders fits. With
                    // border 10, width 900 and items of 400, 400 and 300, the first two fit (420,
                    // then 820) but 1120 does not, so the third starts a new row.
                    if (curX + size.Width + 2 * border < lineWidth)
                    {
                        curX += (int)size.Width;
                        curY = (int)Math.Max(size.Height + lineSpacing, curY);
                    }
                    else
                    {
                        // Closing a row adds its width and its tallest item height (plus spacing)
                        // to the box. The new row starts with this item.
                        textWidth = Math.Max(curX, textWidth);
                        textHeight += curY;
                        curX = (int)size.Width;
                        curY = (int)(size.Height + lineSpacing);
                    }
                }
            }
            // Adds the last open row, which the loop never closes; in one-per-line mode curY and
            // curX are still 0.
            textHeight += curY;
            textWidth = Math.Max(curX, textWidth);

            // For 3 lines of height 20 with spacing 3 and border 10, the height is 69 + 20 = 89.
            textHeight += 2 * border; // one for either side
            textWidth += 2 * border; // one for either side

            // now decide where to start printing
            int startX = 0, startY = 0;
            // Places the box's top-left corner. For a 1000×800 image and a 420×200 box, Center
            // gives (290, 300). If the box is larger than the image, the values go negative.
            if (position.Equals("TopLeft"))
            {
                startX = 0;
                startY = 0;
            }
            else if (position.Equals("Top"))
            {
                startX = (img.Width - textWidth) / 2;
                startY = 0;
            }
            else if (position.Equals("TopRight"))
            {
                startX = img.Width - textWidth;
                startY = 0;
            }
            else if (position.Equals("Left"))
            {
                startX = 0;
                startY = (img.Height - textHeight) / 2;
            }
            else if (position.Equals("Center"))
            {
                startX = (img.Width - textWidth) / 2;
                startY = (img.Height - textHeight) / 2;
            }
            else if (position.Equals("Right"))
            {
                startX = img.Width - textWidth;
                startY = (img.Height - textHeight) / 2;
            }
            else if (position.Equals("BottomLeft"))
            {
                startX = 0;
                startY = img.Height - textHeight;
            }
            else if (position.Equals("Bottom"))
            {
                startX = (img.Width - textWidth) / 2;
                startY = img.Height - textHeight;
            }
            else if (position.Equals("BottomRight"))
            {
                startX = img.Width - textWidth;
                startY = img.Height - textHeight;
            }

            // Moves inside the box by the border, then by the user offsets; in the Center example
            // with border 10 this gives (300, 310).
            startX += border + offsetX;
            startY += border + offsetY;

            // Output is a new bitmap of the same size. The source image is only read.
            modifiedImage = new Bitmap(img.Width, img.Height);

            using (Graphics g1 = Graphics.FromImage(modifiedImage))
            {
                g1.DrawImage(img, 0, 0, img.Width, img.Height);
                // These quality settings come after the copy, so they apply to the text drawing
                // that follows.
                g1.CompositingQuality = CompositingQuality.HighQuality;
                g1.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g1.SmoothingMode = SmoothingMode.HighQuality;

                // Resets the row state used by the measuring pass so the drawing pass repeats the
                // same row breaks.
                curX = 0;
                curY = 0;
                foreach (ImageProperty p in selectedProperty)
                {
                    string val = (string)exif[p.id];
                    if (val == null)
                        val = "";

                    if (autoSkip && val.Equals(""))
                        continue;

                    string str = fmt.Replace("<name>", p.name).Replace("<value>", val);
                    // Measures with the same Graphics, font and format as the first pass so row
                    // breaks land in the same places.
                    SizeF size = g.MeasureString(str, font, int.MaxValue, stringFmt);
                    if (onePerLine)
                    {
                        g1.DrawString(str, font, brush, new PointF(startX, startY), stringFmt);
                        startY += (int)(size.Height + lineSpacing);
                    }
                    else
                    {
                        if (curX + size.Width + 2 * border < lineWidth)
                        {
                            // this should be same line
                            g1.DrawString(str, font, brush, new PointF(startX + curX, startY), stringFmt);
                            curX += (int)size.Width;
                            curY = (int)Math.Max(size.Height + lineSpacing, curY);
                        }
                        else
                        {
                            // Moves down by the finished row's height before drawing at the left
                            // edge, matching how the first pass added curY to the height.
                            startY += curY;
                            g1.DrawString(str, font, brush, new PointF(startX, startY), stringFmt);
                            curX = (int)size.Width;
                            curY = (int)(size.Height + lineSpacing);
                        }
                    }
                }
            }
            // Disposes the measuring objects, brush and font that were created for this call. g1
            // is already disposed by its using block.
            g.Dispose();
            measureImage.Dispose();
            stringFmt.Dispose();
            brush.Dispose();
            font.Dispose();

            return true;
        }
        #endregion
    }

    /// <summary>
    /// Pairs an EXIF id with a display name. ToString returns the name, so list boxes holding these
    /// items show the name.
    /// </summary>
    public class ImageProperty
    {
        public int id;
        public string name;
        //translater of id to name
        public static translation idTranslator = new translation();

        /// <summary>
        /// The name comes from the shared idTranslator lookup, cast to string.
        /// </summary>
        public ImageProperty(int _id) {
            id = _id;
            name = (string)idTranslator[id];
        }

        public override string ToString()
        {
            return name;
        }
        
        /// <summary>
        /// Builds 20 new instances on each call in a fixed order. That order is the order of the
        /// available list, and getSelectedProperty searches it.
        /// </summary>
        public static List<ImageProperty> getKnowProperties()
        {
            List<ImageProperty> all = new List<ImageProperty>();
            all.Add(new ImageProperty(0x010F));
            all.Add(new ImageProperty(0x0110));
            all.Add(new ImageProperty(0x011A));
            all.Add(new ImageProperty(0x011B));
            all.Add(new ImageProperty(0x0132));
            all.Add(new ImageProperty(0x013B));
            all.Add(new ImageProperty(0x8298));
            all.Add(new ImageProperty(0x829A));
            all.Add(new ImageProperty(0x829D));
            all.Add(new ImageProperty(0x8822));
            all.Add(new ImageProperty(0x8827));
            all.Add(new ImageProperty(0x9003));
            all.Add(new ImageProperty(0x9004));
            all.Add(new ImageProperty(0x9202));
            all.Add(new ImageProperty(0x9204));
            all.Add(new ImageProperty(0x9207));
            all.Add(new ImageProperty(0x9208));
            all.Add(new ImageProperty(0x9209));
            all.Add(new ImageProperty(0x920A));
            all.Add(new ImageProperty(0xA001));
            return all;
        }
    }
}
