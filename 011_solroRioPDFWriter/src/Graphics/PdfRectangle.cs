using System.Drawing;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// A rectangle by its edges: Left &lt;= Right and Bottom &lt;= Top (for a rectangle in page
	/// coordinates, y down, Bottom is the upper edge on the page).
	/// </summary>
	public class PdfRectangle
	{
		private float left;
		private float bottom;
		private float right;
		private float top;

		public PdfRectangle()
		{
		}

		public PdfRectangle(float left, float bottom, float right, float top)
		{
			// Normalised, so that Width and Height are never negative.
			this.left = left < right ? left : right;
			this.right = left < right ? right : left;
			this.bottom = bottom < top ? bottom : top;
			this.top = bottom < top ? top : bottom;
		}

		public PdfRectangle(RectangleF rect) : this(rect.Left, rect.Top, rect.Right, rect.Bottom)
		{
		}

		public float Left { get { return this.left; } set { this.left = value; } }

		public float Bottom { get { return this.bottom; } set { this.bottom = value; } }

		public float Right { get { return this.right; } set { this.right = value; } }

		public float Top { get { return this.top; } set { this.top = value; } }

		public float LowerLeftX { get { return this.left; } }

		public float LowerLeftY { get { return this.bottom; } }

		public float Width { get { return this.right - this.left; } }

		public float Height { get { return this.top - this.bottom; } }

		/// <summary>
		/// "[l b r t]" in PDF space for a rectangle given in page coordinates (y down) on a page
		/// pageHeight high: the y values are flipped.
		/// </summary>
		internal string ToPdfRect(float pageHeight)
		{
			return string.Format("[{0} {1} {2} {3}]",
				PdfNumberFormat.Format(this.left, false), PdfNumberFormat.Format(pageHeight - this.top, false),
				PdfNumberFormat.Format(this.right, false), PdfNumberFormat.Format(pageHeight - this.bottom, false));
		}

		internal RectangleF ToRectangleF()
		{
			return new RectangleF(this.left, this.bottom, this.Width, this.Height);
		}
	}
}
