/*
 * Chunk for a space holding only a width, which justification grows via AddWidth; SetWidth and
 * SetLength stay the base no-ops.
 */
namespace solroRio.PDFWriter
{
    internal class SpaceChunk : TextChunk
    {
        private float width;

        internal SpaceChunk(ContentSource source, float width)
          : base(source)
        {
            this.width = width;
        }

        internal override float Width() => width;

        internal override void AddWidth(float value) => width += value;

        internal override bool IsSpace() => true;
    }
}
