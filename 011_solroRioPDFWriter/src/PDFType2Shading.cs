using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Summary description for PDFType2Shading.
	/// </summary>
    public class PDFType2Shading : PDFShading
	{
		#region Private Members
		private float[] m_Coords;
		private float[] m_Domain;
		private bool[] m_Extend;
		#endregion

		#region Public Constructors
		/// <summary>
		/// Constructor for creating a Type 2 (Axial Shading)
		/// </summary>
		/// <param name="colorSpace">Color space that the shading will be used with (/DeviceRGB for example)</param>
		/// <param name="coords">List of floats with the coordinates of the points to blend.</param>
		/// <param name="domain">List of floats with the min/max domain values.</param>
		/// <param name="function">PDFFunction that is used to calculate the blending.</param>
		/// <param name="extend">List that specifies if the shading should extend.</param>
		public PDFType2Shading(PDFColor colorSpace, float[] coords, float[] domain, PDFFunction function, bool[] extend)
		{
			Construct(colorSpace, coords, domain, function, extend);
		}
		#endregion

		#region Internal Constructors
		/// <summary>
		/// Default constructor for PDFType2Shading 
		/// </summary>
		internal PDFType2Shading()
		{
		}
		#endregion

		#region Internal Methods
		internal virtual void Construct(PDFColor colorSpace, float[] coords, float[] domain, PDFFunction function, bool[] extend)
		{
			//change it to axial
			shadingType = 2;
			this.colorSpace = colorSpace;
			m_Coords = coords;
			m_Domain = domain;
			this.function = function;
			m_Extend = extend;
		}

		/// <summary>
		/// Flips the Y coordinates of the shading points, because
		/// Y coordinates in pdf start at the lower left corner.
		/// Then, as every shading, it is added to the resources and painted ("sh").
		/// </summary>
		/// <param name="pdf">the content that uses the shading</param>
		/// <param name="dummy">the content stream</param>
		internal override void à55(ref à88 pdf, ref à14 dummy)
		{
			//we're flipping the drawn image here to match the coordinates
			//from the original image.
			if (this.m_Coords != null)
			{
				int yaxis = 1;
				int axis = 0;

				if(m_Coords.Length == 4)	axis = 3;
				else if(m_Coords.Length == 6)	axis = 4;

				m_Coords[yaxis] = pdf.à489(m_Coords[yaxis]);
				m_Coords[axis] = pdf.à489(m_Coords[axis]);
			}
			base.à55(ref pdf, ref dummy);

		}

		/// <summary>
		/// Writes a Type 2 shading to the PDF output.
		/// </summary>
		/// <param name="pdf">the output containing the PDFDocument</param>
		public override void Write(ref PdfStreamWriter pdf)
		{
			this.document.SetObjectOffset(ObjectNumber, (int)pdf.Position);
			pdf.WriteLine(string.Format("{0} 0 obj", ObjectNumber));
			pdf.WriteLine("<<");
			pdf.WriteLine(string.Format("/ShadingType {0}", this.shadingType));
			pdf.WriteLine(string.Format("/ColorSpace {0}", this.GetColorSpaceName()));
			pdf.WriteLine(string.Format("/Coords {0}", PdfNumberFormat.FormatArray(this.m_Coords)));
			if (this.m_Domain != null)
				pdf.WriteLine(string.Format("/Domain {0}", PdfNumberFormat.FormatArray(m_Domain)));
			pdf.WriteLine(string.Format("/Function {0} 0 R", this.function.ObjectNumber));
			if (this.m_Extend != null)
			{
				if (m_Extend[0] || m_Extend[1])
					pdf.WriteLine(string.Format("/Extend [{0} {1}]", m_Extend[0] ? "true" : "false", m_Extend[1] ? "true" : "false"));
			}
			pdf.WriteLine(">>");
			pdf.WriteLine("endobj");
			this.function.Write(ref pdf);

			if (colorSpaceObject != null)
				colorSpaceObject.Write(ref pdf);
			
			closed = true;
		}
		#endregion
	}
}
