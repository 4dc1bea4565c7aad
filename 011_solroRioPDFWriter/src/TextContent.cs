/*
 * Content source holding a text string and its style; when convert is true the text is first
 * passed through GraphicsElement.à120 and that result is kept.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    internal class TextContent : ContentSource
    {
        private string text;
        private StyleBase style;

        internal TextContent(string text, StyleBase style, bool convert)
        {
            this.text = convert ? GraphicsElement.à120(ref text) : text;
            this.style = style;
        }

        internal override string Text() => text;

        internal override StyleBase Style() => style;
    }
}
