namespace solroRio.PDFWriter
{
	/// <summary>
	/// The kind of a <see cref="PdfData"/> value: what derived type it really is.
	/// </summary>
	public enum PdfDataType
	{
		None,
		Bool,
		Number,
		String,
		Name,
		Array,
		Dictionary,
		Bytes,
		ObjRef,
		Null
	}
}
