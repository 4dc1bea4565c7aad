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
        public override void PreSave(ref PdfStreamWriter pdf)
        {
            this.document.OffsetTable(_n, (int)pdf.Position);

            byte[] chArr = new byte[m_psString.Length];
            for (int i = 0; i < chArr.Length; ++i)
            {
                chArr[i] = (byte)(m_psString[i]);
            }

            MemoryStreamWriter reflatemem = new MemoryStreamWriter();
            reflatemem.Write(chArr);
            reflatemem.Compress();

            pdf.Write(string.Format("{0} 0 obj", _n.ToString()));
            pdf.Write("<<");
            pdf.Write(string.Format("/FunctionType {0}", _ft.ToString()));
            pdf.Write(string.Format("/Domain {0}", PDFHelper.GetCSValue(Domain)));
            pdf.Write(string.Format("/Range {0}", PDFHelper.GetCSValue(Range)));
            pdf.Write(string.Format("/Length {0} ", reflatemem.Length));
            if (reflatemem.Compressed)
                pdf.Write("/Filter /FlateDecode ");
            pdf.Write(">>");
            pdf.WriteStringCrLf("stream");



            if (reflatemem != null)
            {
                byte[] dummyBuf = reflatemem.Buffer;
                int dummyCount = (int)reflatemem.Length;

                if (document.encryption != null)
                {
                    document.encryption.InitKey(_n, 0);
                    dummyBuf = document.encryption.Encrypt(dummyBuf, dummyCount);
                    pdf.WriteBytesWithLength(dummyBuf, dummyBuf.Length);
                }
                else
                    pdf.WriteBytesWithLength(dummyBuf, dummyCount);
            }
            pdf.WriteRawByte((byte)13);
            pdf.Write("");
            pdf.Write("endobj");

            saved = true;
        }
    }
}
