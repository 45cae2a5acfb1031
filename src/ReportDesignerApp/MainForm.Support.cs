/*
 * Runs the main designer window, keeping a report designer, a preview pane, a property grid and a
 * field list in step and turning ribbon events into commands. Ribbon events, designer events and
 * property-grid edits each end in UpdateUI, which rewrites the title, repaints the design surface
 * and resets the ribbon's enabled and pressed states. ReportDesignMode switches between designing
 * and previewing, and renders the report afresh on each switch to preview. Field edits go through
 * ChangeSelectedFields, which saves one undo state and then calls SetDirty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.C1Report;
using C1.C1Report.Util;
using C1.Win.C1Preview;
using C1.Win.C1Ribbon;
using C1.Win.C1ReportDesigner;

namespace ReportDesignerApp
{
    /// <summary>
    /// Column index of s_TextAlignMatrix: Left 0, Center 1, Right 2, Justify 3, so GetAlign casts a
    /// column straight to this enum.
    /// </summary>
    internal enum TextHorzAlign { Left, Center, Right, Justify }
    /// <summary>
    /// Row index of s_TextAlignMatrix: Top 0, Middle 1, Bottom 2.
    /// </summary>
    internal enum TextVertAlign { Top, Middle, Bottom }

    public partial class MainForm
    {
        private const int cMaxHistoryMenuSize = 10;

        // [vertical][horizontal]
        private static readonly FieldAlignEnum[][] s_TextAlignMatrix =
        {
            new[] { FieldAlignEnum.LeftTop, FieldAlignEnum.CenterTop, FieldAlignEnum.RightTop, FieldAlignEnum.JustTop },
            new[] { FieldAlignEnum.LeftMiddle, FieldAlignEnum.CenterMiddle, FieldAlignEnum.RightMiddle, FieldAlignEnum.JustMiddle },
            new[] { FieldAlignEnum.LeftBottom, FieldAlignEnum.CenterBottom, FieldAlignEnum.RightBottom, FieldAlignEnum.JustBottom },
        };

        // By export index, as the export items' tags give it.
        private static readonly FileFormatEnum[] s_exportFormats = { FileFormatEnum.HTML, FileFormatEnum.Text };
        /// <summary>
        /// Kept in the same order as s_exportFormats, so one export index picks a matching save
        /// filter and render format.
        /// </summary>
        private static readonly string[] s_exportFilters = { "HTML files (*.html)|*.html", "Text files (*.txt)|*.txt" };

        private readonly AppConfig _appConfig;
        private readonly DesignerState _state;
        /// <summary>
        /// Holds the expression for the next calculated field, or the image file path for the next
        /// picture field; read in _designer_CreateField.
        /// </summary>
        private string _createInfo;
        /// <summary>
        /// Set by SetDirty, and adds " *" to the window title.
        /// </summary>
        private bool _dirty;
        private bool _reportDesignMode = true;
        /// <summary>
        /// True while UpdateFieldList refills the list, so the list's own selection events don't
        /// push a selection back into the designer.
        /// </summary>
        private bool _updatingFieldList;

        public MainForm(C1Report report)
        {
            // Controls must exist before the lines below touch the grid and the designer.
            InitializeComponent();
            _appConfig = new AppConfig(this);
            _state = new DesignerState(this);
            // Set before the first selection update so the grid starts with wrappers.
            UseFieldWrappers = true;
            // Makes this form the grid's site, so its editors get services through the ISite
            // members at the end of this class.
            _propGrid.Site = this;
            _designer.Report = report;
            // Calls the handler directly so the grid, the field list and the ribbon reflect the
            // new report from the start.
            _designer_SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>What the commands ask of the window.</summary>
        private class DesignerState
        {
            private readonly MainForm _form;

            public DesignerState(MainForm form)
            {
                _form = form;
            }

            public bool DesignMode
            {
                get { return _form.ReportDesignMode; }
            }

            public bool HasCurrReport
            {
                get { return _form._designer.Report != null; }
            }
        }

        internal C1ReportDesigner Designer
        {
            get { return _designer; }
        }

        /// <summary>True while the designer shows; false shows the preview, rendered anew.</summary>
        internal bool ReportDesignMode
        {
            get { return _reportDesignMode; }
            set
            {
                // Rendering comes before the panes swap, so the preview shows the current report
                // when it appears; switching back to design renders nothing.
                if (!value)
                    RenderPreview(true);
                _reportDesignMode = value;
                _designer.Visible = value;
                _preview.Visible = !value;
                _ribbon.SelectedTab = value ? tabDesign : tabPreview;
                UpdateUI();
            }
        }

        private bool CategorizeProperties
        {
            // Alphabetical lacks the Categorized flag, so this reads false for it; the setter only
            // ever picks one of the two sorts.
            get { return (_propGrid.PropertySort & PropertySort.Categorized) != 0; }
            set { _propGrid.PropertySort = value ? PropertySort.Categorized : PropertySort.Alphabetical; }
        }

        /// <summary>Whether the property grid shows FieldWrapper views of the selection or the raw fields.</summary>
        private bool UseFieldWrappers { get; set; }

        /// <summary>
        /// Searches s_TextAlignMatrix, where the row gives the vertical and the column the
        /// horizontal alignment. For example, CenterBottom sits in row 2, column 1, giving Center
        /// and Bottom; a value found in no row falls back to Left and Top.
        /// </summary>
        private static void GetAlign(FieldAlignEnum align, out TextHorzAlign hAlign, out TextVertAlign vAlign)
        {
            for (int v = 0; v < s_TextAlignMatrix.Length; v++)
            {
                int h = Array.IndexOf(s_TextAlignMatrix[v], align);
                if (h >= 0)
                {
                    hAlign = (TextHorzAlign)h;
                    vAlign = (TextVertAlign)v;
                    return;
                }
            }
            // Default
            hAlign = TextHorzAlign.Left;
            vAlign = TextVertAlign.Top;
        }

        internal void SetDirty()
        {
            _dirty = true;
            // Refreshes the grid so that changes made through ribbon commands show there too.
            _propGrid.Refresh();
            UpdateUI();
        }

        private void _ribbon_RibbonEvent(object sender, RibbonEventArgs e)
        {
            RibbonItem item = e.Item;
            Action<RibbonItem> command;
            // A click runs the item's own command or, failing that, its parent's. That way the
            // zoom percentages and export formats reach their menu's command with the clicked
            // item.
            if (e.EventType == RibbonEventType.Click)
            {
                // Items inside the Back and Forward split buttons are history entries, handled
                // apart from _commands.
                if (item.Parent == rbtnPreviousView || item.Parent == rbtnNextView)
                    DoHistoryItem(item);
                else if (_commands.TryGetValue(item, out command) ||
                         (item.Parent is RibbonItem && _commands.TryGetValue((RibbonItem)item.Parent, out command)))
                    command(item);
            }
            else if (e.EventType == RibbonEventType.DropDown && item == rbtnPreviousView)
                DoPreviousViewDropDown();
            else if (e.EventType == RibbonEventType.DropDown && item == rbtnNextView)
                DoNextViewDropDown();
            else if (e.EventType == RibbonEventType.ChangeCommitted && item is RibbonColorPicker)
                RibbonColorChanged((RibbonColorPicker)item);
            else if (e.EventType == RibbonEventType.ChangeCommitted)
                RibbonChangeCommitted(item);
            else if (e.EventType == RibbonEventType.ChangeCanceled)
                RibbonChangeCanceled(item);
            // Runs after every ribbon event, handled or not, so the ribbon follows whatever the
            // command changed.
            UpdateUI();
        }

        private void _designer_CreateField(object sender, CreateFieldEventArgs e)
        {
            Field field = e.Field;
            // e.Info is the ribbon button that started the creation. Each branch gives the new
            // field that kind's defaults, and any other button leaves the field as created.
            if (e.Info == rbtnFieldLabel)
            {
                field.Text = field.Name;
            }
            else if (e.Info == rbtnFieldLine)
            {
                field.BorderStyle = BorderStyleEnum.Solid;
                field.LineSlant = LineSlantEnum.NoSlant;
            }
            else if (e.Info == rbtnFieldRectangle)
            {
                field.BorderStyle = BorderStyleEnum.Solid;
            }
            else if (e.Info == rbtnFieldPageBreak)
            {
                field.ForcePageBreak = ForcePageBreakEnum.Before;
            }
            else if (e.Info == rbtnFieldCalculated)
            {
                field.Text = _createInfo;
                field.Calculated = true;
            }
            else if (e.Info == rbtnFieldUnboundPicture)
            {
                // Here _createInfo is read as an image file path.
                field.Picture = Image.FromFile(_createInfo);
            }
            SetDirty();
        }

        private void _designer_SelectionChanged(object sender, EventArgs e)
        {
            Field[] fields = _designer.SelectedFields;
            // With no field selected, the grid shows the selected section, or the report itself
            // when no section is selected either.
            if (fields.Length == 0)
                _propGrid.SelectedObject = (object)_designer.SelectedSection ?? _designer.Report;
            else
                _propGrid.SelectedObjects = UseFieldWrappers ? FieldWrapper.Create(fields) : fields;
            UpdateFieldList();
            UpdateUI();
        }

        private void _propGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            UpdateFieldList();
            SetDirty();
        }

        /// <summary>Lists the report's fields by name, the selected ones selected.</summary>
        private void UpdateFieldList()
        {
            // Raising the flag keeps lbFields_SelectedIndexChanged from reselecting in the
            // designer while items are cleared and added.
            _updatingFieldList = true;
            lbFields.BeginUpdate();
            lbFields.Items.Clear();
            foreach (Field f in _designer.Report.Fields)
                lbFields.Items.Add(f);
            // Only the first selected field is highlighted; with three fields selected, the list
            // marks the first.
            if (_designer.SelectedFields.Length > 0)
                lbFields.SelectedItem = _designer.SelectedFields[0];
            lbFields.EndUpdate();
            _updatingFieldList = false;
        }

        private void lbFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a name selects just that field in the designer, replacing any multiple
            // selection.
            if (!_updatingFieldList && lbFields.SelectedItem != null)
                _designer.SelectedFields = new[] { (Field)lbFields.SelectedItem };
        }

        /// <summary>Puts the report's and the window's state back on the title, the ribbon and the design surface.</summary>
        private void UpdateUI()
        {
            // The title reads e.g. "Report Designer - Report1 *" once the report is dirty.
            Text = "Report Designer - " + _designer.Report.ReportName + (_dirty ? " *" : "");
            _designer.Repaint();
            UpdateCommands(true);
            UpdateUITools(true);
            UpdateUIGrid(true);
            UpdateUIFont(true);
            UpdateUIPreviewTools(true);
        }

        private void UpdateCommands(bool enable)
        {
            // In design mode the Design and Arrange groups are enabled and the Preview groups
            // disabled; in preview it is the reverse. The page-count zoom buttons count as preview
            // commands.
            bool design = enable && _state.DesignMode;
            bool selected = design && _designer.SelectedFields.Length > 0;
            foreach (RibbonTab tab in new[] { tabDesign, tabArrange })
                foreach (Control group in tab.Groups)
                    group.Enabled = design;
            foreach (Control group in tabPreview.Groups)
                group.Enabled = enable && !design;
            foreach (RibbonItem item in new RibbonItem[] { rbtnZoomFitToWindow, rbtnZoomOnePage, rbtnZoomTwoPages,
                                                           rbtnZoomFourPages, rbtnZoomEightPages, rbtnZoomTwelvePages })
                item.Enabled = enable && !design;
            rbtnPreview.Enabled = design;
            rbtnApplyStyle.Enabled = selected;
            // The two sort toggles always show opposite states, following the grid's sort.
            rbtnPropertiesAlphabetical.Pressed = !CategorizeProperties;
            rbtnPropertiesCategorized.Pressed = CategorizeProperties;
            rbtnPropertiesFilter.Pressed = UseFieldWrappers;
        }

        private void UpdateUITools(bool enable)
        {
            // A pane toggle is pressed only while its page is the docking tab's selected one, so
            // at most one of the three shows pressed.
            rbtnShowPropertyGrid.Pressed = enable && _dock.SelectedTab == dtpProperties;
            rbtnShowFieldList.Pressed = enable && _dock.SelectedTab == dtpFields;
            rbtnPreviewFind.Pressed = enable && _dock.SelectedTab == dtpPreviewFind;
        }

        private void UpdateUIGrid(bool enable)
        {
            rbtnSnapToGrid.Pressed = enable && _designer.Grid.Snap;
            rbtnShowGrid.Pressed = enable && _designer.Grid.Visible;
            rbtnLockFields.Pressed = enable && _designer.Locked;
            rbtnShowSubreport.Pressed = enable && _designer.ShowSubreportContent;
        }

        /// <summary>Shows the font and colours of the first selected field.</summary>
        private void UpdateUIFont(bool enable)
        {
            Field[] fields = _designer.SelectedFields;
            Field field = enable && fields.Length > 0 ? fields[0] : null;
            // With no selected field the font boxes go empty, and the colour pickers keep their
            // last colours.
            rcbFontName.Text = field == null ? "" : field.Font.Font.Name;
            rcbFontSize.Text = field == null ? "" : field.Font.Font.SizeInPoints.ToString();
            if (field != null)
            {
                rbtnTextColor.Color = field.ForeColor;
                rbtnFillColor.Color = field.BackColor;
            }
        }

        private void UpdateUIPreviewTools(bool enable)
        {
            // StartPageIdx counts from 0 and the box from 1, so index 0 shows "1".
            rebPageNo.Text = (_preview.StartPageIdx + 1).ToString();
            rbtnHandTool.Pressed = enable && _preview.MouseMode == MouseModeEnum.Hand;
            rbtnTextSelectTool.Pressed = enable && _preview.MouseMode == MouseModeEnum.TextSelection;
            // PageLayout and Continuous together press one of four toggles; Facing with Continuous
            // presses only the last.
            rbtnViewSinglePage.Pressed = enable && _preview.PageLayout == PageLayoutEnum.Single && !_preview.Continuous;
            rbtnViewContinuous.Pressed = enable && _preview.PageLayout == PageLayoutEnum.Single && _preview.Continuous;
            rbtnViewPagesFacing.Pressed = enable && _preview.PageLayout == PageLayoutEnum.Facing && !_preview.Continuous;
            rbtnViewPagesFacingContinuous.Pressed = enable && _preview.PageLayout == PageLayoutEnum.Facing && _preview.Continuous;
        }

        /// <summary>Renders the report into the preview, on its first page or the page it showed.</summary>
        private void RenderPreview(bool firstPage)
        {
            // The index is read before the new document goes in, so it can be restored when
            // firstPage is false.
            int page = _preview.StartPageIdx;
            _preview.Document = _designer.Report.Document;
            if (!firstPage)
                _preview.StartPageIdx = page;
        }

        private void ExportReport(int index)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                // The index picks from the two parallel arrays: 0 gives the HTML filter and HTML
                // format, 1 the text ones.
                sfd.Filter = s_exportFilters[index];
                sfd.FileName = _designer.Report.ReportName;
                if (sfd.ShowDialog() == DialogResult.OK)
                    _designer.Report.RenderToFile(sfd.FileName, s_exportFormats[index]);
            }
        }

        /// <summary>Opens the selected field's subreport in a designer window of its own.</summary>
        private void OpenSubreport()
        {
            Field[] fields = _designer.SelectedFields;
            // Requires exactly one selected field that has a subreport; otherwise nothing opens.
            if (fields.Length != 1 || fields[0].Subreport == null)
                return;
            MainForm form = new MainForm(fields[0].Subreport);
            // This designer repaints when the subreport's window closes.
            form.FormClosed += delegate { _designer.Repaint(); };
            form.Show(this);
        }

        /// <summary>Changes each selected field, the state saved once before, and marks the report changed.</summary>
        private void ChangeSelectedFields(Action<Field> change)
        {
            Field[] fields = _designer.SelectedFields;
            // An empty selection changes nothing: no undo state is saved and the dirty flag is
            // left as it is.
            if (fields.Length == 0)
                return;
            // Saving once before the loop lets a single undo restore all the fields together.
            _designer.UndoStack.SaveState();
            foreach (Field f in fields)
                change(f);
            SetDirty();
        }

        private void SetFont(Func<Font, Font> change)
        {
            // Each field gets a new FontHolder around the font that change builds from that
            // field's current font.
            ChangeSelectedFields(f => f.Font = new FontHolder(change(f.Font.Font)));
        }

        private void DoSetFontName()
        {
            // Keeps each field's size and style; only the family changes, to the combo box text.
            SetFont(font => new Font(rcbFontName.Text, font.SizeInPoints, font.Style));
        }

        private void DoSetFontSize()
        {
            float size;
            // Text that doesn't parse, in the current culture, as a positive number is ignored.
            // For example, "12.5" sets 12.5 points, while "0" or "abc" does nothing.
            if (float.TryParse(rcbFontSize.Text, out size) && size > 0)
                SetFont(font => new Font(font.FontFamily, size, font.Style));
        }

        private void DoFontStyle(RibbonItem item)
        {
            if (item == rbtnTextColor)
                ChangeSelectedFields(f => f.ForeColor = rbtnTextColor.Color);
        }

        private void DoSetBackColor()
        {
            ChangeSelectedFields(f => f.BackColor = rbtnFillColor.Color);
        }

        // ISite, for the property grid's editors
        IComponent ISite.Component
        {
            get { return this; }
        }

        bool ISite.DesignMode
        {
            // Tells the grid's editors they run outside design time.
            get { return false; }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            // A request for a type this form is, such as ISite, returns the form itself; any other
            // type goes to the form's own GetService.
            return serviceType.IsInstanceOfType(this) ? this : GetService(serviceType);
        }
    }
}
