using solroRio.PDFWriter.Graphics;
using System.Drawing.Drawing2D;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Summary description for PDFRadialShading.
	/// </summary>
	public class PDFRadialShading : PDFType3Shading
	{
		/// <summary>
		/// Constructor for PDFRadialShading with extending shades.
		/// </summary>
		/// <param name="x0">Start point x coordinate</param>
		/// <param name="y0">Start point y coordinate</param>
		/// <param name="r0">Start point radius</param>
		/// <param name="x1">End point x coordinate</param>
		/// <param name="y1">End point y coordinate</param>
		/// <param name="r1">End point radius</param>
		/// <param name="startColor">Start color</param>
		/// <param name="endColor">End color</param>
		public PDFRadialShading(float x0, float y0, float r0, float x1, float y1, float r1, PDFColor startColor, PDFColor endColor)
		{
			ShieldRadialVariables(x0, y0, r0, x1, y1, r1, startColor, endColor, true, true);
		}

		/// <summary>
		/// Constructor for PDFRadialShading where you can define how the shading will extend.
		/// </summary>
		/// <param name="x0">Start point x coordinate</param>
		/// <param name="y0">Start point y coordinate</param>
		/// <param name="r0">Start point radius</param>
		/// <param name="x1">End point x coordinate</param>
		/// <param name="y1">End point y coordinate</param>
		/// <param name="r1">End point radius</param>
		/// <param name="startColor">Start color</param>
		/// <param name="endColor">End color</param>
		/// <param name="extendStart">Extend beyond start point</param>
		/// <param name="extendEnd">Extend beyond end point</param>
		public PDFRadialShading(float x0, float y0, float r0, float x1, float y1, float r1, PDFColor startColor, PDFColor endColor, bool extendStart, bool extendEnd)
        {
            ShieldRadialVariables(x0, y0, r0, x1, y1, r1, startColor, endColor, extendStart, extendEnd);
		}

        private void ShieldRadialVariables(float x0, float y0, float r0, float x1, float y1, float r1, PDFColor startColor, PDFColor endColor, bool extendStart, bool extendEnd)
        {
            ValidateColors(startColor, endColor);
            PDFFunction type2Function = new PDFType2Function(new float[] { 0f, 1f }, null, GetComponents(startColor), GetComponents(endColor), 1f);
            this.Construct(startColor, new float[] { x0, y0, r0, x1, y1, r1 }, null, type2Function, new bool[] { extendStart, extendEnd });
        }
	}
}
