/*
 * Hosts the amount, radius and threshold sliders and shows a live preview made by running the
 * owning plugin on the panel's built-in original image. A slider move only updates its label and
 * arms timer1. The timer's tick recomputes the preview and then disables the timer, so the preview
 * work runs on ticks rather than on every scroll event.
 */
using Plugin;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UnsharpMask
{
    public partial class ParametersPanel : UserControl
    {
        Plugin.ParametersOKDelegate parameterOKMethod;
        Plugin.ParametersErrorDelegate parameterErrorMethod;
        USMPlugin plugin;

        public ParametersPanel(Plugin.ParametersOKDelegate _parameterOKMethod, Plugin.ParametersErrorDelegate _parameterErrorMethod, USMPlugin _plugin)
        {
            InitializeComponent();
            this.parameterOKMethod = _parameterOKMethod;
            this.parameterErrorMethod = _parameterErrorMethod;
            this.plugin = _plugin;
            // Signals the host right away, because the designer defaults (amount 50, radius 0.1,
            // threshold 0) already pass the plugin's range checks.
            this.parameterOKMethod();

            updatePreview();
        }

        void TrackBar1Scroll(object sender, EventArgs e)
        {
            lblAmount.Text = trackBar1.Value.ToString();
            timer1.Interval = 500;
            timer1.Enabled = true;
        }
        void TrackBar2Scroll(object sender, EventArgs e)
        {
            // Slider positions 0..1128 map exponentially to a radius of 2^(v/100 − 3.32), rounded
            // to one decimal. Position 0 gives 0.1, 332 gives 1 and 1128 gives about 249.
            lblRadius.Text = (Math.Round(Math.Pow(2, ((float)trackBar2.Value / (float)100) - 3.32), 1)).ToString();
            timer1.Interval = 500;
            timer1.Enabled = true;
        }
        void TrackBar3Scroll(object sender, EventArgs e)
        {
            lblThreshold.Text = trackBar3.Value.ToString();
            timer1.Interval = 500;
            timer1.Enabled = true;
        }

        private void updatePreview()
        {
            // Built in the same order and with the same radius formula as USMPlugin.GetParameters,
            // because Execute reads the values by index.
            Plugin.Parameter[] parameters = new Parameter[]{
                new Parameter(typeof(double), "Amount", (double)trackBar1.Value),
                new Parameter(typeof(double), "Radius", Math.Round(Math.Pow(2, ((float)trackBar2.Value / (float)100) - 3.32), 1)),
                new Parameter(typeof(double), "Threshold", (double)trackBar3.Value)
            };
            Image modified;
            string Message;
            this.plugin.Execute(this.pbOrgPreview.Image, null, parameters, out modified, out Message);
            // The last preview is freed, but never the original it was made from.
            if (this.pbPreview.Image != this.pbOrgPreview.Image) this.pbPreview.Image.Dispose();
            this.pbPreview.Image = modified;
            this.pbPreview.Update();
        }
        void Timer1Tick(object sender, EventArgs e)
        {
            updatePreview();
            timer1.Enabled = false;
        }
    }
}
