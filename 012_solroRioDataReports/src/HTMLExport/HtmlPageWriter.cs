/*
 * Turns report pages into HTML appended to a shared StringBuilder: a fixed-size box per page, a
 * clipped box per section and sub-report, and an absolutely placed element per control, watermark
 * image or watermark text. Positions and sizes arrive in inches and are written as CSS pixels at
 * 96 per inch, each measured from the corner of the innermost open box. The origins stack tracks
 * that corner: BeginPage resets it to the page corner, BeginSection and BeginSubReport push, and
 * the matching End methods pop. Text becomes flex boxes, lines, shapes and cross-section boxes
 * become inline SVG, and pictures get their URL from the ImageSource.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using solroRio.DataReports.Export;

namespace solroRio.DataReports.HTMLExport
{
    /// <summary>
    /// Writes pages as HTML: a box per page, in it a box per section clipped to the section's size (as
    /// XamlPageExporter clips each section's canvas), in it an absolutely placed element per control, in pixels
    /// (96 per inch) from its container's corner.
    /// </summary>
    internal class HtmlPageWriter : PageWalker
    {
        /// <summary>
        /// Every element inside a page is placed absolutely with border-box sizing, so a control's
        /// borders fall inside its width and height; drPage is relative so it is the containing
        /// block, and in print every page after the first starts a new sheet.
        /// </summary>
        internal const string Style = "<style type=\"text/css\">" +
            ".drPage{position:relative;overflow:hidden;background:#fff;margin:0 auto 12px auto;border:1px solid #ccc;box-sizing:content-box}" +
            ".drPage div,.drPage img,.drPage svg{position:absolute;box-sizing:border-box;margin:0}" +
            ".drSection{overflow:hidden}" +
            ".drText,.drWaterMark{display:flex;flex-direction:column;padding:2px;overflow:hidden;line-height:normal}" +
            "@media print{.drPage{margin:0;border:0}.drPage+.drPage{page-break-before:always}}" +
            "</style>";

        /// <summary>
        /// The caller's output; every method appends to it in document order.
        /// </summary>
        private readonly StringBuilder html;
        /// <summary>
        /// Asked for each picture's src value, which is written as returned, so it must come back
        /// HTML-escaped.
        /// </summary>
        private readonly ImageSource images;
        /// <summary>
        /// When false, Encode turns every character past ASCII into a numeric reference.
        /// </summary>
        private readonly bool unicode;
        /// <summary>
        /// May be null; BeginPage then uses the document's own margins.
        /// </summary>
        private readonly Margins margins;
        // Corners (page inches) of the open boxes: page, sections, sub-reports.
        private readonly Stack<PointF> origins = new Stack<PointF>();

        internal HtmlPageWriter(StringBuilder html, ImageSource images, bool unicode, Margins margins)
        {
            this.html = html;
            this.images = images;
            this.unicode = unicode;
            this.margins = margins;
        }

        /// <summary>
        /// Hands the page range to the inherited WalkPages and returns its result unchanged.
        /// </summary>
        internal int Write(Document document, int fromPage, int toPage)
        {
            return WalkPages(document, fromPage, toPage);
        }

        protected override void BeginPage(Page page, int pageNumber)
        {
            // The page's printed area, with the export's margins round it (the document's own when none are given).
            Margins m = margins ?? new Margins(Document.LeftMargin, Document.TopMargin, Document.RightMargin, Document.BottomMargin);
            // Example: an 8.5in page with 1in side margins and export margins of 0.5in gives 8.5 -
            // 1 - 1 + 0.5 + 0.5 = 7.5in, written as 720px; with no export margins it is the full
            // 8.5in, 816px.
            float width = Document.PageWidth - Document.LeftMargin - Document.RightMargin + m.Left + m.Right;
            float height = Document.PageHeight - Document.TopMargin - Document.BottomMargin + m.Top + m.Bottom;
            // Cleared on each page so an origin left from the previous page cannot shift this one.
            origins.Clear();
            // The page box's corner in page inches: in the example above it lies 0.5in left of the
            // printed area, so a section at x = 1in lands 48px in.
            origins.Push(new PointF(Document.LeftMargin - m.Left, Document.TopMargin - m.Top));
            html.Append("<div class=\"drPage\" id=\"drPage").Append(pageNumber).Append("\" style=\"width:").Append(Px(width)).Append(";height:").Append(Px(height)).Append("\">");
        }

        protected override void EndPage(Page page, int pageNumber)
        {
            html.Append("</div>\r\n");
        }

        protected override void BeginSection(SectionContext section, RectangleF bounds)
        {
            // Box is taken before the push, so the section is placed from the page corner and its
            // children from the section's corner.
            html.Append("<div class=\"drSection\" style=\"").Append(Box(bounds)).Append(Background(section.BackColor)).Append("\">");
            origins.Push(bounds.Location);
        }

        protected override void EndSection(SectionContext section, RectangleF bounds)
        {
            // Popped before the closing tag so the next section measures from the page corner
            // again.
            origins.Pop();
            html.Append("</div>");
        }

        protected override void BeginSubReport(ControlContext control, RectangleF bounds)
        {
            // Like a section, the sub-report is placed before its corner is pushed, and it clips
            // its content to its own size.
            html.Append("<div class=\"drSubReport\" style=\"").Append(Box(bounds)).Append("overflow:hidden;").Append(Background(control.BackColor)).Append(Borders(control.Border)).Append("\">");
            origins.Push(bounds.Location);
        }

        protected override void EndSubReport(ControlContext control, RectangleF bounds)
        {
            origins.Pop();
            html.Append("</div>");
        }

        protected override void OnControl(ControlContext control, RectangleF section)
        {
            // Control X and Y are relative to the section rectangle passed in; adding its location
            // brings them into page inches, the frame Box subtracts the innermost origin from.
            PointF origin = section.Location;
            RectangleF box = new RectangleF(origin.X + control.X, origin.Y + control.Y, control.Width, control.Height);
            switch (control.ControlType)
            {
                case ControlType.TextBox:
                case ControlType.Label:
                    AppendText("drText", box, control.Text, control.Font, control.ForeColor, control.BackColor, control.TextAlign, control.TextAngle, control.WordWrap, control.RightToLeft, control.TextTransparency, control.Border);
                    break;
                case ControlType.CheckBox:
                    html.Append("<div class=\"drCheckBox\" style=\"").Append(Box(box)).Append("display:flex;align-items:center;").Append(Font(control.Font)).Append(Color("color", control.ForeColor)).Append(Background(control.BackColor)).Append(Borders(control.Border)).Append(control.RightToLeft ? "direction:rtl;" : "")
                        .Append("\"><input type=\"checkbox\" disabled=\"disabled\"").Append(control.Checked ? " checked=\"checked\"" : "").Append(" style=\"margin:0 4px\" />").Append(Encode(control.Text)).Append("</div>");
                    break;
                case ControlType.Line:
                    AppendLine(origin, control);
                    break;
                case ControlType.Shape:
                    AppendShape(box, control);
                    break;
                case ControlType.CrossSectionBox:
                case ControlType.CrossSectionLine:
                    AppendCrossSection(box, control);
                    break;
                case ControlType.Picture:
                case ControlType.Barcode:
                case ControlType.Chart:
                case ControlType.RichTextField:
                    bool owned;
                    Image image = GetImage(control, out owned);
                    if (image == null)
                        break;
                    // Barcodes, charts and rich text always fill their box; a Picture fills on
                    // Stretch, scales to fit keeping its shape on Zoom (contain), and otherwise
                    // shows at natural size (none).
                    string fit = control.ControlType != ControlType.Picture ? "fill" : control.SizeMode == SizeMode.Stretch ? "fill" : control.SizeMode == SizeMode.Zoom ? "contain" : "none";
                    // The picture's alignment is used only for AutoSize pictures; every other case
                    // is centred.
                    string position = control.ControlType == ControlType.Picture && control.SizeMode == SizeMode.AutoSize ? PicturePosition(control.PictureAlignment) : "center";
                    AppendImage("drPicture", box, image, fit, position, control.ImageTransparency, control.BackColor, control.Border);
                    // Disposed here only when GetImage reports the image as owned, and only after
                    // AppendImage has returned its src.
                    if (owned)
                        image.Dispose();
                    break;
            }
        }

        protected override void OnWaterMark(WaterMark waterMark, RectangleF body)
        {
            // The image is written before the text so the text, later in the markup, paints over
            // it.
            if (waterMark.Image != null)
            {
                string fit = waterMark.ImageSizeMode == SizeMode.Stretch ? "fill" : waterMark.ImageSizeMode == SizeMode.Zoom ? "contain" : "none";
                AppendImage("drWaterMark", body, waterMark.Image, fit, PicturePosition(waterMark.ImageAlignment), waterMark.ImageTransparency, System.Drawing.Color.Transparent, null);
            }
            if (Helper.IsNullString(waterMark.Text))
                return;
            // A simple watermark is laid out like a text box over the whole body, with word wrap
            // on.
            if (waterMark.SimpleWatermark)
            {
                AppendText("drWaterMark", body, waterMark.Text, waterMark.Font, waterMark.ForeColor, System.Drawing.Color.Transparent, waterMark.TextAlign, waterMark.WatermarkAngle, true, waterMark.RightToLeft, waterMark.TextTransparency, null);
                return;
            }
            // The text's box (ClipRect, in inches) turns about the page's middle, as XamlPageExporter writes it.
            RectangleF clip = waterMark.ClipRect;
            PointF origin = origins.Peek();
            // Example: an 8.5in page and clip.X of 1in put the turning point 3.25in, 312px, from
            // the box's left edge, at the page's middle.
            float centerX = Document.PageWidth / 2f - clip.X;
            float centerY = Document.PageHeight / 2f - clip.Y;
            // CSS turns clockwise, so 360 - TextAngle makes a TextAngle of 45 into rotate(315deg),
            // 45 degrees anticlockwise.
            html.Append("<div class=\"drWaterMark\" style=\"").Append(Box(clip)).Append("display:flex;align-items:center;justify-content:center;text-align:center;")
                .Append(Font(waterMark.Font)).Append(Color("color", waterMark.ForeColor)).Append(Opacity(waterMark.TextTransparency))
                .Append("transform-origin:").Append(Px(centerX)).Append(' ').Append(Px(centerY)).Append(";transform:rotate(").Append(Num(360 - waterMark.TextAngle)).Append("deg)")
                .Append("\">").Append(Encode(waterMark.Text)).Append("</div>");
        }

        private void AppendText(string cssClass, RectangleF box, string text, Font font, Color foreColor, Color backColor, ContentAlignment align, Angle angle, bool wordWrap, bool rightToLeft, int transparency, Border border)
        {
            // The alignment as -1, 0, 1 across and down; turned text takes it in the page's frame (as XamlPageExporter),
            // so it is turned back into the frame of the turned box.
            string name = align.ToString();
            // ContentAlignment names are read by suffix and prefix: MiddleCenter gives h 0, v 0;
            // BottomRight gives h 1, v 1.
            int h = name.EndsWith("Left") ? -1 : name.EndsWith("Right") ? 1 : 0;
            int v = name.StartsWith("Top") ? -1 : name.StartsWith("Bottom") ? 1 : 0;
            // Unturned right-to-left text mirrors left and right, so TopLeft is shown at the
            // right.
            if (angle == Angle.Angle0 && rightToLeft)
                h = -h;
            else if (angle == Angle.Angle90)
            {
                // Example at 90 degrees: TopLeft (h -1, v -1) becomes h 1, v -1, right and top in
                // the turned box's frame.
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
            string horizontal = h < 0 ? "left" : h > 0 ? "right" : "center";
            string vertical = v < 0 ? "flex-start" : v > 0 ? "flex-end" : "center";
            // pre keeps spaces and line breaks and never wraps; pre-wrap keeps them but wraps at
            // the box edge.
            string textStyle = "justify-content:" + vertical + ";text-align:" + horizontal + ";white-space:" + (wordWrap ? "pre-wrap" : "pre") + ";"
                + Font(font) + Color("color", foreColor) + Opacity(transparency) + (rightToLeft ? "direction:rtl;" : "");
            html.Append("<div class=\"").Append(cssClass).Append("\" style=\"").Append(Box(box)).Append(Background(backColor)).Append(Borders(border));
            if (angle == Angle.Angle0)
            {
                html.Append(textStyle).Append("\">").Append(Encode(text)).Append("</div>");
                return;
            }
            // Turned text: an inner box with the sides swapped for 90 and 270, turned and moved back into place.
            float width = box.Width * 96f, height = box.Height * 96f;
            float innerWidth = angle == Angle.Angle180 ? width : height;
            float innerHeight = angle == Angle.Angle180 ? height : width;
            // Example for Angle90 on a 1in by 0.5in box: outer 96 by 48px, inner 48 by 96px;
            // rotate(270deg) about its corner carries it to x 0..96, y -48..0, and
            // translate(0px,48px) brings it back to 0..96, 0..48.
            float dx = angle == Angle.Angle90 ? 0f : width;
            float dy = angle == Angle.Angle270 ? 0f : height;
            // Clockwise degrees for CSS: Angle90 needs 270, Angle270 needs 90.
            int degrees = angle == Angle.Angle90 ? 270 : angle == Angle.Angle180 ? 180 : 90;
            html.Append("\"><div class=\"drText\" style=\"left:0;top:0;width:").Append(Num(innerWidth)).Append("px;height:").Append(Num(innerHeight)).Append("px;transform-origin:0 0;transform:translate(")
                .Append(Num(dx)).Append("px,").Append(Num(dy)).Append("px) rotate(").Append(degrees).Append("deg);").Append(textStyle).Append("\">").Append(Encode(text)).Append("</div></div>");
        }

        private void AppendImage(string cssClass, RectangleF box, Image image, string fit, string position, int transparency, Color backColor, Border border)
        {
            // GetSource is called once for every placed image; duplicates are left to the image
            // source to recognise.
            html.Append("<img class=\"").Append(cssClass).Append("\" src=\"").Append(images.GetSource(image)).Append("\" alt=\"\" style=\"").Append(Box(box))
                .Append("object-fit:").Append(fit).Append(";object-position:").Append(position).Append(';').Append(Opacity(transparency)).Append(Background(backColor)).Append(Borders(border)).Append("\" />");
        }

        private void AppendLine(PointF origin, ControlContext control)
        {
            // Line ends are relative to the section, like control X and Y.
            float x1 = (origin.X + control.X1), y1 = (origin.Y + control.Y1), x2 = (origin.X + control.X2), y2 = (origin.Y + control.Y2);
            // The svg covers the bounding box of both ends, and each end is then written in pixels
            // from its top-left corner.
            RectangleF box = RectangleF.FromLTRB(Math.Min(x1, x2), Math.Min(y1, y2), Math.Max(x1, x2), Math.Max(y1, y2));
            // A browser draws nothing in an svg of no width or height: a horizontal or vertical line's box is a pixel across.
            box.Width = Math.Max(box.Width, 1f / 96f); box.Height = Math.Max(box.Height, 1f / 96f);
            html.Append("<svg class=\"drLine\" style=\"").Append(Box(box)).Append("overflow:visible\" width=\"").Append(Num(box.Width * 96f)).Append("\" height=\"").Append(Num(box.Height * 96f)).Append("\">")
                .Append("<line x1=\"").Append(Num((x1 - box.X) * 96f)).Append("\" y1=\"").Append(Num((y1 - box.Y) * 96f)).Append("\" x2=\"").Append(Num((x2 - box.X) * 96f)).Append("\" y2=\"").Append(Num((y2 - box.Y) * 96f)).Append('"')
                .Append(Stroke(control)).Append(" /></svg>");
        }

        private void AppendShape(RectangleF box, ControlContext control)
        {
            // The stroke is centred on the outline, so insetting by half a line weight keeps it
            // inside the svg box; a 96px wide box with weight 2 gets x 1 and width 94, and
            // Math.Max keeps sizes from going negative when the weight exceeds the box.
            float width = box.Width * 96f, height = box.Height * 96f, half = control.LineWeight / 2f;
            string fill = control.BackColor != System.Drawing.Color.Transparent && control.BackColor != System.Drawing.Color.Empty ? ColorName(control.BackColor) : "none";
            html.Append("<svg class=\"drShape\" style=\"").Append(Box(box)).Append("overflow:visible\" width=\"").Append(Num(width)).Append("\" height=\"").Append(Num(height)).Append("\">");
            if (control.ShapeStyle == ShapeStyle.Ellipse)
                html.Append("<ellipse cx=\"").Append(Num(width / 2f)).Append("\" cy=\"").Append(Num(height / 2f)).Append("\" rx=\"").Append(Num(Math.Max(width / 2f - half, 0f))).Append("\" ry=\"").Append(Num(Math.Max(height / 2f - half, 0f))).Append('"');
            else
            {
                html.Append("<rect x=\"").Append(Num(half)).Append("\" y=\"").Append(Num(half)).Append("\" width=\"").Append(Num(Math.Max(width - 2 * half, 0f))).Append("\" height=\"").Append(Num(Math.Max(height - 2 * half, 0f))).Append('"');
                // A corner radius is written only for RoundRectangle with a positive EdgeRadius.
                if (control.ShapeStyle == ShapeStyle.RoundRectangle && control.EdgeRadius > 0f)
                    html.Append(" rx=\"").Append(Num(control.EdgeRadius)).Append("\" ry=\"").Append(Num(control.EdgeRadius)).Append('"');
            }
            html.Append(" fill=\"").Append(fill).Append('"').Append(Stroke(control)).Append(" /></svg>");
        }

        // Cross-section box parts: closed (Both), open at the bottom (Top), open at the top (Bottom), or the two
        // sides only; a cross-section line is its left side.
        private void AppendCrossSection(RectangleF box, ControlContext control)
        {
            float w = box.Width * 96f, h = box.Height * 96f;
            string points;
            // Paths are in pixels from the box's corner; M starts a new subpath, so the last case
            // draws two unconnected sides.
            if (control.ControlType == ControlType.CrossSectionLine)
                points = "M0,0 L0," + Num(h);
            else if (control.ContentKind == BorderSide.Both)
                points = "M0,0 L" + Num(w) + ",0 L" + Num(w) + "," + Num(h) + " L0," + Num(h) + " Z";
            else if (control.ContentKind == BorderSide.Top)
                points = "M0," + Num(h) + " L0,0 L" + Num(w) + ",0 L" + Num(w) + "," + Num(h);
            else if (control.ContentKind == BorderSide.Bottom)
                points = "M0,0 L0," + Num(h) + " L" + Num(w) + "," + Num(h) + " L" + Num(w) + ",0";
            else
                points = "M0,0 L0," + Num(h) + " M" + Num(w) + ",0 L" + Num(w) + "," + Num(h);
            // Only a cross-section box gets a background; a cross-section line has none.
            html.Append("<svg class=\"drCrossSection\" style=\"").Append(Box(box)).Append("overflow:visible;").Append(control.ControlType == ControlType.CrossSectionBox ? Background(control.BackColor) : "")
                .Append("\" width=\"").Append(Num(w)).Append("\" height=\"").Append(Num(h)).Append("\"><path d=\"").Append(points).Append("\" fill=\"none\"").Append(Stroke(control)).Append(" /></svg>");
        }

        private static string Stroke(ControlContext control)
        {
            float weight = control.LineWeight;
            // Dash patterns in line widths; Solid and any other style get no dash array.
            string dash = control.LineStyle == LineStyle.Dash ? "4,1" : control.LineStyle == LineStyle.Dot ? "1,1" : control.LineStyle == LineStyle.DashDot ? "4,1,1,1" : control.LineStyle == LineStyle.DashDotDot ? "4,1,1,1,1,1" : null;
            // LineWeight goes straight into stroke-width, in SVG user units, here pixels.
            string result = " stroke=\"" + ColorName(control.LineColor) + "\" stroke-width=\"" + Num(weight) + "\"";
            if (dash != null)
            {
                // WPF's dashes count in line widths, SVG's in pixels.
                string[] parts = dash.Split(',');
                for (int i = 0; i < parts.Length; i++)
                    parts[i] = Num(int.Parse(parts[i]) * Math.Max(weight, 1f));
                result += " stroke-dasharray=\"" + string.Join(",", parts) + "\"";
            }
            return result;
        }

        private string Box(RectangleF box)
        {
            PointF origin = origins.Peek();
            // Measured from the innermost open box, so the same rectangle gives different offsets
            // inside a section and inside a sub-report.
            return "left:" + Px(box.X - origin.X) + ";top:" + Px(box.Y - origin.Y) + ";width:" + Px(box.Width) + ";height:" + Px(box.Height) + ";";
        }

        private static string PicturePosition(PictureAlignment alignment)
        {
            switch (alignment)
            {
                case PictureAlignment.TopLeft: return "left top";
                case PictureAlignment.TopRight: return "right top";
                case PictureAlignment.BottomLeft: return "left bottom";
                case PictureAlignment.BottomRight: return "right bottom";
                // Any alignment not listed, middle ones included, is centred.
                default: return "center";
            }
        }

        private static string Font(Font font)
        {
            if (font == null)
                return string.Empty;
            StringBuilder style = new StringBuilder();
            // Single quotes are removed so the family name cannot close the quoted CSS string; the
            // size stays in points, which CSS accepts.
            style.Append("font-family:'").Append(font.FontFamily.Name.Replace("'", "")).Append("';font-size:").Append(Num(font.SizeInPoints)).Append("pt;");
            if (font.Bold) style.Append("font-weight:bold;");
            if (font.Italic) style.Append("font-style:italic;");
            // With both set the value is "underline line-through".
            if (font.Underline || font.Strikeout) style.Append("text-decoration:").Append(font.Underline ? "underline " : "").Append(font.Strikeout ? "line-through" : "").Append(';');
            return style.ToString();
        }

        private static string Borders(Border border)
        {
            if (border == null)
                return string.Empty;
            return SideStyle("top", border.BorderTopStyle, border.BorderTopColor) + SideStyle("left", border.BorderLeftStyle, border.BorderLeftColor)
                + SideStyle("bottom", border.BorderBottomStyle, border.BorderBottomColor) + SideStyle("right", border.BorderRightStyle, border.BorderRightColor);
        }

        private static string SideStyle(string side, BorderLineStyle style, Color color)
        {
            // None, NoBorder or a transparent colour leaves that side without a border.
            if (style == BorderLineStyle.None || style == BorderLineStyle.NoBorder || color == System.Drawing.Color.Transparent)
                return string.Empty;
            string name = style.ToString();
            // Example: a name starting with "Thick" and ending with "Double" gives 2px, then 6px
            // double, room for two lines and a gap; a name ending in DashDot is dashed, not
            // dotted.
            int width = name.StartsWith("ExtraThick") ? 3 : name.StartsWith("Thick") ? 2 : 1;
            string css = name.EndsWith("Double") ? "double" : name.EndsWith("Dot") && !name.EndsWith("DashDot") ? "dotted" : name.Contains("Dash") ? "dashed" : "solid";
            if (css == "double")
                width *= 3;
            return "border-" + side + ":" + width + "px " + css + " " + ColorName(color) + ";";
        }

        private static string Background(Color color)
        {
            // Transparent and Empty both leave the property out, so what lies beneath shows
            // through.
            return color == System.Drawing.Color.Transparent || color == System.Drawing.Color.Empty ? string.Empty : "background-color:" + ColorName(color) + ";";
        }

        private static string Color(string property, Color color)
        {
            // Only Empty leaves it out; Transparent is written as "transparent" by ColorName.
            return color == System.Drawing.Color.Empty ? string.Empty : property + ":" + ColorName(color) + ";";
        }

        private static string Opacity(int transparency)
        {
            // Example: 30 gives opacity:0.3; 0, negatives and values over 100 write nothing.
            return transparency > 0 && transparency <= 100 ? "opacity:" + Num(transparency / 100f) + ";" : string.Empty;
        }

        private static string ColorName(Color color)
        {
            // Any alpha other than 0 is dropped: A 128, R 0, G 128, B 255 gives #0080FF at full
            // opacity.
            return color.A == 0 ? "transparent" : "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        private static string Px(float inches)
        {
            // Example: 0.5in gives "48px".
            return Num(inches * 96f) + "px";
        }

        internal static string Num(float value)
        {
            // Invariant culture keeps the decimal point a '.', as CSS and SVG need in any locale;
            // 1/3 is written 0.33.
            return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Escapes the text for HTML; without Unicode every character past ASCII becomes a numeric reference.</summary>
        internal string Encode(string text)
        {
            // Uses the writer's own Unicode setting.
            return Encode(text, unicode);
        }

        internal static string Encode(string text, bool unicode)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            StringBuilder result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // The quote is escaped so the result can go inside a double-quoted attribute; CR
                // is dropped so CRLF becomes one LF under pre white space.
                if (c == '&') result.Append("&amp;");
                else if (c == '<') result.Append("&lt;");
                else if (c == '>') result.Append("&gt;");
                else if (c == '"') result.Append("&quot;");
                else if (c == '\r') { }
                else if (c > 127 && !unicode)
                {
                    // A surrogate pair becomes one reference, U+1F600 giving &#128512;, and é
                    // gives &#233;; a high surrogate at the very end is written by its own code.
                    if (char.IsHighSurrogate(c) && i + 1 < text.Length)
                        result.Append("&#").Append(char.ConvertToUtf32(c, text[++i])).Append(';');
                    else
                        result.Append("&#").Append((int)c).Append(';');
                }
                else result.Append(c);
            }
            return result.ToString();
        }
    }
}
