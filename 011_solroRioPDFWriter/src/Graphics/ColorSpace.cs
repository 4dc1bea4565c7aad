namespace solroRio.PDFWriter
{
	/// <summary>
	/// The device colour space an image is encoded in.
	/// </summary>
	public enum ColorSpace
	{
		RGB,
		CMYK,
		GrayScale
	}

	/// <summary>
	/// The colour space a PDFColor belongs to. Auto stands for "no colour" (PDFColor.Transparent),
	/// NamedColor for a colour known only by name.
	/// </summary>
	public enum ColorSpaceKind
	{
		RGB,
		CMYK,
		Grayscale,
		Spot,
		Pattern,
		Auto,
		NamedColor
	}
}
