/*
 * Base for the content pieces a line is built from; each query has a default (Text kind, empty
 * text and URL, null style, Left alignment, zero gap) that subclasses override.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    internal abstract class ContentSource
    {
        internal ContentSource()
        {
        }

        internal virtual SegmentKind Kind() => SegmentKind.Text;

        internal virtual string Text() => string.Empty;

        internal virtual StyleBase Style() => null;

        internal virtual string Url() => string.Empty;

        internal virtual TextAlignment Alignment() => TextAlignment.Left;

        internal virtual float Gap() => 0.0f;
    }
}
