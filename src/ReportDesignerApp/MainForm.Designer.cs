using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Command;
using C1.Win.C1Preview;
using C1.Win.C1Ribbon;
using C1.Win.C1ReportDesigner;

namespace ReportDesignerApp
{
    public partial class MainForm
    {
        internal C1Ribbon _ribbon = new C1Ribbon { Height = 118 };
        internal RibbonTab tabDesign = new RibbonTab("Design");
        internal RibbonTab tabArrange = new RibbonTab("Arrange");
        internal RibbonTab tabPage = new RibbonTab("Page");
        internal RibbonTab tabView = new RibbonTab("View");
        internal RibbonTab tabPreview = new RibbonTab("Preview");
        internal C1ReportDesigner _designer = new C1ReportDesigner { Dock = DockStyle.Fill };
        internal C1PreviewPane _preview = new C1PreviewPane { Dock = DockStyle.Fill, Visible = false };
        internal C1DockingTab _dock = new C1DockingTab { Dock = DockStyle.Right, Width = 300 };
        internal C1DockingTabPage dtpProperties = new C1DockingTabPage { Text = "Properties" };
        internal C1DockingTabPage dtpFields = new C1DockingTabPage { Text = "Fields" };
        internal C1DockingTabPage dtpPreviewFind = new C1DockingTabPage { Text = "Find" };
        internal PropertyGrid _propGrid = new PropertyGrid { Dock = DockStyle.Fill };
        internal ListBox lbFields = new ListBox { Dock = DockStyle.Fill };
        internal C1PreviewTextSearchPanel ptspMain = new C1PreviewTextSearchPanel { Dock = DockStyle.Fill };

        // Design tab
        internal RibbonButton rbtnFieldArrow = new RibbonButton("Arrow");
        internal RibbonButton rbtnFieldLabel = new RibbonButton("Label");
        internal RibbonButton rbtnFieldCalculated = new RibbonButton("Calculated");
        internal RibbonButton rbtnFieldUnboundPicture = new RibbonButton("Picture");
        internal RibbonButton rbtnFieldLine = new RibbonButton("Line");
        internal RibbonButton rbtnFieldRectangle = new RibbonButton("Rectangle");
        internal RibbonButton rbtnFieldPageBreak = new RibbonButton("Page Break");
        internal RibbonComboBox rcbFontName = new RibbonComboBox();
        internal RibbonComboBox rcbFontSize = new RibbonComboBox();
        internal RibbonColorPicker rbtnTextColor = new RibbonColorPicker("Text");
        internal RibbonColorPicker rbtnFillColor = new RibbonColorPicker("Fill");
        internal RibbonButton rbtnTextAlignLeft = new RibbonButton("Left");
        internal RibbonButton rbtnTextAlignCenter = new RibbonButton("Center");
        internal RibbonButton rbtnTextAlignRight = new RibbonButton("Right");
        internal RibbonButton rbtnTextAlignJustify = new RibbonButton("Justify");
        internal RibbonButton rbtnStyles = new RibbonButton("Styles...");
        internal RibbonButton rbtnApplyStyle = new RibbonButton("Apply Style");
        internal RibbonToggleButton rbtnSnapToGrid = new RibbonToggleButton("Snap");
        internal RibbonToggleButton rbtnLockFields = new RibbonToggleButton("Lock");
        internal RibbonToggleButton rbtnShowGrid = new RibbonToggleButton("Show Grid");
        internal RibbonButton rbtnGridProperties = new RibbonButton("Grid...");
        internal RibbonButton rbtnSelectAll = new RibbonButton("Select All");
        internal RibbonButton rbtnLinkSubreport = new RibbonButton("Link...");
        internal RibbonButton rbtnEditSubreport = new RibbonButton("Edit");
        internal RibbonToggleButton rbtnShowSubreport = new RibbonToggleButton("Show Content");

        // Arrange tab
        internal RibbonButton rbtnAlignToGrid = new RibbonButton("To Grid");
        internal RibbonButton rbtnAlignLeft = new RibbonButton("Lefts");
        internal RibbonButton rbtnAlignCenter = new RibbonButton("Centers");
        internal RibbonButton rbtnAlignRight = new RibbonButton("Rights");
        internal RibbonButton rbtnAlignTop = new RibbonButton("Tops");
        internal RibbonButton rbtnAlignMiddle = new RibbonButton("Middles");
        internal RibbonButton rbtnAlignBottom = new RibbonButton("Bottoms");
        internal RibbonButton rbtnSizeToGrid = new RibbonButton("To Grid");
        internal RibbonButton rbtnWidthToNarrowest = new RibbonButton("Narrowest");
        internal RibbonButton rbtnWidthToWidest = new RibbonButton("Widest");
        internal RibbonButton rbtnHeightToShortest = new RibbonButton("Shortest");
        internal RibbonButton rbtnHeightToTallest = new RibbonButton("Tallest");
        internal RibbonButton rbtnEqualHorizontalSpacing = new RibbonButton("Across Equal");
        internal RibbonButton rbtnIncreaseHorizontalSpacing = new RibbonButton("Across +");
        internal RibbonButton rbtnDecreaseHorizontalSpacing = new RibbonButton("Across -");
        internal RibbonButton rbtnEqualVerticalSpacing = new RibbonButton("Down Equal");
        internal RibbonButton rbtnIncreaseVerticalSpacing = new RibbonButton("Down +");
        internal RibbonButton rbtnDecreaseVerticalSpacing = new RibbonButton("Down -");
        internal RibbonButton rbtnFormatAsTableRow = new RibbonButton("Table Row");
        internal RibbonButton rbtnSendToBack = new RibbonButton("To Back");
        internal RibbonButton rbtnBringToFront = new RibbonButton("To Front");

        // Page tab
        internal RibbonButton rbtnPortrait = new RibbonButton("Portrait");
        internal RibbonButton rbtnLandscape = new RibbonButton("Landscape");
        internal RibbonButton rbtnPageSetup = new RibbonButton("Page Setup...");
        internal RibbonButton rbtnPreview = new RibbonButton("Preview");

        // View tab
        internal RibbonMenu rbtnZoom = new RibbonMenu("Zoom");
        internal RibbonButton rbtnZoomFitToWindow = new RibbonButton("Fit Width");
        internal RibbonButton rbtnZoomOnePage = new RibbonButton("1 Page");
        internal RibbonButton rbtnZoomTwoPages = new RibbonButton("2 Pages");
        internal RibbonButton rbtnZoomFourPages = new RibbonButton("4 Pages");
        internal RibbonButton rbtnZoomEightPages = new RibbonButton("8 Pages");
        internal RibbonButton rbtnZoomTwelvePages = new RibbonButton("12 Pages");
        internal RibbonToggleButton rbtnPropertiesAlphabetical = new RibbonToggleButton("A-Z");
        internal RibbonToggleButton rbtnPropertiesCategorized = new RibbonToggleButton("Categories");
        internal RibbonToggleButton rbtnPropertiesFilter = new RibbonToggleButton("Filter");
        internal RibbonToggleButton rbtnShowPropertyGrid = new RibbonToggleButton("Properties");
        internal RibbonToggleButton rbtnShowFieldList = new RibbonToggleButton("Field List");
        internal RibbonButton rbtnOptions = new RibbonButton("Options...");
        internal RibbonButton rbtnAbout = new RibbonButton("About");

        // Preview tab
        internal RibbonButton rbtnFirstPage = new RibbonButton("First");
        internal RibbonButton rbtnPreviousPage = new RibbonButton("Previous");
        internal RibbonTextBox rebPageNo = new RibbonTextBox();
        internal RibbonButton rbtnNextPage = new RibbonButton("Next");
        internal RibbonButton rbtnLastPage = new RibbonButton("Last");
        internal RibbonSplitButton rbtnPreviousView = new RibbonSplitButton("Back");
        internal RibbonSplitButton rbtnNextView = new RibbonSplitButton("Forward");
        internal RibbonToggleButton rbtnHandTool = new RibbonToggleButton("Hand");
        internal RibbonToggleButton rbtnTextSelectTool = new RibbonToggleButton("Select Text");
        internal RibbonToggleButton rbtnPreviewFind = new RibbonToggleButton("Find");
        internal RibbonToggleButton rbtnViewSinglePage = new RibbonToggleButton("Single");
        internal RibbonToggleButton rbtnViewContinuous = new RibbonToggleButton("Continuous");
        internal RibbonToggleButton rbtnViewPagesFacing = new RibbonToggleButton("Facing");
        internal RibbonToggleButton rbtnViewPagesFacingContinuous = new RibbonToggleButton("Facing Continuous");
        internal RibbonMenu rbtnExport = new RibbonMenu("Export");
        internal RibbonButton rbtnClosePreview = new RibbonButton("Close Preview");

        /// <summary>The command each item stands for; items in a menu take their menu's.</summary>
        private readonly Dictionary<RibbonItem, Action<RibbonItem>> _commands = new Dictionary<RibbonItem, Action<RibbonItem>>();

        private void InitializeComponent()
        {
            Group(tabDesign, "Fields", DoCreateField, rbtnFieldArrow, rbtnFieldLabel, rbtnFieldCalculated,
                rbtnFieldUnboundPicture, rbtnFieldLine, rbtnFieldRectangle, rbtnFieldPageBreak);
            Group(tabDesign, "Font", null, rcbFontName, rcbFontSize, rbtnTextColor, rbtnFillColor);
            Group(tabDesign, "Text Align", DoTextAlign, rbtnTextAlignLeft, rbtnTextAlignCenter, rbtnTextAlignRight, rbtnTextAlignJustify);
            Group(tabDesign, "Style", null, Command(rbtnStyles, DoStyles), Command(rbtnApplyStyle, DoApplyStyleToSelection));
            Group(tabDesign, "Grid", null, Command(rbtnSnapToGrid, DoSnapToGrid), Command(rbtnLockFields, DoLockFields),
                Command(rbtnShowGrid, DoShowHideGrid), Command(rbtnGridProperties, DoGridProperties));
            Group(tabDesign, "Edit", null, Command(rbtnSelectAll, DoSelectAll));
            Group(tabDesign, "Subreport", null, Command(rbtnLinkSubreport, DoLinkSubreport),
                Command(rbtnEditSubreport, DoEditSubreport), Command(rbtnShowSubreport, DoShowSubreport));
            Group(tabArrange, "Align", DoAlign, rbtnAlignToGrid, rbtnAlignLeft, rbtnAlignCenter, rbtnAlignRight,
                rbtnAlignTop, rbtnAlignMiddle, rbtnAlignBottom);
            Group(tabArrange, "Size", DoAlign, rbtnSizeToGrid, rbtnWidthToNarrowest, rbtnWidthToWidest,
                rbtnHeightToShortest, rbtnHeightToTallest);
            Group(tabArrange, "Spacing", DoAlign, rbtnEqualHorizontalSpacing, rbtnIncreaseHorizontalSpacing,
                rbtnDecreaseHorizontalSpacing, rbtnEqualVerticalSpacing, rbtnIncreaseVerticalSpacing, rbtnDecreaseVerticalSpacing);
            Group(tabArrange, "Order", DoAlign, rbtnFormatAsTableRow, rbtnSendToBack, rbtnBringToFront);
            Group(tabPage, "Page", null, Command(rbtnPortrait, () => DoSetLayoutOrientation(false)),
                Command(rbtnLandscape, () => DoSetLayoutOrientation(true)), Command(rbtnPageSetup, DoPageSetup),
                Command(rbtnPreview, () => ReportDesignMode = false));
            foreach (int percent in new[] { 50, 75, 100, 150, 200 })
                rbtnZoom.Items.Add(new RibbonButton(percent + "%") { Tag = "zoom" + percent });
            Group(tabView, "Zoom", DoZoom, rbtnZoom, rbtnZoomFitToWindow, rbtnZoomOnePage, rbtnZoomTwoPages,
                rbtnZoomFourPages, rbtnZoomEightPages, rbtnZoomTwelvePages);
            Group(tabView, "Properties", null, Command(rbtnPropertiesAlphabetical, DoPropertiesAlphabetical),
                Command(rbtnPropertiesCategorized, DoPropertiesCategorized), Command(rbtnPropertiesFilter, DoPropertiesFilter));
            Group(tabView, "Panes", null, Command(rbtnShowPropertyGrid, DoShowPropertyGrid), Command(rbtnShowFieldList, DoShowFieldList));
            Group(tabView, "Program", null, Command(rbtnOptions, DoOptions), Command(rbtnAbout, DoAbout));
            Group(tabPreview, "Navigation", DoNavigation, rbtnFirstPage, rbtnPreviousPage, rebPageNo, rbtnNextPage,
                rbtnLastPage, rbtnPreviousView, rbtnNextView);
            Group(tabPreview, "Tools", DoPreviewTool, rbtnHandTool, rbtnTextSelectTool, rbtnPreviewFind);
            Group(tabPreview, "Layout", DoPageLayout, rbtnViewSinglePage, rbtnViewContinuous, rbtnViewPagesFacing, rbtnViewPagesFacingContinuous);
            // Export tags: name, file extension, export index.
            rbtnExport.Items.Add(new RibbonButton("HTML...") { Tag = "HTML,html,0" });
            rbtnExport.Items.Add(new RibbonButton("Text...") { Tag = "Text,txt,1" });
            Group(tabPreview, "Export", DoPreviewExport, rbtnExport);
            Group(tabPreview, "Close", null, Command(rbtnClosePreview, DoClosePrintPreview));
            foreach (FontFamily family in FontFamily.Families)
                rcbFontName.Items.Add(family.Name);
            foreach (int size in new[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 36, 48, 72 })
                rcbFontSize.Items.Add(size.ToString());
            _ribbon.TabPages.AddRange(new TabPage[] { tabDesign, tabArrange, tabPage, tabView, tabPreview });
            _ribbon.RibbonEvent += _ribbon_RibbonEvent;

            dtpProperties.Controls.Add(_propGrid);
            dtpFields.Controls.Add(lbFields);
            dtpPreviewFind.Controls.Add(ptspMain);
            _dock.TabPages.AddRange(new TabPage[] { dtpProperties, dtpFields, dtpPreviewFind });
            ptspMain.PreviewPane = _preview;
            _designer.SelectionChanged += _designer_SelectionChanged;
            _designer.CreateField += _designer_CreateField;
            _propGrid.PropertyValueChanged += _propGrid_PropertyValueChanged;
            lbFields.SelectedIndexChanged += lbFields_SelectedIndexChanged;

            Controls.AddRange(new Control[] { _designer, _preview, _dock, _ribbon });
            ClientSize = new Size(1200, 800);
            StartPosition = FormStartPosition.WindowsDefaultLocation;
        }

        private void Group(RibbonTab tab, string text, Action<RibbonItem> command, params RibbonItem[] items)
        {
            RibbonGroup group = new RibbonGroup(text);
            foreach (RibbonItem item in items)
            {
                group.Items.Add(item);
                if (command != null)
                    _commands[item] = command;
            }
            tab.Groups.Add(group);
        }

        private RibbonItem Command(RibbonItem item, Action command)
        {
            _commands[item] = i => command();
            return item;
        }
    }
}
