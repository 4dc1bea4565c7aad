/*
 * Chunk naming a span of its source's text by start index and length, with a width that
 * ApplyAlignment sets and grows as segments merge.
 */
namespace solroRio.PDFWriter
{
    internal class WordChunk : TextChunk
    {
        private int startIndex;
        private int length;
        private float width;

        internal WordChunk(int startIndex, ContentSource source)
          : base(source)
        {
            this.startIndex = startIndex;
        }

        internal override int StartIndex() => startIndex;

        internal override int Length() => length;

        internal override void SetLength(int value) => length = value;

        internal override float Width() => width;

        internal override void SetWidth(float value) => width = value;

        /// <summary>
        /// Expects StartIndex and Length to lie inside the source text; e.g. "Hello world" with 6
        /// and 5 yields "world", while a SpaceChunk's start of -1 makes Substring throw.
        /// </summary>
        internal static string TextOf(TextChunk chunk) =>
            chunk.Source().Text().Substring(chunk.StartIndex(), chunk.Length());
    }
}
