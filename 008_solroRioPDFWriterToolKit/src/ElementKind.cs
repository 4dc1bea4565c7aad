namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// Colour kinds run from Empty to Custom, and the EMF+ object kinds follow in the same enum.
	/// </summary>
	internal enum ElementKind
	{
		Empty,
		Gray,
		Rgb,
		Cmyk,
		Indexed,
		Separation,
		Lab,
		Pattern,
		Shading,
		Custom,
		// EMF+ object types (the object readers' Kind).
		Brush,
		Pen,
		Path,
		Region,
		Image,
		Font,
		StringFormat
	}
	internal enum AnchorPosition
	{
		Top,
		Bottom,
		Left,
		Right,
		// Shapes GraphicsHelper.DrawArc draws: an open arc, a chord (closed arc), a pie (wedge from the centre), a whole ellipse.
		Arc,
		Chord,
		Pie,
		Ellipse
	}
}
