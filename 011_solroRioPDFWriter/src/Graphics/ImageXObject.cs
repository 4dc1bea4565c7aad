/*
 * Draws a named image resource by emitting a scale-and-translate matrix and the Do operator inside
 * a saved graphics state, so the image fills the given rectangle.
 */
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter.Graphics
{
	#region DrawImageElement class

	/// <summary>
	/// DrawImageElement in graphics string
	/// </summary>
	public class ImageXObject :  GraphicsElement
	{
		private float x;
		private float y;
		private float width;
		private float height;
		private PdfImage image;

		#region Constructor

        /// <summary>
        /// Draw Image
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="iWidth">Width</param>
        /// <param name="iHeight">Height</param>
        /// <param name="image">Image</param>
        public ImageXObject(float x, float y, float iWidth, float iHeight, PdfImage image)
        {
            this.x = x;
            this.y = y;
            this.width = iWidth;
            this.height = iHeight;
            this.image = image;
        }
		
		#endregion

		#region Overridden methods

		internal override void Write(ref WriterContext content, ref ContentStream graphicWriter)
		{
            // A missing image writes nothing, not even the q/Q pair.
            if (image == null)
            {
                return;
            }
            // The q...Q pair keeps the cm transform from affecting content written after the
            // image.
            graphicWriter.Append("q ");

            // The image is drawn in the unit square, so this matrix maps it to the target
            // rectangle. For example, width 100, height 50 at (10,20) gives "100 0 0 50 10 20 cm",
            // a 100x50 area with its lower-left corner at (10,20).
            graphicWriter.Append(string.Format("{0} 0 0 {1} {2} {3} cm ",
                 PdfNumberFormat.Format(width), PdfNumberFormat.Format(height), PdfNumberFormat.Format(x), PdfNumberFormat.Format(y)));

            graphicWriter.Append(string.Format("/{0} Do ", image.Name));
            graphicWriter.Append("Q ");
		}
		#endregion
	}
	#endregion
}
