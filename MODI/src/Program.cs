using System;
using System.Windows.Forms;

namespace MODI
{
    sealed class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Must run before any window exists, so it comes before constructing MainForm.
            Application.SetCompatibleTextRenderingDefault(false);
            
            Application.Run(new MainForm());
            
        }
    }
}
