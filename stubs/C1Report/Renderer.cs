// Stand-in for the outside report library's renderer, which cannot be had: it prints the report's
// pages through a PrintDocument, and writes the same pages to a file as plain text or a simple HTML page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace C1.C1Report
{
    public enum FileFormatEnum { HTML, Text }

    public partial class C1Report
    {
        public void RenderToFile(string fileName, FileFormatEnum format)
        {
            List<List<Placed>> pages = Paginate(_doc.PrintableHeight());
            StringBuilder sb = new StringBuilder();
            if (format == FileFormatEnum.Text)
            {
                sb.Append(string.Join("\f", pages.Select(ReportDocument.PageText)));
            }
            else
            {
                sb.AppendLine("<html><head><title>" + WebUtility.HtmlEncode(ReportName) + "</title></head><body>");
                foreach (List<Placed> page in pages)
                {
                    sb.AppendLine("<div style=\"position:relative;height:10in;page-break-after:always\">");
                    foreach (Placed p in page)
                        sb.AppendFormat("<div style=\"position:absolute;left:{0}pt;top:{1}pt;width:{2}pt;height:{3}pt\">{4}</div>\n",
                            p.Field.Left / 20, p.Top / 20, p.Field.Width / 20, p.Field.Height / 20, WebUtility.HtmlEncode(p.Field.Text));
                    sb.AppendLine("</div>");
                }
                sb.AppendLine("</body></html>");
            }
            File.WriteAllText(fileName, sb.ToString());
        }
    }

    /// <summary>Prints the report, one page after another; keeps each page's text for searching.</summary>
    internal class ReportDocument : PrintDocument
    {
        private readonly C1Report _report;
        private List<List<Placed>> _pages;
        private int _page;

        public ReportDocument(C1Report report)
        {
            _report = report;
            PageTexts = new List<string>();
        }

        public List<string> PageTexts { get; private set; }

        internal static string PageText(List<Placed> page)
        {
            return string.Join("\n", page.Where(p => !string.IsNullOrEmpty(p.Field.Text)).Select(p => p.Field.Text));
        }

        internal double PrintableHeight()
        {
            PageSettings ps = ApplyLayout(DefaultPageSettings);
            return ((ps.Landscape ? ps.PaperSize.Width : ps.PaperSize.Height) - ps.Margins.Top - ps.Margins.Bottom) * 14.4;
        }

        internal PageSettings ApplyLayout(PageSettings ps)
        {
            Layout l = _report.Layout;
            ps.Landscape = l.Orientation == OrientationEnum.Landscape;
            foreach (PaperSize size in ps.PrinterSettings.PaperSizes)
                if (size.Kind == l.PaperSize)
                    ps.PaperSize = size;
            ps.Margins = new Margins((int)(l.MarginLeft / 14.4), (int)(l.MarginRight / 14.4),
                (int)(l.MarginTop / 14.4), (int)(l.MarginBottom / 14.4));
            return ps;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            _pages = _report.Paginate(PrintableHeight());
            PageTexts = _pages.Select(PageText).ToList();
            _page = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnQueryPageSettings(QueryPageSettingsEventArgs e)
        {
            ApplyLayout(e.PageSettings);
            base.OnQueryPageSettings(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            e.Graphics.PageUnit = GraphicsUnit.Display;
            Rectangle m = e.MarginBounds;
            foreach (Placed p in _pages[_page])
            {
                Field f = p.Field;
                DrawField(e.Graphics, f, new RectangleF(m.Left + (float)(f.Left / 14.4), m.Top + (float)(p.Top / 14.4),
                    (float)(f.Width / 14.4), (float)(f.Height / 14.4)), 1 / 14.4f, 1);
            }
            e.HasMorePages = ++_page < _pages.Count;
            base.OnPrintPage(e);
        }

        /// <summary>
        /// Draws a field into r: back colour, picture, line or border, check box and text. k turns
        /// twips into the graphics' units; fontScale scales the fonts.
        /// </summary>
        internal static void DrawField(Graphics g, Field f, RectangleF r, float k, float fontScale)
        {
            if (f.BackColor.A > 0)
                using (Brush b = new SolidBrush(f.BackColor))
                    g.FillRectangle(b, r);
            Image img = f.Picture as Image;
            if (img != null)
                DrawPicture(g, f, img, r);
            using (Pen pen = new Pen(f.BorderColor, Math.Max(1, (float)f.LineWidth * k)))
            {
                pen.DashStyle = f.BorderStyle == BorderStyleEnum.Dash ? DashStyle.Dash
                    : f.BorderStyle == BorderStyleEnum.Dot ? DashStyle.Dot : DashStyle.Solid;
                if (f.BorderStyle != BorderStyleEnum.None && f.LineSlant != LineSlantEnum.None)
                {
                    if (f.LineSlant == LineSlantEnum.Up)
                        g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Top);
                    else if (f.LineSlant == LineSlantEnum.Down)
                        g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                    else if (r.Width >= r.Height)
                        g.DrawLine(pen, r.Left, r.Top + r.Height / 2, r.Right, r.Top + r.Height / 2);
                    else
                        g.DrawLine(pen, r.Left + r.Width / 2, r.Top, r.Left + r.Width / 2, r.Bottom);
                    return;
                }
                if (f.BorderStyle != BorderStyleEnum.None)
                    g.DrawRectangle(pen, r.X, r.Y, r.Width, r.Height);
            }
            RectangleF tr = RectangleF.FromLTRB(r.Left + (float)f.MarginLeft * k, r.Top + (float)f.MarginTop * k,
                r.Right - (float)f.MarginRight * k, r.Bottom - (float)f.MarginBottom * k);
            string text = f.Subreport != null ? f.Subreport.ReportName : f.Text;
            if (f.CheckBox != CheckBoxEnum.Disable)
            {
                float s = Math.Min(tr.Height, 180 * k);
                bool check;
                using (Pen pen = new Pen(f.ForeColor))
                {
                    g.DrawRectangle(pen, tr.X, tr.Y, s, s);
                    if (bool.TryParse(f.Text, out check) && check)
                        g.DrawLines(pen, new[] { new PointF(tr.X + s / 5, tr.Y + s / 2), new PointF(tr.X + s / 2.5f, tr.Y + s * .8f),
                            new PointF(tr.X + s * .8f, tr.Y + s / 5) });
                }
                return;
            }
            if (string.IsNullOrEmpty(text))
                return;
            int align = (int)(f.Align == FieldAlignEnum.Default ? FieldAlignEnum.LeftTop : f.Align);
            using (Font font = new Font(f.Font.Font.FontFamily, f.Font.Font.SizeInPoints * fontScale, f.Font.Font.Style, GraphicsUnit.Point))
            using (Brush b = new SolidBrush(f.ForeColor))
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = align % 4 == 1 ? StringAlignment.Center : align % 4 == 2 ? StringAlignment.Far : StringAlignment.Near;
                sf.LineAlignment = (StringAlignment)(align / 4);
                if (!f.WordWrap)
                    sf.FormatFlags |= StringFormatFlags.NoWrap;
                if (f.TextDirection == TextDirectionEnum.Down)
                    sf.FormatFlags |= StringFormatFlags.DirectionVertical;
                g.DrawString(text, font, b, tr, sf);
            }
        }

        private static void DrawPicture(Graphics g, Field f, Image img, RectangleF r)
        {
            if (f.PictureScale == PictureScaleEnum.Stretch)
            {
                g.DrawImage(img, r);
                return;
            }
            float scale = f.PictureScale == PictureScaleEnum.Clip ? 1 : Math.Min(r.Width / img.Width, r.Height / img.Height);
            SizeF size = new SizeF(img.Width * scale, img.Height * scale);
            float x = r.Left, y = r.Top;
            if (f.PictureAlign == PictureAlignEnum.CenterMiddle)
            {
                x += (r.Width - size.Width) / 2;
                y += (r.Height - size.Height) / 2;
            }
            else if (f.PictureAlign == PictureAlignEnum.RightBottom)
            {
                x = r.Right - size.Width;
                y = r.Bottom - size.Height;
            }
            GraphicsState state = g.Save();
            g.SetClip(r);
            g.DrawImage(img, x, y, size.Width, size.Height);
            g.Restore(state);
        }
    }
}
