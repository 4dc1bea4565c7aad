/*
 * Splits a string into lines that fit a given width, measuring words as it goes. It returns
 * TextSpan lines for text and BlankLine entries for empty lines. Wrap keeps the per-call state in
 * fields, MeasureWord reads one word, whitespace run or break, and MeasureText measures a range
 * with GDI+. Once Arabic text has switched the shared Format to right-to-left in full trust,
 * MeasureText uses cached FontMetrics instead. Widths are in inches, because the GDI+ path
 * measures in points and divides by 72. The static Format is shared by all instances, and Wrap
 * restores its flags when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace solroRio.DataReports
{
    public class TextWrapper
    {
        /// <summary>
        /// Per-call state set by Wrap and read by MeasureWord and MeasureText.
        /// </summary>
        private string text;

        private int textLength;

        private Font font;

        private float maxWidth;

        /// <summary>
        /// The size of one space, measured once per Wrap. Runs of plain spaces are sized as
        /// multiples of it.
        /// </summary>
        private SizeF spaceSize;

        private bool rightToLeft;

        /// <summary>
        /// Set once the right-to-left flag has been added to Format during the current Wrap. From
        /// then on, MeasureText loads font metrics.
        /// </summary>
        private bool rtlApplied;

        /// <summary>
        /// In partial trust no FontMetrics are loaded, so the GDI+ path is always used.
        /// </summary>
        private bool partialTrust;

        private FontMetrics fontMetrics;

        /// <summary>
        /// Metrics keyed by font name and style. The cache survives across Wrap calls until Reset.
        /// </summary>
        private Dictionary<string, FontMetrics> metricsCache;

        private static string space;

        /// <summary>
        /// Two newlines are measured and the height is halved to get the height of one empty line.
        /// </summary>
        private static string twoLines;

        private static StringFormatFlags defaultFlags;

        /// <summary>
        /// Shared by every instance and set to MeasureTrailingSpaces, so trailing spaces count in
        /// widths. defaultFlags keeps these flags for restoring.
        /// </summary>
        internal static StringFormat Format;

        internal static TextSpan[] Templates;

        static TextWrapper()
        {
            space = " ";
            twoLines = "\n\n";
            Format = (StringFormat)StringFormat.GenericTypographic.Clone();
            Format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            defaultFlags = Format.FormatFlags;
            Templates = new TextSpan[] { new TextSpan() };
        }

        public TextWrapper()
        {
            partialTrust = Helper.IsPartialTrust();
        }

        /// <summary>
        /// Returns null when Helper.IsNullString accepts the value, and also when no line is
        /// produced. The width limits each line, in inches.
        /// </summary>
        internal LayoutSpan[] Wrap(ref Font textFont, ref string value, float width, bool isRightToLeft)
        {
            if (Helper.IsNullString(value))
            {
                return null;
            }
            font = textFont;
            this.text = value;
            textLength = value.Length;
            maxWidth = width;
            rightToLeft = isRightToLeft;
            rtlApplied = false;
            fontMetrics = null;
            // Measured before the loop, so MeasureWord can size space runs without another GDI+
            // call.
            spaceSize = MeasureText(ref space, 0, 1, width, isRightToLeft);
            ItemList lines = new ItemList();
            int wordStart = 0;
            int pos = 0;
            int lineStart = 0;
            float lineWidth = 0f;
            float lineHeight = 0f;
            SizeF wordSize = SizeF.Empty;
            int wordLength;
            bool isWhiteSpace;
            bool isBreak = false;
            bool hasRtl = false;
            try
            {
                char ch;
                float emptyLineHeight = MeasureText(ref twoLines, 0, twoLines.Length, maxWidth, isRightToLeft).Height / (float)twoLines.Length;
                bool tooNarrow = false;
                bool isCrLf = false;
                while (pos < textLength)
                {
                    isBreak = false;
                    ch = text[pos];
                    // A CR followed by LF is one break of two characters; a lone CR or a lone LF
                    // is one character.
                    if (ch == '\r')
                    {
                        isBreak = true;
                        isCrLf = pos + 1 < textLength && text[pos + 1] == '\n';
                    }
                    else if (ch == '\n')
                    {
                        isBreak = true;
                        isCrLf = false;
                    }
                    if (isBreak)
                    {
                        // A height still at zero means no word was measured on this line, so the
                        // empty-line height is used.
                        if (lineHeight == 0f)
                        {
                            lineHeight = emptyLineHeight;
                        }
                        // Text before the break becomes a line, and a break at the start of a line
                        // yields a BlankLine. Example: "a\n\nb" gives a line for "a", then a blank
                        // line, then "b" once the text ends.
                        if (pos > lineStart)
                        {
                            lines.Add(new TextSpan(ref value, lineStart, pos - lineStart, lineHeight));
                        }
                        else
                        {
                            lines.Add(new BlankLine(lineHeight));
                        }
                        pos += ((!isCrLf) ? 1 : 2);
                        lineStart = pos;
                        lineWidth = 0f;
                        lineHeight = 0f;
                    }
                    else
                    {
                        isWhiteSpace = false;
                        isBreak = false;
                        wordSize.Width = 0f;
                        wordSize.Height = 0f;
                        wordLength = 0;
                        hasRtl = false;
                        wordStart = pos;
                        // Reports the next word or whitespace run with its size, and whether it is
                        // whitespace or contains Arabic characters.
                        MeasureWord(pos, out wordLength, out wordSize, out isWhiteSpace, out isBreak, out hasRtl);
                        if (rightToLeft && !rtlApplied && hasRtl)
                        {
                            rtlApplied = true;
                            Format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                        }
                        if (!isBreak || wordLength != 0)
                        {
                            pos += wordLength;
                            // The token overflows the line, so the current line may be closed and
                            // a too-wide token split.
                            if (lineWidth + wordSize.Width > width)
                            {
                                // The token's average width per character, used to split it
                                // without measuring each character.
                                float charWidth = wordSize.Width / (float)wordLength;
                                // The current line is closed only when it already has content
                                // before this token.
                                if (wordStart > lineStart)
                                {
                                    // Spaces that still fit stay on the current line. Example:
                                    // width 2, a line at 1.5 and four spaces 1.0 wide (0.25 each)
                                    // give fitting 2, so two spaces stay and the other two, 0.5
                                    // wide, begin the next line.
                                    if (isWhiteSpace && width - lineWidth >= charWidth)
                                    {
                                        int fitting = (int)Math.Floor((width - lineWidth) / charWidth);
                                        if (fitting > 0)
                                        {
                                            wordSize.Width -= (float)fitting * charWidth;
                                            wordLength -= fitting;
                                            wordStart += fitting;
                                        }
                                    }
                                    lines.Add(new TextSpan(ref value, lineStart, wordStart - lineStart, lineHeight));
                                    lineStart = wordStart;
                                    lineWidth = 0f;
                                    lineHeight = 0f;
                                }
                                // The next line starts with this token's height.
                                lineHeight = wordSize.Height;
                                // A token wider than the whole width is cut into chunks by average
                                // character width.
                                if (wordSize.Width > width)
                                {
                                    int chunkStart = 0;
                                    int index = 0;
                                    float chunkWidth = 0f;
                                    // If a single character cannot fit, wrapping stops. The lines
                                    // found so far are returned, and the rest of the text,
                                    // including the open line, is dropped.
                                    if (charWidth > width)
                                    {
                                        tooNarrow = true;
                                        break;
                                    }
                                    while (index < wordLength)
                                    {
                                        // Example: ten characters 0.5 wide each at width 2 give
                                        // two lines of four characters, and the last two stay open
                                        // with a lineWidth of 1.
                                        if (chunkWidth + charWidth > width)
                                        {
                                            lines.Add(new TextSpan(ref value, lineStart, index - chunkStart, lineHeight));
                                            // Each emitted chunk moves lineStart on, so the next
                                            // chunk continues where the previous one ended.
                                            lineStart += index - chunkStart;
                                            chunkStart = index;
                                            lineWidth = charWidth;
                                            chunkWidth = charWidth;
                                        }
                                        else
                                        {
                                            lineWidth += charWidth;
                                            chunkWidth += charWidth;
                                        }
                                        index++;
                                    }
                                    // The last chunk stays open as the current line, so a following
                                    // break or the end of the text closes it.
                                    if (index > chunkStart)
                                    {
                                        lineWidth = chunkWidth;
                                    }
                                }
                                else
                                {
                                    // The token fits on a line by itself and starts it. A
                                    // whitespace token shortened above starts at its remaining
                                    // characters.
                                    lineStart = pos - wordLength;
                                    lineWidth = wordSize.Width;
                                    lineHeight = wordSize.Height;
                                }
                            }
                            else
                            {
                                // The token fits, so the line widens and keeps its tallest height.
                                lineWidth += wordSize.Width;
                                if (wordSize.Height > lineHeight)
                                {
                                    lineHeight = wordSize.Height;
                                }
                            }
                        }
                    }
                }
                // Adds the unfinished last line, unless wrapping stopped because the width was too
                // narrow.
                if (!tooNarrow && pos > lineStart)
                {
                    lines.Add(new TextSpan(ref value, lineStart, pos - lineStart, lineHeight));
                    lineWidth = 0f;
                }
            }
            finally
            {
                // Restores Format's flags, removing any right-to-left flag this call added, even
                // when measuring throws.
                Format.FormatFlags = defaultFlags;
            }
            return lines.ToArray();
        }

        /// <summary>
        /// Starting at start, returns one of three results: a break with length 0 when the first
        /// character is CR or LF, a run of whitespace with isWhiteSpace set, or a word that runs up
        /// to the next whitespace or break. Words and whitespace runs come back with a measured
        /// size; a break does not.
        /// </summary>
        private void MeasureWord(int start, out int length, out SizeF size, out bool isWhiteSpace, out bool isBreak, out bool hasRtl)
        {
            length = 0;
            size = SizeF.Empty;
            isWhiteSpace = false;
            isBreak = false;
            hasRtl = false;
            int i = start;
            int spaceKind = -1;
            char c;
            while (i < textLength)
            {
                c = text[i];
                bool lineBreak = c == '\n' || c == '\r';
                bool whiteSpace = !lineBreak && char.IsWhiteSpace(c);
                if (lineBreak || whiteSpace)
                {
                    // Whitespace ends a word already begun, and the word is measured without that
                    // whitespace.
                    if (i > start)
                    {
                        size = MeasureText(ref text, start, length, maxWidth, hasRtl);
                        isWhiteSpace = false;
                        return;
                    }
                    if (lineBreak)
                    {
                        isBreak = lineBreak;
                        return;
                    }
                    isWhiteSpace = true;
                    // spaceKind decides how the run is sized. It ends at 0 for a run of spaces,
                    // becomes 1 once a non-space whitespace character follows a space, and starts
                    // at -1 when the run begins with other whitespace.
                    spaceKind = ((c == ' ') ? 0 : -1);
                    length = i - start + 1;
                    i++;
                    while (i < textLength)
                    {
                        c = text[i];
                        if (spaceKind != 1 && c == ' ')
                        {
                            spaceKind = 0;
                            length++;
                        }
                        else
                        {
                            if (!char.IsWhiteSpace(c) || c == '\n' || c == '\r')
                            {
                                break;
                            }
                            spaceKind = 1;
                            length++;
                        }
                        i++;
                    }
                    // Example: three spaces with a space width of 0.05 give a width of 0.15, with
                    // no GDI+ call.
                    if (spaceKind == 0)
                    {
                        size.Width = spaceSize.Width * (float)length;
                        size.Height = spaceSize.Height;
                        return;
                    }
                    size = MeasureText(ref text, start, length, maxWidth, hasRtl);
                    return;
                }
                else
                {
                    length++;
                    // When right-to-left output was requested, characters in the Arabic block
                    // U+0600 to U+06FF mark the word as right-to-left and, once per Wrap, add the
                    // right-to-left flag to Format.
                    if (rightToLeft && !hasRtl && c >= '\u0600' && c <= '\u06FF')
                    {
                        hasRtl = true;
                        if (!rtlApplied)
                        {
                            rtlApplied = true;
                            Format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                        }
                    }
                }
                i++;
            }
            // A word that runs to the end of the text is measured here.
            if (length > 0)
            {
                size = MeasureText(ref text, start, length, maxWidth, hasRtl);
            }
        }

        /// <summary>
        /// Loads metrics for the current font once per Wrap, reusing the cache keyed by name and
        /// style (for example "Serif_Bold"). In partial trust, fontMetrics stays null.
        /// </summary>
        private void EnsureFontMetrics()
        {
            if (fontMetrics != null)
            {
                return;
            }
            if (!partialTrust)
            {
                string key = string.Format("{0}_{1}", font.Name, font.Style);
                if (metricsCache == null)
                {
                    metricsCache = new Dictionary<string, FontMetrics>();
                }
                if (metricsCache.Count > 0 && metricsCache.ContainsKey(key))
                {
                    fontMetrics = metricsCache[key];
                    return;
                }
                fontMetrics = new FontMetrics(font);
                metricsCache.Add(key, fontMetrics);
            }
        }

        /// <summary>
        /// Returns the shaped string only when shaping reports no error. On an error or an
        /// exception, the input comes back unchanged.
        /// </summary>
        private static string ShapeArabic(ref string value)
        {
            try
            {
                ArabicShaping arabicShaping = new ArabicShaping(8);
                string shaped = arabicShaping.shape(value);
                if (!arabicShaping.Error)
                {
                    value = shaped;
                }
            }
            catch
            {
            }
            return value;
        }

        private SizeF MeasureText(ref string value, int start, int length, float width, bool shape)
        {
            // Font metrics are consulted only after right-to-left text has switched Format.
            if (rtlApplied)
            {
                this.EnsureFontMetrics();
            }
            if (fontMetrics != null && !fontMetrics.j)
            {
                // Measures just the range, shaping it first when it contains Arabic characters.
                string part = value.Substring(start, length);
                if (shape)
                {
                    part = ShapeArabic(ref part);
                }
                float sizeInPoints = font.SizeInPoints;
                return new SizeF(fontMetrics.a(part, sizeInPoints) / 72f, (Math.Abs(fontMetrics.b(sizeInPoints)) + Math.Abs(fontMetrics.a(sizeInPoints))) / 72f);
            }
            // On the GDI+ path, the width is converted from inches to points, and the measuring
            // Graphics is switched to points for the call and restored afterward.
            width *= 72f;
            Graphics graphics = ReportDrawing.GetMeasureGraphics();
            GraphicsUnit pageUnit = graphics.PageUnit;
            graphics.PageUnit = GraphicsUnit.Point;
            RectangleF bounds = RectangleF.Empty;
            try
            {
                string measured;
                // Right-to-left text that is not shaped is measured as its own substring;
                // otherwise the range is measured in place within the full string.
                if (rightToLeft && !shape)
                {
                    measured = value.Substring(start, length);
                    start = 0;
                }
                else
                {
                    measured = value;
                }
                CharacterRange[] ranges = new CharacterRange[]
                {
                    new CharacterRange(start, length)
                };
                // The width is truncated to whole points, and the height is large so the range is
                // never cut off vertically.
                RectangleF layoutRect = new RectangleF(0f, 0f, (int)width, 999999f);
                // Sets the range on the shared Format, and only the first region's bounds are
                // used.
                Format.SetMeasurableCharacterRanges(ranges);
                bounds = graphics.MeasureCharacterRanges(measured, font, layoutRect, Format)[0].GetBounds(graphics);
            }
            finally
            {
                graphics.PageUnit = pageUnit;
            }
            // Converts the bounds from points to inches; for example, 36 points wide becomes 0.5.
            SizeF size = bounds.Size;
            size.Width /= 72f;
            size.Height /= 72f;
            return size;
        }

        /// <summary>
        /// Drops the text, the metrics and the whole cache, so the next Wrap starts from scratch.
        /// </summary>
        internal void Reset()
        {
            text = null;
            fontMetrics = null;
            if (metricsCache != null)
            {
                metricsCache.Clear();
                metricsCache = null;
            }
        }
    }
}
