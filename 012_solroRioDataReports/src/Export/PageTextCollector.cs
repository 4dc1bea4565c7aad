using System;
using System.Collections.Generic;
using System.Drawing;

namespace solroRio.DataReports.Export
{
    /// <summary>One text of a page: the control's box on the page (inches), its text and how it is written.</summary>
    public class PageText
    {
        public RectangleF Bounds;
        public string Text;
        public Font Font;
        public Color ForeColor;
        public ContentAlignment TextAlign;
    }

    /// <summary>
    /// Gathers the texts of each page (text boxes, labels, check boxes, sub-report contents), ordered from the top
    /// of the page down and from left to right, for the exporters that write text rather than a picture of it.
    /// </summary>
    public class PageTextCollector : PageWalker
    {
        private List<List<PageText>> collected;
        private List<PageText> current;

        /// <summary>The texts of pages fromPage..toPage (1-based), a list per page.</summary>
        public List<List<PageText>> Collect(Document document, int fromPage, int toPage)
        {
            List<List<PageText>> pages = new List<List<PageText>>();
            collected = pages;
            WalkPages(document, fromPage, toPage);
            return pages;
        }

        protected override void BeginPage(Page page, int pageNumber)
        {
            current = new List<PageText>();
        }

        protected override void EndPage(Page page, int pageNumber)
        {
            // A stable sort: texts on one line keep left to right; tops within a hundredth of an inch count as one line.
            List<PageText> sorted = new List<PageText>(current);
            sorted.Sort((a, b) =>
            {
                float dy = (float)Math.Round(a.Bounds.Top, 2) - (float)Math.Round(b.Bounds.Top, 2);
                if (dy != 0f)
                    return dy < 0f ? -1 : 1;
                return a.Bounds.Left.CompareTo(b.Bounds.Left);
            });
            collected.Add(sorted);
        }

        protected override void OnControl(ControlContext control, RectangleF section)
        {
            if (control.ControlType != ControlType.TextBox && control.ControlType != ControlType.Label && control.ControlType != ControlType.CheckBox)
                return;
            // A control wholly outside its section's area is clipped away on the page.
            if (string.IsNullOrEmpty(control.Text) || control.Y >= section.Height || control.Y + control.Height <= 0f)
                return;
            string text = control.Text.Replace("\r\n", "\n");
            if (control.ControlType == ControlType.CheckBox)
                text = (control.Checked ? "\u2611 " : "\u2610 ") + text;
            current.Add(new PageText
            {
                Bounds = new RectangleF(section.X + control.X, section.Y + control.Y, control.Width, control.Height),
                Text = text,
                Font = control.Font,
                ForeColor = control.ForeColor,
                TextAlign = control.TextAlign
            });
        }
    }
}
