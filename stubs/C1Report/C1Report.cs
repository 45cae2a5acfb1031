// Stand-in for the outside report library, which cannot be had: a plain report of five sections and
// their fields (sizes in twips, 1/1440 inch), with its page layout and a print document that draws it.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;

namespace C1.C1Report
{
    public enum OrientationEnum { Portrait, Landscape }

    public partial class C1Report : Component
    {
        internal readonly List<Field> _fields = new List<Field>();
        internal readonly ReportDocument _doc;

        public C1Report()
        {
            Sections = new List<Section>();
            string[] names = { "Header", "Page Header", "Detail", "Page Footer", "Footer" };
            double[] heights = { 720, 360, 1440, 360, 720 };
            for (int i = 0; i < names.Length; i++)
                Sections.Add(new Section(this, names[i], heights[i]));
            Fields = new FieldCollection(this, null);
            Layout = new Layout(this);
            _doc = new ReportDocument(this);
        }

        public string ReportName { get; set; }
        public FieldCollection Fields { get; private set; }
        public List<Section> Sections { get; private set; }
        public Layout Layout { get; private set; }

        /// <summary>The print document, its page settings taken from the Layout.</summary>
        [Browsable(false)]
        public PrintDocument Document
        {
            get
            {
                _doc.ApplyLayout(_doc.DefaultPageSettings);
                return _doc;
            }
        }

        public override string ToString()
        {
            return ReportName;
        }

        /// <summary>
        /// Places the fields on pages: the sections stand one under another, a field whose
        /// ForcePageBreak is set starts a new page for what follows it, and so does a field that
        /// would run past the page's height. Each page lists its visible fields in z-order, with
        /// their tops measured from the page's top.
        /// </summary>
        internal List<List<Placed>> Paginate(double pageHeight)
        {
            List<Placed> all = new List<Placed>();
            foreach (Field f in _fields)
            {
                double offset = 0;
                for (int i = 0; Sections[i] != f.Section; i++)
                    offset += Sections[i].Height;
                all.Add(new Placed { Field = f, Top = offset + f.Top });
            }
            List<double> starts = new List<double> { 0 };
            foreach (Placed p in all.OrderBy(p => p.Top))
            {
                double start = starts[starts.Count - 1];
                if (p.Field.ForcePageBreak != ForcePageBreakEnum.None ||
                    (p.Top > start && p.Top + p.Field.Height - start > pageHeight))
                    starts.Add(p.Top);
            }
            List<List<Placed>> pages = starts.Select(s => new List<Placed>()).ToList();
            foreach (Placed p in all)
            {
                if (!p.Field.Visible || p.Field.ForcePageBreak != ForcePageBreakEnum.None)
                    continue;
                int page = starts.FindLastIndex(s => s <= p.Top);
                p.Top -= starts[page];
                pages[page].Add(p);
            }
            return pages;
        }
    }

    internal class Placed
    {
        public Field Field;
        public double Top;
    }

    public class Section
    {
        private readonly C1Report _report;

        internal Section(C1Report report, string name, double height)
        {
            _report = report;
            Name = name;
            Height = height;
            Fields = new FieldCollection(report, this);
        }

        public string Name { get; set; }
        public double Height { get; set; }
        public FieldCollection Fields { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The report's fields in z-order, or those of one section. Adding a field to the report's own
    /// collection puts it in the Detail section unless it already has a section.
    /// </summary>
    public class FieldCollection : IEnumerable
    {
        private readonly C1Report _report;
        private readonly Section _section;

        internal FieldCollection(C1Report report, Section section)
        {
            _report = report;
            _section = section;
        }

        private List<Field> Items
        {
            get { return _section == null ? _report._fields : _report._fields.FindAll(f => f.Section == _section); }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public Field this[int index]
        {
            get { return Items[index]; }
        }

        public Field Add(Field field)
        {
            Insert(_report._fields.Count, field);
            return field;
        }

        /// <summary>Inserts at a place in the report's z-order.</summary>
        public void Insert(int index, Field field)
        {
            field.Section = _section ?? field.Section ?? _report.Sections[2];
            field.ParentReport = _report;
            _report._fields.Insert(index, field);
        }

        public void Remove(Field field)
        {
            _report._fields.Remove(field);
        }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }

    /// <summary>Page layout; margins in twips.</summary>
    public class Layout
    {
        private readonly C1Report _report;

        internal Layout(C1Report report)
        {
            _report = report;
            PaperSize = PaperKind.Letter;
            MarginLeft = MarginTop = MarginRight = MarginBottom = 1440;
        }

        public OrientationEnum Orientation { get; set; }
        public PaperKind PaperSize { get; set; }
        public double MarginLeft { get; set; }
        public double MarginTop { get; set; }
        public double MarginRight { get; set; }
        public double MarginBottom { get; set; }

        /// <summary>Takes paper size, orientation and margins from the document's default page settings.</summary>
        public void UpdateFromPrintDoc()
        {
            PageSettings ps = _report._doc.DefaultPageSettings;
            PaperSize = ps.PaperSize.Kind;
            Orientation = ps.Landscape ? OrientationEnum.Landscape : OrientationEnum.Portrait;
            MarginLeft = ps.Margins.Left * 14.4;
            MarginTop = ps.Margins.Top * 14.4;
            MarginRight = ps.Margins.Right * 14.4;
            MarginBottom = ps.Margins.Bottom * 14.4;
        }
    }
}
