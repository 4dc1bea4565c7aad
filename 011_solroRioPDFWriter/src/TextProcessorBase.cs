using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// Decides the replacement of one text shown on a page. It gets the shown text and returns the
    /// new one, with matched set when the text is to be replaced; font and fontSize (when not null
    /// and above zero) select the font the replacement is shown in, and splitLines breaks a
    /// replacement holding line breaks into lines.
    /// </summary>
    public delegate string PdfTextEvaluator(string text, out bool matched, out PDFFont font, out float fontSize, out bool splitLines);

    /// <summary>
    /// Walks the content streams of a page and hands each stream object to the subclass
    /// (TextRewriter), which may rewrite its bytes.
    /// </summary>
    internal abstract class TextProcessorBase
    {
        internal Page CurrentPage;

        internal DocumentBase Document;

        internal TextProcessorBase(Page page)
        {
            this.CurrentPage = page;
            this.Document = (page != null) ? page.document : null;
        }

        /// <summary>
        /// Processes one content stream object whose decoded bytes are in StreamBytes.
        /// </summary>
        internal abstract void à1880(ref PdfObject po);

        /// <summary>
        /// Processes every content stream of the page; a stream is decoded once and kept on its
        /// object.
        /// </summary>
        internal void ProcessContent()
        {
            if (this.CurrentPage == null || this.Document == null)
            {
                return;
            }
            // Contents may be one stream reference or an array of them, direct or indirect.
            PdfArray contentArray = ((PdfObject)this.CurrentPage).GetArray("Contents");
            for (int i = 0; i < contentArray.Items.Count; i++)
            {
                PdfData item = contentArray.Items[i];
                if (item == null || item.DataType != PdfDataType.ObjRef)
                {
                    continue;
                }
                PdfObject stream = XRefReader.LoadObject(((PdfObjectReference)item).ObjectNumber(), this.Document);
                if (stream == null || !(stream is PdfResource))
                {
                    continue;
                }
                if (stream.StreamBytes == null)
                {
                    stream.StreamBytes = PDFEditor.ReadStreamData(stream.ObjectNumber, stream, this.Document, true, true);
                    if (stream.StreamBytes != null)
                    {
                        // The bytes are kept decoded, so the stream no longer carries its filter.
                        stream.dictionary.Remove("Filter");
                        stream.dictionary.Remove("DecodeParms");
                        stream.SetDictionaryItem("Length", new PdfNumber(stream.StreamBytes.Length));
                    }
                }
                if (stream.StreamBytes != null && stream.StreamBytes.Length > 0)
                {
                    this.à1880(ref stream);
                }
            }
        }
    }
}
