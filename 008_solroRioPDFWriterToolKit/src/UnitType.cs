namespace solroRio.PDFWriter.ToolKit
{
	/// <summary>
	/// EMF+ UnitType: the unit of a font size, a pen width or the page (EmfPlusFont, EmfPlusPen, EmfPlusSetPageTransform).
	/// </summary>
	internal enum UnitType
	{
		World = 0,
		Display = 1,
		Pixel = 2,
		Point = 3,
		Inch = 4,
		Document = 5,
		Millimeter = 6
	}
}
