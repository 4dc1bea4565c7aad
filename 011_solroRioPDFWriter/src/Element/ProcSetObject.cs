/*
 * Writes the procedure set as one indirect PDF object holding the names /PDF, /Text and /ImageC,
 * emitted once when closed.
 */
namespace solroRio.PDFWriter.Element
{
    internal class ProcSetObject : PdfObject
    {
        internal ProcSetObject(Document parent)
        {
            document = parent;
            m_IsIndirectObject = true;
        }


        public override void Write(ref PdfStreamWriter writer)
        {
            // The offset is recorded before the header is written, so the cross-reference entry
            // points at the "obj" line.
            document.SetObjectOffset(ID, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", ID));

            writer.WriteLine("[/PDF /Text /ImageC]");

            writer.WriteLine("endobj");
            return;
        }

        public override bool IsModified
        {
            get { return m_IsModified; }
            set { m_IsModified = value; }
        }

        /// <summary>
        /// Writes at most once; any later Close returns immediately.
        /// </summary>
        public override void Close(ref PdfStreamWriter writer)
        {
            if (IsClosed)
                return;
            if (m_IsIndirectObject)
                this.Write(ref writer);
            m_IsClosed = true;
        }
    }
}
