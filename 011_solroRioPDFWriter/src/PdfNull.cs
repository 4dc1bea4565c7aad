/*
 * Represents the PDF null object: Write emits the keyword null, Instance is one shared value, and
 * Clone returns a new one.
 */
namespace solroRio.PDFWriter
{
	/// <summary>
	/// The PDF null value.
	/// </summary>
	public class PdfNull : PdfData
	{
		internal static readonly PdfNull Instance = new PdfNull();

		public PdfNull() : base(PdfDataType.Null, "null")
		{
		}

		internal override void Write(ref PdfStreamWriter writer, ref PdfEncryption encryption)
		{
			writer.Write("null");
		}

		internal override PdfData Clone()
		{
			return new PdfNull();
		}
	}
}
