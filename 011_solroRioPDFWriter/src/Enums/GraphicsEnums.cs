namespace solroRio.PDFWriter
{
	/// <summary>
	/// Horizontal text alignment. Left, Center and Right carry the quadding numbers of the PDF
	/// /Q entry (0, 1, 2).
	/// </summary>
	public enum TextAlignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
		Justify = 3
	}

	/// <summary>
	/// How a path is painted: filled, stroked, both, or not painted; evenodd fills by the
	/// even-odd rule instead of the nonzero winding rule.
	/// </summary>
	[System.Flags]
	public enum GraphicsMode
	{
		None = 0,
		fill = 1,
		stroke = 2,
		evenodd = 8
	}

	/// <summary>
	/// Line cap style; the values are the operands of the PDF J operator.
	/// </summary>
	public enum LineCap
	{
		Butt = 0,
		Round = 1,
		ProjectedSquare = 2
	}

	/// <summary>
	/// Line join style; the values are the operands of the PDF j operator.
	/// </summary>
	public enum LineJoin
	{
		Miter = 0,
		Round = 1,
		Bevel = 2
	}

	/// <summary>
	/// Dash pattern of a stroked line.
	/// </summary>
	public enum LineStyle
	{
		Solid = 0,
		Dot,
		Dash
	}

	/// <summary>
	/// Blend mode of a graphics state (/BM); written by name.
	/// </summary>
	public enum BlendModes
	{
		Normal = 0,
		Compatible,
		Multiply,
		Screen,
		Overlay,
		Darken,
		Lighten,
		ColorDodge,
		ColorBurn,
		HardLight,
		SoftLight,
		Difference,
		Exclusion
	}

	/// <summary>
	/// Rendering intent (/RI, /Intent); written and compared by name.
	/// </summary>
	public enum RenderingIntents
	{
		RelativeColorimetric = 0,
		AbsoluteColorimetric,
		Saturation,
		Perceptual
	}

	/// <summary>
	/// Text rendering mode; the values are the operands of the PDF Tr operator.
	/// </summary>
	public enum TextRenderMode
	{
		Fill = 0,
		Stroke = 1,
		FillAndStroke = 2,
		/// <summary>Neither filled nor stroked (invisible text).</summary>
		NoFillAndStroke = 3,
		FillAndClip = 4,
		StrokeAndClip = 5,
		FillStrokeAndClip = 6,
		Clip = 7
	}
}
