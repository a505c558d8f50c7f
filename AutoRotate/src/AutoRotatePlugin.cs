/*
 * Rotates an image according to a mode string chosen on a ParametersPanel, as a plugin for host
 * version 1.33. The host gets the panel from GetParametersPanel, which must run before
 * GetParameters or SetParametersPanelValue because both use the stored panel. CheckParameters
 * accepts exactly one parameter holding one of eight mode strings, and Execute dispatches on that
 * string to one of four helpers. Each helper rotates the given image in place and returns that
 * same object as modifiedImage. When it rotates, it also zeroes the first byte of orientation tag
 * 0x112 and writes the tag back. Every path returns true with Message "OK".
 */
using System;
using System.Collections.Generic;
using Plugin;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace AutoRotate
{
    public class AutoRotatePlugin: Plugin.Plugin
    {

        /// <summary>
        /// Set by GetParametersPanel and null until then, so GetParameters and
        /// SetParametersPanelValue depend on that call having happened first.
        /// </summary>
        ParametersPanel parametersPanel;


        /// <summary>
        /// Only the exact float 1.33f is accepted; any other host version, such as 1.34f, returns
        /// false.
        /// </summary>
        public override bool isAcceptProgramVersion(float version)
        {
            if (version == 1.33f)
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        public override string GetAcceptedProgramVersion()
        {
            return "1.33";
        }

        public override Parameter[] GetParameters()
        {
            // A single string parameter named RotateMode, holding the mode string for the panel's
            // current selection, for example "Landscape".
            Parameter[] result = new Parameter[1];
            result[0] = new Parameter(typeof(string), "RotateMode", parametersPanel.GetRotateMode());
            return result;
        }


        public override bool CheckParameters(Parameter[] parameters,out string Message)
        {
            Message = "OK";
            // Rejects any count other than one, then any value not among the eight mode strings
            // that Execute and the panel share. String Equals is exact and case-sensitive, so
            // "exif" fails.
            if (parameters.Length != 1)
            {
                Message = "Invalid Parameter Count";
                return false;
            }
            else if (!parameters[0].GetValue().Equals("Exif") && !parameters[0].GetValue().Equals("Landscape")
                && !parameters[0].GetValue().Equals("LandscapeCCW") && !parameters[0].GetValue().Equals("Portrait")
                && !parameters[0].GetValue().Equals("PortraitCCW") && !parameters[0].GetValue().Equals("90 Degree")
                && !parameters[0].GetValue().Equals("180 Degree") && !parameters[0].GetValue().Equals("270 Degree"))
            {
                Message = "Parameter must be 'Exif', 'Landscape', 'LandscapeCCW', 'Portrait', 'PortraitCCW', '90 Degree', '180 Degree' or '270 Degree' ";
                return false;
            }
            else
            {
                return true;
            }
        }

        public override string GetName()
        {
            return "Auto Rotate";
        }

        public override string GetDescription()
        {
            return "Automatically rotate image";
        }

        public override UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod, List<string> imgList, List<string> selectedImg)
        {
            parametersPanel = new ParametersPanel(_parameterOKMethod, _parameterErrorMethod);
            return parametersPanel;
        }


        public override void SetParametersPanelValue(Parameter[] parameters)
        {
            // The panel must already exist; the first parameter is cast to string and mapped to a
            // combo index by the panel.
            string mode = (string)parameters[0].GetValue();
            parametersPanel.SetRotateMode(mode);
        }

        public override string ToString()
        {
            return "Auto Rotate";
        }

        /// <summary>
        /// The CW variants pass Rotate90FlipNone and the CCW variants pass Rotate270FlipNone. The
        /// default branch handles "270 Degree" and also any other string, so a value that skipped
        /// CheckParameters still rotates by 270.
        /// </summary>
        public override bool Execute(Image img, FileInfo fi, Parameter[] parameters,out Image modifiedImage,out string Message)
        {
            Message = "OK";
            string rotateMode = (string)parameters[0].GetValue();
            switch (rotateMode)
            {
                case "Exif":
                    return rotateUsingExif(img, out modifiedImage, out Message);
                case "Landscape":
                    return rotateAllLandscape(img, out modifiedImage,out Message, RotateFlipType.Rotate90FlipNone);
                case "LandscapeCCW":
                    return rotateAllLandscape(img, out modifiedImage,out Message, RotateFlipType.Rotate270FlipNone);
                case "Portrait":
                    return rotateAllPortrait(img, out modifiedImage,out Message, RotateFlipType.Rotate90FlipNone);
                case "PortraitCCW":
                    return rotateAllPortrait(img, out modifiedImage,out Message, RotateFlipType.Rotate270FlipNone);
                case "90 Degree":
                    return rotateDegree(img, RotateFlipType.Rotate90FlipNone, out modifiedImage, out Message);
                case "180 Degree":
                    return rotateDegree(img, RotateFlipType.Rotate180FlipNone, out modifiedImage, out Message);
                default:
                    return rotateDegree(img, RotateFlipType.Rotate270FlipNone, out modifiedImage, out Message);
            }
        }

        /// <summary>
        /// A missing orientation tag makes GetPropertyItem throw; the exception is swallowed and
        /// orientation stays 0. Only 3, 6 and 8 cause a turn (180, 90 and 270 respectively). Every
        /// other value returns the image untouched with true.
        /// </summary>
        private bool rotateUsingExif(Image img, out Image modifiedImage, out string Message)
        {
            Message = "OK";
            int orientation = 0;
            try
            {
                // The value (1 to 8) sits in one of the tag's two bytes, whichever the byte
                // order, so the two bytes are or-ed.
                orientation = img.GetPropertyItem(0x112).Value[0] | img.GetPropertyItem(0x112).Value[1];
            }
            catch (Exception) { }
            switch (orientation)
            {
                case 3:
                case 6:
                case 8:
                    switch (orientation)
                    {
                        case 3:
                            img.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case 6:
                            img.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case 8:
                            img.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                        default:
                            break;
                    }

                    modifiedImage = img;
                    foreach (PropertyItem propertyItem in img.PropertyItems)
                    {
                        modifiedImage.SetPropertyItem(propertyItem);
                    }
                    // The tag is known to exist here because reading it succeeded above, so no try
                    // is needed. The edited item is written back with SetPropertyItem. For
                    // example, stored bytes 6,0 become 0,0, so reading the image again in Exif
                    // mode yields 0 and does not rotate it a second time.
                    PropertyItem orientationItem = modifiedImage.GetPropertyItem(0x112);
                    orientationItem.Value[0] = 0;
                    modifiedImage.RemovePropertyItem(0x112);
                    modifiedImage.SetPropertyItem(orientationItem);
                    return true;
                default:
                    modifiedImage = img;
                    return true;
            }
        }

        /// <summary>
        /// Images wider than tall are kept as they are. Everything else, squares included, is
        /// turned by rotateType: a 600x800 image becomes 800x600, and a 500x500 image is rotated
        /// too.
        /// </summary>
        private bool rotateAllLandscape(Image img, out Image modifiedImage, out string Message, RotateFlipType rotateType)
        {
            Message = "OK";
            if (img.Width > img.Height)
            {
                modifiedImage = img;
                return true;
            }
            else
            {
                img.RotateFlip(rotateType);
                modifiedImage = img;
                foreach (PropertyItem propertyItem in img.PropertyItems)
                {
                    modifiedImage.SetPropertyItem(propertyItem);
                }
                // An image without tag 0x112 makes GetPropertyItem throw; the catch lets it
                // through without the tag edit, still returning true.
                try
                {
                    PropertyItem orientationItem = modifiedImage.GetPropertyItem(0x112);
                    orientationItem.Value[0] = 0;
                    modifiedImage.RemovePropertyItem(0x112);
                    modifiedImage.SetPropertyItem(orientationItem);
                }
                catch (Exception) { }
                return true;
            }
        }

        /// <summary>
        /// Mirror of rotateAllLandscape: only images taller than wide are kept, so both 800x600
        /// images and squares get rotated.
        /// </summary>
        private bool rotateAllPortrait(Image img, out Image modifiedImage,out string Message, RotateFlipType rotateType)
        {
            Message = "OK";
            if (img.Height > img.Width)
            {
                modifiedImage = img;
                return true;
            }
            else
            {
                img.RotateFlip(rotateType);
                modifiedImage = img;
                foreach (PropertyItem propertyItem in img.PropertyItems)
                {
                    modifiedImage.SetPropertyItem(propertyItem);
                }
                try
                {
                    PropertyItem orientationItem = modifiedImage.GetPropertyItem(0x112);
                    orientationItem.Value[0] = 0;
                    modifiedImage.RemovePropertyItem(0x112);
                    modifiedImage.SetPropertyItem(orientationItem);
                }
                catch (Exception) { }
                return true;
            }
        }

        /// <summary>
        /// Serves the three fixed angles and rotates unconditionally, whatever the image's shape or
        /// orientation tag.
        /// </summary>
        private bool rotateDegree(Image img, RotateFlipType rfType, out Image modifiedImage, out string Message)
        {
            Message = "OK";
            img.RotateFlip(rfType);
            modifiedImage = img;
            foreach (PropertyItem propertyItem in img.PropertyItems)
            {
                modifiedImage.SetPropertyItem(propertyItem);
            }

            try
            {
                PropertyItem orientationItem = modifiedImage.GetPropertyItem(0x112);
                orientationItem.Value[0] = 0;
                modifiedImage.RemovePropertyItem(0x112);
                modifiedImage.SetPropertyItem(orientationItem);
            }
            catch (Exception) { }
            return true;

        }

    }
}
