namespace solroRio.PDFWriter.ToolKit
{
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
		Custom
	}
	internal enum AnchorPosition
	{
		Top,
		Bottom,
		Left,
		Right
	}
}
