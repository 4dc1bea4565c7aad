/*
 * A PDF function given as PostScript calculator code (FunctionType 4), stored as a string. Write
 * turns the code into bytes, buffers and compresses them in memory, and writes a stream object
 * whose dictionary carries Domain, Range, Length and, when the data was compressed, a Flate
 * filter. When the document has encryption, the stream bytes are encrypted for this object before
 * they are written.
 */
using System;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Summary description for PDFType4Function.
	/// </summary>
    public class PDFType4Function : PDFFunction
    {
        private string m_psString;

        public PDFType4Function(float[] domain, float[] range, string postscript)
            : base(4)
        {
            Domain = domain;
            Range = range;
            m_psString = postscript;
        }

        /// <summary>
        /// Sets or gets the postscript code string.
        /// </summary>
        public string Postscript
        {
            get
            {
                return m_psString;
            }
            set
            {
                m_psString = value;
            }
        }

        /// <summary>
        /// Writes the type 4 function to the pdf document
        /// </summary>
        public override void Write(ref PdfStreamWriter pdf)
        {
            this.document.SetObjectOffset(ObjectNumber, (int)pdf.Position);

            // Each char is cast to a single byte and keeps only its low 8 bits, so U+0141 (321)
            // becomes 65, the byte for 'A'.
            byte[] chArr = new byte[m_psString.Length];
            for (int i = 0; i < chArr.Length; ++i)
            {
                chArr[i] = (byte)(m_psString[i]);
            }

            MemoryStreamWriter reflatemem = new MemoryStreamWriter();
            reflatemem.WriteBytes(chArr);
            // Compress can leave the data uncompressed; Compressed tells which and decides whether
            // /Filter /FlateDecode is written.
            reflatemem.Compress();

            pdf.WriteLine(string.Format("{0} 0 obj", ObjectNumber.ToString()));
            pdf.WriteLine("<<");
            pdf.WriteLine(string.Format("/FunctionType {0}", _ft.ToString()));
            pdf.WriteLine(string.Format("/Domain {0}", PdfNumberFormat.FormatArray(Domain)));
            pdf.WriteLine(string.Format("/Range {0}", PdfNumberFormat.FormatArray(Range)));
            // Length is the number of buffered bytes, taken from the writer's position.
            pdf.WriteLine(string.Format("/Length {0} ", reflatemem.Position));
            if (reflatemem.Compressed)
                pdf.WriteLine("/Filter /FlateDecode ");
            pdf.WriteLine(">>");
            pdf.WriteStringCrLf("stream");



            if (reflatemem != null)
            {
                byte[] dummyBuf = reflatemem.Buffer;
                // Only the first Position bytes of Buffer hold data, so the count is passed along
                // with the buffer.
                int dummyCount = (int)reflatemem.Position;

                if (document.encryption != null)
                {
                    // Encryption is set to this object's number and generation 0 before the bytes
                    // are encrypted.
                    document.encryption.SetObjectIds(ObjectNumber, 0);
                    dummyBuf = document.encryption.EncryptBytes(dummyBuf, dummyCount);
                    pdf.WriteBytesWithLength(dummyBuf, dummyBuf.Length);
                }
                else
                    pdf.WriteBytesWithLength(dummyBuf, dummyCount);
            }
            // A carriage return ends the data before the endstream keyword.
            pdf.WriteRawByte((byte)13);
            pdf.WriteLine("endstream");
            pdf.WriteLine("endobj");

            closed = true;
        }
    }
}
