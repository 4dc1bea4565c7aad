using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace solroRio.DataReports
{
    /// <summary>
    /// The generated report. d() runs the report's sections over its data into pages: report header, then group
    /// headers, detail rows and group footers as the data runs, then the report footer, with the page header and
    /// footer on every page. The pages are read through Pages and the section contexts, drawn with PrintPage,
    /// printed through PrintDocument and searched with Find. Sizes are in inches.
    /// </summary>
    public class Document
    {
        private static string applicationBinDirectory;
        private jaldeRel report;
        private PagesCollection pages;
        private ReportLayouter layouter;
        private ScriptEngine script;
        private DataBinder binder;
        private ReportPrintDocument printDocument;
        private Page page;
        // Next free position on the page being filled, where its body starts (below the page header and the
        // repeated group headers) and where its page footer starts.
        private float top;
        private float bodyTop;
        private float bottom;
        private int bandIndex;
        private bool pageBreakPending;
        // Group headers with RepeatAllPages whose group is still running, outermost first.
        private List<SectionLayout> repeated;
        // A multi-column detail row that is still being filled, its section and its tallest column.
        private SectionLayout columnRow;
        private ReportSection columnSection;
        private int column;
        private float columnHeight;

        // Filled by ReportLayouter.BuildBands: the sections, whether a page break control stands in the detail (u)
        // or in a group section (v), the bands of groups and detail (w), the page header (x), page footer (y),
        // report header (z) and report footer (aa), the group fields (ab), and the group headers that repeat on
        // every page (ac, ad).
        internal SectionCollection t;
        internal bool u;
        internal bool v;
        internal ReportSectionCollection w;
        internal ReportSection x;
        internal ReportSection y;
        internal ReportSection z;
        internal ReportSection aa;
        internal FieldSnapshot[] ab;
        internal bool ac;
        internal List<string> ad;
        // Licence state read by the XAML page exporter. It starts unlicensed and nothing here changes it.
        internal PdfVersion a232;

        internal Document(jaldeRel report)
        {
            this.report = report;
            this.pages = new PagesCollection();
            this.ad = new List<string>();
            this.a232 = PdfVersion.PDF14;
        }

        /// <summary>
        /// Folder where script assemblies named without a path are looked up; the application's base folder until
        /// set (a web site sets it to its bin folder).
        /// </summary>
        public static string ApplicationBinDirectory
        {
            get { return applicationBinDirectory ?? AppDomain.CurrentDomain.BaseDirectory; }
            set { applicationBinDirectory = value; }
        }

        public jaldeRel Report
        {
            get { return report; }
        }

        public PagesCollection Pages
        {
            get { return pages; }
        }

        public long MaxPages
        {
            get { return pages.Count; }
        }

        public FieldsCollection Fields
        {
            get { return report.Fields; }
        }

        public float PageWidth
        {
            get { return PaperSize().Width; }
        }

        public float PageHeight
        {
            get { return PaperSize().Height; }
        }

        public float LeftMargin
        {
            get { return report.Margins.Left; }
        }

        public float RightMargin
        {
            get { return report.Margins.Right; }
        }

        public float TopMargin
        {
            get { return report.Margins.Top; }
        }

        public float BottomMargin
        {
            get { return report.Margins.Bottom; }
        }

        public float ReportWidth
        {
            get { return report.ReportWidth; }
        }

        /// <summary>
        /// The pages as a PrintDocument in the report's page setup. Its PrinterSettings FromPage and ToPage (1-based)
        /// choose the pages printed; they cover every page until the caller changes them.
        /// </summary>
        public PrintDocument PrintDocument
        {
            get
            {
                if (printDocument == null)
                {
                    printDocument = new ReportPrintDocument(this);
                    printDocument.LoadPageLayout();
                    printDocument.ApplyPrinterDefaults();
                }
                printDocument.PrinterSettings.FromPage = 1;
                printDocument.PrinterSettings.ToPage = pages.Count;
                return printDocument;
            }
        }

        /// <summary>
        /// Paper size in inches: the paper table for a known kind, the custom size (hundredths of an inch)
        /// otherwise, turned for landscape.
        /// </summary>
        private SizeF PaperSize()
        {
            PageSettings settings = report.PageSetting;
            SizeF size = settings.PaperKind == PaperKind.Custom
                ? new SizeF(settings.PaperWidth / 100f, settings.PaperHeight / 100f)
                : PageSettings.PaperInfos[settings.PaperKind].SizeInInch;
            return settings.Orientation == PageOrientation.Landscape ? new SizeF(size.Height, size.Width) : size;
        }

        #region generation

        /// <summary>
        /// Generates the pages. The loop over groups and detail follows ReportRenderer.RenderSection, which does
        /// the same for a sub-report without pages.
        /// </summary>
        internal void d()
        {
            pages = new PagesCollection();
            report.MaxPages = 0;
            t = report.Sections;
            u = v = ac = false;
            ad = new List<string>();
            repeated = new List<SectionLayout>();
            columnRow = null;
            bandIndex = 0;
            pageBreakPending = false;

            int index = 0;
            foreach (Section section in t)
            {
                section.i = index++;
            }
            foreach (object control in report.CrossSectionControls)
            {
                ((obtaDexControl)control).a215();
            }

            script = new ScriptEngine();
            script.Source = report.Script;
            if (script.IsValid())
            {
                script.Language = report.ScriptLanguage;
                script.ScriptRefAssemblies = report.ScriptRefAssemblies;
                script.ScriptRefNameSpaces = report.ScriptRefNameSpaces;
                script.Compile(true);
            }
            if (!report.e() && script.vf)
            {
                script.Invoke("Report", Methods.Start, new object[] { report, EventArgs.Empty });
            }

            // Raised before the source is chosen, so a handler can still set DataSource or DataAdapter.
            report.RaiseDataInitialize();
            DataBinder.BindDataSource(report, script);
            binder = report.DataManager;
            if (binder == null)
            {
                report.RaiseNoData();
            }
            else
            {
                binder.InitializeFields();
            }

            layouter = new ReportLayouter(new TextWrapper());
            layouter.BuildBands(this, null, false);

            StartPage();
            if (z != null && Initialize(z.Context.Info.SourceSection))
            {
                Band(z, false);
            }
            if (binder != null)
            {
                RunGroups();
            }
            if (aa != null)
            {
                // The report footer sums from row 0 over every row that was read.
                if (binder != null)
                {
                    layouter.UpdateSummaryValues(ref aa.TextBoxes, 0, binder.GetRowIndex());
                }
                if (Initialize(aa.Context.Info.SourceSection))
                {
                    Band(aa, false);
                }
            }
            EndPage();

            if (!report.ScriptSuppressed() && script.Enabled)
            {
                script.Invoke("Report", Methods.End, new object[] { report, EventArgs.Empty });
            }
            report.MaxPages = pages.Count;
        }

        /// <summary>
        /// Group headers on a group break, detail rows until the data ends or a group value changes, group footers
        /// when their group ends, over the bands in their order, until the data is used up.
        /// </summary>
        private void RunGroups()
        {
            FieldSnapshot[] group = ab;
            int count = w.Count;
            int rowIndex = 0;
            bool end = false;
            SectionInfo info;

            while (!binder.IsEndOfFile())
            {
                for (int i = 0; i < count; i++)
                {
                    ReportSection section = w[i];
                    SectionLayout layout = section.Context;

                    if (layout.Kind == SectionType.GroupHeader)
                    {
                        if (!end)
                        {
                            binder.Advance();
                            if (binder.IsEndOfFile())
                                break;
                            end = true;
                        }
                        rowIndex = binder.GetRowIndex();
                        info = layout.Info;
                        if (!ReportLayouter.HasGroupsEvaluated(ref info))
                        {
                            info.ResetFields();
                            if (Initialize(info.SourceSection))
                            {
                                SectionLayout header = Band(section, false);
                                if (ad.Contains(info.SectionName))
                                {
                                    Repeat(info, header);
                                }
                            }
                            info.Level = binder.GetRowIndex();
                        }
                    }
                    else if (layout.Kind == SectionType.Detail)
                    {
                        bool grouped = group != null && group.Length > 0;
                        section.IsLaidOut = true;
                        while (!binder.IsEndOfFile())
                        {
                            if (!end)
                            {
                                binder.Advance();
                                if (binder.IsEndOfFile())
                                {
                                    end = true;
                                    rowIndex = binder.GetRowIndex();
                                    break;
                                }
                            }
                            else
                                end = false;

                            rowIndex = binder.GetRowIndex();
                            // A group value changed: the row is read again by the next group header.
                            if (grouped && !ReportLayouter.AllGroupsEvaluated(ref group))
                            {
                                end = false;
                                rowIndex = binder.GetRowIndex() - 1;
                                binder.SetUsePrevious(true);
                                break;
                            }

                            ReportLayouter.ComputeSummaries(ref section, false);
                            info = layout.Info;
                            if (Initialize(info.SourceSection))
                            {
                                DetailRow(section);
                            }
                            section.IsLaidOut = false;
                        }
                        FlushColumns();
                    }
                    else if (layout.Kind == SectionType.GroupFooter)
                    {
                        info = layout.Info;
                        SectionInfo parent = info.Parent;
                        // A footer is laid out at the end of the data or when its group's value has changed. The
                        // non-short-circuit | evaluates both sides, as in ReportRenderer.
                        if (parent != null && (binder.IsEndOfFile() | !ReportLayouter.HasGroupsEvaluated(ref parent)))
                        {
                            layouter.UpdateSummaryValues(ref section.TextBoxes, parent.Level, rowIndex);
                            if (Initialize(info.SourceSection))
                            {
                                Band(section, false);
                            }
                            EndRepeat(parent);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the section's Initialize event, or runs its script handler when no event handler is attached, and
        /// tells whether the section is to be printed.
        /// </summary>
        private bool Initialize(Section section)
        {
            if (!section.ScriptSuppressed() && script.Enabled)
            {
                script.Invoke(section.Name, Methods.Initialize, new object[] { section, EventArgs.Empty });
            }
            return section.Visible;
        }

        private SectionLayout Band(ReportSection section, bool isLast)
        {
            FlushColumns();
            LayoutCursor cursor = new LayoutCursor();
            SectionLayout previous = null;
            SectionLayout layout = layouter.LayoutBand(bandIndex++, 0, ref report, ref previous, ref section, ref cursor, top, isLast);
            Place(section, layout, cursor);
            return layout;
        }

        /// <summary>
        /// One detail row. With several columns the rows fill one band across, column by column, and the band is
        /// placed when its last column is filled or the detail ends.
        /// </summary>
        private void DetailRow(ReportSection section)
        {
            if (section.ColumnCount <= 1)
            {
                Band(section, true);
                return;
            }
            LayoutCursor cursor = new LayoutCursor();
            if (columnRow == null)
            {
                SectionLayout previous = null;
                columnRow = layouter.LayoutBand(bandIndex++, 0, ref report, ref previous, ref section, ref cursor, top, true);
                columnSection = section;
                column = 0;
                columnHeight = 0f;
            }
            else
            {
                layouter.LayoutBand(bandIndex, column, ref report, ref columnRow, ref section, ref cursor, top, true);
            }
            columnHeight = Math.Max(columnHeight, columnRow.Height);
            columnRow.Height = columnHeight;
            if (++column == section.ColumnCount)
            {
                FlushColumns();
            }
        }

        private void FlushColumns()
        {
            if (columnRow != null)
            {
                SectionLayout row = columnRow;
                columnRow = null;
                Place(columnSection, row, new LayoutCursor());
            }
        }

        /// <summary>
        /// Puts a laid-out band on the pages: after a pending page break, at the page bottom for PrintAtBottom,
        /// cut at its page break controls, and moved whole to the next page (KeepTogether and fitting on a page,
        /// or starting below the page) or cut at the page bottom when it does not fit.
        /// </summary>
        private void Place(ReportSection section, SectionLayout layout, LayoutCursor cursor)
        {
            SectionInfo info = layout.Info;
            NewPage newPage = info.DetailSection != null ? info.DetailSection.NewPage : NewPage.None;
            if ((pageBreakPending || newPage == NewPage.Before || newPage == NewPage.BeforeAfter) && top > bodyTop)
            {
                BreakPage();
            }
            pageBreakPending = false;
            layout.Top = top;

            if (info.PrintAtBottom())
            {
                if (layout.Height > bottom - top && top > bodyTop)
                {
                    BreakPage();
                }
                layout.Top = Math.Max(top, bottom - layout.Height);
            }

            float consumed = 0f;
            for (int i = 0; i < cursor.Count; i++)
            {
                float at = cursor[i] - consumed;
                if (at <= 0f || at >= layout.Height)
                    continue;
                layout = Cut(section, layout, layout.Top + at);
                consumed += at;
            }

            while (layout.Top + layout.Height > bottom && bottom > bodyTop)
            {
                if (layout.Top >= bottom || (layout.Top > bodyTop && info.KeepTogether() && layout.Height <= bottom - bodyTop))
                {
                    BreakPage();
                    layout.Top = top;
                    continue;
                }
                layout = Cut(section, layout, bottom);
            }

            page.AddRow(layout);
            top = layout.Top + layout.Height;
            if (newPage == NewPage.After || newPage == NewPage.BeforeAfter)
            {
                pageBreakPending = true;
            }
        }

        /// <summary>
        /// Keeps the part of the band above at on this page and returns the rest, placed on a new page.
        /// </summary>
        private SectionLayout Cut(ReportSection section, SectionLayout layout, float at)
        {
            page.AddRow(layout);
            BreakPage();
            SectionLayout next;
            layouter.SplitBand(ref section, ref layout, out next, top, at);
            return next;
        }

        private void BreakPage()
        {
            EndPage();
            StartPage();
        }

        private void StartPage()
        {
            page = new Page(pages.Count);
            pages.AddPage(page);
            PageInitializeArgs args = new PageInitializeArgs();
            args.PageNumber = pages.Count;
            report.RaisePageInitialize(args);

            top = TopMargin;
            bottom = PageHeight - BottomMargin;
            if (y != null && y.Context.Info.SourceSection.Visible)
            {
                bottom -= y.Context.Height;
            }
            if (x != null && Initialize(x.Context.Info.SourceSection))
            {
                SectionLayout previous = null;
                LayoutCursor cursor = new LayoutCursor();
                ReportSection header = x;
                page.pageHeader = layouter.LayoutBand(bandIndex++, 0, ref report, ref previous, ref header, ref cursor, top, false);
                top += page.pageHeader.Height;
            }
            foreach (SectionLayout header in repeated)
            {
                SectionLayout copy = header.CloneAtTop(top);
                page.AddRow(copy);
                top += copy.Height;
            }
            bodyTop = top;
        }

        /// <summary>
        /// The page footer at the bottom margin, its text boxes showing the summaries of their detail fields.
        /// </summary>
        private void EndPage()
        {
            if (y == null)
                return;
            ControlState[] states = y.Items;
            if (states != null)
            {
                foreach (ControlState state in states)
                {
                    TextBoxLayout textLayout = state.Layout.Renderer;
                    textLayout.TextBox.Value = textLayout.Field.Summarize(textLayout.TextBox.SummaryFunc);
                }
            }
            if (Initialize(y.Context.Info.SourceSection))
            {
                SectionLayout previous = null;
                LayoutCursor cursor = new LayoutCursor();
                ReportSection footer = y;
                page.pageFooter = layouter.LayoutBand(bandIndex++, 0, ref report, ref previous, ref footer, ref cursor, PageHeight - BottomMargin - y.Context.Height, false);
            }
        }

        /// <summary>
        /// A group header that repeats on every page replaces the one of the same group and those of inner groups.
        /// </summary>
        private void Repeat(SectionInfo info, SectionLayout header)
        {
            EndRepeat(info);
            repeated.Add(header);
        }

        private void EndRepeat(SectionInfo info)
        {
            int at = repeated.FindIndex(h => h.Info == info);
            if (at >= 0)
            {
                repeated.RemoveRange(at, repeated.Count - at);
            }
        }

        #endregion

        #region drawing and search

        /// <summary>
        /// Draws page pageIndex (0-based) into g: the watermark under or over the sections, the page header and
        /// footer and every section with its controls. Inch page units draw in inches; other units in pixels at the
        /// screen's DPI, as the item drawing routines expect. offsetY moves the page down, in inches.
        /// </summary>
        public void PrintPage(Graphics g, int pageIndex, float offsetY)
        {
            if (pageIndex < 0 || pageIndex >= pages.Count)
                return;
            Page current = pages.GetPage(pageIndex);
            float scale = g.PageUnit == GraphicsUnit.Inch ? 1f : 96f * ReportDrawing.GetScaleDpi();
            float width = Math.Min(PageWidth - LeftMargin - RightMargin, ReportWidth);
            RectangleF body = new RectangleF(LeftMargin * scale, (TopMargin + offsetY) * scale, width * scale, (PageHeight - TopMargin - BottomMargin) * scale);

            WaterMark waterMark = report.WaterMark;
            bool showWaterMark = current.showWaterMark && waterMark != null && waterMark.Visible;
            if (showWaterMark && !waterMark.IsOverlay)
            {
                waterMark.Render(g, body);
            }
            DrawSection(g, current.pageHeader, LeftMargin, offsetY, width, scale);
            DrawSection(g, current.pageFooter, LeftMargin, offsetY, width, scale);
            for (int i = 0; i < current.CountPageRow; i++)
            {
                DrawSection(g, current.PageRows.GetAt(i), LeftMargin, offsetY, width, scale);
            }
            if (showWaterMark && waterMark.IsOverlay)
            {
                waterMark.Render(g, body);
            }
        }

        private static void DrawSection(Graphics g, SectionLayout section, float left, float offsetY, float width, float scale)
        {
            if (section == null || !section.Visible)
                return;
            float sectionTop = offsetY + section.Top;
            RectangleF area = new RectangleF(left * scale, sectionTop * scale, width * scale, section.Height * scale);
            if (section.BackColor != Color.Transparent && section.BackColor != Color.Empty)
            {
                using (SolidBrush brush = new SolidBrush(section.BackColor))
                {
                    g.FillRectangle(brush, area);
                }
            }
            // Each section is drawn clipped to its area, so the parts of a band cut at the page bottom show only
            // their own share. The clip holds in device space while the item routines switch the page unit.
            Region outer = g.Clip;
            g.IntersectClip(area);
            if (section.NextRecord != null)
            {
                foreach (ReportItem item in section.NextRecord)
                {
                    if (item != null && item.Visible)
                        CrossSectionItem.DrawCrossSection(g, (CrossSectionItem)item, Bounds(item, left, sectionTop, scale));
                }
            }
            if (section.Record != null)
            {
                foreach (ReportItem item in section.Record)
                {
                    if (item != null && item.Visible)
                        DrawItem(g, item, left, sectionTop, width, scale);
                }
            }
            g.Clip = outer;
        }

        private static RectangleF Bounds(ReportItem item, float left, float sectionTop, float scale)
        {
            return new RectangleF((left + item.Left()) * scale, (sectionTop + item.Top()) * scale, item.Width() * scale, item.Height() * scale);
        }

        private static void DrawItem(Graphics g, ReportItem item, float left, float sectionTop, float width, float scale)
        {
            RectangleF bounds = Bounds(item, left, sectionTop, scale);
            switch (item.Type())
            {
                case ControlType.TextBox:
                    TextBoxSection.DrawTextBox(g, (TextBoxSection)item, bounds);
                    break;
                case ControlType.Label:
                    LabelSection.DrawLabel(g, (LabelSection)item, bounds);
                    break;
                case ControlType.Line:
                    // The line routine scales inches itself and takes its x offset in the page unit.
                    LineSection.DrawLine(g, (LineSection)item, 0f, scale == 1f ? left : left * 96f, sectionTop, true);
                    break;
                case ControlType.Picture:
                    PictureSection.DrawPicture(g, (PictureSection)item, bounds);
                    item.Border?.Render(g, bounds);
                    break;
                case ControlType.Shape:
                    ShapeSection.DrawShape(g, (ShapeSection)item, bounds);
                    item.Border?.Render(g, bounds);
                    break;
                case ControlType.CheckBox:
                    CheckBoxItem.DrawCheckBox(g, (CheckBoxItem)item, bounds);
                    break;
                case ControlType.RichTextField:
                    RichTextSection.DrawRichText(g, (RichTextSection)item, bounds, false, true);
                    break;
                case ControlType.Barcode:
                    BarcodeSection.DrawBarcode(g, (BarcodeSection)item, bounds);
                    break;
                case ControlType.Chart:
                    ChartSection.DrawChart(g, (ChartSection)item, bounds);
                    break;
                case ControlType.SubReport:
                    SubReportBlock block = (SubReportBlock)item;
                    Region outer = g.Clip;
                    g.IntersectClip(bounds);
                    for (int i = 0; i < block.Items.Count; i++)
                    {
                        DrawSection(g, block.Items.GetAt(i), left + item.Left(), sectionTop + item.Top(), item.Width(), scale);
                    }
                    g.Clip = outer;
                    item.Border?.Render(g, bounds);
                    break;
            }
        }

        /// <summary>
        /// Looks for text (ignoring case) in the controls' texts from page `page` (1-based) on. On a match page
        /// becomes the number of the page that holds it.
        /// </summary>
        public bool Find(string text, ref int page)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            SectionContext section = new SectionContext();
            ControlContext control = new ControlContext();
            for (int i = Math.Max(page, 1) - 1; i < pages.Count; i++)
            {
                Page current = pages.GetPage(i);
                bool found = current.PageHeaderContext(ref section) && Contains(section, control, text);
                found = found || (current.PageFooterContext(ref section) && Contains(section, control, text));
                for (int j = 0; !found && current.SectionContext(ref section, j); j++)
                {
                    found = Contains(section, control, text);
                }
                if (found)
                {
                    page = i + 1;
                    return true;
                }
            }
            return false;
        }

        private static bool Contains(SectionContext section, ControlContext control, string text)
        {
            for (int i = 0; section.GetControlContext(ref control, i, false); i++)
            {
                if (control.Text != null && control.Text.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }
            return false;
        }

        #endregion
    }
}
