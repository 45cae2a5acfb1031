using System.Drawing;
using System.Windows.Forms;
using C1.C1Report;

namespace ReportDesignerApp
{
    /// <summary>Edits a report's expression (or script) as text.</summary>
    public class ScriptEditorForm : Form
    {
        private readonly TextBox _text = new TextBox
        {
            Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical,
            Font = new Font(FontFamily.GenericMonospace, 10), Location = new Point(12, 12), Size = new Size(396, 196)
        };

        public ScriptEditorForm(C1Report report, bool expression)
        {
            Dialogs.Setup(this, (expression ? "Expression Editor - " : "Script Editor - ") + report.ReportName, 420, 260);
            Controls.Add(_text);
        }

        public string Expression
        {
            get { return _text.Text; }
            set { _text.Text = value; }
        }
    }
}
