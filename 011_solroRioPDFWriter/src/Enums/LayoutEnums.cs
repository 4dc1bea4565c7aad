namespace solroRio.PDFWriter
{
	/// <summary>
	/// Kind of a laid-out text element (TextLine).
	/// </summary>
	internal enum ElementKind
	{
		Text = 0,
		Word,
		Space,
		Tab
	}
}
