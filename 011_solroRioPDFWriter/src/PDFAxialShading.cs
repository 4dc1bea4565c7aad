using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// An axial (type 2) shading from a start colour at (x0, y0) to an end colour at (x1, y1),
	/// extended beyond both ends; the axial sibling of PDFRadialShading.
	/// </summary>
	public class PDFAxialShading : PDFType2Shading
	{
		public PDFAxialShading(float x0, float y0, float x1, float y1, PDFColor startColor, PDFColor endColor)
		{
			ValidateColors(startColor, endColor);
			PDFFunction type2Function = new PDFType2Function(new float[] { 0f, 1f }, null, GetComponents(startColor), GetComponents(endColor), 1f);
			this.Construct(startColor, new float[] { x0, y0, x1, y1 }, null, type2Function, new bool[] { true, true });
		}
	}
}
