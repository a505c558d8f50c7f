/*
 * Hosts the resize settings as a WinForms user control and checks them while the user edits. Any
 * edit of the size box or the height box, and any toggle of the aspect-ratio checkbox, runs
 * validateParameters. That method reports back to the host through the two delegates handed to the
 * constructor. With the checkbox on, only the size box is checked; with it off, width and height
 * are checked one after the other.
 */
using System;
using System.Windows.Forms;
using Plugin;

namespace ResizePlugin
{
    public partial class ParametersPanel : UserControl
    {
        /// <summary>
        /// Both delegates are invoked directly by validateParameters, so the host must pass
        /// non-null ones.
        /// </summary>
        private ParametersOKDelegate parameterOKMethod;
        private ParametersErrorDelegate parameterErrorMethod;
        public ParametersPanel(ParametersOKDelegate _parameterOKMethod, ParametersErrorDelegate _parameterErrorMethod)
        {
            InitializeComponent();
            this.parameterOKMethod = _parameterOKMethod;
            this.parameterErrorMethod = _parameterErrorMethod;
            // Index 3 is "50%" in both lists. Selecting it may raise TextChanged and run
            // validateParameters, which is why the delegates are stored before this line.
            cmbResizeSize.SelectedIndex = 3;
            cmbHeight.SelectedIndex = 3;
        }

        void CmbResizeSizeTextChanged(object sender, EventArgs e)
        {
            validateParameters();
        }
        void CmbHeightTextChanged(object sender, EventArgs e)
        {
            validateParameters();
        }
        /// <summary>
        /// Mirrors ResizePlugin.CheckParameters and reports through exactly one delegate. A value
        /// ending in "%" must be 1 to 400. A plain pixel value must parse, using the current
        /// culture, and be at least 1.
        /// </summary>
        public void validateParameters() {
            string val = cmbResizeSize.Text.Trim();
            float value;
            String msg = "";
            bool isvalid = true;
            bool isForRatio = false;
            if (chkMaintainAsRatio.Checked)
            {
                if (val.EndsWith("%"))
                {
                    // Only one trailing "%" is cut off. A text of just "%" becomes empty, fails to
                    // parse and is reported as invalid.
                    val = val.Substring(0,val.Length-1);
                    isForRatio = true;
                }
                // Pixel values below 1, such as "0.5", fail here. Percentages skip that test and
                // get the range check below instead, so "150%" passes and "500%" gets the range
                // message.
                if (!float.TryParse(val, out value) || (!isForRatio && value < 1))
                {
                    isvalid = false;
                    msg = "Invalid max width/height value.";
                }
                else if (isForRatio && (value < 1 || value > 400))
                {
                    isvalid = false;
                    msg = "Invalid max width/height must be between 1% and 400%";
                }
            }
            else
            {                
                if (val.EndsWith("%"))
                {
                    val = val.Substring(0,val.Length-1);
                    isForRatio = true;
                }
                if (!float.TryParse(val, out value) || (!isForRatio && value < 1))
                {
                    isvalid = false;
                    msg = "Invalid width value.";
                }
                else if (isForRatio)
                {
                    if (value < 1 || value > 400)
                    {
                        isvalid = false;
                        msg = "Width must be between 1% and 400%";
                    }
                }
                // Height is checked after width and also writes msg, so when both are bad the
                // height message is the one passed to the error delegate.
                val = cmbHeight.Text.Trim();
                isForRatio = false;
                if (val.EndsWith("%"))
                {
                    val = val.Substring(0, val.Length - 1);
                    isForRatio = true;
                }
                if (!float.TryParse(val, out value) || (!isForRatio && value < 1))
                {
                    isvalid = false;
                    msg = "Invalid height value.";
                }
                else if (isForRatio)
                {
                    if (value < 1 || value > 400)
                    {
                        isvalid = false;
                        msg = "Height must be between 1% and 400%";
                    }
                }
            }
            if (isvalid)
                parameterOKMethod();
            else
                parameterErrorMethod(msg);
        }

        void ChkMaintainAsRatioCheckedChanged(object sender, EventArgs e)
        {
            // With the ratio on, one size drives the longer side, so the height box is hidden and
            // the label renamed. Revalidating is needed because the set of checked fields changes.
            if(chkMaintainAsRatio.Checked)
            {
                label2.Visible = false;
                cmbHeight.Visible = false;
                label1.Text = "Max Width/Height";

            } else {
                label2.Visible = true;
                cmbHeight.Visible = true;
                label1.Text = "Width";
            }
            validateParameters();

        }
    }
}
