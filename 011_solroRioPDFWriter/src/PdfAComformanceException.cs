namespace solroRio.PDFWriter
{
	/// <summary>
	/// Thrown by a PDF/A validator when the document uses something its conformance level does not
	/// allow.
	/// </summary>
	public class PdfAComformanceException : PDFWriterException
	{
		/// <param name="message">What the conformance level does not allow</param>
		public PdfAComformanceException(string message)
			: base(message)
		{
		}
	}
}
