using System.Drawing;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// A rectangle in PDF space: Left/Bottom is the lower-left corner, Right/Top the upper right.
	/// </summary>
	public class PdfRectangle
	{
		private float left;
		private float bottom;
		private float right;
		private float top;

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
		/// "[l b r t]", grown by padding on every side.
		/// </summary>
		internal string ToPdfRect(float padding)
		{
			return string.Format("[{0} {1} {2} {3}]",
				PdfNumberFormat.Format(this.left - padding, false), PdfNumberFormat.Format(this.bottom - padding, false),
				PdfNumberFormat.Format(this.right + padding, false), PdfNumberFormat.Format(this.top + padding, false));
		}

		internal RectangleF ToRectangleF()
		{
			return new RectangleF(this.left, this.bottom, this.Width, this.Height);
		}
	}
}
