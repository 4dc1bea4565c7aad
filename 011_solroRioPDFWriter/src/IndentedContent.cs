/*
 * Same alignment-and-gap content as AlignedContent, but it reports itself as a LineBreak segment
 * instead of Paragraph.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    internal class IndentedContent : AlignedContent
    {
        internal IndentedContent(TextAlignment alignment, float gap)
          : base(alignment, gap)
        {
        }

        internal override SegmentKind Kind() => SegmentKind.LineBreak;
    }
}
