using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// A PDF function (PDF 32000-1, 7.10) mapping Domain to Range; FunctionType tells the kind.
	/// Shadings and separation colour spaces refer to it by object number.
	/// </summary>
	public abstract class PDFFunction : PdfObject
	{
		internal int _ft;
		internal bool saved;
		private float[] domain;
		private float[] range;

		protected PDFFunction(int functionType)
		{
			this._ft = functionType;
			this.IsNew = true;
		}

		public float[] Domain
		{
			get { return this.domain; }
			set { this.domain = value; }
		}

		public float[] Range
		{
			get { return this.range; }
			set { this.range = value; }
		}

		/// <summary>
		/// "[a b c]" of the numbers.
		/// </summary>
		internal static string FormatArray(float[] values)
		{
			return PdfNumberFormat.FormatArray(values);
		}
	}

	/// <summary>
	/// An exponential interpolation function: C0 + x^N × (C1 − C0).
	/// </summary>
	public class PDFType2Function : PDFFunction
	{
		private float[] c0;
		private float[] c1;
		private float n;

		public PDFType2Function(float[] domain, float[] range, float[] c0, float[] c1, float n) : base(2)
		{
			this.Domain = domain;
			this.Range = range;
			this.c0 = c0;
			this.c1 = c1;
			this.n = n;
		}

		public float[] C0 { get { return this.c0; } set { this.c0 = value; } }

		public float[] C1 { get { return this.c1; } set { this.c1 = value; } }

		public float N { get { return this.n; } set { this.n = value; } }

		public override void Write(ref PdfStreamWriter writer)
		{
			this.document.SetObjectOffset(this.ObjectNumber, (int)writer.Position);
			writer.WriteLine(string.Format("{0} 0 obj", this.ObjectNumber));
			writer.WriteLine("<<");
			writer.WriteLine(string.Format("/FunctionType {0}", this._ft));
			writer.WriteLine(string.Format("/Domain {0}", FormatArray(this.Domain)));
			if (this.Range != null)
			{
				writer.WriteLine(string.Format("/Range {0}", FormatArray(this.Range)));
			}
			if (this.c0 != null)
			{
				writer.WriteLine(string.Format("/C0 {0}", FormatArray(this.c0)));
			}
			if (this.c1 != null)
			{
				writer.WriteLine(string.Format("/C1 {0}", FormatArray(this.c1)));
			}
			writer.WriteLine(string.Format("/N {0}", PdfNumberFormat.Format(this.n, false)));
			writer.WriteLine(">>");
			writer.WriteLine("endobj");
			this.saved = true;
		}
	}
}
