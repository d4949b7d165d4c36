using System;
using System.Windows.Forms;

namespace melleria.MM640_Config
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Visual styles must be enabled before the first form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Für den designer sonst funktioniert es nicht
            Application.Run(new MM640_TestForm());
        }
    }
}
