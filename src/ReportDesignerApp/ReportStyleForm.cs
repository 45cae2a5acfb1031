using System.Drawing;
using System.Windows.Forms;
using C1.C1Report;
using C1.C1Report.Util;
using C1.Win.C1ReportDesigner;

namespace ReportDesignerApp
{
    /// <summary>Picks a named style; OK applies its font and colours to the report's text fields.</summary>
    public class ReportStyleForm : Form
    {
        private class Style
        {
            public string Name, Font;
            public float Size;
            public Color Fore, Back;

            public override string ToString()
            {
                return Name;
            }
        }

        private static readonly Style[] s_styles =
        {
            new Style { Name = "Plain", Font = "Arial", Size = 9, Fore = Color.Black, Back = Color.Transparent },
            new Style { Name = "Classic", Font = "Times New Roman", Size = 10, Fore = Color.Black, Back = Color.Transparent },
            new Style { Name = "Ocean", Font = "Verdana", Size = 9, Fore = Color.Navy, Back = Color.AliceBlue },
            new Style { Name = "Ledger", Font = "Courier New", Size = 9, Fore = Color.DarkGreen, Back = Color.Honeydew },
        };

        private readonly MainForm _owner;
        private readonly ListBox _list = new ListBox { Location = new Point(12, 12), Size = new Size(236, 110) };

        public ReportStyleForm(MainForm owner)
        {
            _owner = owner;
            Dialogs.Setup(this, "Styles", 260, 170);
            _list.Items.AddRange(s_styles);
            _list.SelectedIndex = 0;
            Controls.Add(_list);
        }

        public C1ReportDesigner Designer { get; set; }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Style style = (Style)_list.SelectedItem;
            if (DialogResult == DialogResult.OK && style != null)
            {
                Designer.UndoStack.SaveState();
                foreach (Field f in Designer.Report.Fields)
                {
                    if (string.IsNullOrEmpty(f.Text))
                        continue;
                    f.Font = new FontHolder(new Font(style.Font, style.Size));
                    f.ForeColor = style.Fore;
                    f.BackColor = style.Back;
                }
                _owner.SetDirty();
            }
            base.OnFormClosed(e);
        }
    }
}
