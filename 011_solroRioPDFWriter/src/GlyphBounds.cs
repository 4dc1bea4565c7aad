/*
 * Immutable value holding a glyph's width, height, signed shift and an int offset, all set once by
 * the constructor and read through getters; no code here interprets them.
 */
namespace solroRio.PDFWriter
{
    internal struct GlyphBounds
    {
        private int offset;
        private ushort width;
        private ushort height;
        private short shift;

        internal GlyphBounds(ushort width, ushort height, short shift, int offset)
        {
            this.width = width; this.height = height; this.shift = shift; this.offset = offset;
        }
        internal ushort GetWidth() { return width; }
        internal ushort GetHeight() { return height; }
        internal short GetShift() { return shift; }
        internal int GetOffset() { return offset; }
    }
}
