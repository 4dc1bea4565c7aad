/*
 * A stitching PDF function (FunctionType 3) that joins several sub-functions using Bounds and
 * Encode arrays. Register gives this object, and then each sub-function, a document object number.
 * Write uses those numbers in its /Functions array, so Register must run before Write. Write emits
 * its own dictionary first and then writes each sub-function as a separate object after its
 * endobj.
 */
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

        /// <summary>
        /// Passes 3 to the base constructor and stores the arrays as references, so later changes
        /// to the caller's arrays show up when the function is written.
        /// </summary>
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
        public override void Write(ref PdfStreamWriter pdf)
        {
            // Records where this object starts in the output before any byte of it is written, so
            // the document can list its offset.
            this.document.SetObjectOffset(ObjectNumber, (int)pdf.Position);
            pdf.WriteLine(ObjectNumber.ToString() + " 0 obj");
            pdf.WriteLine("<<");
            pdf.WriteLine(string.Format("/FunctionType {0}", _ft.ToString()));
            pdf.WriteLine(string.Format("/Domain {0}", PdfNumberFormat.FormatArray(Domain)));

            // Range is optional here and is left out when null.
            if (this.Range != null)
                pdf.WriteLine(string.Format("/Range {0}", PdfNumberFormat.FormatArray(Range)));

            // Sub-functions are written as indirect references, for example object numbers 7 and 8
            // give "[7 0 R 8 0 R]".
            pdf.WriteLine(string.Format("/Functions {0}", FunctionReferences(m_functions)));

            // Bounds and Encode have no null check like Range, so they are always written.
            pdf.WriteLine(string.Format("/Bounds {0}", PdfNumberFormat.FormatArray(m_Bounds)));
            pdf.WriteLine(string.Format("/Encode {0}", PdfNumberFormat.FormatArray(m_Encode)));

            pdf.WriteLine(">>");
            pdf.WriteLine("endobj");

            // The object is marked closed before its sub-functions are written, and each
            // sub-function then writes its own object.
            closed = true;
            foreach (PDFFunction function in this.m_functions)
            {
                function.Write(ref pdf);
            }
        }

        internal override void Register(DocumentBase doc)
        {
            base.Register(doc);
            // Each sub-function is registered after this one, so it gets a higher object number
            // than the function that refers to it.
            foreach (PDFFunction function in this.m_functions)
            {
                function.Register(doc);
            }
        }
    
        /// <summary>
        /// "[n 0 R ...]" of the functions.
        /// </summary>
        private static string FunctionReferences(PDFFunction[] functions)
        {
            // A null or empty array yields "[]", and a space goes only between entries.
            System.Text.StringBuilder text = new System.Text.StringBuilder("[");
            for (int i = 0; functions != null && i < functions.Length; i++)
            {
                text.Append(i > 0 ? " " : string.Empty).Append(functions[i].ObjectNumber).Append(" 0 R");
            }
            return text.Append(']').ToString();
        }
    }
}
