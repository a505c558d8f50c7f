using System;

namespace Plugin
{
    using System.Drawing;

    /// <summary>
    /// Base for output plug-ins that save captured images; hosts call Initialize and SetParameters
    /// before Save.
    /// </summary>
    public abstract class OPlugin
    {
        public String uid;

        //Method

        public abstract bool Initialize(out String Message);

        public abstract bool isAcceptProgramVersion(float version);

        /// <summary>
        /// Get a string description
        /// </summary>
        public abstract override String ToString();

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
        public abstract bool CheckParameters(Parameter[] parameters, out String Message);

        public abstract void Setup();

        public abstract void SetParameters(Parameter[] parameters);

        /// <summary>
        /// Done to separate multi-image files
        /// </summary>
        public virtual bool FirstImageStart(String outputPath, String fileName, out String Message)
        {
            // Default does nothing and reports success; override only when output spans several
            // images.
            Message = "OK";
            return true;
        }

        /// <summary>
        /// Done to close multi-image files
        /// </summary>
        public virtual bool LastImageComplete(String outputPath, String fileName, out String Message)
        {
            Message = "OK";
            return true;
        }

        /// <summary>
        /// Save capture image
        /// </summary>
        public abstract bool Save(Image img, string outputPath, string fileName, out string Message);

        /// <summary>
        /// Clone the plugin
        /// </summary>
        public OPlugin Clone()
        {
            String Message;
            // Activator.CreateInstance needs a public parameterless constructor on the concrete
            // type, otherwise it throws.
            OPlugin p = (OPlugin)Activator.CreateInstance(this.GetType());
            // The copy keeps the same uid as the source plug-in.
            p.uid = this.uid;
            // A copy that fails to initialize is dropped and null is returned, so callers must
            // check for null.
            if (p.Initialize(out Message) == false)
            {
                return null;
            }
            // Parameters are applied after Initialize so setup done there does not overwrite them;
            // the array comes straight from GetParameters, so any sharing depends on what the
            // subclass returns.
            p.SetParameters(this.GetParameters());
            return p;
        }
    }
}
