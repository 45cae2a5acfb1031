/*
 * Test helpers that open a MainForm on an in-memory report, feed synthetic mouse events to
 * controls, search a dialog's control tree and answer modal dialogs from a timer. Parallel runs
 * are turned off because the answerer scans every open form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.C1Report;
using ReportDesignerApp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Works the real MainForm as a user would.</summary>
static class Ui
{
    /// <summary>
    /// Fields go into section 2. DoEvents lets the shown form handle its pending messages before
    /// the test acts.
    /// </summary>
    public static MainForm Open(params Field[] fields)
    {
        C1Report report = new C1Report { ReportName = "Test" };
        foreach (Field f in fields)
            report.Sections[2].Fields.Add(f);
        MainForm form = new MainForm(report);
        form.Show();
        Application.DoEvents();
        return form;
    }

    public static Field F(string name, double left, double top, double width = 1000, double height = 300)
    {
        return new Field { Name = name, Text = name, Left = left, Top = top, Width = width, Height = height };
    }

    /// <summary>Presses the mouse on the design surface at (x, y), drags to (toX, toY) and releases.</summary>
    public static void Drag(MainForm f, int x, int y, int toX, int toY)
    {
        Mouse(f._designer, "OnMouseDown", x, y);
        Mouse(f._designer, "OnMouseMove", toX, toY);
        Mouse(f._designer, "OnMouseUp", toX, toY);
    }

    public static void Click(MainForm f, int x, int y)
    {
        Drag(f, x, y, x, y);
    }

    /// <summary>
    /// Calls the protected OnMouse handler by reflection with the left button, so no window message
    /// is needed. x and y are client coordinates of c.
    /// </summary>
    public static void Mouse(Control c, string method, int x, int y)
    {
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
    }

    public static T Find<T>(Control root, Func<T, bool> match = null) where T : Control
    {
        foreach (Control c in root.Controls)
        {
            // The search is depth-first: a matching control is returned before its children are
            // searched, and null comes back when nothing matches.
            T found = c as T != null && (match == null || match((T)c)) ? (T)c : Find(c, match);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>Types a path into the framework's file dialog and accepts it.</summary>
    public static void FileDialog(Form d, string path)
    {
        // The editable combo box is taken as the file name box.
        Find<ComboBox>(d, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
        Find<Button>(d, b => b.Text == "Save" || b.Text == "Open").PerformClick();
    }

    public static void Ok(Form d)
    {
        ((Button)d.AcceptButton).PerformClick();
    }

    /// <summary>Answers each modal dialog that opens, once it has been up for a tick, until disposed; Seen lists them.</summary>
    public static Answerer Answer(Action<Form> act)
    {
        return new Answerer(act);
    }

    public class Answerer : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so it keeps firing inside the modal loop
        /// that a command starts.
        /// </summary>
        readonly Timer _timer = new Timer { Interval = 50 };
        public readonly List<Form> Seen = new List<Form>();
        Form _up;

        public Answerer(Action<Form> act)
        {
            _timer.Tick += delegate
            {
                Form d = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && !Seen.Contains(x));
                // A dialog is answered only when it is the newest unseen modal form on two ticks
                // in a row. Seen keeps it from being answered twice.
                if (d != null && d == _up)
                {
                    Seen.Add(d);
                    act(d);
                }
                _up = d;
            };
            _timer.Start();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
