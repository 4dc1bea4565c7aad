/*
 * Immutable record of one placed character: its index in the source text, the character itself,
 * and the width TextLine.AppendGlyph computed for it.
 */
namespace solroRio.PDFWriter
{
    internal class CharGlyph
    {
        private int index;
        private char character;
        private float width;

        internal CharGlyph(int index, char character, float width)
        {
            this.index = index;
            this.character = character;
            this.width = width;
        }

        internal int Index() => index;

        internal char Character() => character;

        internal float Width() => width;
    }
}
