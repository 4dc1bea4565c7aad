/*
 * Base for the pieces of a finished line, each tied to the ContentSource it came from. Defaults
 * are StartIndex -1, Length 0 and Width 0, with setters that do nothing, so any call a subclass
 * does not override is silently ignored.
 */
namespace solroRio.PDFWriter
{
    internal abstract class TextChunk
    {
        private ContentSource source;

        internal TextChunk(ContentSource source) => this.source = source;

        internal ContentSource Source() => source;

        internal virtual int StartIndex() => -1;

        internal virtual int Length() => 0;

        internal virtual void SetLength(int value)
        {
        }

        internal virtual float Width() => 0.0f;

        internal virtual void SetWidth(float value)
        {
        }

        internal virtual void AddWidth(float value)
        {
        }

        internal virtual bool IsSpace() => false;
    }
}
