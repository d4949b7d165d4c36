using System;
using System.Windows.Forms;

namespace melleria.DownloadTool
{
    static class Program
    {
        /// <summary>
        /// The main entry point. Os60 starts the tool without arguments.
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
