/*
 * Shows an About dialog, with only an OK button, giving the program's assembly version.
 */
using System.Windows.Forms;

namespace ReportDesignerApp
{
    public class AboutForm : Form
    {
        public AboutForm()
        {
            Dialogs.Setup(this, "About", 300, 110, false);
            Controls.Add(Dialogs.Label("Report Designer\nVersion " + GetType().Assembly.GetName().Version, 12, 12));
        }
    }
}
