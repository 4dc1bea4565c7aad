namespace solroRio.PDFWriter
{
	/// <summary>
	/// Represents a number pdf object.
	/// </summary>
	public class PdfNumber : PdfData
	{
		/// <summary>
		/// Creates a new number.
		/// </summary>
		/// <param name="value">The number expressed as a valid string.</param>
		public PdfNumber(string value) : base(PdfDataType.Number)
		{
			base.RawData = value;
		}

		/// <summary>
		/// Creates a new number that represents an integer.
		/// </summary>
		/// <param name="data">The integer value.</param>
		public PdfNumber(int data) : base(PdfDataType.Number)
		{
			// Invariant culture keeps the text free of locale-specific formatting, as the PDF
			// syntax requires.
			base.RawData = data.ToString(Helper.InvariantCulture);
		}

		/// <summary>
		/// An empty number writes nothing rather than an empty token.
		/// </summary>
		internal override void Write(ref PdfStreamWriter writer, ref PdfEncryption encryption)
		{
			if (!Helper.IsNullOrEmpty(RawData))
			{
				writer.Write(RawData);
			}
		}

		internal override PdfData Clone()
		{
			return new PdfNumber(RawData);
		}
	}
}
