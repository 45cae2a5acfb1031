/*
 * Starts the program: enables visual styles, then runs the main window on a new report named
 * Report1.
 */
using System;
using System.Windows.Forms;
using C1.C1Report;

namespace ReportDesignerApp
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm(new C1Report { ReportName = "Report1" }));
        }
    }
}
