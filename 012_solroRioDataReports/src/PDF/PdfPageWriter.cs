/*
 * Turns report pages into PDF page content by taking the walker's callbacks for pages, sections,
 * sub-reports, controls and watermarks. Each callback converts its box from inches to points,
 * reads the values it needs at once, and appends callbacks that write content later, when the page
 * is written. Graphics state pairs open and close in separate callbacks: BeginSection's "q" is
 * closed by EndSection and a sub-report's by EndSubReport. This makes the order of appended pieces
 * part of the output's correctness. BeginPage must run before any other callback, since every
 * piece goes onto the page it sets. Fonts are built once per family and style and reused across
 * all pages of one writer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using solroRio.DataReports.Export;
using PdfDoc = solroRio.PDFWriter.Document;
using PdfPage = solroRio.PDFWriter.Page;
using PdfColor = solroRio.PDFWriter.Graphics.PDFColor;
using PdfRgb = solroRio.PDFWriter.Graphics.RGBColor;
using PdfFont = solroRio.PDFWriter.PDFFont;
using PdfImage = solroRio.PDFWriter.PDFImage;
using Element = solroRio.PDFWriter.Graphics.GraphicsElement;
using ImageElement = solroRio.PDFWriter.Graphics.ImageGraphicsElement;
using PageBuilder = solroRio.PDFWriter.à88;
using ContentWriter = solroRio.PDFWriter.Graphics.à14;

namespace solroRio.DataReports.PDFExport
{
    /// <summary>
    /// Draws report pages onto PDF pages, walking each page as the other exporters do (PageWalker). Positions come
    /// in inches from the page's top-left corner and are written in points (72 per inch) from its bottom-left.
    /// Each section is clipped to its area (q ... re W n ... Q), a sub-report's sections to its box, and each
    /// control's drawing to its own box inside that. Line weights and radii are in the report's pixels (96 per inch).
    /// </summary>
    internal class PdfPageWriter : PageWalker
    {
        /// <summary>
        /// Points per inch: an inch value times this gives points, e.g. an 8.5 inch width becomes
        /// 612.
        /// </summary>
        private const float Pt = 72f;
        /// <summary>
        /// Points per report pixel (72 / 96): a 2px line weight becomes 1.5 points.
        /// </summary>
        private const float PxPt = 0.75f;
        // The inner space HtmlPageWriter leaves round a text (2px).
        private const float Padding = 1.5f;

        private readonly PdfDoc pdf;
        private readonly PDFDocument options;
        /// <summary>
        /// Fonts already built, keyed by family and bold/italic style (see GetFont), so each pair
        /// is created once per export.
        /// </summary>
        private readonly Dictionary<string, PdfFont> fonts = new Dictionary<string, PdfFont>();
        /// <summary>
        /// The page being filled and its height in points; BeginPage sets both, and every Y flip
        /// and every Add reads them.
        /// </summary>
        private PdfPage page;
        private float pageHeight;

        internal PdfPageWriter(PdfDoc pdf, PDFDocument options)
        {
            this.pdf = pdf;
            this.options = options;
        }

        internal int Write(Document document, int fromPage, int toPage)
        {
            return WalkPages(document, fromPage, toPage);
        }

        protected override void BeginPage(Page reportPage, int pageNumber)
        {
            // A letter page of 8.5 by 11 inches gives a 612 by 792 point page.
            page = new PdfPage(Document.PageWidth * Pt, Document.PageHeight * Pt);
            pageHeight = Document.PageHeight * Pt;
            pdf.Pages.Add(page);
        }

        protected override void BeginSection(SectionContext section, RectangleF bounds)
        {
            // The walker's contexts are reused: what the content needs is taken now.
            RectangleF box = ToPoints(bounds);
            // A sub-report passes a null section, so nothing is filled here and only the clip is
            // set up.
            Color back = section != null ? section.BackColor : Color.Transparent;
            Add((p, w) =>
            {
                // This "q" stays open until the matching "Q" of EndSection or EndSubReport, so
                // everything drawn in between is clipped to the box.
                w.WriteLine("q");
                Rect(w, box);
                w.WriteLine("W n");
                Fill(p, w, box, back);
            });
        }

        protected override void EndSection(SectionContext section, RectangleF bounds)
        {
            Add((p, w) => w.WriteLine("Q"));
        }

        protected override void BeginSubReport(ControlContext control, RectangleF bounds)
        {
            // Opens the clip exactly as a section does; the fill that follows uses the sub-report
            // control's own back colour inside that clip.
            BeginSection(null, bounds);
            RectangleF box = ToPoints(bounds);
            Color back = control.BackColor;
            Add((p, w) => Fill(p, w, box, back));
        }

        protected override void EndSubReport(ControlContext control, RectangleF bounds)
        {
            // Closes the "q" opened through BeginSection; the borders are added after it, so the
            // sub-report's clip does not cut them.
            Add((p, w) => w.WriteLine("Q"));
            AddBorders(ToPoints(bounds), control.Border);
        }

        protected override void OnControl(ControlContext control, RectangleF section)
        {
            // Control positions are relative to the section's origin, all in inches: a control at
            // 0.5 in a section at 2 gives 2.5.
            RectangleF box = new RectangleF(section.X + control.X, section.Y + control.Y, control.Width, control.Height);
            switch (control.ControlType)
            {
                case ControlType.TextBox:
                case ControlType.Label:
                    AddText(ToPoints(box), control.Text, control.Font, control.ForeColor, control.BackColor, control.TextAlign, control.TextAngle, control.WordWrap, control.RightToLeft, control.TextTransparency, control.Border, 0f);
                    break;
                case ControlType.CheckBox:
                    AddCheckBox(ToPoints(box), control);
                    break;
                case ControlType.Line:
                    // A line is placed by its own end points, so it takes the section origin
                    // rather than the control's box.
                    AddLine(section.Location, control);
                    break;
                case ControlType.Shape:
                    AddShape(ToPoints(box), control);
                    break;
                case ControlType.CrossSectionBox:
                case ControlType.CrossSectionLine:
                    AddCrossSection(ToPoints(box), control);
                    break;
                case ControlType.Picture:
                case ControlType.Barcode:
                case ControlType.Chart:
                case ControlType.RichTextField:
                    bool owned;
                    // Pictures, barcodes, charts and rich text all arrive here as one image.
                    Image image = GetImage(control, out owned);
                    // Only pictures keep their size mode; barcodes, charts and rich text are
                    // stretched over their box.
                    SizeMode mode = control.ControlType != ControlType.Picture ? SizeMode.Stretch : control.SizeMode;
                    // The picture alignment is used only for AutoSize pictures; every other case
                    // is centred.
                    PictureAlignment align = control.ControlType == ControlType.Picture && control.SizeMode == SizeMode.AutoSize ? control.PictureAlignment : PictureAlignment.Center;
                    AddImage(ToPoints(box), image, mode, align, control.ImageTransparency, control.BackColor, control.Border);
                    // The image is disposed only when the out flag says so. By now AddImage has
                    // already saved it into a PNG stream.
                    if (owned && image != null)
                        image.Dispose();
                    break;
            }
        }

        protected override void OnWaterMark(WaterMark waterMark, RectangleF body)
        {
            // The watermark image covers the whole body box, with no back colour and no borders.
            if (waterMark.Image != null)
                AddImage(ToPoints(body), waterMark.Image, waterMark.ImageSizeMode, waterMark.ImageAlignment, waterMark.ImageTransparency, Color.Transparent, null);
            if (Helper.IsNullString(waterMark.Text))
                return;
            // The simple watermark is laid out like a control: word-wrapped over the body and
            // turned by its quarter-turn angle.
            if (waterMark.SimpleWatermark)
                AddText(ToPoints(body), waterMark.Text, waterMark.Font, waterMark.ForeColor, Color.Transparent, waterMark.TextAlign, waterMark.WatermarkAngle, true, waterMark.RightToLeft, waterMark.TextTransparency, null, 0f);
            else
                // The text's box (ClipRect, in inches) turned about the page's middle, as XamlPageExporter writes it.
                AddText(ToPoints(waterMark.ClipRect), waterMark.Text, waterMark.Font, waterMark.ForeColor, Color.Transparent, ContentAlignment.MiddleCenter, Angle.Angle0, false, waterMark.RightToLeft, waterMark.TextTransparency, null, waterMark.TextAngle);
        }

        // ---- controls ----

        /// <summary>
        /// A text in its box: background, lines laid out at the font's line height (wrapped at the box's width when
        /// asked), aligned across and down, clipped to the box, turned by the control's angle (the alignment taken in
        /// the page's frame, as the HTML writer does) or by degrees about the page's middle (the watermark).
        /// </summary>
        private void AddText(RectangleF box, string text, Font font, Color foreColor, Color backColor, ContentAlignment align, Angle angle, bool wordWrap, bool rightToLeft, int transparency, Border border, float degrees)
        {
            // Only unturned text gets a background here and borders at the end; the degree-turned
            // watermark gets neither.
            if (degrees == 0f)
                Add((p, w) => Fill(p, w, box, backColor));
            // With empty text, no font or a fully transparent fore colour, no text is drawn, but
            // the background and borders still are.
            if (!Helper.IsNullString(text) && font != null && foreColor.A != 0)
            {
                // The horizontal and vertical alignment are read from the enum name as -1, 0 or 1.
                // For example, BottomRight gives h = 1 and v = 1.
                string name = align.ToString();
                int h = name.EndsWith("Left") ? -1 : name.EndsWith("Right") ? 1 : 0;
                int v = name.StartsWith("Top") ? -1 : name.StartsWith("Bottom") ? 1 : 0;
                // Only unturned right-to-left text mirrors its horizontal alignment. Each quarter
                // turn maps the page-frame alignment into the turned frame.
                if (angle == Angle.Angle0 && rightToLeft)
                    h = -h;
                else if (angle == Angle.Angle90)
                {
                    // At 90 degrees BottomRight (h 1, v 1) becomes h = -1, v = 1 in the frame.
                    int t = h; h = -v; v = t;
                }
                else if (angle == Angle.Angle180)
                {
                    h = -h; v = -v;
                }
                else if (angle == Angle.Angle270)
                {
                    int t = h; h = v; v = -t;
                }
                // The frame the text is laid out in: its lower-left corner, its sides, the matrix into the page.
                float x = box.X, y = pageHeight - box.Bottom, width = box.Width, height = box.Height;
                string matrix;
                if (angle == Angle.Angle90)
                {
                    // The frame's x axis runs up the page from the box's lower-right corner, so
                    // the frame's width and height are the box's height and width.
                    matrix = "0 1 -1 0 " + N(x + width) + " " + N(y) + " cm";
                    width = box.Height; height = box.Width;
                }
                else if (angle == Angle.Angle180)
                    matrix = "-1 0 0 -1 " + N(x + width) + " " + N(y + height) + " cm";
                else if (angle == Angle.Angle270)
                {
                    // The frame's x axis runs down the page from the box's upper-left corner;
                    // width and height are swapped as at 90 degrees.
                    matrix = "0 -1 1 0 " + N(x) + " " + N(y + height) + " cm";
                    width = box.Height; height = box.Width;
                }
                else if (degrees != 0f)
                {
                    // Turned about the page's middle, counter-clockwise.
                    double r = degrees * Math.PI / 180.0;
                    float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
                    float cx = Document.PageWidth * Pt / 2f, cy = pageHeight / 2f;
                    // tx and ty keep the page middle fixed under the turn. At 90 degrees (cos 0,
                    // sin 1), tx = cx + cy and ty = cy - cx, and (cx, cy) maps to itself.
                    float tx = cx - cos * cx + sin * cy, ty = cy - sin * cx - cos * cy;
                    // The turn about the middle comes first, then the move to the box's lower-left
                    // corner, so the box turns with the page around the middle.
                    matrix = N(cos) + " " + N(sin) + " " + N(-sin) + " " + N(cos) + " " + N(tx) + " " + N(ty) + " cm 1 0 0 1 " + N(x) + " " + N(y) + " cm";
                }
                else
                    matrix = "1 0 0 1 " + N(x) + " " + N(y) + " cm";
                PdfFont pdfFont = GetFont(font);
                float size = font.SizeInPoints;
                // Without word wrap only the text's own line breaks split it. With it, the usable
                // width is the frame's width less the padding on both sides, so a turned frame
                // wraps at the box's height.
                List<string> lines = Layout(text, pdfFont, size, wordWrap ? width - 2 * Padding : float.MaxValue);
                float ascent = pdfFont.GetAscent(size), descent = Math.Abs(pdfFont.GetDescent(size));
                // Lines are spaced by ascent plus descent plus the font's line gap at this size.
                float lineHeight = ascent + descent + pdfFont.GetLineGap(size);
                float total = lines.Count * lineHeight;
                // This is the top of the text block in frame units, measured up from the frame's
                // bottom. For example, middle alignment in a 40pt frame with two 12pt lines gives
                // (40 + 24) / 2 = 32.
                float top = v < 0 ? height - Padding : v > 0 ? Padding + total : (height + total) / 2f;
                // The frame's size and the font flags are copied into locals so the callback below
                // reads fixed values.
                float frameWidth = width, frameHeight = height;
                bool underline = font.Underline, strikeout = font.Strikeout;
                Add((p, w) =>
                {
                    w.WriteLine("q");
                    w.WriteLine(matrix);
                    // The clip is in frame coordinates, so it follows the box through any turn.
                    w.WriteLine("0 0 " + N(frameWidth) + " " + N(frameHeight) + " re W n");
                    Opacity(p, w, transparency);
                    PdfColor color = ToColor(foreColor);
                    Element.à87(color, ref p, ref w);
                    w.WriteLine("BT");
                    PdfFont resolved = Element.à92(pdfFont, size, ref p, ref w);
                    // The underline and strikeout rules are collected during the text object and
                    // stroked after "ET", because PDF path operators are not allowed between BT
                    // and ET.
                    List<float[]> rules = new List<float[]>();
                    for (int i = 0; i < lines.Count; i++)
                    {
                        string line = lines[i];
                        if (Element._isRTL(line))
                        {
                            // Right-to-left runs shaped and put in display order, as the writer's own text element does.
                            line = Element.à120(ref line);
                            line = Element.à121(ref line);
                        }
                        float lineWidth = pdfFont.GetTextWidth(line, size);
                        // Each line is placed on its own: left alignment puts it at the padding,
                        // right at the padding from the right edge, centre in the middle.
                        float left = h < 0 ? Padding : h > 0 ? frameWidth - Padding - lineWidth : (frameWidth - lineWidth) / 2f;
                        // The first line's baseline sits one ascent below the block's top, and
                        // each later line sits one line height lower.
                        float baseline = top - i * lineHeight - ascent;
                        // An empty line writes no text but still takes up its line height.
                        if (line.Length > 0)
                        {
                            resolved.AddText(line);
                            // The line is passed through resolved.ConvertString before being
                            // written at (left, baseline).
                            Element.à580(w, left, baseline, 0f, resolved.ConvertString(line), true);
                        }
                        // The underline is a tenth of the font size below the baseline; the
                        // strikeout is 0.28 of the size above it.
                        if (underline)
                            rules.Add(new[] { left, baseline - size * 0.1f, lineWidth });
                        if (strikeout)
                            rules.Add(new[] { left, baseline + size * 0.28f, lineWidth });
                    }
                    w.WriteLine("ET");
                    if (rules.Count > 0)
                    {
                        // The rule weight is the font size over 16: a 12pt font gives 0.75pt.
                        Element.à93(size / 16f, color, ref p, ref w);
                        foreach (float[] rule in rules)
                            w.WriteLine(N(rule[0]) + " " + N(rule[1]) + " m " + N(rule[0] + rule[2]) + " " + N(rule[1]) + " l S");
                    }
                    w.WriteLine("Q");
                });
            }
            if (degrees == 0f)
                AddBorders(box, border);
        }

        /// <summary>The text's lines: its own line breaks, then words (or, for a word too long, characters) up to the width.</summary>
        private static List<string> Layout(string text, PdfFont font, float size, float width)
        {
            List<string> lines = new List<string>();
            // CRLF and lone CR are normalised to LF first, so each paragraph is one split piece.
            // An empty paragraph still yields an empty line.
            foreach (string paragraph in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                // A paragraph that fits, or any paragraph when wrap is off, is kept whole.
                if (width == float.MaxValue || font.GetTextWidth(paragraph, size) <= width)
                {
                    lines.Add(paragraph);
                    continue;
                }
                string line = string.Empty;
                // Splitting on single spaces keeps doubled spaces as empty words. Words join
                // greedily: with a width of 50, 20-wide words and a 5-wide space, "aaa bbb" (45)
                // fits and "ccc" starts the next line.
                foreach (string word in paragraph.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (font.GetTextWidth(candidate, size) <= width)
                    {
                        line = candidate;
                        continue;
                    }
                    // The line built so far is emitted only when it has text, so a leading long
                    // word does not leave an empty line.
                    if (line.Length > 0)
                        lines.Add(line);
                    line = word;
                    // A word wider than the width is cut into the longest prefixes that fit. Each
                    // cut keeps at least one character, so the loop always progresses even when a
                    // single character is too wide.
                    while (line.Length > 1 && font.GetTextWidth(line, size) > width)
                    {
                        int fit = 1;
                        while (fit < line.Length && font.GetTextWidth(line.Substring(0, fit + 1), size) <= width)
                            fit++;
                        lines.Add(line.Substring(0, fit));
                        line = line.Substring(fit);
                    }
                }
                // The last partial line of each paragraph is added here; an overlong word's
                // remainder carries on as the next candidate.
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>A check box: a square (with a tick when checked) at the left, the text beside it, both in the middle.</summary>
        private void AddCheckBox(RectangleF box, ControlContext control)
        {
            // The square is 9pt, or the box's height when that is smaller.
            float side = Math.Min(9f, box.Height);
            // The square sits 3pt in from the left and is centred down the box. For an 18pt box,
            // its bottom is 13.5pt below the box top, so its middle matches the box's middle.
            float x = box.X + 3f, y = pageHeight - box.Y - (box.Height + side) / 2f;
            Color fore = control.ForeColor;
            bool isChecked = control.Checked;
            Color back = control.BackColor;
            Add((p, w) => Fill(p, w, box, back));
            Add((p, w) =>
            {
                w.WriteLine("q");
                Element.à93(0.75f, PdfColor.Black, ref p, ref w);
                w.WriteLine(N(x) + " " + N(y) + " " + N(side) + " " + N(side) + " re S");
                if (isChecked)
                {
                    Element.à93(1.2f, ToColor(fore), ref p, ref w);
                    // The tick is three points given as fractions of the square's side, so it
                    // scales with the square.
                    w.WriteLine(N(x + side * 0.2f) + " " + N(y + side * 0.5f) + " m " + N(x + side * 0.42f) + " " + N(y + side * 0.2f) + " l " + N(x + side * 0.8f) + " " + N(y + side * 0.82f) + " l S");
                }
                w.WriteLine("Q");
            });
            // The text starts after the 3pt margin, the square and a 3pt gap. Its width is clamped
            // at zero for boxes narrower than that.
            float used = side + 6f;
            RectangleF textBox = new RectangleF(box.X + used, box.Y, Math.Max(box.Width - used, 0f), box.Height);
            AddText(textBox, control.Text, control.Font, fore, Color.Transparent, ContentAlignment.MiddleLeft, Angle.Angle0, control.WordWrap, false, control.TextTransparency, null, 0f);
            AddBorders(box, control.Border);
        }

        private void AddLine(PointF origin, ControlContext control)
        {
            // The end points are section-relative inches, so the origin is added before the
            // conversion to points and the Y flip.
            float x1 = (origin.X + control.X1) * Pt, y1 = pageHeight - (origin.Y + control.Y1) * Pt;
            float x2 = (origin.X + control.X2) * Pt, y2 = pageHeight - (origin.Y + control.Y2) * Pt;
            float weight = control.LineWeight * PxPt;
            Color color = control.LineColor;
            LineStyle style = control.LineStyle;
            Add((p, w) =>
            {
                w.WriteLine("q");
                Pen(p, w, weight, color, style);
                w.WriteLine(N(x1) + " " + N(y1) + " m " + N(x2) + " " + N(y2) + " l S");
                w.WriteLine("Q");
            });
        }

        /// <summary>A rectangle, ellipse or rounded rectangle inside its box (the pen's half width in), filled with the back colour.</summary>
        private void AddShape(RectangleF box, ControlContext control)
        {
            // The path is inset by half the pen so the stroke stays inside the box. A 2px pen is
            // 1.5pt, inset 0.75 on each side: a 72pt wide box gives a 70.5pt path.
            float weight = control.LineWeight * PxPt, half = weight / 2f;
            float x = box.X + half, y = pageHeight - box.Bottom + half;
            float width = Math.Max(box.Width - weight, 0f), height = Math.Max(box.Height - weight, 0f);
            Color back = control.BackColor, line = control.LineColor;
            LineStyle style = control.LineStyle;
            ShapeStyle shape = control.ShapeStyle;
            // The corner radius is capped at half the shorter side, so the rounded corners never
            // overlap.
            float radius = Math.Min(control.EdgeRadius * PxPt, Math.Min(width, height) / 2f);
            Add((p, w) =>
            {
                w.WriteLine("q");
                bool fill = back.A != 0;
                if (fill)
                    Element.à87(ToColor(back), ref p, ref w);
                Pen(p, w, weight, line, style);
                if (shape == ShapeStyle.Ellipse)
                    RoundedPath(w, x, y, width, height, width / 2f, height / 2f);
                else if (shape == ShapeStyle.RoundRectangle && radius > 0f)
                    RoundedPath(w, x, y, width, height, radius, radius);
                else
                    w.WriteLine(N(x) + " " + N(y) + " " + N(width) + " " + N(height) + " re");
                // The paint operator is chosen from what is present: both fill and stroke (B),
                // fill only (f), stroke only (S), or neither (n), which ends the path without
                // painting.
                w.WriteLine(fill && weight > 0f ? "B" : fill ? "f" : weight > 0f ? "S" : "n");
                w.WriteLine("Q");
            });
        }

        // Cross-section box parts: closed (Both), open at the bottom (Top), open at the top (Bottom), or the two
        // sides only; a cross-section line is its left side.
        private void AddCrossSection(RectangleF box, ControlContext control)
        {
            // These are the box's left, right, top and bottom edges in PDF coordinates, with Y
            // flipped.
            float l = box.X, r = box.Right, t = pageHeight - box.Y, b = pageHeight - box.Bottom;
            string path;
            if (control.ControlType == ControlType.CrossSectionLine)
                path = M(l, t) + L(l, b);
            else if (control.ContentKind == BorderSide.Both)
                path = M(l, t) + L(r, t) + L(r, b) + L(l, b) + "h ";
            else if (control.ContentKind == BorderSide.Top)
                path = M(l, b) + L(l, t) + L(r, t) + L(r, b);
            else if (control.ContentKind == BorderSide.Bottom)
                path = M(l, t) + L(l, b) + L(r, b) + L(r, t);
            else
                path = M(l, t) + L(l, b) + M(r, t) + L(r, b);
            // Only the box kind is filled with the back colour; the line kind is a bare stroke.
            if (control.ControlType == ControlType.CrossSectionBox)
            {
                Color back = control.BackColor;
                Add((p, w) => Fill(p, w, box, back));
            }
            float weight = control.LineWeight * PxPt;
            Color color = control.LineColor;
            LineStyle style = control.LineStyle;
            Add((p, w) =>
            {
                w.WriteLine("q");
                Pen(p, w, weight, color, style);
                // The path pieces each end with a space, so the stroke operator can be appended
                // straight after them.
                w.WriteLine(path + "S");
                w.WriteLine("Q");
            });
        }

        /// <summary>
        /// A picture in its box: stretched, zoomed (whole, in the middle) or at its own size (96 pixels an inch) placed by
        /// the alignment and clipped to the box; over the back colour, under the borders.
        /// </summary>
        private void AddImage(RectangleF box, Image image, SizeMode mode, PictureAlignment align, int transparency, Color backColor, Border border)
        {
            Add((p, w) => Fill(p, w, box, backColor));
            if (image != null && image.Width > 0 && image.Height > 0)
            {
                // At its own size the image takes 0.75pt per pixel: a 192 pixel image is 144pt.
                float width = image.Width * PxPt, height = image.Height * PxPt;
                if (mode == SizeMode.Stretch)
                {
                    width = box.Width;
                    height = box.Height;
                }
                else if (mode == SizeMode.Zoom)
                {
                    // Zoom keeps the aspect ratio at the largest scale that fits. A 144 by 144
                    // image in a 144 by 72 box gets scale 0.5 and becomes 72 by 72.
                    float scale = Math.Min(box.Width / width, box.Height / height);
                    width *= scale;
                    height *= scale;
                }
                string name = align.ToString();
                // The alignment is read from its enum name as with text: Left/Right at the ends,
                // otherwise centred. Oversized images hang past the box and are clipped by it.
                float left = name.EndsWith("Left") ? box.X : name.EndsWith("Right") ? box.Right - width : box.X + (box.Width - width) / 2f;
                float top = name.StartsWith("Top") ? box.Y : name.StartsWith("Bottom") ? box.Bottom - height : box.Y + (box.Height - height) / 2f;
                PdfImage pdfImage = LoadImage(image);
                Add((p, w) =>
                {
                    w.WriteLine("q");
                    Rect(w, box);
                    w.WriteLine("W n");
                    Opacity(p, w, transparency);
                });
                // The image element goes between the two content pieces, so the clip and opacity
                // set before it apply and the "Q" after it restores the state. Its position is the
                // image's lower-left corner with Y flipped.
                page.Graphics.Elements.Add(new ImageElement(left, pageHeight - top - height, width, height, pdfImage));
                Add((p, w) => w.WriteLine("Q"));
            }
            AddBorders(box, border);
        }

        private PdfImage LoadImage(Image image)
        {
            // The image is written to a PNG stream, rewound, and loaded from that stream into the
            // PDF.
            MemoryStream png = new MemoryStream();
            image.Save(png, ImageFormat.Png);
            png.Position = 0;
            return pdf.objectStore.LoadImage(null, null, png, solroRio.PDFWriter.ColorSpace.RGB, false, null, 0, false);
        }

        private void AddBorders(RectangleF box, Border border)
        {
            if (border == null)
                return;
            float l = box.X, r = box.Right, t = pageHeight - box.Y, b = pageHeight - box.Bottom;
            // The sides are added top, left, bottom, right, so later sides are drawn over earlier
            // ones where they meet at corners.
            AddSide(border.BorderTopStyle, border.BorderTopColor, l, t, r, t);
            AddSide(border.BorderLeftStyle, border.BorderLeftColor, l, t, l, b);
            AddSide(border.BorderBottomStyle, border.BorderBottomColor, l, b, r, b);
            AddSide(border.BorderRightStyle, border.BorderRightColor, r, t, r, b);
        }

        private void AddSide(BorderLineStyle style, Color color, float x1, float y1, float x2, float y2)
        {
            // No-border styles and fully transparent colours draw nothing.
            if (style == BorderLineStyle.None || style == BorderLineStyle.NoBorder || color.A == 0)
                return;
            string name = style.ToString();
            // ExtraThick styles give 3px, Thick styles 2px, and all others 1px.
            float weight = (name.StartsWith("ExtraThick") ? 3 : name.StartsWith("Thick") ? 2 : 1) * PxPt;
            // DashDotDot is checked before DashDot, and both before Dot, because each longer name
            // also ends with the shorter ones.
            LineStyle dash = name.EndsWith("DashDotDot") ? LineStyle.DashDotDot : name.EndsWith("DashDot") ? LineStyle.DashDot : name.EndsWith("Dot") ? LineStyle.Dot : name.EndsWith("Dash") ? LineStyle.Dash : LineStyle.Solid;
            bool isDouble = name.EndsWith("Double");
            Add((p, w) =>
            {
                w.WriteLine("q");
                // A double side is drawn three weights wide. The white stroke then covers its
                // middle third, so what shows is two lines of the base weight over a white gap.
                Pen(p, w, isDouble ? weight * 3f : weight, color, dash);
                w.WriteLine(M(x1, y1) + L(x2, y2) + "S");
                if (isDouble)
                {
                    // The middle third cleared in white: two lines of the weight.
                    Pen(p, w, weight, Color.White, LineStyle.Solid);
                    w.WriteLine(M(x1, y1) + L(x2, y2) + "S");
                }
                w.WriteLine("Q");
            });
        }

        // ---- fonts ----

        /// <summary>
        /// The PDF font of a report font: from its file in FontFileInfoList when the family is listed there (embedded),
        /// else the installed font embedded when EmbedFont is set, else the standard font of its kind.
        /// </summary>
        private PdfFont GetFont(Font font)
        {
            // The family is the font's original name when it has one, else its family's name;
            // lookup in FontFileInfoList uses the same name.
            string family = Helper.IsNullString(font.OriginalFontName) ? font.FontFamily.Name : font.OriginalFontName;
            // Only bold and italic count for the key. Underline and strikeout are drawn as rules,
            // so they share one PDF font.
            FontStyle style = font.Style & (FontStyle.Bold | FontStyle.Italic);
            // For example, bold Arial gives "Arial|1" and bold italic gives "Arial|3".
            string key = family + "|" + (int)style;
            PdfFont result;
            if (fonts.TryGetValue(key, out result))
                return result;
            string file = null;
            FontFileInfo info = options.FontFileInfoList != null ? options.FontFileInfoList.Find(family) : null;
            if (info != null)
            {
                file = info.GetFile(font.Bold, font.Italic);
                if (file != null)
                    file = Path.Combine(options.ResourcePath ?? string.Empty, file);
                // A listed family whose file is missing falls through to the EmbedFont or standard
                // font choice, as an unlisted one does.
                if (file != null && !File.Exists(file))
                    file = null;
            }
            if (file != null)
                result = new PdfFont(font, true, file);
            else if (options.EmbedFont)
                result = new PdfFont(font, true);
            else
                result = new PdfFont(PdfFont.GetFallbackFont(family), style);
            // The font is cached even on the fallback path, so the file check runs once per key.
            fonts.Add(key, result);
            return result;
        }

        // ---- content helpers ----

        private delegate void Content(PageBuilder page, ContentWriter writer);

        /// <summary>A piece of page content written by a callback when the page is written.</summary>
        private class ContentElement : Element
        {
            private readonly Content content;

            internal ContentElement(Content content)
            {
                this.content = content;
            }

            /// <summary>
            /// The override runs the stored callback with the builder and writer it receives.
            /// </summary>
            internal override void à55(ref PageBuilder page, ref ContentWriter writer)
            {
                content(page, writer);
            }
        }

        /// <summary>
        /// Pieces are appended to the current page in call order; the q/Q pairs spread over
        /// successive pieces depend on that order.
        /// </summary>
        private void Add(Content content)
        {
            page.Graphics.Elements.Add(new ContentElement(content));
        }

        private RectangleF ToPoints(RectangleF inches)
        {
            return new RectangleF(inches.X * Pt, inches.Y * Pt, inches.Width * Pt, inches.Height * Pt);
        }

        /// <summary>"x y w h re" of a box in points from the page's top-left corner.</summary>
        private void Rect(ContentWriter w, RectangleF box)
        {
            // For example, on a 792pt page a box at Y 72 and 36pt high gives a lower-left Y of 792
            // - 108 = 684.
            w.WriteLine(N(box.X) + " " + N(pageHeight - box.Bottom) + " " + N(box.Width) + " " + N(box.Height) + " re");
        }

        private void Fill(PageBuilder p, ContentWriter w, RectangleF box, Color color)
        {
            // A fully transparent colour writes nothing, so sections and controls without a back
            // colour add no fill.
            if (color.A == 0)
                return;
            w.WriteLine("q");
            Element.à87(ToColor(color), ref p, ref w);
            Rect(w, box);
            w.WriteLine("f");
            w.WriteLine("Q");
        }

        private static void Pen(PageBuilder p, ContentWriter w, float weight, Color color, LineStyle style)
        {
            Element.à93(weight, ToColor(color), ref p, ref w);
            // Dashes in line widths, as the HTML and XAML writers give them.
            float u = Math.Max(weight, 0.75f);
            string dash = style == LineStyle.Dash ? N(4 * u) + " " + N(u) : style == LineStyle.Dot ? N(u) + " " + N(u)
                : style == LineStyle.DashDot ? N(4 * u) + " " + N(u) + " " + N(u) + " " + N(u)
                : style == LineStyle.DashDotDot ? N(4 * u) + " " + N(u) + " " + N(u) + " " + N(u) + " " + N(u) + " " + N(u) : string.Empty;
            // Solid lines write an empty dash array, so every stroke sets its own pattern
            // explicitly.
            w.WriteLine("[" + dash + "] 0 d");
        }

        private static void Opacity(PageBuilder p, ContentWriter w, int transparency)
        {
            // Only values from 1 to 99 change opacity; 0 and 100 write nothing. The value passed
            // is transparency over 100, e.g. 40 gives 0.4.
            if (transparency > 0 && transparency < 100)
                Element.à576(transparency / 100f, transparency / 100f, ref p, ref w);
        }

        /// <summary>A rectangle with elliptic corners of radii rx, ry (an ellipse when they are half the sides).</summary>
        private static void RoundedPath(ContentWriter w, float x, float y, float width, float height, float rx, float ry)
        {
            // Each corner's two control points lie k times its radius from the corner's end
            // points, along the sides.
            const float k = 0.5523f;
            float r = x + width, t = y + height;
            // The path starts after the lower-left corner, runs counter-clockwise through the four
            // sides and curves, and closes with "h".
            w.WriteLine(M(x + rx, y) + L(r - rx, y)
                + C(r - rx + rx * k, y, r, y + ry - ry * k, r, y + ry) + L(r, t - ry)
                + C(r, t - ry + ry * k, r - rx + rx * k, t, r - rx, t) + L(x + rx, t)
                + C(x + rx - rx * k, t, x, t - ry + ry * k, x, t - ry) + L(x, y + ry)
                + C(x, y + ry - ry * k, x + rx - rx * k, y, x + rx, y) + "h");
        }

        private static PdfColor ToColor(Color color)
        {
            return new PdfRgb(color);
        }

        private static string M(float x, float y)
        {
            return N(x) + " " + N(y) + " m ";
        }

        private static string L(float x, float y)
        {
            return N(x) + " " + N(y) + " l ";
        }

        private static string C(float x1, float y1, float x2, float y2, float x3, float y3)
        {
            return N(x1) + " " + N(y1) + " " + N(x2) + " " + N(y2) + " " + N(x3) + " " + N(y3) + " c ";
        }

        private static string N(float value)
        {
            // Every coordinate and size in the content goes through this one formatter.
            return solroRio.PDFWriter.PdfNumberFormat.Format(value, false);
        }
    }
}
