/*
 * Assembles one output line. Callers Reset it with the line's indent, widths, alignment and flags,
 * feed word and space segments through AddLine, then call ApplyAlignment to trim edge spaces,
 * shift the indent or stretch spaces, and turn the segments into TextChunks. AddLine keeps running
 * totals (content width, space count, largest ascent, descent and line gap, underline flag) that
 * ApplyAlignment and LineSnapshot later read. ApplyStyleMetrics overwrites the vertical metrics
 * with a single style's font values. Reset empties both the segment and chunk lists, so one
 * builder is reused line after line, with a LineSnapshot keeping each finished result.
 */
using solroRio.PDFWriter.Graphics;
using System;
using System.Reflection;

namespace solroRio.PDFWriter
{
    [DefaultMember("Item")]
    internal class LineBuilder
    {
        private float indent;
        private TextAlignment alignment;
        private float spacing;
        private float maxWidth;
        private float ascent;
        private float descent;
        private float lineGap;
        private ChunkList chunks;
        /// <summary>
        /// Word and space segments added since the last Reset; ApplyAlignment derives the chunks
        /// list from them.
        /// </summary>
        private LineList lines;
        private float availableWidth;
        /// <summary>
        /// Sum of the widths of the segments in lines; trimming subtracts a removed space's width
        /// and justification adds the stretch given to each space.
        /// </summary>
        private float contentWidth;
        /// <summary>
        /// Number of space segments in lines; justification divides the free width by it.
        /// </summary>
        private int spaceCount;
        private bool hasUnderline;
        private bool justified;

        internal LineBuilder()
        {
            chunks = new ChunkList();
            lines = new LineList();
        }

        internal float Indent() => indent;

        internal void Indent(float value) => indent = value;

        internal TextChunk ChunkAt(int index) => chunks.Item(index);

        internal TextAlignment Alignment() => alignment;

        internal float Spacing() => spacing;

        internal bool Justified() => justified;

        internal float MaxWidth() => maxWidth;

        internal float Ascent() => ascent;

        internal float Descent() => descent;

        internal float LineAscent() => ascent;

        /// <summary>
        /// Descent is held as a positive distance, so the height is a plain sum; e.g. ascent 9,
        /// descent 3 and gap 1 give 13.
        /// </summary>
        internal float LineHeight() => ascent + descent + lineGap;

        internal int LineCount() => lines.Count();

        internal ChunkList Chunks() => chunks;

        internal float AvailableWidth() => availableWidth;

        internal float ContentWidth() => contentWidth;

        internal float SpaceCount() => (float)spaceCount;

        internal bool HasUnderline() => hasUnderline;

        internal void Reset(
          float indent,
          float availableWidth,
          TextAlignment alignment,
          float spacing,
          float maxWidth,
          bool justified)
        {
            this.alignment = alignment;
            ascent = 0.0f;
            this.spacing = spacing;
            descent = 0.0f;
            this.indent = indent;
            lineGap = 0.0f;
            this.availableWidth = availableWidth;
            spaceCount = 0;
            this.maxWidth = maxWidth;
            this.justified = justified;
            lines.Clear();
            chunks.Clear();
            contentWidth = 0.0f;
            hasUnderline = false;
        }

        /// <summary>
        /// Picks trimming and indent changes from the alignment and the reversed and isLastLine
        /// flags, then builds chunks. In every branch trimming runs before the width arithmetic, so
        /// the indent shift or space stretch uses the trimmed content width and reduced space
        /// count. The Justified flag only suppresses leading-space trimming. Every stored segment
        /// has at least one glyph because AddLine drops empty ones, which keeps Item(0) and the
        /// last glyph valid below.
        /// </summary>
        internal static void ApplyAlignment(LineBuilder builder, bool isLastLine, bool reversed)
        {
            LineList lines = builder.lines;
            if (builder.Alignment() == TextAlignment.Left)
            {
                if (!reversed)
                {
                    if (!builder.Justified())
                        TrimLeadingSpace(builder);
                }
                else
                    TrimTrailingSpace(builder);
            }
            else if (builder.Alignment() == TextAlignment.Justify)
            {
                // A justified paragraph's last line is not stretched: it is trimmed as a Left line
                // would be, and when reversed it also gets all the free width added to its indent,
                // then it takes the ordinary chunk-building path.
                if (isLastLine)
                {
                    if (!reversed)
                    {
                        if (!builder.Justified())
                            TrimLeadingSpace(builder);
                    }
                    else
                    {
                        TrimTrailingSpace(builder);
                        // Adds all leftover width to the indent; e.g. available 300 and content
                        // 260 raise the indent by 40.
                        builder.Indent(builder.Indent() + (builder.AvailableWidth() - builder.ContentWidth()));
                    }
                }
                else
                {
                    if (!builder.Justified())
                        TrimLeadingSpace(builder);
                    TrimTrailingSpace(builder);
                    // Free width is shared equally among the remaining spaces; e.g. available 300,
                    // content 282 and 3 spaces give 6 more per space, and contentWidth ends at
                    // 300.
                    float extra = (builder.AvailableWidth() - builder.ContentWidth()) / builder.SpaceCount();
                    // Each segment becomes its own chunk here, so stretched spaces stay separate
                    // SpaceChunks carrying their widened width instead of merging into words.
                    for (int index = 0; index < lines.Count(); ++index)
                    {
                        TextLine line = lines.Item(index);
                        if (line.IsSpace())
                        {
                            line.AddWidth(extra);
                            builder.contentWidth += extra;
                            builder.chunks.Add(new SpaceChunk(line.Source(), line.Width()));
                        }
                        else
                        {
                            ElementList glyphs = line.Glyphs();
                            WordChunk word = new WordChunk(glyphs.Item(0).Index(), line.Source());
                            word.SetWidth(line.Width());
                            // Length spans the first to the last glyph index inclusive; glyph
                            // indices 4 through 8 give 5.
                            word.SetLength(glyphs.Item(glyphs.GetCount() - 1).Index() - glyphs.Item(0).Index() + 1);
                            builder.chunks.Add(word);
                        }
                    }
                    // Returning skips the merging loop below, which would otherwise add every
                    // segment a second time.
                    return;
                }
            }
            else if (builder.Alignment() == TextAlignment.Right)
            {
                if (!reversed)
                    TrimTrailingSpace(builder);
                else if (!builder.Justified())
                    TrimLeadingSpace(builder);
                // Right alignment moves the whole free width into the indent; e.g. available 200
                // and content 150 add 50.
                builder.indent += builder.AvailableWidth() - builder.ContentWidth();
            }
            else if (builder.Alignment() == TextAlignment.Center)
            {
                if (!builder.Justified())
                    TrimLeadingSpace(builder);
                TrimTrailingSpace(builder);
                // Center splits the free width in half; the same 200 and 150 add 25.
                builder.indent += (builder.AvailableWidth() - builder.ContentWidth()) / 2f;
            }
            // Consecutive segments from the same source, spaces included, merge into one WordChunk
            // whose width and length grow; a change of source starts a new chunk. A merged
            // StartIndex plus Length covers the source text only when the glyph indices of
            // adjacent same-source segments run on without a gap.
            ChunkList chunks = builder.chunks;
            for (int index = 0; index < lines.Count(); ++index)
            {
                TextLine line = lines.Item(index);
                if (chunks.Count() > 0)
                {
                    TextChunk last = chunks.Item(chunks.Count() - 1);
                    if (last.Source() == line.Source())
                    {
                        ElementList glyphs = line.Glyphs();
                        last.SetWidth(last.Width() + line.Width());
                        last.SetLength(last.Length() + (glyphs.Item(glyphs.GetCount() - 1).Index() - glyphs.Item(0).Index() + 1));
                    }
                    else
                    {
                        ElementList glyphs = line.Glyphs();
                        WordChunk word = new WordChunk(glyphs.Item(0).Index(), line.Source());
                        word.SetWidth(line.Width());
                        word.SetLength(glyphs.Item(glyphs.GetCount() - 1).Index() - word.StartIndex() + 1);
                        builder.chunks.Add(word);
                    }
                }
                else
                {
                    ElementList glyphs = line.Glyphs();
                    WordChunk word = new WordChunk(glyphs.Item(0).Index(), line.Source());
                    word.SetWidth(line.Width());
                    word.SetLength(glyphs.Item(glyphs.GetCount() - 1).Index() - word.StartIndex() + 1);
                    builder.chunks.Add(word);
                }
            }
        }

        /// <summary>
        /// Removes at most one space segment from the front, undoing its share of spaceCount and
        /// contentWidth; a word at the front or an empty list leaves everything unchanged.
        /// </summary>
        private static void TrimLeadingSpace(LineBuilder builder)
        {
            if (builder.lines.Count() <= 0 || !builder.lines.Item(0).IsSpace())
                return;
            --builder.spaceCount;
            builder.contentWidth -= builder.lines.Item(0).Width();
            builder.lines.RemoveAt(0);
        }

        /// <summary>
        /// Mirror of TrimLeadingSpace, acting on the last segment.
        /// </summary>
        private static void TrimTrailingSpace(LineBuilder builder)
        {
            int count = builder.lines.Count();
            if (count <= 0 || !builder.lines.Item(count - 1).IsSpace())
                return;
            int lastIndex = count - 1;
            --builder.spaceCount;
            builder.contentWidth -= builder.lines.Item(lastIndex).Width();
            builder.lines.RemoveAt(lastIndex);
        }

        /// <summary>
        /// Null and glyph-less segments are dropped, so they touch neither width, metrics nor the
        /// list. Each vertical metric keeps the largest value seen, so the tallest segment sets the
        /// line's ascent.
        /// </summary>
        internal void AddLine(TextLine line)
        {
            if (line == null || line.IsEmpty())
                return;
            if (line.IsSpace())
                ++spaceCount;
            contentWidth += line.Width();
            if (ascent < line.Ascent())
                ascent = line.Ascent();
            if (descent < line.Descent())
                descent = line.Descent();
            if (lineGap < line.LineGap())
                lineGap = line.LineGap();
            if (!hasUnderline && line.HasDecoration())
                hasUnderline = true;
            lines.Add(line);
        }

        /// <summary>
        /// Unlike AddLine, this overwrites rather than maximises the three metrics, taking them
        /// straight from the style's font at its size, with descent made positive by Math.Abs.
        /// </summary>
        internal void ApplyStyleMetrics(StyleBase style)
        {
            PDFFont font = style.Font;
            float fontSize = style.FontSize;
            ascent = font.GetAscent(fontSize);
            descent = Math.Abs(font.GetDescent(fontSize));
            lineGap = font.GetLineGap(fontSize);
        }
    }
}
