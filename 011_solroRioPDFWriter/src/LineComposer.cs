/*
 * Lays out a sequence of content sources (text runs, paragraph marks and line breaks) into lines
 * of a given width, then draws finished lines onto a PDF page. Compose drives layout: AddText
 * splits text into word, space and tab runs, PlaceElement fits each run onto the shared current
 * LineBuilder, BreakElement splits words that must wrap, and FlushLine closes a line, adds to
 * Height and starts the next one through BeginLine. All layout state lives in instance fields that
 * each Compose call resets. The static methods take the resulting PageList and draw text,
 * highlights, underlines and link annotations, or measure the height of a range of lines.
 */
using System.Drawing;
using solroRio.PDFWriter.Graphics;
namespace solroRio.PDFWriter
{
    /// <summary>
    /// Turns an AnnotationList into measured lines. It either only accumulates height
    /// (measure-only) or also records LineSnapshot or JustifiedLine objects in Lines. In
    /// single-line mode it stops after the first line.
    /// </summary>
    internal class LineComposer
    {
        /// <summary>
        /// Extra indent applied only to the first line of a paragraph, on top of leftIndent.
        /// </summary>
        private float firstIndent;
        private float leftIndent;
        private float lineSpacing;
        /// <summary>
        /// Gap placed before the first line of a paragraph; StartParagraph replaces it with the
        /// value from each paragraph source.
        /// </summary>
        private float paragraphSpacing;
        private TextAlignment alignment;
        private bool alignFlag;
        private AnnotationList sources;
        /// <summary>
        /// Set by Compose and StartParagraph and consumed by the next BeginLine, so exactly one
        /// line per paragraph gets the first-line indent and paragraph gap.
        /// </summary>
        private bool paragraphStart;
        /// <summary>
        /// Starts true. While true, FlushLine only adds to height and records no lines.
        /// </summary>
        private bool measureOnly;
        /// <summary>
        /// Line width passed to Compose. BeginLine derives each line's available width from it.
        /// </summary>
        private float width;
        private float height;
        /// <summary>
        /// The single builder reused for every line. BeginLine resets it rather than creating a new
        /// one.
        /// </summary>
        private LineBuilder currentLine;
        private PageList lines;
        private StyleBase defaultStyle;
        private bool multiLine;
        /// <summary>
        /// Set when single-line mode refuses a second line. Compose, AddText and BreakElement check
        /// it and abandon further work.
        /// </summary>
        private bool stopped;
        /// <summary>
        /// True once any line has been flushed in the current Compose call. In single-line mode it
        /// blocks a second flush even when measure-only mode adds nothing to lines.
        /// </summary>
        private bool lineFlushed;
        internal LineComposer(AnnotationList sources, float firstIndent, float leftIndent, float lineSpacing, float paragraphSpacing, TextAlignment alignment, bool alignFlag)
        {
            this.firstIndent = firstIndent;
            this.leftIndent = leftIndent;
            this.lineSpacing = lineSpacing;
            this.paragraphSpacing = paragraphSpacing;
            this.alignment = alignment;
            this.alignFlag = alignFlag;
            this.sources = sources;
            this.paragraphStart = false;
            this.measureOnly = true;
            this.height = 0f;
            this.width = 0f;
            this.currentLine = new LineBuilder();
            this.lines = new PageList();
        }
        internal PageList Lines
        {
            get
            {
                return this.lines;
            }
        }
        internal float Height
        {
            get
            {
                return this.height;
            }
        }
        /// <summary>
        /// The new alignment and gap are read by BeginLine, which FlushLine calls. They therefore
        /// shape the line that starts after the flush, not the one being closed. paragraphStart is
        /// set first so that this next line receives the first-line indent.
        /// </summary>
        internal void StartParagraph(ContentSource source)
        {
            this.alignment = source.Alignment();
            this.paragraphSpacing = source.Gap();
            this.paragraphStart = true;
            this.FlushLine(this.currentLine, true);
        }
        /// <summary>
        /// Handles a line-break source. The source's alignment and gap are swapped in only for the
        /// duration of the flush, so the BeginLine inside FlushLine resets the next line with them.
        /// The saved values are then restored for later lines. Unlike StartParagraph, it leaves
        /// paragraphSpacing and the first-line indent untouched.
        /// </summary>
        internal void PreviewLine(ContentSource source)
        {
            TextAlignment savedAlignment = this.alignment;
            float savedSpacing = lineSpacing;
            this.alignment = source.Alignment();
            lineSpacing = source.Gap();
            this.FlushLine(this.currentLine, false);
            this.alignment = savedAlignment;
            lineSpacing = savedSpacing;
        }
        /// <summary>
        /// Resets the current line with its indent, available width, alignment, line spacing and
        /// leading gap. For example, with width 200, firstIndent 20 and leftIndent 10, a
        /// paragraph's first line gets indent 30 and available 180, and later lines get indent 10
        /// and available 200.
        /// </summary>
        private void BeginLine()
        {
            float indent;
            float gap = 0f;
            float available = 0f;
            bool first = false;
            if (this.paragraphStart)
            {
                available = this.width - firstIndent;
                indent = firstIndent + leftIndent;
                this.paragraphStart = false;
                first = true;
                gap = this.paragraphSpacing;
            }
            else
            {
                available = this.width;
                indent = leftIndent;
            }
            this.currentLine.Reset(indent, available, this.alignment, lineSpacing, gap, first);
        }
        /// <summary>
        /// Resets all per-run state and walks every source in order. Text is laid out, paragraph
        /// sources start a paragraph, line-break sources end the line, and any other kind is
        /// skipped. The loop ends early once single-line mode stops.
        /// </summary>
        internal void Compose(float width, StyleBase style, bool measureOnly, bool multiLine)
        {
            ContentSource source = null;
            this.width = width;
            this.measureOnly = measureOnly;
            this.height = 0f;
            // Set before BeginLine so the very first line is treated as a paragraph start and gets
            // firstIndent and paragraphSpacing.
            this.paragraphStart = true;
            this.lines.Clear();
            this.defaultStyle = style;
            this.BeginLine();
            this.stopped = false;
            this.lineFlushed = false;
            this.multiLine = multiLine;
            for (int index = 0; index < this.sources.GetCount(); index++)
            {
                source = this.sources.Item(index);
                if (source.Kind() == SegmentKind.Text)
                {
                    this.AddText(source);
                }
                else if (source.Kind() == SegmentKind.Paragraph)
                {
                    this.StartParagraph(source);
                }
                else if (source.Kind() == SegmentKind.LineBreak)
                {
                    this.PreviewLine(source);
                }
                if (this.stopped)
                {
                    break;
                }
            }
            // Closes the last open line as a paragraph end. When layout stopped, the line was
            // already refused, so no further flush is attempted.
            if (!this.stopped)
            {
                this.FlushLine(this.currentLine, true);
            }
        }
        /// <summary>
        /// Scans the text character by character and groups consecutive characters into runs:
        /// spaces, tabs, or other characters as words. A run is placed when a character of another
        /// kind starts a new run. For example, "ab  c" yields a word "ab", a space run of two, and
        /// a word "c". Each glyph keeps its index in the source text.
        /// </summary>
        private void AddText(ContentSource source)
        {
            char character;
            TextLine element = null;
            string text = source.Text();
            StyleBase style = source.Style();
            if (!Helper.IsNullOrEmpty(text))
            {
                // A source without its own style falls back to the style passed to Compose. This
                // matters for the empty-line metrics below.
                if (style == null)
                {
                    style = this.defaultStyle;
                }
                for (int index = 0; index < text.Length; index++)
                {
                    if (this.stopped)
                    {
                        break;
                    }
                    character = text[index];
                    if (character == ' ')
                    {
                        if (element == null)
                        {
                            element = new TextLine(ElementKind.Space, source);
                            element.AppendGlyph(index, character);
                        }
                        else if (element.IsSpace())
                        {
                            element.AppendGlyph(index, character);
                        }
                        else
                        {
                            this.PlaceElement(element);
                            element = new TextLine(ElementKind.Space, source);
                            element.AppendGlyph(index, character);
                        }
                    }
                    else if (character == '\t')
                    {
                        if (element == null)
                        {
                            element = new TextLine(ElementKind.Tab, source);
                            element.AppendGlyph(index, character);
                        }
                        else if (element.Kind() == ElementKind.Tab)
                        {
                            element.AppendGlyph(index, character);
                        }
                        else
                        {
                            this.PlaceElement(element);
                            element = new TextLine(ElementKind.Tab, source);
                            element.AppendGlyph(index, character);
                        }
                    }
                    else if (character == '\r')
                    {
                        // A CR directly followed by LF is consumed as one break, so "\r\n"
                        // produces one line end rather than two.
                        if (index + 1 < text.Length && text[index + 1] == '\n')
                        {
                            index++;
                        }
                        if (element != null)
                        {
                            this.PlaceElement(element);
                            element = null;
                        }
                        // An empty line would otherwise have no height of its own. Applying the
                        // style's metrics gives blank lines the height of the surrounding text.
                        if (this.currentLine.LineCount() == 0)
                        {
                            this.currentLine.ApplyStyleMetrics(style);
                        }
                        this.FlushLine(this.currentLine, false);
                    }
                    else if (character == '\n')
                    {
                        if (element != null)
                        {
                            this.PlaceElement(element);
                            element = null;
                        }
                        if (this.currentLine.LineCount() == 0)
                        {
                            this.currentLine.ApplyStyleMetrics(style);
                        }
                        this.FlushLine(this.currentLine, false);
                    }
                    else if (element == null)
                    {
                        element = new TextLine(ElementKind.Word, source);
                        element.AppendGlyph(index, character);
                    }
                    else if (element.Kind() == ElementKind.Word)
                    {
                        element.AppendGlyph(index, character);
                    }
                    else
                    {
                        this.PlaceElement(element);
                        element = new TextLine(ElementKind.Word, source);
                        element.AppendGlyph(index, character);
                    }
                }
                // Places the final run, since runs are otherwise placed only when the next run
                // begins. After a stop nothing more is added.
                if (element != null && !this.stopped)
                {
                    this.PlaceElement(element);
                }
            }
        }
        /// <summary>
        /// Decides where a run goes by comparing content width plus run width against the line's
        /// available width. Below it, the run is appended. Exactly equal, it is appended and the
        /// line is closed. Above it, words either wrap or are broken, and a space or tab run only
        /// closes the line without being added to either line.
        /// </summary>
        private void PlaceElement(TextLine element)
        {
            float total = element.Width() + this.currentLine.ContentWidth();
            if (total < this.currentLine.AvailableWidth())
            {
                this.currentLine.AddLine(element);
                return;
            }
            if (total == this.currentLine.AvailableWidth())
            {
                this.currentLine.AddLine(element);
                this.FlushLine(this.currentLine, false);
                return;
            }
            if (total > this.currentLine.AvailableWidth())
            {
                // Example: with available 100, content 80 and an unbreakable word of width 30, the
                // total of 110 overflows. The word fits a full line, so the current line is closed
                // and the word starts the next line. A word wider than a whole line, or one
                // allowed to break, goes to BreakElement instead.
                if (element.Kind() == ElementKind.Word)
                {
                    if (element.Width() > this.currentLine.AvailableWidth() | element.CanBreakWords())
                    {
                        this.BreakElement(element);
                        return;
                    }
                    this.FlushLine(this.currentLine, false);
                    this.currentLine.AddLine(element);
                    return;
                }
                else
                {
                    this.FlushLine(this.currentLine, false);
                }
            }
        }
        /// <summary>
        /// Splits a word run at the glyph where the accumulated width reaches the space left on the
        /// current line. The head goes on this line, the line is closed, and the tail is placed
        /// again through PlaceElement. This can recurse once per extra line the word spans.
        /// </summary>
        private void BreakElement(TextLine element)
        {
            float used = 0f;
            CharGlyph glyph;
            CharGlyph[] head = null;
            CharGlyph[] tail = null;
            float headWidth = 0f;
            float tailWidth = 0f;
            ElementList glyphs = element.Glyphs();
            // If nothing is left on the line, the code at the end closes it and retries the whole
            // word on a fresh line.
            float remaining = this.currentLine.AvailableWidth() - this.currentLine.ContentWidth();
            if (remaining > 0f)
            {
                for (int index = 0; index < glyphs.GetCount(); index++)
                {
                    if (this.stopped)
                    {
                        return;
                    }
                    used += glyphs.Item(index).Width();
                    if (!(used < remaining))
                    {
                        // Exact fit. If glyphs remain, split after this glyph. If this was the
                        // last glyph, the whole word fills the line exactly and is added unsplit.
                        if (used == remaining)
                        {
                            if (index + 1 < glyphs.GetCount())
                            {
                                head = new CharGlyph[index + 1];
                                tail = new CharGlyph[glyphs.GetCount() - 1 - index];
                                headWidth = 0f;
                                tailWidth = 0f;
                                int tailIndex;
                                for (int headPos = 0; headPos < index + 1; headPos++)
                                {
                                    glyph = glyphs.Item(headPos);
                                    head[headPos] = glyph;
                                    headWidth += glyph.Width();
                                }
                                tailIndex = 0;
                                for (int tailPos = index + 1; tailPos < glyphs.GetCount(); tailPos++)
                                {
                                    glyph = glyphs.Item(tailPos);
                                    tail[tailIndex] = glyph;
                                    tailWidth += glyph.Width();
                                    tailIndex++;
                                }
                                this.currentLine.AddLine(new TextLine(element.Kind(), element.Source(), head, headWidth));
                                this.FlushLine(this.currentLine, false);
                                this.PlaceElement(new TextLine(element.Kind(), element.Source(), tail, tailWidth));
                                return;
                            }
                            this.currentLine.AddLine(element);
                            this.FlushLine(this.currentLine, false);
                            return;
                        }
                        else
                        {
                            // Overflow at this glyph, so the split falls before it. Example: with
                            // remaining 25 and glyph widths 10, 10 and 10, the running total
                            // reaches 30 at index 2, so the head holds two glyphs (width 20) and
                            // the tail one glyph (width 10).
                            if (used > remaining)
                            {
                                if (index - 1 > -1)
                                {
                                    head = new CharGlyph[index];
                                    tail = new CharGlyph[glyphs.GetCount() - index];
                                    headWidth = 0f;
                                    tailWidth = 0f;
                                    int tailIndex;
                                    for (int headPos = 0; headPos < index; headPos++)
                                    {
                                        glyph = glyphs.Item(headPos);
                                        head[headPos] = glyph;
                                        headWidth += glyph.Width();
                                    }
                                    tailIndex = 0;
                                    for (int tailPos = index; tailPos < glyphs.GetCount(); tailPos++)
                                    {
                                        glyph = glyphs.Item(tailPos);
                                        tail[tailIndex] = glyph;
                                        tailWidth += glyph.Width();
                                        tailIndex++;
                                    }
                                    this.currentLine.AddLine(new TextLine(element.Kind(), element.Source(), head, headWidth));
                                    this.FlushLine(this.currentLine, false);
                                    this.PlaceElement(new TextLine(element.Kind(), element.Source(), tail, tailWidth));
                                    return;
                                }
                                else if (this.currentLine.LineCount() == 0)
                                {
                                    this.currentLine.AddLine(element);
                                    this.FlushLine(this.currentLine, false);
                                    return;
                                }
                                else
                                {
                                    this.FlushLine(this.currentLine, false);
                                    this.PlaceElement(element);
                                    return;
                                }
                            }
                        }
                    }
                }
                return;
            }
            this.FlushLine(this.currentLine, false);
            this.PlaceElement(element);
        }
        /// <summary>
        /// Closes a line and starts the next one. In single-line mode, if a line is already closed
        /// or layout has stopped, this refuses the line and sets stopped instead.
        /// </summary>
        private void FlushLine(LineBuilder line, bool paragraphEnd)
        {
            if (!this.multiLine)
            {
                if (this.stopped || this.lines.GetCount() > 0 || this.lineFlushed)
                {
                    this.stopped = true;
                    return;
                }
            }
            // Alignment is applied only to lines with content. The paragraphEnd flag from the
            // caller is passed through to ApplyAlignment.
            this.lineFlushed = true;
            if (!this.measureOnly)
            {
                if (line.LineCount() > 0)
                {
                    LineBuilder.ApplyAlignment(line, paragraphEnd, this.alignFlag);
                }
                // Lines with a non-zero MaxWidth are recorded as JustifiedLine, all others as
                // LineSnapshot. Recording happens before BeginLine resets the shared builder.
                if (line.MaxWidth() != 0f)
                {
                    this.lines.Add(new JustifiedLine(line));
                }
                else
                {
                    this.lines.Add(new LineSnapshot(line));
                }
            }
            // Height grows by MaxWidth plus LineHeight plus Spacing for every flushed line, in
            // both measure-only and recording modes.
            this.height += line.MaxWidth() + line.LineHeight() + line.Spacing();
            this.BeginLine();
        }
        /// <summary>
        /// Draws lines start through end-1 of a PageList, moving y downward line by line. Each line
        /// adds TrailingWidth above it, places its baseline at y plus Ascent, and advances by
        /// LineHeight plus Spacing. For each line, highlights are painted first so text draws over
        /// them, then text chunks, then underlines, then link annotations.
        /// </summary>
        internal static void DrawLines(ref à88 page, ref à14 writer, PageList lines, int start, int end, float x, float y, float offsetY, float offsetX, bool rightToLeft)
        {
            ImageList underlines = null;
            ResourceList highlights = null;
            StreamList links = null;
            x += offsetX;
            y += offsetY;
            {
                LineSnapshot line;
                int index = start;
                for (; index < end; index++)
                {
                    line = lines.Item(index);
                    // Decoration spans are built only for lines reporting HasUnderline. Otherwise
                    // the lists are cleared so spans from an earlier line are not drawn again.
                    if (line.HasUnderline())
                    {
                        CollectDecorations(line, out underlines, out highlights, out links);
                    }
                    else
                    {
                        underlines = null;
                        highlights = null;
                        links = null;
                    }
                    TextChunk chunk = null;
                    ContentSource source = null;
                    // style starts null for each line, so the first chunk of every line always
                    // re-emits font and colour. After that, graphics state changes only when a
                    // chunk's style is a different object (reference comparison).
                    StyleBase style = null;
                    PDFFont font = null;
                    float lineX = x + line.Indent();
                    float textX = lineX;
                    y += line.TrailingWidth();
                    float baseline = y + line.Ascent();
                    if (highlights != null)
                    {
                        LineStyle2 highlight;
                        if (!rightToLeft)
                        {
                            for (int pos = 0; pos < highlights.GetCount(); pos++)
                            {
                                highlight = highlights.Item(pos);
                                // LineStyle2 is built in CollectDecorations as (start, width,
                                // colour), so Width() here is the span's start offset and Height()
                                // its width.
                                GraphicsElement.à117(lineX + highlight.Width(), y, highlight.Height(), line.LineHeight(), highlight.Color(), ref page, ref writer);
                            }
                        }
                        else
                        {
                            // Right-to-left mirrors each span inside the line. For example, with
                            // AvailableWidth 200, indent 10, start 20 and width 30, the rectangle
                            // begins at x + 140.
                            for (int pos = highlights.GetCount() - 1; pos > -1; pos--)
                            {
                                highlight = highlights.Item(pos);
                                GraphicsElement.à117(x + (line.AvailableWidth() - (line.Indent() + highlight.Width() + highlight.Height())), y, highlight.Height(), line.LineHeight(), highlight.Color(), ref page, ref writer);
                            }
                        }
                    }
                    if (!rightToLeft)
                    {
                        for (int pos = 0; pos < line.ChunkCount(); pos++)
                        {
                            chunk = line.ChunkAt(pos);
                            source = chunk.Source();
                            if ((object)source.Style() != (object)style)
                            {
                                style = source.Style();
                                font = GraphicsElement.à92(style.Font, style.FontSize, ref page, ref writer);
                                style.a(font);
                                GraphicsElement.à87(style.TextColor, ref page, ref writer);
                                GraphicsElement.à129(style.e, style.f, style.g, ref page, ref writer);
                            }
                            // Space chunks draw nothing but still advance textX by their width.
                            if (!chunk.IsSpace())
                            {
                                DrawStyledText(textX, baseline, WordChunk.TextOf(chunk), style, ref page, ref writer, false);
                            }
                            textX += chunk.Width();
                        }
                    }
                    else
                    {
                        // Right-to-left visits chunks from last to first while still advancing
                        // textX rightward, and passes reverse=true so each chunk's text is
                        // reversed before drawing.
                        for (int pos = line.ChunkCount() - 1; pos > -1; pos--)
                        {
                            chunk = line.ChunkAt(pos);
                            source = chunk.Source();
                            if ((object)source.Style() != (object)style)
                            {
                                style = source.Style();
                                font = GraphicsElement.à92(style.Font, style.FontSize, ref page, ref writer);
                                style.a(font);
                                GraphicsElement.à87(style.TextColor, ref page, ref writer);
                            }
                            if (!chunk.IsSpace())
                            {
                                DrawStyledText(textX, baseline, WordChunk.TextOf(chunk), style, ref page, ref writer, true);
                            }
                            textX += chunk.Width();
                        }
                    }
                    if (underlines != null)
                    {
                        StrokeStyle stroke;
                        float strokeX;
                        // Underlines sit 2 units below the baseline. A StrokeStyle is built as
                        // (start, width, colour, bold), so Start() is the offset, End() the length
                        // and Enabled() the bold flag. Bold spans are drawn thicker: 1.25
                        // left-to-right and 1.5 right-to-left, otherwise 1.
                        float strokeY = baseline + 2f;
                        float thickness = 1f;
                        if (!rightToLeft)
                        {
                            for (int pos = 0; pos < underlines.GetCount(); pos++)
                            {
                                stroke = underlines.Item(pos);
                                if (stroke.Enabled())
                                {
                                    thickness = 1.25f;
                                }
                                else
                                {
                                    thickness = 1f;
                                }
                                strokeX = lineX + stroke.Start();
                                DrawLine(strokeX, strokeY, strokeX + stroke.End(), strokeY, stroke.Color(), thickness, ref page, ref writer);
                            }
                        }
                        else
                        {
                            for (int pos = underlines.GetCount() - 1; pos > -1; pos--)
                            {
                                stroke = underlines.Item(pos);
                                if (stroke.Enabled())
                                {
                                    thickness = 1.5f;
                                }
                                else
                                {
                                    thickness = 1f;
                                }
                                strokeX = x + (line.AvailableWidth() - (line.Indent() + stroke.Start() + stroke.End()));
                                DrawLine(strokeX, strokeY, strokeX + stroke.End(), strokeY, stroke.Color(), thickness, ref page, ref writer);
                            }
                        }
                    }
                    if (links != null)
                    {
                        PositionedText link;
                        if (!rightToLeft)
                        {
                            for (int pos = 0; pos < links.GetCount(); pos++)
                            {
                                link = links.Item(pos);
                                // PositionedText is built as (start, width, url). The link
                                // rectangle therefore spans X() to X()+Y() horizontally and one
                                // line height vertically.
                                DrawLink(lineX + link.X(), y, link.Y(), line.LineHeight(), link.Text(), ref page, ref writer);
                            }
                        }
                        else
                        {
                            for (int pos = links.GetCount() - 1; pos > -1; pos--)
                            {
                                link = links.Item(pos);
                                DrawLink(x + (line.AvailableWidth() - (line.Indent() + link.X() + link.Y())), y, link.Y(), line.LineHeight(), link.Text(), ref page, ref writer);
                            }
                        }
                    }
                    y += line.LineHeight() + line.Spacing();
                }
            }
        }
        /// <summary>
        /// Draws lines in a single font with no styles or decorations. It stops at the first line
        /// whose height, added to the current y, would pass pageHeight, so later lines in the range
        /// are not drawn. The check runs before TrailingWidth is added.
        /// </summary>
        internal static void DrawLinesWithin(ref à14 writer, ref PDFFont font, float pageHeight, PageList lines, int start, int end, float x, float y, bool rightToLeft)
        {
            {
                LineSnapshot line;
                int index = start;
                for (; index < end; index++)
                {
                    line = lines.Item(index);
                    if (y + line.LineHeight() > pageHeight)
                    {
                        break;
                    }
                    TextChunk chunk = null;
                    float textX = x + line.Indent();
                    y += line.TrailingWidth();
                    float baseline = y + line.Ascent();
                    if (!rightToLeft)
                    {
                        for (int pos = 0; pos < line.ChunkCount(); pos++)
                        {
                            chunk = line.ChunkAt(pos);
                            if (!chunk.IsSpace())
                            {
                                DrawPlainText(textX, baseline, WordChunk.TextOf(chunk), font, pageHeight, ref writer, false);
                            }
                            textX += chunk.Width();
                        }
                    }
                    else
                    {
                        for (int pos = line.ChunkCount() - 1; pos > -1; pos--)
                        {
                            chunk = line.ChunkAt(pos);
                            if (!chunk.IsSpace())
                            {
                                DrawPlainText(textX, baseline, WordChunk.TextOf(chunk), font, pageHeight, ref writer, true);
                            }
                            textX += chunk.Width();
                        }
                    }
                    y += line.LineHeight() + line.Spacing();
                }
            }
        }
        /// <summary>
        /// Plain-text drawing flips y with pageHeight - y, because PDF coordinates grow upward
        /// while layout y grows downward. The text is registered with the font before being
        /// converted.
        /// </summary>
        private static void DrawPlainText(float x, float y, string text, PDFFont font, float pageHeight, ref à14 writer, bool reverse)
        {
            if (reverse)
            {
                text = GraphicsElement.à121(ref text);
            }
            font.AddText(text);
            GraphicsElement.à580(writer, x, pageHeight - y, 0f, font.ConvertString(text), false);
        }
        /// <summary>
        /// Uses the style's font, which DrawLines has just refreshed when the style changed. The
        /// text is registered with that font before being converted and written at the
        /// page-converted y.
        /// </summary>
        internal static void DrawStyledText(float x, float y, string text, StyleBase style, ref à88 page, ref à14 writer, bool reverse)
        {
            if (reverse)
            {
                text = GraphicsElement.à121(ref text);
            }
            PDFFont font = style.Font;
            font.AddText(text);
            GraphicsElement.à580(ref page, ref writer, x, page.à489(y), 0f, font.ConvertString(text), false);
        }
        /// <summary>
        /// Both endpoints' y values are converted through the page before the stroke is set up,
        /// then a single solid segment is drawn.
        /// </summary>
        internal static void DrawLine(float x1, float y1, float x2, float y2, PDFColor color, float thickness, ref à88 page, ref à14 writer)
        {
            y1 = page.à489(y1);
            y2 = page.à489(y2);
            GraphicsElement.à93(thickness, color, LineStyle.Solid, ref page, ref writer);
            GraphicsElement.à17(writer, x1, y1);
            GraphicsElement.à18(writer, x2, y2);
            GraphicsElement.à393(writer, GraphicsMode.stroke, false);
        }
        /// <summary>
        /// A non-positive width or height falls back to page values, so a zero-width link span
        /// still yields an annotation. A URI action for the given address is attached to a link
        /// annotation added to the page.
        /// </summary>
        internal static void DrawLink(float x, float y, float width, float height, string url, ref à88 page, ref à14 writer)
        {
            if (width <= 0f)
            {
                width = page.à50;
            }
            if (height <= 0f)
            {
                height = page.à69;
            }
            URIAction action = new URIAction(page.à596, url);
            PdfLinkAnnot annot = new PdfLinkAnnot(page.à596, new RectangleF(x, y, width, height), PDFColor.Black, 0, action, HighlightMode.None);
            annot.RectPadding = page.à489(0f);
            page.AddAnnot(annot);
        }
        /// <summary>
        /// Walks a line's chunks once and groups neighbouring chunks into spans: by URL for links,
        /// and by style object for highlights and underlines. Offsets are measured from the line's
        /// indent. Each span is closed when the next chunk differs, and the last spans are closed
        /// after the loop.
        /// </summary>
        internal static void CollectDecorations(LineSnapshot line, out ImageList underlines, out ResourceList highlights, out StreamList links)
        {
            underlines = new ImageList();
            highlights = new ResourceList();
            links = new StreamList();
            float styleStart = 0f;
            float styleWidth = 0f;
            StyleBase style = null;
            float linkStart = 0f;
            float linkWidth = 0f;
            string url = string.Empty;
            TextChunk chunk = null;
            ContentSource source = null;
            for (int index = 0; index < line.ChunkCount(); index++)
            {
                chunk = line.ChunkAt(index);
                source = chunk.Source();
                // Example: chunk widths 10 (no URL), 20 (URL A), 15 (URL A) and 5 (no URL). The
                // first chunk moves linkStart to 10. The second opens a span of width 20, and the
                // third extends it to 35. The fourth emits (10, 35, A) and moves linkStart to 50.
                if (url != source.Url())
                {
                    if (!Helper.IsNullOrEmpty(url))
                    {
                        links.Add(new PositionedText(linkStart, linkWidth, url));
                        linkStart += linkWidth;
                    }
                    url = source.Url();
                    linkWidth = chunk.Width();
                    if (Helper.IsNullOrEmpty(url))
                    {
                        linkStart += linkWidth;
                        linkWidth = 0f;
                    }
                }
                else if (url == string.Empty || url == null)
                {
                    linkStart += chunk.Width();
                    linkWidth = 0f;
                }
                else
                {
                    linkWidth += chunk.Width();
                }
                // Style spans change only when the chunk's style is a different object. Equal but
                // separate style objects therefore start separate spans.
                if ((object)style != (object)source.Style())
                {
                    if (style == null)
                    {
                        style = source.Style();
                        styleWidth += chunk.Width();
                    }
                    else
                    {
                        // A highlight span is emitted unless the colour is the Transparent
                        // instance itself, by reference. An underline span carries a bold flag
                        // taken from the font style.
                        if ((object)style.Highlight != (object)PDFColor.Transparent)
                        {
                            highlights.Add(new LineStyle2(styleStart, styleWidth, style.Highlight));
                        }
                        bool bold = false;
                        if ((style.Font.Style & FontStyle.Bold) == FontStyle.Bold)
                        {
                            bold = true;
                        }
                        if (style.Underline)
                        {
                            underlines.Add(new StrokeStyle(styleStart, styleWidth, style.TextColor, bold));
                        }
                        style = source.Style();
                        styleStart += styleWidth;
                        styleWidth = chunk.Width();
                    }
                }
                else
                {
                    styleWidth += chunk.Width();
                }
            }
            // Closes the spans still open after the last chunk. A line with no chunks yields three
            // empty lists.
            if (chunk != null)
            {
                if (url != string.Empty && url != null)
                {
                    links.Add(new PositionedText(linkStart, linkWidth, url));
                }
                if ((object)style.Highlight != (object)PDFColor.Transparent)
                {
                    highlights.Add(new LineStyle2(styleStart, styleWidth, style.Highlight));
                }
                if (style.Underline)
                {
                    bool bold = false;
                    if ((style.Font.Style & FontStyle.Bold) == FontStyle.Bold)
                    {
                        bold = true;
                    }
                    underlines.Add(new StrokeStyle(styleStart, styleWidth, style.TextColor, bold));
                }
            }
        }
        /// <summary>
        /// Returns top plus offset plus, for each line in start through end-1, TrailingWidth plus
        /// LineHeight plus Spacing, minus the last line's Spacing. For example, two lines with
        /// trailing 2, height 12 and spacing 3 measure 17 + 17 - 3 = 31 from top plus offset. An
        /// empty range returns top plus offset unchanged.
        /// </summary>
        internal static float MeasureHeight(PageList lines, int start, int end, float top, float offset)
        {
            float total = top + offset;
            LineSnapshot line = null;
            for (int index = start; index < end; index++)
            {
                line = lines.Item(index);
                total += line.TrailingWidth() + line.LineHeight() + line.Spacing();
            }
            if (line != null)
            {
                total -= line.Spacing();
            }
            return total;
        }
    }
}
