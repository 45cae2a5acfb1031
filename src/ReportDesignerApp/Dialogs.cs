/*
 * Builds the program's small fixed-size dialogs. Setup titles and sizes a form and adds OK, plus
 * Cancel unless told not to, as the form's accept and cancel buttons so Enter and Escape close it
 * with that result. Label places an auto-sized label at a point.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ReportDesignerApp
{
    internal static class Dialogs
    {
        /// <summary>Makes the form a fixed dialog with OK (and Cancel) at its bottom right.</summary>
        public static void Setup(Form form, string text, int width, int height, bool cancel = true)
        {
            form.Text = text;
            form.ClientSize = new Size(width, height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = form.MinimizeBox = form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            // Buttons sit 34 pixels above the bottom, with OK 170 from the right edge and Cancel
            // 86. In a 260-wide dialog that puts OK at x 90 and Cancel at x 174.
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(width - 170, height - 34) };
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            if (cancel)
            {
                Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(width - 86, height - 34) };
                form.Controls.Add(cancelButton);
                form.CancelButton = cancelButton;
            }
        }

        public static Label Label(string text, int x, int y)
        {
            return new Label { Text = text, Location = new Point(x, y), AutoSize = true };
        }
    }
}
