using System;
using System.Windows.Forms;

namespace Plugin
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;

    public delegate void ParametersOKDelegate();

    public delegate void ParametersErrorDelegate(String Message);

    /// <summary>
    /// Base for processing plug-ins that transform an image; unlike OPlugin it supplies its own
    /// settings panel.
    /// </summary>
    public abstract class Plugin
    {
        public String uid;

        //Method

        /// <summary>
        /// Get a string description
        /// </summary>
        public abstract override String ToString();

        public abstract Boolean isAcceptProgramVersion(float version);

        /// <summary>
        /// Return accepted program version in string form
        /// </summary>
        public abstract String GetAcceptedProgramVersion();

        /// <summary>
        /// Get the plugin name
        /// </summary>
        public abstract String GetName();

        /// <summary>
        /// Returns the parameters of the plugin
        /// </summary>
        public abstract Parameter[] GetParameters();

        /// <summary>
        /// Get the description of the plugin
        /// </summary>
        public abstract String GetDescription();

        /// <summary>
        /// Check plugin parameters
        /// </summary>
        public abstract Boolean CheckParameters(Parameter[] parameters, out String Message);

        /// <summary>
        /// Return the parameters panel
        /// </summary>
        public abstract UserControl GetParametersPanel(ParametersOKDelegate _parameterOKMethod,
            ParametersErrorDelegate _parameterErrorMethod, List<String> imgList,
            List<String> selectedImg);

        /// <summary>
        /// Fills an existing panel from saved parameters, so GetParametersPanel must have been
        /// called first.
        /// </summary>
        public abstract void SetParametersPanelValue(Parameter[] parameters);

        /// <summary>
        /// Does the plugin running and return it with the status message (useful for logs)
        /// </summary>
        public abstract bool Execute(Image img, FileInfo fi, Parameter[] parameters,
            out Image modifiedImage, out String Message);
    }
}
