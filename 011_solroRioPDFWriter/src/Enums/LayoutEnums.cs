namespace solroRio.PDFWriter
{
	/// <summary>
	/// Kind of a laid-out text element (TextLine: Word, Space, Tab) and of a layout item (ElementBase: Text, LinkedText,
	/// Image, TextArea).
	/// </summary>
	internal enum ElementKind
	{
		Text = 0,
		Word,
		Space,
		Tab,
		LinkedText,
		Image,
		TextArea
	}
}
