using System;
using System.Windows.Forms;

namespace Model45
{
    public static class Program
    {
        /// <summary>
        /// The folder of Model45.exe, where CropDss.Fle is read.
        /// </summary>
        public static string ProgramPath;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
