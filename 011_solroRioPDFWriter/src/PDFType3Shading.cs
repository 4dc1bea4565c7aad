using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Summary description for PDFType3Shading.
	/// </summary>
	public class PDFType3Shading : PDFType2Shading
	{
		#region Internal Constructors
		internal PDFType3Shading()
		{
		}
		#endregion

		#region Public Constructors
		/// <summary>
		/// PDF Type 3 (Radial) shading
		/// </summary>
		/// <param name="colorSpace">Color space that the shading will be used with</param>
		/// <param name="coords">Coordinates and radii of the start and end circles</param>
		/// <param name="domain">Min/max domain values</param>
		/// <param name="function">PDFFunction that is used to calculate the blending</param>
		/// <param name="extend">Specifies if the shading should extend</param>
		public PDFType3Shading(PDFColor colorSpace, float[] coords, float[] domain, PDFFunction function, bool[] extend)
		{
			Construct(colorSpace, coords, domain, function, extend);
		}
		#endregion

		#region Internal Methods
		internal override void Construct(PDFColor colorSpace, float[] coords, float[] domain, PDFFunction function, bool[] extend)
		{
			base.Construct(colorSpace, coords, domain, function, extend);
			shadingType = 3;
		}
		#endregion
	}
}
