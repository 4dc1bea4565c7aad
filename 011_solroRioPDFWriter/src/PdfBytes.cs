namespace solroRio.PDFWriter
{
	/// <summary>
	/// Represents a sequence of bytes that are copied into the final PDF.
	/// </summary>
	public class PdfBytes : PdfData
	{
		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="data">The data to be stored</param>
		/// <param name="length">The length of the bytes to be stored</param>
		public PdfBytes(byte[] data, int length) : base(PdfDataType.Bytes)
		{
			// Raw text is set empty because the content lives in the byte array, not in a string.
			base.RawData = string.Empty;
			// The array is stored as given, so later changes by the caller show up in what is
			// written.
			this.data = data;
			this.length = length;
		}

		/// <summary>
		/// Gets the actual bytes that are contained.
		/// </summary>
		public byte[] Data
		{
			get
			{
				return this.data;
			}
		}

		/// <summary>
		/// Gets the number of bytes in the sequence.
		/// </summary>
		public int Length
		{
			get
			{
				return this.length;
			}
		}

		internal override void Write(ref PdfStreamWriter writer, ref PdfEncryption encryption)
		{
			// Nothing is written when the array is null or shorter than the declared length, which
			// keeps the copy inside the array's bounds.
			if (this.data != null && this.data.Length >= this.length)
			{
				writer.WriteBytesAt(this.data, (int)writer.Position, this.length);
			}
		}

		/// <summary>
		/// The clone shares the same byte array with the original.
		/// </summary>
		internal override PdfData Clone()
		{
			return new PdfBytes(this.data, this.length);
		}

		private int length;

		private byte[] data;
	}
}
