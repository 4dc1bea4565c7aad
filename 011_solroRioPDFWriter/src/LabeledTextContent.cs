/*
 * Text content that also carries a URL, returned from Url() in place of the base empty string;
 * TextLine.HasDecoration consults it.
 */
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
    internal class LabeledTextContent : TextContent
    {
        private string url;

        internal LabeledTextContent(string text, StyleBase style, string url, bool convert)
          : base(text, style, convert)
        {
            this.url = url;
        }

        internal override string Url() => url;
    }
}
