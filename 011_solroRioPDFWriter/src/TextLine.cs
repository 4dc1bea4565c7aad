/*
 * One word or space segment of a line: glyphs from a single ContentSource, their total width, and
 * a kind that tells spaces apart. LineBuilder adds these, reads their metrics to size the line,
 * and turns their glyph indices into chunks.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    internal class TextLine
    {
        private float width;
        private ContentSource source;
        private ElementKind kind;
        private StyleBase style;
        private ElementList glyphs;

        internal TextLine(ElementKind kind, ContentSource source)
        {
            width = 0.0f;
            this.kind = kind;
            this.source = source;
            // The style is read once here; metric and width methods use this copy, while
            // CanBreakWords asks the source again.
            style = source.Style();
            glyphs = new ElementList();
        }

        internal TextLine(ElementKind kind, ContentSource source, CharGlyph[] glyphs, float width)
        {
            this.width = width;
            this.kind = kind;
            this.source = source;
            style = source.Style();
            this.glyphs = new ElementList(glyphs);
        }

        internal float Width() => width;

        internal void AddWidth(float value) => width += value;

        internal ContentSource Source() => source;

        internal ElementKind Kind() => kind;

        internal ElementList Glyphs() => glyphs;

        internal float Ascent()
        {
            float num = style.f;
            // Adds style.f to the font ascent only when it is positive, while Descent adds its
            // magnitude only when negative; e.g. 2 raises ascent by 2 and -3 raises descent by 3.
            return style.Font.GetAscent(style.FontSize) + ((double)num > 0.0 ? num : 0.0f);
        }

        internal float Descent()
        {
            float num = style.f;
            return (float)System.Math.Abs(style.Font.GetDescent(style.FontSize)) + (float)((double)num < 0.0 ? System.Math.Abs(num) : 0.0);
        }

        internal float LineGap() => style.Font.GetLineGap(style.FontSize);

        internal bool CanBreakWords() => source.Style().BestWordFit && glyphs.GetCount() > 4;

        internal bool IsEmpty() => glyphs.GetCount() <= 0;

        internal bool IsSpace() => kind == ElementKind.Space;

        internal bool HasDecoration() => style.à1320 || source.Url() != null;

        internal void AppendGlyph(int index, char character)
        {
            float charWidth = style.Font.GetCharWidth(character, style.FontSize);
            // Each glyph's width is the font width plus style.e, and that same value goes into
            // both the running total and the glyph; e.g. 5.5 plus 0.5 adds 6.
            float num = charWidth + style.e;
            width += num;
            glyphs.Add(new CharGlyph(index, character, num));
        }
    }
}
