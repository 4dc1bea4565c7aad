using System;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Summary description for PDFFunction.
	/// </summary>
    public class PDFType3Function : PDFFunction
    {
        private PDFFunction[] m_functions;
        private float[] m_Bounds;
        private float[] m_Encode;

        public PDFType3Function(float[] domain, float[] range, PDFFunction[] functions, float[] bounds, float[] encode)
            : base(3)
        {
            Domain = domain;
            Range = range;
            m_functions = functions;
            m_Bounds = bounds;
            m_Encode = encode;
        }

        /// <summary>
        /// Sets or gets the Functions.
        /// </summary>
        public PDFFunction[] Functions
        {
            get
            {
                return m_functions;
            }
            set
            {
                m_functions = value;
            }
        }

        /// <summary>
        /// Sets or gets the each Function's Bounds attribute.
        /// </summary>
        public float[] Bounds
        {
            get
            {
                return m_Bounds;
            }
            set
            {
                m_Bounds = value;
            }
        }

        /// <summary>
        /// Sets or gets the Encode attribute.
        /// </summary>
        public float[] Encode
        {
            get
            {
                return this.m_Encode;
            }
            set
            {
                this.m_Encode = value;
            }
        }

        /// <summary>
        /// writes the type 3 function to the real pdf document object.
        /// </summary>
        public override void PreSave(ref PdfStreamWriter pdf)
        {
            this.document.OffsetTable(_n, (int)pdf.Position);
            pdf.Write(_n.ToString() + " 0 obj");
            pdf.Write("<<");
            pdf.Write(string.Format("/FunctionType {0}", _ft.ToString()));
            pdf.Write(string.Format("/Domain {0}", PDFHelper.GetCSValue(Domain)));

            if (this.Range != null)
                pdf.Write(string.Format("/Range {0}", PDFHelper.GetCSValue(Range)));

            pdf.Write(string.Format("/Functions {0}", PDFHelper.GetCSValue(m_functions)));

            pdf.Write(string.Format("/Bounds {0}", PDFHelper.GetCSValue(m_Bounds)));
            pdf.Write(string.Format("/Encode {0}", PDFHelper.GetCSValue(m_Encode)));

            pdf.Write(">>");
            pdf.Write("endobj");

            saved = true;

        }
    }
}
