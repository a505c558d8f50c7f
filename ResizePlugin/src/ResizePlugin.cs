/*
 * Resizes images as a plugin for a host program. Its parameters come from a ParametersPanel that
 * GetParametersPanel creates and keeps in a field. GetParameters reads that panel into a
 * three-element array: the aspect-ratio flag, the width or longest-side text, and the height text.
 * SetParametersPanelValue writes such an array back into the panel. CheckParameters applies the
 * same text rules as the panel. Execute turns the texts into a pixel size, either percentages of
 * the image or plain pixels, and draws the source image scaled into a new bitmap of that size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using Plugin;

namespace ResizePlugin
{
    public class ResizePlugin : Plugin.Plugin 
    {
        /// <summary>
        /// Assigned by GetParametersPanel and dereferenced by GetParameters and
        /// SetParametersPanelValue, so GetParametersPanel has to run before either of them.
        /// </summary>
        private ParametersPanel parameterPanel;
        public override bool isAcceptProgramVersion(float version)
        {
            // Only an exact float match with 1.33f is accepted; any other value, such as 1.34f,
            // returns false.
            if (version == 1.33f)
                return true;
            else return false;
        }
    
        /// <summary>
        /// Returns accepted program version.
        /// </summary>
        public override string GetAcceptedProgramVersion()
        {
            return "1.33";  
        }
    
        /// <summary>
        /// Returns plugin parameters.
        /// </summary>
        public override Plugin.Parameter[] GetParameters()
        {
            // The index layout is shared with CheckParameters, SetParametersPanelValue and
            // Execute: [0] is the bool flag, [1] the width or longest-side text, and [2] the
            // height text.
            Plugin.Parameter[] param = new Parameter[3];
            param[0] = new Parameter(true.GetType(), "Maintain Aspect Ratio", parameterPanel.chkMaintainAsRatio.Checked);
            param[1] = new Parameter("String".GetType(), "Width", parameterPanel.cmbResizeSize.Text);
            if ((bool)param[0].GetValue()) {
                // In ratio mode the height is stored as "0". CheckParameters and Execute read
                // index 2 only when the flag is false.
                param[2] = new Parameter("String".GetType(), "Height", "0");
            } else {
                param[2] = new Parameter("String".GetType(), "Height", parameterPanel.cmbHeight.Text);
            }
            return param;
            
        }
        
        /// <summary>
        /// Validates provided parameters returning a message if a parameter is invalid.
        /// </summary>
        public override bool CheckParameters(Plugin.Parameter[] parameters, out string Message)
        {
            Message = "OK";
            // This guards the index casts below. A value of another type throws
            // InvalidCastException, and a null string throws on Trim.
            if (parameters == null || parameters.Length != 3)
            {
                Message = "Invalid Parameter Count";
                return false;
            }
            
            // Index 0 must hold a bool and indexes 1 and 2 strings, or these casts throw.
            bool maintainAsRatio = (bool)parameters[0].GetValue();
            string val = ((string)parameters[1].GetValue()).Trim();
            bool isForRatio = false;
            float value;
            bool isvalid = true;
            if (maintainAsRatio)
            {
                if (val.EndsWith("%"))
                {
                    val = val.Substring(0, val.Length - 1);
                    isForRatio = true;
                }
                // Same rules as the panel. For example, "0.5" fails as a pixel value, "0.5%" fails
                // the 1 to 400 range check, and both "400" and "400%" pass.
                if (!float.TryParse(val, out value) || (!isForRatio && value < 1))
                {
                    isvalid = false;
                    Message = "Invalid max width/height value.";
                }
                else if (isForRatio && (value < 1 || value > 400))
                {
                    isvalid = false;
                    Message = "Invalid max width/height must be between 1% and 400%";
                }
            }
            else
            {
                if (val.EndsWith("%"))
                {
                    val = val.Substring(0, val.Length - 1);
                    isForRatio = true;
                }
                if (!float.TryParse(val, out value) || (!isForRatio && value < 1))
                {
                    isvalid = false;
                    Message = "Invalid width value.";
                }
                else if (isForRatio)
                {
                    if (value < 1 || value > 400)
                    {
                        isvalid = false;
                        Message = "Width must be between 1% and 400%";
                    }
                }
                // Height is read only when the ratio flag is off. Its message overwrites any width
                // message, so the last failing check decides Message.
                val = ((string)parameters[2].GetValue()).Trim();
                isForRatio = false;
                if (val.EndsWith("%"))
                {
                    val = val.Substring(0, val.Length - 1);
                    isForRatio = true;
                }
                if (!float.TryParse(val, out value) || (!isForRatio && value < 1))
                {
                    isvalid = false;
                    Message = "Invalid height value.";
                }
                else if (isForRatio)
                {
                    if (value < 1 || value > 400)
                    {
                        isvalid = false;
                        Message = "Height must be between 1% and 400%";
                    }
                }
            }
            // On failure Message holds the text of the last failing check; on success it stays
            // "OK".
            if (isvalid)
                return true;
            return false;
        }
        
        /// <summary>
        /// Returns a sort name for this plugin.
        /// </summary>
        public override string GetName()      
        {
        	return "Resize";
        }
        
        /// <summary>
        /// Returns description for this plugin.
        /// </summary>
        public override string GetDescription()  // vraca opis dodatka (sta dodatak radi)
        {
        	return "Resize Images\n Enter size in % (e.g 30%) or pixel (e.g 400)";
        }
         
        /// <summary>
        /// Returns plugin parameter panel.
        /// </summary>
        /// <param name="imgList"></param>
        /// <param name="selectedImg"></param>
        public override UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
        {
            // Each call builds a new panel and replaces the stored one, so later reads and writes
            // reach only the most recent panel.
            parameterPanel =  new ParametersPanel(_parameterOKMethod, _parameterErrorMethod);
            return parameterPanel;       
        }
        
        /// <summary>
        /// Sets Plugin Parameter Panel values.
        /// </summary>
        public override void SetParametersPanelValue(Parameter[] parameters)
        {
            // Set the flag first, so its CheckedChanged handler shows or hides the height box
            // before the texts are restored. A text that matches a list item may select it
            // without raising TextChanged, so the restored values are validated at the end.
            parameterPanel.chkMaintainAsRatio.Checked = (bool)parameters[0].GetValue();
            string val = (string)parameters[1].GetValue();
            // Clearing the selection first lets a free-typed value such as "640" stand as the text
            // without a list item staying selected.
            parameterPanel.cmbResizeSize.SelectedIndex = -1;
            parameterPanel.cmbResizeSize.Text = val;
            if (parameterPanel.chkMaintainAsRatio.Checked)
            {
                val = (string)parameters[2].GetValue();
                // In ratio mode the height box is hidden, so it goes back to index 3, "50%", the
                // same default the panel constructor sets.
                parameterPanel.cmbHeight.SelectedIndex = 3;
            }
            else
            {
                val = (string)parameters[2].GetValue();
                parameterPanel.cmbHeight.SelectedIndex = -1;
                parameterPanel.cmbHeight.Text = val;
            }
            parameterPanel.validateParameters();
        }

        /// <summary>
        /// Returns short name of this plugin.
        /// </summary>
        public override string ToString()
        {
        	return GetName();  
        }

        /// <summary>
        /// Executes the plugin by action on a provided image.
        /// </summary>
        public override bool Execute(Image img, FileInfo fi, Plugin.Parameter[] parameters, out Image modifiedImage, out String Message)
        {
        	Message ="OK";
            int x = 0, y = 0;

            // get parameters
            bool maintainAspectRatio = (bool)parameters[0].GetValue();
            // The value is converted with ToString and trimmed, so surrounding spaces, as in " 50%
            // ", are ignored.
            string siz = parameters[1].GetValue().ToString().Trim();
            float temp;
            int longerSide;
            // For a square image the width is taken; both sides are equal, so the result is the
            // same.
            longerSide = img.Height > img.Width ? img.Height : img.Width;
            if (maintainAspectRatio)
            {
                if (siz.EndsWith("%"))
                {
                    // Replace removes every "%" in the text, not only a trailing one. A text that
                    // does not parse throws an Exception here instead of returning false.
                    siz = siz.Replace("%", "");
                    if (!float.TryParse(siz, out temp))
                        throw new Exception("Invalid parameter");
                    // A percentage scales the longer side, truncated to int. For example, 800x600
                    // at "50%" gives longerSide 400, ratio 0.5 and output 400x300.
                    longerSide = (int)(longerSide * temp / 100.0f);
                }
                else
                {
                    if (!float.TryParse(siz, out temp))
                        throw new Exception("Invalid parameter");
                    // A pixel value is truncated, so "400.9" gives a longer side of 400.
                    longerSide = (int)temp;
                }
                float aspectRatio;
                // For example, a 600x900 portrait with "450" gives aspectRatio 0.5, y = 450 and x
                // = 300; the shorter side is truncated toward zero.
                if (img.Height > img.Width)
                {
                    aspectRatio = (float)longerSide / (float)img.Height;
                    y = longerSide;
                    x = (int)((float)img.Width * aspectRatio);
                }
                else
                {
                    aspectRatio = (float)longerSide / (float)img.Width;
                    x = longerSide;
                    y = (int)((float)img.Height * aspectRatio);
                }
            }
            else
            {

                // Without the ratio, each side scales on its own. For example, 800x600 with width
                // "50%" and height "200" gives 400x200, which changes the shape.
                if (siz.EndsWith("%"))
                {
                    siz = siz.Replace("%", "");
                    if (!float.TryParse(siz, out temp))
                        throw new Exception("Invalid parameter");
                    x = (int)((float)img.Width * temp / 100.0f);
                }
                else
                {
                    if (!float.TryParse(siz, out temp))
                        throw new Exception("Invalid parameter");
                    x = (int)temp;
                }
                siz = parameters[2].GetValue().ToString().Trim();
                if (siz.EndsWith("%"))
                {
                    siz = siz.Replace("%", "");
                    if (!float.TryParse(siz, out temp))
                        throw new Exception("Invalid parameter");
                    y = (int)((float)img.Height * temp  /100.0f);
                }
                else
                {
                    if (!float.TryParse(siz, out temp))
                        throw new Exception("Invalid parameter");
                    y = (int)temp;
                }

            }

            // A side that truncates to 0, such as 1% of a 50 px side, is kept at 1 pixel.
            x = Math.Max(x, 1);
            y = Math.Max(y, 1);
        	// The new bitmap belongs to the caller through modifiedImage; the source image is only
        	// read and is not disposed here.
        	modifiedImage = new Bitmap(x,y);

            // The high-quality compositing, bicubic interpolation and smoothing settings apply to
            // the single DrawImage call, which stretches the full source rectangle onto the whole
            // x by y target.
            Graphics g =Graphics.FromImage(modifiedImage);
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.DrawImage(img, new Rectangle(0, 0, x, y), new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
            // The Graphics object is released once drawing is done; the bitmap it drew on stays
            // valid for the caller.
            g.Dispose();

            
            // Every path that reaches here returns true with Message "OK". Bad size texts surface
            // only as the exceptions thrown above.
            return true;
        }
    }

    
}
