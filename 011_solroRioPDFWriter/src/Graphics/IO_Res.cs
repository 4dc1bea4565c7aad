/*
 * Records drawing operations as small element objects that hold their coordinates until rendering.
 * Each element's Render passes its stored values, together with the page and content writer it
 * receives by reference, to a static helper on GraphicsElement that emits the operation. Curve,
 * Bezier and Rectangle elements are read-only after construction, while the translate element's
 * shift can be changed before it renders.
 */
namespace solroRio.PDFWriter.Graphics
{
	internal class CurveElement : GraphicsElement
	{
		private float x;

		private float y;

		private float z;

		internal CurveElement(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		internal float X
		{
			get { return x; }
		}

		internal float Y
		{
			get { return y; }
		}

		internal float Z
		{
			get { return z; }
		}

		internal override void Render(ref PdfPage page, ref PdfContentWriter writer)
		{
			// Only three values are stored for a curve, so the helper's third and fourth arguments
			// are always given as zero and z is passed fifth.
			GraphicsElement.AppendCurve(x, y, 0f, 0f, z, ref page, ref writer);
		}
	}
	internal class BezierElement : GraphicsElement
	{
		private float x1;

		private float y1;

		private float x2;

		private float y2;

		internal BezierElement(float x1, float y1, float x2, float y2)
		{
			this.x1 = x1;
			this.y1 = y1;
			this.x2 = x2;
			this.y2 = y2;
		}

		internal float X1
		{
			get { return x1; }
		}

		internal float Y1
		{
			get { return y1; }
		}

		internal float X2
		{
			get { return x2; }
		}

		internal float Y2
		{
			get { return y2; }
		}

		internal override void Render(ref PdfPage page, ref PdfContentWriter writer)
		{
			GraphicsElement.AppendBezier(x1, y1, x2, y2, ref page, ref writer);
		}
	}
	internal class RectangleElement : GraphicsElement
	{
		private float left;

		private float top;

		private float right;

		private float bottom;

		internal RectangleElement(float left, float top, float right, float bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		internal float Left
		{
			get { return left; }
		}

		internal float Top
		{
			get { return top; }
		}

		internal float Right
		{
			get { return right; }
		}

		internal float Bottom
		{
			get { return bottom; }
		}

		internal override void Render(ref PdfPage page, ref PdfContentWriter writer)
		{
			GraphicsElement.AppendRectangle(left, top, right, bottom, ref page, ref writer);
		}
	}
	internal class TranslateElement : GraphicsElement
	{
		private float shiftX;

		private float shiftY;

		internal float ShiftX
		{
			get { return shiftX; }
			// These setters make translation the one element changed in place, and Render reads
			// whatever shift is current at that moment.
			set { shiftX = value; }
		}

		internal float ShiftY
		{
			get { return shiftY; }
			set { shiftY = value; }
		}

		internal TranslateElement(float shiftX, float shiftY)
		{
			this.shiftX = shiftX;
			this.shiftY = shiftY;
		}

		internal override void Render(ref PdfPage page, ref PdfContentWriter writer)
		{
			// The vertical shift is handed over negated, so a ShiftY of 5 reaches the helper as -5
			// while ShiftX is passed unchanged.
			GraphicsElement.AppendTranslate(shiftX, -shiftY, ref writer);
		}
	}
}
