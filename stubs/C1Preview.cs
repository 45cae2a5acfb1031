// Stand-in for the outside print-preview control, which cannot be had: it renders a PrintDocument into
// page images and shows them in the layout and zoom set, keeps a view history, and searches the pages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using C1.C1Report;

namespace C1.Win.C1Preview
{
    public enum ZoomModeEnum { Custom, PageWidth, WholePage }
    public enum PageLayoutEnum { Single, Facing, FacingContinuous }
    public enum MouseModeEnum { Hand, TextSelection }

    public class ViewHistoryItem
    {
        internal ViewHistoryItem(int pageIndex)
        {
            PageIndex = pageIndex;
        }

        public int PageIndex { get; private set; }

        public string Caption
        {
            get { return "Page " + (PageIndex + 1); }
        }
    }

    public class C1PreviewPane : ScrollableControl
    {
        private PrintDocument _document;
        private int _startPage;
        private ZoomModeEnum _zoomMode = ZoomModeEnum.PageWidth;
        private double _zoomFactor = 1;
        private PageLayoutEnum _pageLayout;
        private int _cols = 1, _rows = 1;
        private bool _continuous;
        private MouseModeEnum _mouseMode;
        private int _layoutHolds;

        public C1PreviewPane()
        {
            Pages = new List<Image>();
            ViewHistory = new List<ViewHistoryItem>();
            BackColor = SystemColors.AppWorkspace;
            DoubleBuffered = true;
        }

        /// <summary>Holds the pane's repaint until it is disposed.</summary>
        public class LayoutSection : IDisposable
        {
            private readonly C1PreviewPane _pane;

            public LayoutSection(C1PreviewPane pane)
            {
                _pane = pane;
                _pane._layoutHolds++;
            }

            public void Dispose()
            {
                _pane._layoutHolds--;
                _pane.Repaint();
            }
        }

        public bool Busy { get; private set; }
        public List<Image> Pages { get; private set; }
        public List<ViewHistoryItem> ViewHistory { get; private set; }
        public int CurrentHistoryEntryIndex { get; private set; }

        /// <summary>Setting a document renders its pages and starts a new history.</summary>
        public PrintDocument Document
        {
            get { return _document; }
            set
            {
                _document = value;
                Pages.Clear();
                if (value != null)
                {
                    Busy = true;
                    PreviewPrintController controller = new PreviewPrintController();
                    PrintController old = value.PrintController;
                    value.PrintController = controller;
                    try
                    {
                        value.Print();
                    }
                    finally
                    {
                        value.PrintController = old;
                        Busy = false;
                    }
                    Pages.AddRange(controller.GetPreviewPageInfo().Select(p => p.Image));
                }
                ViewHistory.Clear();
                ViewHistory.Add(new ViewHistoryItem(0));
                CurrentHistoryEntryIndex = 0;
                _startPage = 0;
                Repaint();
            }
        }

        /// <summary>The first page shown, kept within the pages; a move adds a view to the history.</summary>
        public int StartPageIdx
        {
            get { return _startPage; }
            set
            {
                value = Math.Max(0, Math.Min(value, Pages.Count - 1));
                if (value == _startPage)
                    return;
                ViewHistory.RemoveRange(CurrentHistoryEntryIndex + 1, ViewHistory.Count - CurrentHistoryEntryIndex - 1);
                ViewHistory.Add(new ViewHistoryItem(value));
                CurrentHistoryEntryIndex = ViewHistory.Count - 1;
                GoTo(value);
            }
        }

        public ViewHistoryItem CurrentHistoryEntry
        {
            get { return ViewHistory[CurrentHistoryEntryIndex]; }
            set
            {
                int i = ViewHistory.IndexOf(value);
                if (i < 0)
                    return;
                CurrentHistoryEntryIndex = i;
                GoTo(value.PageIndex);
            }
        }

        public void HistoryBack()
        {
            if (CurrentHistoryEntryIndex > 0)
                CurrentHistoryEntry = ViewHistory[CurrentHistoryEntryIndex - 1];
        }

        public void HistoryForward()
        {
            if (CurrentHistoryEntryIndex < ViewHistory.Count - 1)
                CurrentHistoryEntry = ViewHistory[CurrentHistoryEntryIndex + 1];
        }

        private void GoTo(int page)
        {
            _startPage = page;
            Repaint();
        }

        public ZoomModeEnum ZoomMode
        {
            get { return _zoomMode; }
            set { _zoomMode = value; Repaint(); }
        }

        /// <summary>Setting a factor makes the zoom mode Custom.</summary>
        public double ZoomFactor
        {
            get { return _zoomFactor; }
            set { _zoomFactor = value; ZoomMode = ZoomModeEnum.Custom; }
        }

        public PageLayoutEnum PageLayout
        {
            get { return _pageLayout; }
            set { _pageLayout = value; Repaint(); }
        }

        public int Cols
        {
            get { return _cols; }
            set { _cols = Math.Max(1, value); Repaint(); }
        }

        public int Rows
        {
            get { return _rows; }
            set { _rows = Math.Max(1, value); Repaint(); }
        }

        public bool Continuous
        {
            get { return _continuous; }
            set { _continuous = value; Repaint(); }
        }

        public MouseModeEnum MouseMode
        {
            get { return _mouseMode; }
            set
            {
                _mouseMode = value;
                Cursor = value == MouseModeEnum.Hand ? Cursors.Hand : Cursors.IBeam;
            }
        }

        /// <summary>The text of each page, where the document keeps it.</summary>
        internal List<string> PageTexts
        {
            get
            {
                ReportDocument doc = _document as ReportDocument;
                return doc != null ? doc.PageTexts : new List<string>();
            }
        }

        private void Repaint()
        {
            if (_layoutHolds == 0)
                Invalidate();
        }

        /// <summary>Columns and rows of pages shown: Single one, Facing two side by side, FacingContinuous Cols x Rows.</summary>
        internal Size Grid
        {
            get
            {
                return _pageLayout == PageLayoutEnum.Single ? new Size(1, 1)
                    : _pageLayout == PageLayoutEnum.Facing ? new Size(2, 1) : new Size(_cols, _rows);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Pages.Count == 0)
                return;
            const int gap = 10;
            Size grid = Grid;
            Image first = Pages[_startPage];
            float pxPerUnit = 0.96f;
            float zoom = _zoomMode == ZoomModeEnum.Custom ? (float)_zoomFactor
                : (ClientSize.Width - gap * (grid.Width + 1)) / (float)grid.Width / (first.Width * pxPerUnit);
            if (_zoomMode == ZoomModeEnum.WholePage)
                zoom = Math.Min(zoom, (ClientSize.Height - gap * (grid.Height + 1)) / (float)grid.Height / (first.Height * pxPerUnit));
            float w = first.Width * pxPerUnit * zoom, h = first.Height * pxPerUnit * zoom;
            int rows = _continuous ? Math.Max(grid.Height, (int)(ClientSize.Height / (h + gap)) + 1) : grid.Height;
            for (int i = 0; i < grid.Width * rows && _startPage + i < Pages.Count; i++)
            {
                RectangleF r = new RectangleF(gap + (i % grid.Width) * (w + gap), gap + (i / grid.Width) * (h + gap), w, h);
                e.Graphics.FillRectangle(Brushes.White, r);
                e.Graphics.DrawImage(Pages[_startPage + i], r);
                e.Graphics.DrawRectangle(Pens.Black, r.X, r.Y, r.Width, r.Height);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        /// <summary>Goes to the next page, after the start page and round to it, whose text holds all the words.</summary>
        internal bool FindNext(string words)
        {
            List<string> texts = PageTexts;
            string[] find = words.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (find.Length == 0)
                return false;
            for (int i = 1; i <= texts.Count; i++)
            {
                int page = (_startPage + i) % texts.Count;
                if (find.All(w => texts[page].IndexOf(w, StringComparison.CurrentCultureIgnoreCase) >= 0))
                {
                    StartPageIdx = page;
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>A find box for a preview pane: its first child holds a label, a button, at index 2 the text box, and the result.</summary>
    public class C1PreviewTextSearchPanel : Panel
    {
        private readonly TextBox _text = new TextBox { Width = 150 };
        private readonly Label _result = new Label { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };

        public C1PreviewTextSearchPanel()
        {
            FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 60 };
            Button next = new Button { Text = "Find Next", AutoSize = true };
            bar.Controls.Add(new Label { Text = "Find:", AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            bar.Controls.Add(next);
            bar.Controls.Add(_text);
            bar.Controls.Add(_result);
            Controls.Add(bar);
            next.Click += delegate { Find(); };
            _text.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    Find();
                }
            };
        }

        public C1PreviewPane PreviewPane { get; set; }

        private void Find()
        {
            if (PreviewPane != null)
                _result.Text = PreviewPane.FindNext(_text.Text) ? "Found on page " + (PreviewPane.StartPageIdx + 1) : "Not found";
        }
    }
}
