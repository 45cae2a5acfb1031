// Stand-in for the outside design-surface control, which cannot be had: it shows a report's sections
// and fields (drawn by the report stand-in's renderer), and selects, moves, creates and aligns fields.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.C1Report;

namespace C1.Win.C1ReportDesigner
{
    public enum AlignOperationEnum
    {
        AlignToGrid, SizeToGrid, AlignLeft, AlignCenter, AlignRight, AlignTop, AlignMiddle, AlignBottom,
        FormatAsTableRow, SendToBack, BringToFront,
        EqualHorizontalSpacing, IncreaseHorizontalSpacing, DecreaseHorizontalSpacing,
        EqualVerticalSpacing, IncreaseVerticalSpacing, DecreaseVerticalSpacing,
        WidthToNarrowest, WidthToWidest, HeightToShortest, HeightToTallest
    }

    public class CreateFieldEventArgs : EventArgs
    {
        public CreateFieldEventArgs(Field field, object info)
        {
            Field = field;
            Info = info;
        }

        public Field Field { get; private set; }
        public object Info { get; private set; }
    }

    /// <summary>Grid settings; Spacing in twips.</summary>
    public class GridSettings
    {
        public GridSettings()
        {
            Visible = true;
            Spacing = 120;
        }

        public bool Snap { get; set; }
        public bool Visible { get; set; }
        public double Spacing { get; set; }
    }

    /// <summary>Keeps copies of the fields' state; the program has no undo command.</summary>
    public class UndoStack
    {
        private readonly C1ReportDesigner _owner;
        private readonly Stack<List<Dictionary<string, object>>> _states = new Stack<List<Dictionary<string, object>>>();

        internal UndoStack(C1ReportDesigner owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _states.Count; }
        }

        /// <summary>
        /// Only pushes snapshots here, and nothing takes them back off the stack, unlike the
        /// library's UndoStack, which also offers Undo and Redo to restore saved states.
        /// </summary>
        public void SaveState()
        {
            if (_owner.Report == null)
                return;
            _states.Push(_owner.Report.Fields.Cast<Field>()
                .Select(f => f.GetType().GetProperties().Where(p => p.CanWrite).ToDictionary(p => p.Name, p => p.GetValue(f, null))).ToList());
        }
    }

    public class C1ReportDesigner : ScrollableControl
    {
        private const int TitleHeight = 18;
        private C1Report.C1Report _report;
        private List<Field> _selection = new List<Field>();
        private float _zoom = 1;
        private bool _showSubreport = true;
        private Point _dragStart;
        private Dictionary<Field, PointF> _dragOrigins;

        public C1ReportDesigner()
        {
            Grid = new GridSettings();
            UndoStack = new UndoStack(this);
            AutoScroll = true;
            DoubleBuffered = true;
            BackColor = SystemColors.AppWorkspace;
        }

        public event EventHandler SelectionChanged;
        public event EventHandler<CreateFieldEventArgs> CreateField;

        public C1Report.C1Report Report
        {
            get { return _report; }
            set
            {
                _report = value;
                _selection.Clear();
                SelectedSection = null;
                Repaint();
            }
        }

        public Field[] SelectedFields
        {
            get { return _selection.ToArray(); }
            set
            {
                _selection = new List<Field>(value ?? new Field[0]);
                if (_selection.Count > 0)
                    SelectedSection = null;
                if (SelectionChanged != null)
                    SelectionChanged(this, EventArgs.Empty);
                Invalidate();
            }
        }

        public Section SelectedSection { get; private set; }
        public object CreateFieldInfo { get; set; }
        public GridSettings Grid { get; private set; }
        public bool Locked { get; set; }
        public UndoStack UndoStack { get; private set; }

        public float ZoomFactor
        {
            get { return _zoom; }
            set
            {
                _zoom = value;
                Repaint();
            }
        }

        public bool ShowSubreportContent
        {
            get { return _showSubreport; }
            set
            {
                _showSubreport = value;
                Invalidate();
            }
        }

        /// <summary>Pixels per twip.</summary>
        private float PixelsPerTwip
        {
            get { return _zoom / 15; }
        }

        private double ReportWidth
        {
            get { return Math.Max(9360, _report.Fields.Cast<Field>().Select(f => f.Left + f.Width + 720).DefaultIfEmpty(0).Max()); }
        }

        /// <summary>Sizes the scroll area to the report at the zoom, and repaints: grid settings changed from outside show then.</summary>
        public void Repaint()
        {
            if (_report != null)
                AutoScrollMinSize = new Size((int)(ReportWidth * PixelsPerTwip) + 20,
                    _report.Sections.Sum(s => (int)(s.Height * PixelsPerTwip) + TitleHeight) + 20);
            Invalidate();
        }

        /// <summary>The area of each section, in the control's coordinates.</summary>
        private IEnumerable<KeyValuePair<Section, RectangleF>> SectionAreas()
        {
            float y = AutoScrollPosition.Y + 10 + TitleHeight;
            foreach (Section s in _report.Sections)
            {
                float h = (float)(s.Height * PixelsPerTwip);
                yield return new KeyValuePair<Section, RectangleF>(s, new RectangleF(AutoScrollPosition.X + 10, y, (float)(ReportWidth * PixelsPerTwip), h));
                y += h + TitleHeight;
            }
        }

        private RectangleF FieldRect(RectangleF area, Field f)
        {
            return new RectangleF(area.X + (float)(f.Left * PixelsPerTwip), area.Y + (float)(f.Top * PixelsPerTwip), (float)(f.Width * PixelsPerTwip), (float)(f.Height * PixelsPerTwip));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_report == null)
                return;
            Graphics g = e.Graphics;
            foreach (KeyValuePair<Section, RectangleF> sa in SectionAreas())
            {
                RectangleF a = sa.Value;
                g.FillRectangle(sa.Key == SelectedSection ? SystemBrushes.ActiveCaption : SystemBrushes.Control, a.X, a.Y - TitleHeight, a.Width, TitleHeight);
                g.DrawString(sa.Key.Name, Font, SystemBrushes.ControlText, a.X + 4, a.Y - TitleHeight + 2);
                g.FillRectangle(Brushes.White, a);
                float step = (float)(Grid.Spacing * PixelsPerTwip);
                if (Grid.Visible && step >= 3)
                    for (float x = a.X; x < a.Right; x += step)
                        for (float y = a.Y; y < a.Bottom; y += step)
                            g.FillRectangle(Brushes.Gray, x, y, 1, 1);
                g.SetClip(a);
                foreach (Field f in sa.Key.Fields)
                {
                    RectangleF r = FieldRect(a, f);
                    if (f.Subreport != null && _showSubreport && f.Subreport.Fields.Count > 0)
                        DrawSubreport(g, f.Subreport, r);
                    else
                        ReportDocument.DrawField(g, f, r, PixelsPerTwip, _zoom);
                    if (f.ForcePageBreak != ForcePageBreakEnum.None)
                        using (Pen p = new Pen(Color.Red) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                            g.DrawLine(p, a.X, r.Y, a.Right, r.Y);
                    if (f.BorderStyle == BorderStyleEnum.None)
                        g.DrawRectangle(Pens.LightGray, r.X, r.Y, r.Width, r.Height);
                    if (_selection.Contains(f))
                        g.DrawRectangle(Pens.Blue, r.X - 1, r.Y - 1, r.Width + 2, r.Height + 2);
                }
                g.ResetClip();
            }
        }

        /// <summary>Draws the subreport's fields in small within the field, its sections that hold fields one under another.</summary>
        private void DrawSubreport(Graphics g, C1Report.C1Report sub, RectangleF r)
        {
            float k = PixelsPerTwip / 2;
            float y = r.Y;
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.IntersectClip(r);
            foreach (Section s in sub.Sections.Where(s => s.Fields.Count > 0))
            {
                foreach (Field f in s.Fields)
                    ReportDocument.DrawField(g, f, new RectangleF(r.X + (float)(f.Left * k), y + (float)(f.Top * k), (float)(f.Width * k), (float)(f.Height * k)), k, _zoom / 2);
                y += (float)(s.Height * k);
            }
            g.Restore(state);
            g.DrawRectangle(Pens.DarkGray, r.X, r.Y, r.Width, r.Height);
        }

        private double Snap(double v)
        {
            return Grid.Snap ? SnapAlways(v) : Math.Round(v);
        }

        private double SnapAlways(double v)
        {
            return Math.Round(v / Grid.Spacing) * Grid.Spacing;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (_report == null || e.Button != MouseButtons.Left)
                return;
            foreach (KeyValuePair<Section, RectangleF> sa in SectionAreas())
            {
                if (!sa.Value.Contains(e.Location))
                    continue;
                double x = (e.X - sa.Value.X) / PixelsPerTwip, y = (e.Y - sa.Value.Y) / PixelsPerTwip;
                if (CreateFieldInfo != null)
                {
                    int n = _report.Fields.Count + 1;
                    while (_report.Fields.Cast<Field>().Any(f => f.Name == "Field" + n))
                        n++;
                    Field field = sa.Key.Fields.Add(new Field { Name = "Field" + n, Left = Snap(x), Top = Snap(y), Width = 1440, Height = 300 });
                    if (CreateField != null)
                        CreateField(this, new CreateFieldEventArgs(field, CreateFieldInfo));
                    CreateFieldInfo = null;
                    Repaint();
                    SelectedFields = new[] { field };
                    return;
                }
                Field hit = sa.Key.Fields.Cast<Field>().LastOrDefault(f => FieldRect(sa.Value, f).Contains(e.Location));
                if (hit == null)
                {
                    SelectedSection = sa.Key;
                    SelectedFields = null;
                    return;
                }
                List<Field> sel = new List<Field>(_selection);
                if ((ModifierKeys & Keys.Control) != 0)
                {
                    if (!sel.Remove(hit))
                        sel.Add(hit);
                }
                else if (!sel.Contains(hit))
                {
                    sel = new List<Field> { hit };
                }
                SelectedFields = sel.ToArray();
                _dragStart = e.Location;
                _dragOrigins = _selection.ToDictionary(f => f, f => new PointF((float)f.Left, (float)f.Top));
                return;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragOrigins == null || Locked || e.Button != MouseButtons.Left)
                return;
            foreach (KeyValuePair<Field, PointF> o in _dragOrigins)
            {
                o.Key.Left = Math.Max(0, Snap(o.Value.X + (e.X - _dragStart.X) / PixelsPerTwip));
                o.Key.Top = Math.Max(0, Snap(o.Value.Y + (e.Y - _dragStart.Y) / PixelsPerTwip));
            }
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_dragOrigins != null && _dragOrigins.Keys.Any(f => f.Left != _dragOrigins[f].X || f.Top != _dragOrigins[f].Y))
                SelectedFields = SelectedFields;
            _dragOrigins = null;
            Repaint();
        }

        /// <summary>Aligns, sizes, spaces or orders the selection; the last selected field is the reference.</summary>
        public void AlignSelectedFields(AlignOperationEnum op)
        {
            if (_selection.Count == 0)
                return;
            UndoStack.SaveState();
            Field r = _selection[_selection.Count - 1];
            double step = Grid.Spacing;
            foreach (Field f in _selection)
            {
                switch (op)
                {
                    case AlignOperationEnum.AlignToGrid: f.Left = SnapAlways(f.Left); f.Top = SnapAlways(f.Top); break;
                    case AlignOperationEnum.SizeToGrid: f.Width = Math.Max(step, SnapAlways(f.Width)); f.Height = Math.Max(step, SnapAlways(f.Height)); break;
                    case AlignOperationEnum.AlignLeft: f.Left = r.Left; break;
                    case AlignOperationEnum.AlignCenter: f.Left = r.Left + (r.Width - f.Width) / 2; break;
                    case AlignOperationEnum.AlignRight: f.Left = r.Left + r.Width - f.Width; break;
                    case AlignOperationEnum.AlignTop: f.Top = r.Top; break;
                    case AlignOperationEnum.AlignMiddle: f.Top = r.Top + (r.Height - f.Height) / 2; break;
                    case AlignOperationEnum.AlignBottom: f.Top = r.Top + r.Height - f.Height; break;
                    case AlignOperationEnum.WidthToNarrowest: f.Width = _selection.Min(s => s.Width); break;
                    case AlignOperationEnum.WidthToWidest: f.Width = _selection.Max(s => s.Width); break;
                    case AlignOperationEnum.HeightToShortest: f.Height = _selection.Min(s => s.Height); break;
                    case AlignOperationEnum.HeightToTallest: f.Height = _selection.Max(s => s.Height); break;
                }
            }
            switch (op)
            {
                case AlignOperationEnum.FormatAsTableRow:
                    double x = _selection.Min(f => f.Left);
                    foreach (Field f in _selection.OrderBy(f => f.Left).ToList())
                    {
                        f.Top = r.Top;
                        f.Height = r.Height;
                        f.Left = x;
                        x += f.Width;
                    }
                    break;
                case AlignOperationEnum.SendToBack:
                case AlignOperationEnum.BringToFront:
                    IEnumerable<Field> order = op == AlignOperationEnum.SendToBack ? _report.Fields.Cast<Field>().Reverse() : _report.Fields.Cast<Field>();
                    foreach (Field f in order.Where(_selection.Contains).ToList())
                    {
                        _report.Fields.Remove(f);
                        _report.Fields.Insert(op == AlignOperationEnum.SendToBack ? 0 : _report.Fields.Count, f);
                    }
                    break;
                case AlignOperationEnum.EqualHorizontalSpacing: Space(false, 0); break;
                case AlignOperationEnum.IncreaseHorizontalSpacing: Space(false, step); break;
                case AlignOperationEnum.DecreaseHorizontalSpacing: Space(false, -step); break;
                case AlignOperationEnum.EqualVerticalSpacing: Space(true, 0); break;
                case AlignOperationEnum.IncreaseVerticalSpacing: Space(true, step); break;
                case AlignOperationEnum.DecreaseVerticalSpacing: Space(true, -step); break;
            }
            Repaint();
        }

        /// <summary>
        /// Evens the gaps between the outermost fields (change 0), or makes each gap wider or narrower
        /// by change, the first field staying where it is.
        /// </summary>
        private void Space(bool vertical, double change)
        {
            Func<Field, double> pos = f => vertical ? f.Top : f.Left;
            Func<Field, double> size = f => vertical ? f.Height : f.Width;
            Action<Field, double> move = (f, v) => { if (vertical) f.Top = v; else f.Left = v; };
            List<Field> fields = _selection.OrderBy(pos).ToList();
            if (fields.Count < 2)
                return;
            Field last = fields[fields.Count - 1];
            double gap = (pos(last) + size(last) - pos(fields[0]) - fields.Sum(size)) / (fields.Count - 1);
            for (int i = 1; i < fields.Count; i++)
                move(fields[i], change == 0 ? pos(fields[i - 1]) + size(fields[i - 1]) + gap : Math.Max(0, pos(fields[i]) + i * change));
        }
    }
}
