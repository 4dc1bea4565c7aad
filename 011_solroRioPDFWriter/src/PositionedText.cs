/*
 * Immutable pairing of a text string with the x and y coordinates given at construction.
 */
namespace solroRio.PDFWriter
{
    internal class PositionedText
    {
        private float x;
        private float y;
        private string text;

        internal PositionedText(float x, float y, string text)
        {
            this.x = x;
            this.y = y;
            this.text = text;
        }

        internal float X() => x;

        internal float Y() => y;

        internal string Text() => text;
    }
}
