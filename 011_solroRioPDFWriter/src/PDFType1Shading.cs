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
		internal override void PrepareForSave(ref PdfRawData pdf, ref MemoryStreamWriter dummy)
		{
			base.PrepareForSave(ref pdf, ref dummy);
		}

		/// <summary>
		/// Writes a Type 1 shading to the PDF output.
		/// </summary>
		/// <param name="pdf">the output containing the PDFDocument</param>
		public override void PreSave(ref PdfStreamWriter pdf)
		{
			this.document.OffsetTable(_n, (int)pdf.Position);
			pdf.Write(string.Format("{0} 0 obj", _n));
			pdf.Write("<<");
			pdf.Write(string.Format("/ShadingType {0}", this.shadingType));
			pdf.Write(string.Format("/ColorSpace {0}", this.GetColorSpaceName()));

			if (m_Domain != null)
				pdf.Write(string.Format("/Domain {0}", PDFHelper.GetCSValue(m_Domain)));
			if (m_TMatrix != null)
				pdf.Write(string.Format("/Matrix {0}", PDFHelper.GetCSValue(m_TMatrix)));

			pdf.Write(string.Format("/Function {0} 0 R", this.function._n));

			pdf.Write(">>");
			pdf.Write("endobj");

			this.function.PreSave(ref pdf);

			if (this.colorSpaceObject != null)
				this.colorSpaceObject.PreSave(ref pdf);

			saved = true;
		}
		#endregion
	}
}
