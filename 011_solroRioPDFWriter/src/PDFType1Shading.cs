using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Summary description for PDFType1Shading.
	/// </summary>
	public class PDFType1Shading : PDFShading
	{
		#region Private Members
		private float[] m_Domain;
		private float[] m_TMatrix;
		#endregion

		#region Public Constructors
		/// <summary>
		/// PDF Type 1 (function-based) shading
		/// </summary>
		/// <param name="colorSpace">Color space that the shading will be used with</param>
		/// <param name="domain">Domain of the shading</param>
		/// <param name="tMatrix">Transformation matrix</param>
		/// <param name="function">PDFFunction that calculates the colors</param>
		public PDFType1Shading(PDFColor colorSpace, float[] domain, float[] tMatrix, PDFFunction function)
		{
			Initialize(colorSpace, domain, tMatrix, function);
		}
		#endregion

		#region Internal Constructors
		internal PDFType1Shading()
		{
		}
		#endregion

		#region Internal Methods
		internal void Initialize(PDFColor colorSpace, float[] domain, float[] tMatrix, PDFFunction function)
		{
			shadingType = 1;
			this.colorSpace = colorSpace;
			m_Domain = domain;
			m_TMatrix = tMatrix;
			this.function = function;
		}

		/// <summary>
		/// Prepares the shading for saving
		/// </summary>
		/// <param name="pdf">the content that uses the shading</param>
		/// <param name="dummy">Memorystream to convert to binary</param>
		internal override void à55(ref à88 pdf, ref à14 dummy)
		{
			base.à55(ref pdf, ref dummy);
		}

		/// <summary>
		/// Writes a Type 1 shading to the PDF output.
		/// </summary>
		/// <param name="pdf">the output containing the PDFDocument</param>
		public override void Write(ref PdfStreamWriter pdf)
		{
			this.document.SetObjectOffset(ObjectNumber, (int)pdf.Position);
			pdf.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
			pdf.WriteLine("<<");
			pdf.WriteLine(string.Format("/ShadingType {0}", this.shadingType));
			pdf.WriteLine(string.Format("/ColorSpace {0}", this.GetColorSpaceName()));

			if (m_Domain != null)
				pdf.WriteLine(string.Format("/Domain {0}", PdfNumberFormat.FormatArray(m_Domain)));
			if (m_TMatrix != null)
				pdf.WriteLine(string.Format("/Matrix {0}", PdfNumberFormat.FormatArray(m_TMatrix)));

			pdf.WriteLine(string.Format("/Function {0} 0 R", this.function.ObjectNumber));

			pdf.WriteLine(">>");
			pdf.WriteLine("endobj");

			this.function.Write(ref pdf);

			if (this.colorSpaceObject != null)
				this.colorSpaceObject.Write(ref pdf);

			closed = true;
		}
		#endregion
	}
}
