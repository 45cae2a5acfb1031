/*
 * Lets the user edit the designer's grid in a modal dialog: snapping, visibility and spacing. The
 * controls start from the designer's current grid settings. Values go back to the grid only when
 * the dialog closes with OK; Cancel leaves the grid unchanged.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1ReportDesigner;

namespace ReportDesignerApp
{
    /// <summary>The program's options: the designer's grid settings, edited in a dialog.</summary>
    internal class AppConfig
    {
        private readonly MainForm _owner;

        public AppConfig(MainForm owner)
        {
            _owner = owner;
        }

        public DialogResult ShowDialog()
        {
            GridSettings grid = _owner.Designer.Grid;
            using (Form form = new Form())
            {
                Dialogs.Setup(form, "Options", 260, 140);
                CheckBox snap = new CheckBox { Text = "Snap to grid", Checked = grid.Snap, Location = new Point(12, 10), AutoSize = true };
                CheckBox show = new CheckBox { Text = "Show grid", Checked = grid.Visible, Location = new Point(12, 36), AutoSize = true };
                // Spacing is in twips and limited to 15 through 1440, where 1440 twips make an
                // inch.
                NumericUpDown spacing = new NumericUpDown { Minimum = 15, Maximum = 1440, Value = (decimal)grid.Spacing, Location = new Point(140, 64), Width = 80 };
                form.Controls.AddRange(new Control[] { snap, show, Dialogs.Label("Spacing (twips)", 12, 66), spacing });
                // Passing the main window makes it the dialog's owner, and Dialogs.Setup centres
                // the dialog on it.
                DialogResult res = form.ShowDialog(_owner);
                if (res == DialogResult.OK)
                {
                    grid.Snap = snap.Checked;
                    grid.Visible = show.Checked;
                    grid.Spacing = (double)spacing.Value;
                }
                return res;
            }
        }
    }
}
