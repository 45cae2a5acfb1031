/*
 * Handles the report designer's ribbon commands. Each Do* method runs for one ribbon item or a
 * small group of items. It acts on the design surface (_designer), on the preview pane (_preview),
 * or through a modal dialog. Handlers that change selected fields call UndoStack.SaveState before
 * the change and SetDirty after it. Preview handlers return early while _preview.Busy is set, and
 * they make layout changes inside a LayoutSection scope. _createInfo and _designer.CreateFieldInfo
 * are set together to describe the next field to create. The helpers at the end send committed,
 * canceled and color-change events from ribbon editors to the matching handler.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.C1Report;
using C1.Win.C1Command;
using C1.Win.C1Preview;
using C1.Win.C1Ribbon;
using C1.Win.C1ReportDesigner;
using ReportDesignerApp;

namespace ReportDesignerApp
{
    public partial class MainForm : C1RibbonForm, ISite, IServiceProvider
    {
        /// <summary>
        /// Changes only the horizontal part of each selected field's alignment and keeps its
        /// vertical part. GetAlign splits field.Align into its two components. The new value is
        /// read from s_TextAlignMatrix, indexed first by vertical and then by horizontal alignment.
        /// For example, a field whose vertical part is Middle and which gets the Center button
        /// becomes s_TextAlignMatrix[(int)Middle][(int)Center].
        /// </summary>
        private void DoTextAlign(RibbonItem item)
        {
            Field[] fields = _designer.SelectedFields;
            if ((fields != null) && (fields.Length > 0))
            {
                // The state is saved once, before any field changes, so one undo step restores the
                // alignment of the whole selection.
                _designer.UndoStack.SaveState();
                TextHorzAlign hAlign;
                TextVertAlign vAlign;
                foreach (Field field in fields)
                {
                    GetAlign(field.Align, out hAlign, out vAlign);
                    if (item == rbtnTextAlignLeft)
                    {
                        field.Align = s_TextAlignMatrix[(int)vAlign][(int)TextHorzAlign.Left];
                    }
                    else if (item == rbtnTextAlignCenter)
                    {
                        field.Align = s_TextAlignMatrix[(int)vAlign][(int)TextHorzAlign.Center];
                    }
                    else if (item == rbtnTextAlignRight)
                    {
                        field.Align = s_TextAlignMatrix[(int)vAlign][(int)TextHorzAlign.Right];
                    }
                    else if (item == rbtnTextAlignJustify)
                    {
                        field.Align = s_TextAlignMatrix[(int)vAlign][(int)TextHorzAlign.Justify];
                    }
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Records what the next created field should be. _designer.CreateFieldInfo receives the
        /// ribbon item, or its parent menu, that names the kind of field. _createInfo receives the
        /// extra data: a menu button's text, an image path or an expression. The branches are
        /// tested in order, so any item whose parent is a RibbonMenu takes the menu branch even if
        /// its Tag is a Field.
        /// </summary>
        private void DoCreateField(RibbonItem item)
        {
            if (item == rbtnFieldArrow) 
            {
                // The arrow button clears both values, so no field kind stays pending.
                _designer.CreateFieldInfo = null;
                _createInfo = null;
            } 
            else if (item.Parent is RibbonMenu) 
            {
                _designer.CreateFieldInfo = item.Parent;
                _createInfo = ((RibbonButton)item).Text;
            } 
            else if (item == rbtnFieldUnboundPicture) 
            {
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.DereferenceLinks = true;
                    ofd.Filter = 
                        "All Image Files|*.bmp;*.png;*.gif;*.jpg;*.dib;*.ico;*.cur;*.wmf;*.emf" +
                        "|Bitmaps (*.bmp;*.dib)|*.bmp;*.dib" +
                        "|Icons & Cursors (*.ico;*.cur)|*.ico;*.cur" +
                        "|Web Images (*.gif;*.jpg;*.png)|*.gif;*.jpg;*.png" +
                        "|Metafiles (*.wmf;*.emf)|*.wmf;*.emf" +
                        "|All Files (*.*)|*.*";
                    // The wildcard file name makes the dialog start out listing files of every
                    // image type it accepts.
                    ofd.FileName = "*.bmp;*.dib;*.ico;*.cur;*.gif;*.jpg;*.wmf;*.emf;*.png";
                    ofd.FilterIndex = 0;
                    // If the dialog is canceled, neither value changes, so any earlier pending
                    // field kind stays in place.
                    if (ofd.ShowDialog() == DialogResult.OK) 
                    {
                        _createInfo = ofd.FileName;
                        _designer.CreateFieldInfo = rbtnFieldUnboundPicture;
                    }
                }
            } 
            else if (item == rbtnFieldCalculated) 
            {
                using (ScriptEditorForm sed = new ScriptEditorForm(_designer.Report, true))
                {
					if (sed.ShowDialog() == DialogResult.OK) 
					{
						_createInfo = sed.Expression;
						// If the expression is null or empty, CreateFieldInfo is left unchanged,
						// but _createInfo has already been overwritten with that empty result.
						if ((_createInfo != null) && (_createInfo.Length > 0)) 
						{
							_designer.CreateFieldInfo = rbtnFieldCalculated;
						}
					}
                }
            }
            else if ((item == rbtnFieldLabel) || (item == rbtnFieldLine) || (item == rbtnFieldRectangle) || 
                     (item == rbtnFieldPageBreak))
            {
                _designer.CreateFieldInfo = item;
            } 
            else if (item.Tag is Field) 
            {
                _designer.CreateFieldInfo = item;
            }
        }

        private void DoPropertiesAlphabetical()
        {
            CategorizeProperties = false;
            UpdateCommands(true);
        }

        private void DoPropertiesCategorized()
        {
            CategorizeProperties = true;
            UpdateCommands(true);
        }

        private void DoPropertiesFilter()
        {
            // After the flag is flipped, the selection-changed handler runs again on the current
            // selection so that whatever it builds reflects the new setting. Then the commands are
            // refreshed.
            UseFieldWrappers = !UseFieldWrappers;
            _designer_SelectionChanged(this, EventArgs.Empty);
            UpdateCommands(true);
        }

        private void DoShowPropertyGrid()
        {
            dtpProperties.Show();
            this.ActiveControl = _propGrid;
            UpdateUITools(true);
        }

        private void DoShowFieldList()
        {
            dtpFields.Show();
            this.ActiveControl = lbFields;
            UpdateUITools(true);
        }

        private void DoStyles()
        {
            using (ReportStyleForm rsf = new ReportStyleForm(this))
            {
                rsf.Designer = _designer;
                rsf.ShowDialog();
            }
        }

        /// <summary>
        /// Copies formatting from the last field in the selection onto every other selected field.
        /// For example, if A, B and C are selected in that order, C's font, colors, alignment,
        /// border, line and margin settings are assigned to A and B. Only the properties listed
        /// below are copied.
        /// </summary>
        private void DoApplyStyleToSelection()
        {
            Field[] fields = _designer.SelectedFields;
            if ((fields != null) && (fields.Length > 0))
            {
                _designer.UndoStack.SaveState();
                Field style = fields[fields.Length - 1];
                foreach (Field dest in fields)
                {
                    // The source field is skipped, so a selection of one field changes nothing but
                    // is still saved to undo and marked dirty.
                    if (dest != style)
                    {
                        dest.Font = style.Font;
                        dest.ForeColor = style.ForeColor;
                        dest.BackColor = style.BackColor;
                        dest.Align = style.Align;
                        dest.PictureAlign = style.PictureAlign;
                        dest.BorderColor = style.BorderColor;
                        dest.BorderStyle = style.BorderStyle;
                        dest.LineWidth = style.LineWidth;
                        dest.LineSpacing = style.LineSpacing;
                        dest.MarginLeft = style.MarginLeft;
                        dest.MarginTop = style.MarginTop;
                        dest.MarginRight = style.MarginRight;
                        dest.MarginBottom = style.MarginBottom;
                    }
                }
                SetDirty();
            }
        }

        private void DoSnapToGrid()
        {
            // The grid snap setting follows the toggle button's Pressed state rather than flipping
            // its own value, so the button and the setting cannot drift apart.
            _designer.Grid.Snap = rbtnSnapToGrid.Pressed;
        }

        private void DoLockFields()
        {
            _designer.Locked = rbtnLockFields.Pressed;
        }

        private void DoShowHideGrid()
        {
            // Unlike snap and lock, visibility is flipped on the grid itself, and UpdateUIGrid
            // then brings the ribbon in line with it.
            _designer.Grid.Visible = !_designer.Grid.Visible;
            UpdateUIGrid(true);
        }

        private void DoGridProperties()
        {
            // The configuration dialog's result is not checked, and the whole UI is refreshed in
            // any case.
            _appConfig.ShowDialog();
            UpdateUI();
        }

        /// <summary>
        /// Maps each arrangement button to the AlignOperationEnum value it stands for and passes it
        /// to the designer, which acts on the current selection. An item that matches none of the
        /// buttons does nothing.
        /// </summary>
        private void DoAlign(RibbonItem item)
        {
            if (item == rbtnAlignToGrid)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.AlignToGrid);
            }
            else if (item == rbtnFormatAsTableRow)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.FormatAsTableRow);
            }
            else if (item == rbtnAlignLeft)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.AlignLeft);
            }
            else if (item == rbtnAlignCenter)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.AlignCenter);
            }
            else if (item == rbtnAlignMiddle)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.AlignMiddle);
            }
            else if (item == rbtnAlignRight)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.AlignRight);
            }
            else if (item == rbtnAlignTop)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.AlignTop);
            }
            else if (item == rbtnAlignBottom)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.AlignBottom);
            }
            else if (item == rbtnSendToBack)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.SendToBack);
            }
            else if (item == rbtnBringToFront)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.BringToFront);
            }
            else if (item == rbtnEqualHorizontalSpacing)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.EqualHorizontalSpacing);
            }
            else if (item == rbtnIncreaseHorizontalSpacing)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.IncreaseHorizontalSpacing);
            }
            else if (item == rbtnDecreaseHorizontalSpacing)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.DecreaseHorizontalSpacing);
            }
            else if (item == rbtnEqualVerticalSpacing)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.EqualVerticalSpacing);
            }
            else if (item == rbtnIncreaseVerticalSpacing)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.IncreaseVerticalSpacing);
            }
            else if (item == rbtnDecreaseVerticalSpacing)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.DecreaseVerticalSpacing);
            }
            else if (item == rbtnSizeToGrid)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.SizeToGrid);
            }
            else if (item == rbtnWidthToNarrowest)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.WidthToNarrowest);
            }
            else if (item == rbtnWidthToWidest)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.WidthToWidest);
            }
            else if (item == rbtnHeightToShortest)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.HeightToShortest);
            }
            else if (item == rbtnHeightToTallest)
            {
                _designer.AlignSelectedFields(AlignOperationEnum.HeightToTallest);
            }
        }

        private void DoSetLayoutOrientation(bool landscape)
        {
            // The orientation is written straight into the report layout. The preview is
            // re-rendered only when it is showing, so it matches the new layout.
            _designer.Report.Layout.Orientation = (landscape ? OrientationEnum.Landscape : OrientationEnum.Portrait);
            SetDirty();
            if (!ReportDesignMode)
            {
                RenderPreview(false);
            }
        }

        private void DoPageSetup()
        {
            using (PageSetupDialog psd = new PageSetupDialog())
            {
                // The dialog edits the default page settings of the report's print document.
                psd.PageSettings = _designer.Report.Document.DefaultPageSettings;

                bool isMetricRegion = System.Globalization.RegionInfo.CurrentRegion.IsMetric;
                // System.Drawing.Printing margins are in hundredths of an inch. In metric regions
                // they are multiplied by 2.54 before the dialog is shown. For example, a left
                // margin of 100, one inch, becomes 254. The int cast drops any fraction.
                if (isMetricRegion)
                {
                    System.Drawing.Printing.Margins defaultMargins = psd.PageSettings.Margins;
                    defaultMargins.Left = (int)(defaultMargins.Left * 2.54);
                    defaultMargins.Top = (int)(defaultMargins.Top * 2.54);
                    defaultMargins.Right = (int)(defaultMargins.Right * 2.54);
                    defaultMargins.Bottom = (int)(defaultMargins.Bottom * 2.54);
                }
                DialogResult res = psd.ShowDialog();
                if (res == DialogResult.OK)
                {
                    Layout l = _designer.Report.Layout;
                    // UpdateFromPrintDoc runs first, and paper size and orientation are then set
                    // from the dialog's settings. Those two explicit values therefore win over
                    // anything the update produced.
                    l.UpdateFromPrintDoc();
                    l.PaperSize = psd.PageSettings.PaperSize.Kind;
                    l.Orientation = (psd.PageSettings.Landscape ? OrientationEnum.Landscape : OrientationEnum.Portrait);
                    SetDirty();
                    if (!ReportDesignMode)
                    {
                        RenderPreview(false);
                    }
                }
            }
        }

        /// <summary>
        /// The same zoom button is routed to the designer or to the preview, depending on which
        /// view is active.
        /// </summary>
        private void DoZoom(RibbonItem item)
        {
            if (_state.DesignMode)
            {
                DoZoomDesigner(item);
            }
            else
            {
                DoZoomPreview(item);
            }
        }

        private void DoZoomDesigner(RibbonItem item)
        {
            if (!_state.HasCurrReport)
                return;

            // Only the percentage buttons inside the rbtnZoom menu act here. The other zoom items
            // apply to the preview alone.
            if (item.Parent as RibbonMenu == rbtnZoom)
            {
                // The button's Tag holds text whose characters after the first four are a
                // percentage. For example, a tail of "150" gives a ZoomFactor of 1.5f. int.Parse
                // throws if that tail is not a whole number.
                Designer.ZoomFactor = int.Parse(((string)item.Tag).Substring(4)) / 100f;
            }
        }

        private void DoZoomPreview(RibbonItem item)
        {
            // No zoom or layout change is made while the preview is busy.
            if (_preview.Busy)
                    return;

            if (item == rbtnZoomFitToWindow)
            {
                _preview.ZoomMode = ZoomModeEnum.PageWidth;
            }
            else if (item.Parent as RibbonMenu == rbtnZoom)
            {
                // The same Tag parsing as the designer path, but the result is a double for the
                // preview pane.
                _preview.ZoomFactor = int.Parse(((string)item.Tag).Substring(4)) / 100d;
            }
            else if (item == rbtnZoomOnePage)
            {
                // The LayoutSection scope wraps all the settings for a page mode and ends when the
                // using block disposes it. The multi-page buttons below set columns by rows: two
                // pages is 2×1 and continuous; four, eight and twelve pages are 2×2, 4×2 and 4×3
                // facing layouts that are not continuous.
                using (new C1PreviewPane.LayoutSection(_preview))
                {
                    _preview.Continuous = false;
                    _preview.PageLayout = PageLayoutEnum.Single;
                    _preview.Cols = 1;
                    _preview.Rows = 1;
                    _preview.ZoomMode = ZoomModeEnum.WholePage;
                }
            }
            else if (item == rbtnZoomTwoPages)
            {
                using (new C1PreviewPane.LayoutSection(_preview))
                {
                    _preview.Continuous = true;
                    _preview.PageLayout = PageLayoutEnum.FacingContinuous;
                    _preview.Cols = 2;
                    _preview.Rows = 1;
                }
            }
            else if (item == rbtnZoomFourPages)
            {
                using (new C1PreviewPane.LayoutSection(_preview))
                {
                    _preview.Continuous = false;
                    _preview.PageLayout = PageLayoutEnum.FacingContinuous;
                    _preview.Cols = 2;
                    _preview.Rows = 2;
                }
            }
            else if (item == rbtnZoomEightPages)
            {
                using (new C1PreviewPane.LayoutSection(_preview))
                {
                    _preview.Continuous = false;
                    _preview.PageLayout = PageLayoutEnum.FacingContinuous;
                    _preview.Cols = 4;
                    _preview.Rows = 2;
                }
            }
            else if (item == rbtnZoomTwelvePages)
            {
                using (new C1PreviewPane.LayoutSection(_preview))
                {
                    _preview.Continuous = false;
                    _preview.PageLayout = PageLayoutEnum.FacingContinuous;
                    _preview.Cols = 4;
                    _preview.Rows = 3;
                }
            }
        }

        private void DoNavigation(RibbonItem item)
        {
            if (item == rbtnPreviousView)
            {
                _preview.HistoryBack();
            }
            else if (item == rbtnNextView)
            {
                _preview.HistoryForward();
            }
            else if (item == rbtnFirstPage)
            {
                // StartPageIdx is zero-based, so the first page is 0 and the last is Pages.Count -
                // 1.
                _preview.StartPageIdx = 0;
            }
            else if (item == rbtnPreviousPage)
            {
                // The new index is computed from the current one without a range check in this
                // method.
                _preview.StartPageIdx = _preview.StartPageIdx - 1;
            }
            else if (item == rbtnNextPage)
            {
                _preview.StartPageIdx = _preview.StartPageIdx + 1;
            }
            else if (item == rbtnLastPage)
            {
                _preview.StartPageIdx = _preview.Pages.Count - 1;
            }
        }

        private void DoSetPageNo()
        {
            int idx;
            // The page box holds a one-based page number, so typing "3" sets index 2. Text that is
            // not a number is ignored.
            if (int.TryParse(rebPageNo.Text, out idx))
            {
                _preview.StartPageIdx = idx - 1;
            }
        }

        private void DoPreviewTool(RibbonItem item)
        {
            if (item == rbtnHandTool)
            {
                _preview.MouseMode = MouseModeEnum.Hand;
            }
            else if (item == rbtnTextSelectTool)
            {
                _preview.MouseMode = MouseModeEnum.TextSelection;
            }
            else if (item == rbtnPreviewFind)
            {
                dtpPreviewFind.Show();
                // The find panel's input is reached by position among the child controls. This
                // works only as long as the panel's control order stays the same.
                ActiveControl = ptspMain.Controls[0].Controls[2];
                UpdateUIPreviewTools(true);
            }
        }

        /// <summary>
        /// Rebuilds the back-history menu each time it opens. It walks from the entry just before
        /// the current one toward index 0 and stops after cMaxHistoryMenuSize items, so the nearest
        /// view comes first. For example, with the current index at 5 and a large enough limit, it
        /// lists entries 4, 3, 2, 1 and 0.
        /// </summary>
        private void DoPreviousViewDropDown()
        {
            rbtnPreviousView.Items.Clear();
            for (int i = _preview.CurrentHistoryEntryIndex - 1, count = 0; 
                 (i >= 0) && (count < cMaxHistoryMenuSize); i--, count++)
            {
                ViewHistoryItem v = _preview.ViewHistory[i];
                RibbonButton b = new RibbonButton(v.Caption);
                // Each button's Tag carries its history entry, and DoHistoryItem reads it back
                // when the button is clicked.
                b.Tag = v;
                rbtnPreviousView.Items.Add(b);
            }
        }

        private void DoNextViewDropDown()
        {
            rbtnNextView.Items.Clear();
            // Mirrors the back menu. It starts just after the current entry and moves forward to
            // the end of the history, up to the same item limit.
            for (int i = _preview.CurrentHistoryEntryIndex + 1, count = 0;
                 (i < _preview.ViewHistory.Count) && (count < cMaxHistoryMenuSize); i++, count++)
            {
                ViewHistoryItem v = _preview.ViewHistory[i];
                RibbonButton b = new RibbonButton(v.Caption);
                b.Tag = v;
                rbtnNextView.Items.Add(b);
            }
        }

        private void DoHistoryItem(RibbonItem item)
        {
            ViewHistoryItem vhi = item.Tag as ViewHistoryItem;
            // Clicks on items that carry no ViewHistoryItem, such as the main history buttons, are
            // ignored here.
            if (vhi == null)
                return;
            _preview.CurrentHistoryEntry = vhi;
        }

        /// <summary>
        /// Sets the preview's page arrangement from two settings. Single page is non-continuous
        /// single, Continuous is continuous single, Facing is non-continuous facing, and Facing
        /// Continuous is continuous facing.
        /// </summary>
        private void DoPageLayout(RibbonItem item)
        {
            if (_preview.Busy)
                return;

            if (item == rbtnViewSinglePage)
            {
                using (new C1PreviewPane.LayoutSection(_preview))
                {
                    _preview.Continuous = false;
                    _preview.PageLayout = PageLayoutEnum.Single;
                }
            }
            else if (item == rbtnViewContinuous)
            {
                using (new C1PreviewPane.LayoutSection(_preview))
                {
                    _preview.Continuous = true;
                    _preview.PageLayout = PageLayoutEnum.Single;
                }
            }
            else if (item == rbtnViewPagesFacing)
            {
                using (new C1PreviewPane.LayoutSection(_preview))
                {
                    _preview.Continuous = false;
                    _preview.PageLayout = PageLayoutEnum.Facing;
                }
            }
            else if (item == rbtnViewPagesFacingContinuous)
            {
                using (new C1PreviewPane.LayoutSection(_preview))
                {
                    _preview.Continuous = true;
                    _preview.PageLayout = PageLayoutEnum.Facing;
                }
            }
        }

        private void DoClosePrintPreview()
        {
            // Setting ReportDesignMode to true is the step that leaves the preview and returns to
            // the design surface.
            this.ReportDesignMode = true;
        }

        /// <summary>
        /// The export item's Tag must be text with exactly three comma-separated parts, and the
        /// third part is the whole-number index passed to ExportReport. For example, a tag "a,b,2"
        /// exports with index 2. Any other tag shape is ignored, and the first two parts are not
        /// used here.
        /// </summary>
        private void DoPreviewExport(RibbonItem item)
        {
            string tag = item.Tag as string;
            if (tag == null)
                return;
            string[] strs = tag.Split(',');
            if (strs.Length != 3)
                return;

            int idx;
            if (int.TryParse(strs[2], out idx))
            {
                this.ExportReport(idx);
            }
        }

        private void DoOptions()
        {
            _appConfig.ShowDialog();
            UpdateUI();
        }

        private void DoLinkSubreport()
        {
            using (Util.LinkSubreportForm form = new Util.LinkSubreportForm(_designer))
            {
                // If Init returns false, no dialog is shown. The report is marked dirty only when
                // the dialog closes with OK.
                if (form.Init())
                {
                    DialogResult res = form.ShowDialog();
                    if (res == DialogResult.OK)
                    {
                        SetDirty();
                    }
                }
            }
        }

        private void DoEditSubreport()
        {
            this.OpenSubreport();
        }

        private void DoShowSubreport()
        {
            // Flips the designer's setting for showing the content of subreport fields.
            _designer.ShowSubreportContent = !_designer.ShowSubreportContent;
        }

        /// <summary>
        /// Selects every field in the selected section or, when no section is selected, every field
        /// in the report. The fields are gathered into an ArrayList and converted to a Field[], so
        /// an empty collection yields an empty selection.
        /// </summary>
        private void DoSelectAll()
        {
            FieldCollection fields = (_designer.SelectedSection == null ? 
                _designer.Report.Fields : _designer.SelectedSection.Fields);
            ArrayList fieldsToSelect = new ArrayList();
            foreach (Field f in fields)
            {
                fieldsToSelect.Add(f);
            }
            _designer.SelectedFields = (Field[])fieldsToSelect.ToArray(typeof(Field));
        }

        private void DoAbout()
        {
            using (AboutForm af = new AboutForm())
            {
                af.ShowDialog();
            }
        }

        // helpers 

        private void RibbonChangeCommitted(RibbonItem item)
        {
            // Called when editing of a ribbon text or combo box is committed. It sends the font
            // name, font size and page number boxes to the handlers that apply their values.
            if (item == rcbFontName)
            {
                DoSetFontName();
            }
            else if (item == rcbFontSize)
            {
                DoSetFontSize();
            }
            else if (item == rebPageNo)
            {
                DoSetPageNo();
            }
        }

        private void RibbonChangeCanceled(RibbonItem item)
        {
            // Canceling an edit of a font box calls UpdateUIFont(true), which re-syncs it with the
            // current selection. A canceled page number edit is not handled here.
            if ((item == rcbFontName) || (item == rcbFontSize))
            {
                UpdateUIFont(true);
            }
        }

        private void RibbonColorChanged(RibbonColorPicker cb)
        {
            // The text color picker is passed to DoFontStyle as the item that triggered it, while
            // the fill color picker goes to DoSetBackColor.
            if (cb == rbtnTextColor)
            {
                DoFontStyle(cb);
            }
            else if (cb == rbtnFillColor)
            {
                DoSetBackColor();
            }
        }
    }
}
