/*
 * A content source that carries only an alignment and a gap, reporting itself as a Paragraph
 * segment with no text, style or URL.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    internal class AlignedContent : ContentSource
    {
        private float gap;
        private TextAlignment alignment;

        internal AlignedContent(TextAlignment alignment, float gap)
        {
            this.gap = gap;
            this.alignment = alignment;
        }

        internal override SegmentKind Kind() => SegmentKind.Paragraph;

        internal override TextAlignment Alignment() => alignment;

        internal override float Gap() => gap;
    }
}
