using System;
using System.Drawing;

namespace solroRio.DataReports.Export
{
    /// <summary>
    /// The page walk the exporters share, in the order XamlPageExporter writes a page: the watermark under the
    /// page, the page header, the page footer, every section (its cross-section controls first, then its controls,
    /// a sub-report's child sections inside it), the overlay watermark. Positions are in inches from the page's
    /// top-left corner: a section's Top is already on the page, its controls lie within it.
    /// </summary>
    public abstract class PageWalker
    {
        /// <summary>The document being walked.</summary>
        protected Document Document { get; private set; }

        /// <summary>Printable width in inches: the page less both margins, at most the report's width.</summary>
        protected float BodyWidth { get; private set; }

        /// <summary>Walks pages fromPage..toPage (1-based, cut to the document's pages); returns how many.</summary>
        protected int WalkPages(Document document, int fromPage, int toPage)
        {
            Document = document;
            BodyWidth = Math.Min(document.PageWidth - document.LeftMargin - document.RightMargin, document.ReportWidth);
            int count = 0;
            for (int number = Math.Max(fromPage, 1); number <= Math.Min(toPage, (int)document.MaxPages); number++, count++)
            {
                WalkPage(number);
            }
            return count;
        }

        private void WalkPage(int number)
        {
            Page page = Document.Pages.GetPage(number - 1);
            BeginPage(page, number);
            WaterMark waterMark = Document.Report.WaterMark;
            RectangleF body = new RectangleF(Document.LeftMargin, Document.TopMargin, BodyWidth, Document.PageHeight - Document.TopMargin - Document.BottomMargin);
            bool showWaterMark = page.ShowWaterMark && waterMark != null && waterMark.Visible;
            if (showWaterMark && waterMark.RenderedCount == -1)
            {
                // As XamlPageExporter: the rotated text's box is laid out once, in pixels of the measuring graphics.
                Graphics graphics = ReportDrawing.GetMeasureGraphics();
                float scale = 96f * ReportDrawing.GetScaleDpi();
                waterMark.SetupWatermark(ref graphics, new RectangleF(body.X * scale, body.Y * scale, body.Width * scale, body.Height * scale));
            }
            if (showWaterMark && !waterMark.IsOverlay)
                OnWaterMark(waterMark, body);
            SectionContext section = new SectionContext();
            if (page.PageHeaderContext(ref section))
                WalkSection(section, Document.LeftMargin, 0f, BodyWidth);
            if (page.PageFooterContext(ref section))
                WalkSection(section, Document.LeftMargin, 0f, BodyWidth);
            for (int i = 0; page.SectionContext(ref section, i); i++)
            {
                WalkSection(section, Document.LeftMargin, 0f, BodyWidth);
            }
            if (showWaterMark && waterMark.IsOverlay)
                OnWaterMark(waterMark, body);
            EndPage(page, number);
        }

        private void WalkSection(SectionContext section, float left, float top, float width)
        {
            if (!section.Visible)
                return;
            RectangleF bounds = new RectangleF(left, top + section.Top, width, section.Height);
            // A context of its own for each section: a sub-report's sections are walked while this one is in use.
            ControlContext control = new ControlContext();
            BeginSection(section, bounds);
            for (int i = 0; i < section.CrossSectionControlCount; i++)
            {
                if (section.GetCrossSectionControlContext(ref control, i) && control.Visible)
                    OnControl(control, bounds);
            }
            for (int i = 0; i < section.Count; i++)
            {
                if (!section.GetControlContext(ref control, i, false) || !control.Visible)
                    continue;
                if (control.ControlType == ControlType.SubReport)
                {
                    RectangleF box = new RectangleF(bounds.X + control.X, bounds.Y + control.Y, control.Width, control.Height);
                    BeginSubReport(control, box);
                    SectionContext child = new SectionContext();
                    for (int j = 0; j < control.ChildSectionCount; j++)
                    {
                        if (control.ChildSectionContext(child, j))
                            WalkSection(child, box.X, box.Y, box.Width);
                    }
                    EndSubReport(control, box);
                }
                else
                {
                    OnControl(control, bounds);
                }
            }
            EndSection(section, bounds);
        }

        /// <summary>The picture a control shows: its image, or one loaded from its file (owned: the caller disposes it).</summary>
        protected static Image GetImage(ControlContext control, out bool owned)
        {
            owned = false;
            if (control.Image != null)
                return control.Image;
            if (Helper.IsNullString(control.ImageFilePath))
                return null;
            owned = true;
            return Helper.GetImage(control.ImageFilePath);
        }

        protected virtual void BeginPage(Page page, int pageNumber) { }
        protected virtual void EndPage(Page page, int pageNumber) { }
        protected virtual void BeginSection(SectionContext section, RectangleF bounds) { }
        protected virtual void EndSection(SectionContext section, RectangleF bounds) { }
        protected virtual void BeginSubReport(ControlContext control, RectangleF bounds) { }
        protected virtual void EndSubReport(ControlContext control, RectangleF bounds) { }
        protected virtual void OnWaterMark(WaterMark waterMark, RectangleF body) { }

        /// <summary>A control other than a sub-report; its X and Y are from the corner of the section (bounds, in inches).</summary>
        protected abstract void OnControl(ControlContext control, RectangleF section);
    }
}
