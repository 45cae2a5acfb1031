/*
 * Drives a real MainForm through its ribbon commands, design surface, docked panes and preview,
 * then asserts on the report model, the designer and the preview control. Fields are placed in
 * twips but clicks are given in surface pixels, so expected positions follow from the DetailY
 * origin at 15 twips a pixel. Snapped values follow a 120-twip grid step. Ui.Answer must be set up
 * before a command that opens a dialog, because the command blocks until that dialog closes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C1.C1Report;
using C1.C1Report.Util;
using System.ComponentModel;
using System.Drawing.Printing;
using C1.Win.C1Preview;
using C1.Win.C1Ribbon;
using ReportDesignerApp;
using Xunit;

public class MainFormTests
{
    // Pixels of the design surface at zoom 1: Detail's area starts at (10, 136), 15 twips a pixel.
    const int DetailY = 136;

    /// <summary>
    /// Arms a creation tool, then clicks at (x, y); the new field is the only selection. The
    /// defaults land 100 px right of and 20 px below Detail's origin.
    /// </summary>
    static Field Create(MainForm f, RibbonItem item, int x = 110, int y = DetailY + 20)
    {
        item.PerformClick();
        Ui.Click(f, x, y);
        return f._designer.SelectedFields.Single();
    }

    [Fact]
    public void FieldsGroup_CreatesEachKindWhereClicked_AndListsIt()
    {
        using (MainForm f = Ui.Open())
        {
            Field label = Create(f, f.rbtnFieldLabel);
            // (110 - 10) * 15 = 1500 and (156 - 136) * 15 = 300 twips.
            Assert.Equal(new[] { 1500d, 300d }, new[] { label.Left, label.Top });
            Assert.Equal("Detail", label.Section.Name);
            Assert.Equal(label.Name, label.Text);
            Assert.IsType<LineField>(FieldWrapper.Create(Create(f, f.rbtnFieldLine)));
            Assert.IsType<BoxField>(FieldWrapper.Create(Create(f, f.rbtnFieldRectangle)));
            Assert.IsType<PageBreakField>(FieldWrapper.Create(Create(f, f.rbtnFieldPageBreak)));
            // The field list box holds the report's fields in the same order as the report.
            Assert.Equal(f._designer.Report.Fields.Cast<Field>(), f.lbFields.Items.Cast<Field>());
            Assert.EndsWith("*", f.Text);

            // Arming a second tool replaces the first, and the arrow tool creates nothing. The
            // click at x 500 therefore leaves the count at four.
            f.rbtnFieldLabel.PerformClick();
            f.rbtnFieldArrow.PerformClick();
            Ui.Click(f, 500, DetailY + 20);
            Assert.Equal(4, f._designer.Report.Fields.Count);
        }
    }

    [Fact]
    public void CalculatedAndPictureFields_TakeWhatTheirDialogsGive()
    {
        using (MainForm f = Ui.Open())
        {
            // An empty expression accepted in the script editor arms nothing, so CreateFieldInfo
            // stays null.
            using (Ui.Answer(d => { ((ScriptEditorForm)d).Expression = ""; Ui.Ok(d); }))
                f.rbtnFieldCalculated.PerformClick();
            Assert.Null(f._designer.CreateFieldInfo);
            using (Ui.Answer(d => { ((ScriptEditorForm)d).Expression = "Now()"; Ui.Ok(d); }))
                f.rbtnFieldCalculated.PerformClick();
            // The expression is kept until this click places the field.
            Ui.Click(f, 110, DetailY + 20);
            Field calc = f._designer.SelectedFields.Single();
            Assert.Equal("Now()", calc.Text);
            Assert.IsType<CalculatedField>(FieldWrapper.Create(calc));

            // A real PNG on disk lets the file dialog return an existing path.
            string file = Path.Combine(Path.GetTempPath(), "report-designer-test.png");
            new Bitmap(8, 8).Save(file, ImageFormat.Png);
            using (Ui.Answer(d => Ui.FileDialog(d, file)))
                f.rbtnFieldUnboundPicture.PerformClick();
            Ui.Click(f, 300, DetailY + 20);
            Assert.IsType<UnboundImageField>(FieldWrapper.Create(f._designer.SelectedFields.Single()));
        }
    }

    [Fact]
    public void TextAlign_ChangesTheHorizontalPartAndKeepsTheVertical()
    {
        // b keeps its default alignment, which the test expects to have a top vertical part.
        Field a = Ui.F("a", 0, 0), b = Ui.F("b", 0, 400);
        a.Align = FieldAlignEnum.RightBottom;
        using (MainForm f = Ui.Open(a, b))
        {
            f.rbtnSelectAll.PerformClick();
            // Only the horizontal half is replaced: RightBottom becomes LeftBottom.
            f.rbtnTextAlignLeft.PerformClick();
            Assert.Equal(FieldAlignEnum.LeftBottom, a.Align);
            Assert.Equal(FieldAlignEnum.LeftTop, b.Align);
            a.Align = FieldAlignEnum.CenterMiddle;
            // Justify is also a horizontal choice: CenterMiddle becomes JustMiddle.
            f.rbtnTextAlignJustify.PerformClick();
            Assert.Equal(FieldAlignEnum.JustMiddle, a.Align);
        }
    }

    [Fact]
    public void FontBoxesAndColours_ApplyToTheSelection()
    {
        Field a = Ui.F("a", 0, 0);
        using (MainForm f = Ui.Open(a))
        {
            // (20 - 10) * 15 = 150 and 5 * 15 = 75 twips fall inside a's 1000 by 300 box, so this
            // click selects a.
            Ui.Click(f, 20, DetailY + 5);
            f.rcbFontSize.Text = "14";
            f.rcbFontSize.PerformKey(Keys.Enter);
            // A size that does not parse is ignored. Escape drops the typed 30 and puts the box
            // back to 14, the applied size.
            f.rcbFontSize.Text = "big";
            f.rcbFontSize.PerformKey(Keys.Enter);
            f.rcbFontSize.Text = "30";
            f.rcbFontSize.PerformKey(Keys.Escape);
            Assert.Equal(14, a.Font.Font.SizeInPoints);
            Assert.Equal("14", f.rcbFontSize.Text);
            f.rcbFontName.Text = "Courier New";
            f.rcbFontName.PerformKey(Keys.Enter);
            // GDI+ gives back a substitute family when a requested one is missing. Comparing with
            // the name it resolves for the same request keeps the check valid either way.
            Assert.Equal(new Font("Courier New", 14).Name, a.Font.Font.Name);
            f.rbtnTextColor.PerformPick(Color.Red);
            f.rbtnFillColor.PerformPick(Color.Yellow);
            Assert.Equal(Color.Red, a.ForeColor);
            Assert.Equal(Color.Yellow, a.BackColor);
        }
    }

    [Fact]
    public void ApplyStyle_CopiesTheLastSelectedFieldsLook_AndStylesDialogStylesTextFields()
    {
        Field a = Ui.F("a", 0, 0), b = Ui.F("b", 0, 400);
        // line has no text. The styles dialog later leaves its colour alone, while ApplyStyle
        // still recolours it.
        Field line = new Field { Name = "line", Top = 800, Width = 1000, BorderStyle = BorderStyleEnum.Solid, LineSlant = LineSlantEnum.NoSlant };
        b.ForeColor = Color.Blue;
        b.Align = FieldAlignEnum.CenterMiddle;
        b.MarginLeft = 60;
        b.Font = new FontHolder(new Font("Arial", 20));
        // The fields are opened as a, line, b, so Select All leaves b last, and b's look is the
        // one copied.
        using (MainForm f = Ui.Open(a, line, b))
        {
            f.rbtnSelectAll.PerformClick();
            f.rbtnApplyStyle.PerformClick();
            // Fore colour, alignment, margin and font size all come from b.
            Assert.Equal(new object[] { Color.Blue, FieldAlignEnum.CenterMiddle, 60d, 20f },
                new object[] { a.ForeColor, a.Align, a.MarginLeft, a.Font.Font.SizeInPoints });
            Assert.Equal(Color.Blue, line.ForeColor);

            // The third style in the dialog's list is applied to the selection, and only a and b
            // take it.
            using (Ui.Answer(d => { Ui.Find<ListBox>(d).SelectedIndex = 2; Ui.Ok(d); }))
                f.rbtnStyles.PerformClick();
            Assert.Equal(Color.Navy, a.ForeColor);
            Assert.Equal(Color.AliceBlue, b.BackColor);
            Assert.Equal(Color.Blue, line.ForeColor);
        }
    }

    static void Set(Field f, double left, double top, double width, double height)
    {
        f.Left = left;
        f.Top = top;
        f.Width = width;
        f.Height = height;
    }

    [Fact]
    public void ArrangeCommands_EachDoesItsOperation_WithTheLastSelectedFieldAsReference()
    {
        // Only a, b and c are selected. d is an unselected bystander whose index in the field
        // collection shows where reordering moved the others.
        Field a = Ui.F("a", 0, 0), b = Ui.F("b", 0, 0), c = Ui.F("c", 0, 0), d = Ui.F("d", 0, 1500);
        using (MainForm f = Ui.Open(a, b, d, c))
        {
            FieldCollection all = f._designer.Report.Fields;
            Func<double> z = () => all.Cast<Field>().ToList().IndexOf(d);
            // a is at (100,100) 1000x200, b at (1500,400) 500x300, and c, the reference, at
            // (2500,900) 800x400. Centring a on c gives 2500 + 400 - 500 = 2400, and middle gives
            // 900 + 200 - 100 = 1000. Equal horizontal spacing splits 2500 - 1100 - 500 = 900 into
            // two gaps of 450, putting b at 1550. A table row puts b at a's right edge, 1100, and
            // at c's top, 900. Size to grid turns 1000 into 960.
            var cases = new (RibbonItem item, Func<double> probe, double expected)[]
            {
                (f.rbtnAlignToGrid, () => a.Left, 120), (f.rbtnSizeToGrid, () => a.Width, 960),
                (f.rbtnAlignLeft, () => a.Left, 2500), (f.rbtnAlignCenter, () => a.Left, 2400), (f.rbtnAlignRight, () => a.Left, 2300),
                (f.rbtnAlignTop, () => a.Top, 900), (f.rbtnAlignMiddle, () => a.Top, 1000), (f.rbtnAlignBottom, () => a.Top, 1100),
                (f.rbtnFormatAsTableRow, () => b.Left + b.Top, 1100 + 900), (f.rbtnSendToBack, z, 3), (f.rbtnBringToFront, z, 0),
                (f.rbtnEqualHorizontalSpacing, () => b.Left, 1550), (f.rbtnIncreaseHorizontalSpacing, () => b.Left, 1620),
                (f.rbtnDecreaseHorizontalSpacing, () => b.Left, 1380), (f.rbtnEqualVerticalSpacing, () => b.Top, 450),
                (f.rbtnIncreaseVerticalSpacing, () => b.Top, 520), (f.rbtnDecreaseVerticalSpacing, () => b.Top, 280),
                (f.rbtnWidthToNarrowest, () => a.Width, 500), (f.rbtnWidthToWidest, () => b.Width, 1000),
                (f.rbtnHeightToShortest, () => b.Height, 200), (f.rbtnHeightToTallest, () => a.Height, 400),
            };
            foreach (var k in cases)
            {
                // Every case starts from the same geometry, because each command moves or resizes
                // the fields.
                Set(a, 100, 100, 1000, 200);
                Set(b, 1500, 400, 500, 300);
                Set(c, 2500, 900, 800, 400);
                // Removing and re-adding each field restores the order a, b, d, c, so d sits at
                // index 2 before the command. Sending the selection to back leaves d at 3, and
                // bringing it to front leaves d at 0.
                foreach (Field x in new[] { a, b, d, c })
                {
                    all.Remove(x);
                    all.Add(x);
                }
                // This selection order makes c the last selected field.
                f._designer.SelectedFields = new[] { a, b, c };
                k.item.PerformClick();
                // The message names the failing command and the value it produced.
                Assert.True(k.expected == k.probe(), k.item.Text + ": " + k.probe());
            }
        }
    }

    [Fact]
    public void GridCommands_SnapLockShow_AndTheGridDialogs()
    {
        Field a = Ui.F("a", 0, 0);
        using (MainForm f = Ui.Open(a))
        {
            // With snapping on, a click at (113, 157) is 1545 by 315 twips and snaps to 1560 by
            // 360.
            f.rbtnSnapToGrid.PerformClick();
            Field made = Create(f, f.rbtnFieldRectangle, 113, DetailY + 21);
            Assert.Equal(new[] { 1560d, 360d }, new[] { made.Left, made.Top });
            // Locked fields ignore the drag that follows.
            f.rbtnLockFields.PerformClick();
            Ui.Drag(f, 20, DetailY + 5, 200, DetailY + 50);
            Assert.Equal(0, a.Left);
            f.rbtnLockFields.PerformClick();
            // Once unlocked, a 181 px drag is 2715 twips, which snaps to 2760.
            Ui.Drag(f, 20, DetailY + 5, 201, DetailY + 50);
            Assert.Equal(2760, a.Left);

            // The grid starts visible, so this click hides it.
            f.rbtnShowGrid.PerformClick();
            Assert.False(f._designer.Grid.Visible);
            // Accepting the grid dialog shows the grid again, takes the new spacing and updates
            // the ribbon toggle.
            using (Ui.Answer(d => { Ui.Find<CheckBox>(d, x => x.Text == "Show grid").Checked = true; Ui.Find<NumericUpDown>(d).Value = 240; Ui.Ok(d); }))
                f.rbtnGridProperties.PerformClick();
            Assert.Equal(240, f._designer.Grid.Spacing);
            Assert.True(f.rbtnShowGrid.Pressed);
            // Cancelling Options discards the unticked snap box, so snap stays on from the first
            // step.
            using (Ui.Answer(d => { Ui.Find<CheckBox>(d, x => x.Text == "Snap to grid").Checked = false; ((Button)d.CancelButton).PerformClick(); }))
                f.rbtnOptions.PerformClick();
            Assert.True(f._designer.Grid.Snap);
        }
    }

    [Fact]
    public void SelectAll_TakesTheWholeReport_OrTheClickedSectionsFields()
    {
        Field a = Ui.F("a", 0, 0);
        using (MainForm f = Ui.Open(a))
        {
            // h goes into section 0 and comes after a in the report's field order.
            Field h = f._designer.Report.Sections[0].Fields.Add(Ui.F("h", 0, 0));
            f.rbtnSelectAll.PerformClick();
            Assert.Equal(new[] { a, h }, f._designer.SelectedFields);
            // y 40 is above Detail's start at 136. With that section clicked, Select All takes
            // only its fields.
            Ui.Click(f, 300, 40);
            f.rbtnSelectAll.PerformClick();
            Assert.Equal(new[] { h }, f._designer.SelectedFields);
        }
    }

    [Fact]
    public void PropertyGrid_SortFilterPanesAndFieldList()
    {
        Field a = Ui.F("a", 0, 0), b = Ui.F("b", 0, 400);
        using (MainForm f = Ui.Open(a, b))
        {
            f.rbtnPropertiesCategorized.PerformClick();
            Assert.Equal(PropertySort.Categorized, f._propGrid.PropertySort);
            f.rbtnPropertiesAlphabetical.PerformClick();
            Assert.Equal(PropertySort.Alphabetical, f._propGrid.PropertySort);
            f.rbtnShowFieldList.PerformClick();
            Assert.Same(f.dtpFields, f._dock.SelectedTab);
            // Picking a list entry selects that field, and the grid shows it through its wrapper.
            f.lbFields.SelectedIndex = 1;
            Assert.Equal(new[] { b }, f._designer.SelectedFields);
            Assert.IsType<LabelField>(f._propGrid.SelectedObject);
            // Toggling the filter makes the grid show the raw Field instead of the wrapper.
            f.rbtnPropertiesFilter.PerformClick();
            Assert.Same(b, f._propGrid.SelectedObject);
            f.rbtnShowPropertyGrid.PerformClick();
            Assert.Same(f.dtpProperties, f._dock.SelectedTab);
        }
    }

    [Fact]
    public void PageCommands_OrientationAndPageSetupReachTheReport()
    {
        using (MainForm f = Ui.Open())
        {
            Layout l = f._designer.Report.Layout;
            f.rbtnLandscape.PerformClick();
            Assert.Equal(OrientationEnum.Landscape, l.Orientation);
            f.rbtnPortrait.PerformClick();
            Assert.Equal(OrientationEnum.Portrait, l.Orientation);
            // The page setup dialog's controls are found by name, and the first paper entry whose
            // text contains A4 is chosen.
            using (Ui.Answer(d =>
            {
                Ui.Find<RadioButton>(d, r => r.Name == "radio_landscape").Checked = true;
                ComboBox size = Ui.Find<ComboBox>(d, x => x.Name == "combobox_size");
                size.SelectedIndex = size.Items.Cast<object>().ToList().FindIndex(p => p.ToString().Contains("A4"));
                Ui.Find<Button>(d, x => x.Name == "button_ok").PerformClick();
            }))
                f.rbtnPageSetup.PerformClick();
            Assert.Equal(OrientationEnum.Landscape, l.Orientation);
            Assert.NotEqual(PaperKind.Letter, l.PaperSize);
        }
    }

    /// <summary>
    /// Two page-break fields between three labels give a three-page report.
    /// </summary>
    static Field[] ThreePages()
    {
        return new[]
        {
            Ui.F("one", 0, 0), new Field { Name = "pb1", Top = 400, ForcePageBreak = ForcePageBreakEnum.Before },
            Ui.F("two", 0, 500), new Field { Name = "pb2", Top = 900, ForcePageBreak = ForcePageBreakEnum.Before },
            Ui.F("three", 0, 1000),
        };
    }

    [Fact]
    public void Zoom_DesignerMenu_AndThePreviewsViewsAndLayouts()
    {
        using (MainForm f = Ui.Open(ThreePages()))
        {
            // Zoom entries are found by their tag.
            f.rbtnZoom.Items.First(i => (string)i.Tag == "zoom150").PerformClick();
            Assert.Equal(1.5f, f._designer.ZoomFactor);
            f.rbtnPreview.PerformClick();
            // In preview the zoom menu drives the preview and leaves the designer at 1.5.
            f.rbtnZoom.Items.First(i => (string)i.Tag == "zoom75").PerformClick();
            Assert.Equal(new object[] { 0.75, ZoomModeEnum.Custom, 1.5f }, new object[] { f._preview.ZoomFactor, f._preview.ZoomMode, f._designer.ZoomFactor });
            f.rbtnZoomFitToWindow.PerformClick();
            Assert.Equal(ZoomModeEnum.PageWidth, f._preview.ZoomMode);
            f.rbtnZoomOnePage.PerformClick();
            Assert.Equal(new object[] { ZoomModeEnum.WholePage, false }, new object[] { f._preview.ZoomMode, f._preview.Continuous });
            // Each multi-page button sets the preview's columns and rows; for example, eight pages
            // is 4 by 2.
            foreach (var v in new[] { (f.rbtnZoomOnePage, 1, 1), (f.rbtnZoomTwoPages, 2, 1), (f.rbtnZoomFourPages, 2, 2),
                                      (f.rbtnZoomEightPages, 4, 2), (f.rbtnZoomTwelvePages, 4, 3) })
            {
                v.Item1.PerformClick();
                Assert.Equal(new[] { v.Item2, v.Item3 }, new[] { f._preview.Cols, f._preview.Rows });
            }
            // Each view button sets the page layout and continuity, and shows itself pressed.
            foreach (var v in new[] { (f.rbtnViewSinglePage, PageLayoutEnum.Single, false), (f.rbtnViewContinuous, PageLayoutEnum.Single, true),
                                      (f.rbtnViewPagesFacing, PageLayoutEnum.Facing, false), (f.rbtnViewPagesFacingContinuous, PageLayoutEnum.Facing, true) })
            {
                v.Item1.PerformClick();
                Assert.Equal(new object[] { v.Item2, v.Item3, true }, new object[] { f._preview.PageLayout, f._preview.Continuous, v.Item1.Pressed });
            }
        }
    }

    [Fact]
    public void Preview_RendersAndPagesThrough_ThenClosesBackToDesign()
    {
        using (MainForm f = Ui.Open(ThreePages()))
        {
            f.rbtnPreview.PerformClick();
            Assert.Equal(3, f._preview.Pages.Count);
            Assert.Same(f.tabPreview, f._ribbon.SelectedTab);
            Func<int> page = () => f._preview.StartPageIdx;
            f.rbtnLastPage.PerformClick();
            // The page box is 1-based and StartPageIdx is 0-based, so the last page shows 3 while
            // sitting at index 2.
            Assert.Equal("3", f.rebPageNo.Text);
            f.rbtnPreviousPage.PerformClick();
            Assert.Equal(1, page());
            f.rbtnFirstPage.PerformClick();
            f.rbtnNextPage.PerformClick();
            Assert.Equal(1, page());
            // Typing 3 and Enter goes to index 2. Text that is not a number leaves the page
            // unchanged.
            f.rebPageNo.Text = "3";
            f.rebPageNo.PerformKey(Keys.Enter);
            Assert.Equal(2, page());
            f.rebPageNo.Text = "first";
            f.rebPageNo.PerformKey(Keys.Enter);
            Assert.Equal(2, page());

            f.rbtnHandTool.PerformClick();
            Assert.Equal(MouseModeEnum.Hand, f._preview.MouseMode);
            f.rbtnTextSelectTool.PerformClick();
            Assert.Equal(MouseModeEnum.TextSelection, f._preview.MouseMode);
            f.rbtnPreviewFind.PerformClick();
            // Find puts focus in the third child of the panel's first control.
            Assert.Same(f.ptspMain.Controls[0].Controls[2], f.ActiveControl);

            f.rbtnClosePreview.PerformClick();
            Assert.True(f.ReportDesignMode);
            Assert.True(f._designer.Visible);
        }
    }

    [Fact]
    public void PreviewHistory_BackForward_TheirDropDownsAndAJump()
    {
        using (MainForm f = Ui.Open(ThreePages()))
        {
            f.rbtnPreview.PerformClick();
            f.rbtnLastPage.PerformClick();
            f.rbtnPreviousPage.PerformClick();
            // The visited pages are 1, 3, 2. The back list shows the earlier ones, newest first.
            f.rbtnPreviousView.PerformDropDown();
            Assert.Equal(new[] { "Page 3", "Page 1" }, f.rbtnPreviousView.Items.Select(i => i.Text));
            // Going back returns to page 3 at index 2, which leaves page 2 as the only forward
            // entry.
            f.rbtnPreviousView.PerformClick();
            Assert.Equal(2, f._preview.StartPageIdx);
            f.rbtnNextView.PerformDropDown();
            Assert.Equal(new[] { "Page 2" }, f.rbtnNextView.Items.Select(i => i.Text));
            f.rbtnPreviousView.PerformDropDown();
            // The back list now starts with page 1. Jumping there makes page 3 the next view, at
            // index 2.
            f.rbtnPreviousView.Items[0].PerformClick();
            Assert.Equal(0, f._preview.StartPageIdx);
            f.rbtnNextView.PerformClick();
            Assert.Equal(2, f._preview.StartPageIdx);
        }
    }

    [Fact]
    public void Export_WritesHtmlOrText_AndAnItemWhoseTagHasAnotherShapeDoesNothing()
    {
        using (MainForm f = Ui.Open(ThreePages()))
        {
            f.rbtnPreview.PerformClick();
            // A fresh directory for each run keeps earlier exports from being read back.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            foreach (string name in new[] { "r.html", "r.txt" })
                using (Ui.Answer(d => Ui.FileDialog(d, Path.Combine(dir, name))))
                    f.rbtnExport.Items[name == "r.html" ? 0 : 1].PerformClick();
            Assert.Contains("<div", File.ReadAllText(Path.Combine(dir, "r.html")));
            // The text export separates the three pages with form feeds.
            Assert.Equal("one\ftwo\fthree", File.ReadAllText(Path.Combine(dir, "r.txt")));

            // An export item tagged HTML,0 opens no dialog. An answerer that would accept
            // anything, yet sees nothing, shows this.
            f.rbtnExport.Items.Add(new RibbonButton("bad") { Tag = "HTML,0" });
            using (Ui.Answerer any = Ui.Answer(Ui.Ok))
            {
                f.rbtnExport.Items[2].PerformClick();
                Assert.Empty(any.Seen);
            }
        }
    }

    [Fact]
    public void Subreport_NamedInTheRawGrid_ThenEditedLinkedAndShown()
    {
        Field a = Ui.F("a", 0, 0), s = Ui.F("s", 0, 400);
        using (MainForm f = Ui.Open(a, s))
        {
            using (Ui.Answerer none = Ui.Answer(Ui.Ok))
            {
                // With no subreport set, linking opens no dialog.
                f.rbtnLinkSubreport.PerformClick();
                Assert.Empty(none.Seen);
            }
            f.lbFields.SelectedIndex = 1;
            f.rbtnPropertiesFilter.PerformClick();
            // With the filter toggled, the grid holds the raw Field, whose Subreport property
            // converts a report name from text.
            PropertyDescriptor p = TypeDescriptor.GetProperties(f._propGrid.SelectedObject)["Subreport"];
            p.SetValue(s, p.Converter.ConvertFromString("Orders"));
            Assert.Equal("Orders", s.Subreport.ReportName);

            f.rbtnEditSubreport.PerformClick();
            // Editing opens a second MainForm on the same subreport object.
            MainForm sub = Application.OpenForms.OfType<MainForm>().Single(x => x != f);
            Assert.Same(s.Subreport, sub._designer.Report);
            // The label added there, Field1, is the one the link dialog pairs with a.
            Create(sub, sub.rbtnFieldLabel);
            sub.Close();
            // Accepting the link dialog's defaults writes the link expression into s.Text.
            using (Ui.Answer(Ui.Ok))
                f.rbtnLinkSubreport.PerformClick();
            Assert.Equal("[Field1] = [a]", s.Text);

            // This toggle turns off drawing of subreport content in the designer.
            f.rbtnShowSubreport.PerformClick();
            Assert.False(f._designer.ShowSubreportContent);
        }
    }

    [Fact]
    public void About_ShowsTheAboutBox()
    {
        using (MainForm f = Ui.Open())
        using (Ui.Answerer about = Ui.Answer(Ui.Ok))
        {
            f.rbtnAbout.PerformClick();
            Assert.IsType<AboutForm>(about.Seen.Single());
        }
    }
}
