namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>Brush styles of a LOGBRUSH (BrushObject.BrushStyle): BS_SOLID, BS_NULL.</summary>
	internal static class BrushStyle
	{
		internal const int Solid = 0;
		internal const int Null = 1;
	}

	/// <summary>Pen styles of a LOGPEN (PenObject.PenStyle): PS_SOLID, PS_NULL.</summary>
	internal static class PenStyle
	{
		internal const int Solid = 0;
		internal const int Null = 5;
	}
}
