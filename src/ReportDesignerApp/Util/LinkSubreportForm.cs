using System.Drawing;
using System.Windows.Forms;
using C1.C1Report;
using C1.Win.C1ReportDesigner;

namespace ReportDesignerApp.Util
{
    /// <summary>
    /// Links the selected subreport field to its main report: a field of each is picked, and OK writes the
    /// filter expression into the subreport field's Text.
    /// </summary>
    public class LinkSubreportForm : Form
    {
        private readonly C1ReportDesigner _designer;
        private readonly ListBox _main = new ListBox { Location = new Point(12, 30), Size = new Size(190, 150) };
        private readonly ListBox _sub = new ListBox { Location = new Point(218, 30), Size = new Size(190, 150) };
        private Field _field;

        public LinkSubreportForm(C1ReportDesigner designer)
        {
            _designer = designer;
            Dialogs.Setup(this, "Link Subreport", 420, 230);
            Controls.AddRange(new Control[] { Dialogs.Label("Main report field", 12, 10), Dialogs.Label("Subreport field", 218, 10), _main, _sub });
        }

        /// <summary>False unless one subreport field is selected.</summary>
        public bool Init()
        {
            Field[] fields = _designer.SelectedFields;
            if (fields.Length != 1 || fields[0].Subreport == null)
                return false;
            _field = fields[0];
            foreach (Field f in _designer.Report.Fields)
                if (f != _field)
                    _main.Items.Add(f);
            foreach (Field f in _field.Subreport.Fields)
                _sub.Items.Add(f);
            if (_main.Items.Count > 0 && _sub.Items.Count > 0)
                _main.SelectedIndex = _sub.SelectedIndex = 0;
            else
                ((Button)AcceptButton).Enabled = false;
            return true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
                _field.Text = string.Format("[{0}] = [{1}]", ((Field)_sub.SelectedItem).Name, ((Field)_main.SelectedItem).Name);
            base.OnFormClosed(e);
        }
    }
}
