namespace solroRio.PDFWriter
{
	/// <summary>
	/// Result of comparing one piece of page content with the other document.
	/// </summary>
	public enum CompareState
	{
		None = 0,
		Equal,
		Modified,
		Added,
		Deleted,
		SkipSpace
	}

	/// <summary>
	/// What differs in a modified piece of content.
	/// </summary>
	public enum CompareDetail
	{
		None = 0,
		Format
	}

	/// <summary>
	/// Which colours the comparer checks; All checks every kind.
	/// </summary>
	[System.Flags]
	public enum CompareColorCode
	{
		None = 0,
		Text = 1,
		PathStroke = 2,
		PathFill = 4,
		All = Text | PathStroke | PathFill
	}

	/// <summary>
	/// Kind of a piece of page content found by the content stream analysis.
	/// </summary>
	public enum GraphicsKind
	{
		Unknown = 0,
		Text2,
		Path,
		InlineImage,
		XObject
	}

	/// <summary>
	/// Path construction operator of a path segment (m, l, re, c, v, y) or a context operation.
	/// </summary>
	public enum SegmentShape
	{
		None2 = 0,
		Move,
		Line2,
		Rectangle2,
		Curve,
		CurveV,
		CurveY,
		Context
	}

	/// <summary>
	/// Path painting operator (S, s, f, F, f*, B, B*, b, b*, n).
	/// </summary>
	public enum PaintOperator
	{
		None2 = 0,
		Stroke2,
		CloseStroke,
		Fill2,
		FillLegacy,
		EvenOddFill,
		FillStroke,
		EvenOddFillStroke,
		CloseFillStroke,
		CloseEvenOddFillStroke,
		EndPath
	}

	/// <summary>
	/// Clipping rule of a clip operation: b for W (non-zero winding), c for W* (even-odd).
	/// </summary>
	internal enum ClipRule
	{
		None2 = 0,
		b,
		c
	}

	/// <summary>
	/// Kind of a content source of the text layout. The single letters are the names the content
	/// classes use for the same kinds: a = Text (TextContent), b = LineBreak (IndentedContent: ends
	/// one line with its own alignment), c = Paragraph (AlignedContent: starts a paragraph).
	/// </summary>
	internal enum SegmentKind
	{
		Text = 0,
		LineBreak = 1,
		Paragraph = 2,
		a = Text,
		b = LineBreak,
		c = Paragraph
	}

	/// <summary>
	/// Kind of a laid-out text element; b is the name TextLine.IsSpace uses for Space.
	/// </summary>
	internal enum ElementKind
	{
		Text = 0,
		Word,
		Space,
		Tab,
		b = Space
	}
}
