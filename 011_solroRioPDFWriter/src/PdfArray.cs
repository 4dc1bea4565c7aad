namespace solroRio.PDFWriter
{
	/// <summary>
	/// A PDF array: values written between brackets, separated by spaces.
	/// </summary>
	public class PdfArray : PdfData
	{
		private PdfDataList items;

		public PdfArray() : base(PdfDataType.Array)
		{
			this.items = new PdfDataList();
		}

		public PdfDataList Items
		{
			get { return this.items; }
		}

		public void Add(PdfData item)
		{
			this.items.Add(item);
		}

		/// <summary>
		/// Null items are skipped, so they leave no gap in the written array.
		/// </summary>
		internal override void Write(ref PdfStreamWriter writer, ref PdfEncryption encryption)
		{
			writer.Write("[");
			bool first = true;
			foreach (PdfData item in this.items)
			{
				if (item == null)
				{
					continue;
				}
				if (!first)
				{
					writer.Write(" ");
				}
				item.Write(ref writer, ref encryption);
				first = false;
			}
			writer.Write("]");
		}

		/// <summary>
		/// Deep copy; null items stay null.
		/// </summary>
		internal override PdfData Clone()
		{
			PdfArray array = new PdfArray();
			foreach (PdfData item in this.items)
			{
				array.items.Add(item != null ? item.Clone() : null);
			}
			return array;
		}
	}
}
