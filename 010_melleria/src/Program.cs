using System;
using System.Windows.Forms;

namespace melleria
{
    static class Program
    {
        /// <summary>
        /// The main entry point of OS 6.0.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Visual styles must be enabled before the first form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new MainForm());
        }
    }
}
