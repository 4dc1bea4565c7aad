using System.Collections.Generic;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// Ordered list of PDF values: the items of a <see cref="PdfArray"/> and the operands of a
	/// content-stream operator.
	/// </summary>
	public class PdfDataList : List<PdfData>
	{
		public PdfDataList()
		{
		}

		public PdfDataList(int capacity) : base(capacity)
		{
		}
	}
}
