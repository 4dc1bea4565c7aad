namespace solroRio.PDFWriter
{
	/// <summary>
	/// An affine matrix [aaq aar 0; d e 0; g h 1] as PDF writes it ("a b c d e f"): a point
	/// (x, y) maps to (aaq x + d y + g, aar x + e y + h).
	/// </summary>
	public class Matrix2D
	{
		internal float aaq;
		internal float aar;
		internal float d;
		internal float e;
		internal float g;
		internal float h;

		public Matrix2D()
		{
			this.b();
		}

		/// <summary>
		/// A translation by (x, y).
		/// </summary>
		public Matrix2D(float x, float y)
		{
			this.b();
			this.g = x;
			this.h = y;
		}

		public Matrix2D(float a, float b, float c, float d, float e, float f)
		{
			this.aaq = a;
			this.aar = b;
			this.d = c;
			this.e = d;
			this.g = e;
			this.h = f;
		}

		/// <summary>
		/// Resets to the identity.
		/// </summary>
		internal void b()
		{
			this.aaq = 1f;
			this.aar = 0f;
			this.d = 0f;
			this.e = 1f;
			this.g = 0f;
			this.h = 0f;
		}

		/// <summary>
		/// The product first × second: first applied, then second (PDF's "cm" puts the new matrix
		/// first).
		/// </summary>
		internal static Matrix2D b(Matrix2D first, Matrix2D second)
		{
			return new Matrix2D(
				first.aaq * second.aaq + first.aar * second.d,
				first.aaq * second.aar + first.aar * second.e,
				first.d * second.aaq + first.e * second.d,
				first.d * second.aar + first.e * second.e,
				first.g * second.aaq + first.h * second.d + second.g,
				first.g * second.aar + first.h * second.e + second.h);
		}

		internal Matrix2D Clone()
		{
			return new Matrix2D(this.aaq, this.aar, this.d, this.e, this.g, this.h);
		}
	}
}
