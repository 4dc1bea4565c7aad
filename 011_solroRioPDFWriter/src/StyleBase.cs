using solroRio.PDFWriter.Graphics;

namespace solroRio.PDFWriter
{
	/// <summary>
	/// How a run of laid-out text looks: font and size, colour, highlight (background) colour,
	/// underline, character spacing (e), text rise (f; positive raises the text) and render mode
	/// (g), and whether long words may be broken to fit a line.
	/// </summary>
	internal class StyleBase
	{
		private PDFFont font;
		private float fontSize;
		private PDFColor textColor = PDFColor.Black;
		private PDFColor highlight = PDFColor.Transparent;
		private bool underline;
		private bool bestWordFit;
		/// <summary>Character spacing (Tc), added to every glyph's width.</summary>
		internal float e;
		/// <summary>Text rise (Ts): a positive value adds to the ascent, a negative to the descent.</summary>
		internal float f;
		/// <summary>Text render mode (Tr).</summary>
		internal TextRenderMode g = TextRenderMode.Fill;

		internal StyleBase(PDFFont font, float fontSize, PDFColor textColor)
		{
			this.font = font;
			this.fontSize = fontSize;
			if (textColor != null)
			{
				this.textColor = textColor;
			}
		}

		internal PDFFont Font
		{
			get { return this.font; }
		}

		internal float FontSize
		{
			get { return this.fontSize; }
			set { this.fontSize = value; }
		}

		internal PDFColor TextColor
		{
			get { return this.textColor; }
			set { this.textColor = value; }
		}

		/// <summary>
		/// Background colour of the run; PDFColor.Transparent for none.
		/// </summary>
		internal PDFColor Highlight
		{
			get { return this.highlight; }
			set { this.highlight = value ?? PDFColor.Transparent; }
		}

		internal bool Underline
		{
			get { return this.underline; }
			set { this.underline = value; }
		}

		/// <summary>
		/// Whether a word wider than the line may be broken between characters.
		/// </summary>
		internal bool BestWordFit
		{
			get { return this.bestWordFit; }
			set { this.bestWordFit = value; }
		}

		/// <summary>
		/// True when the run is underlined or highlighted (it needs decorations drawn).
		/// </summary>
		internal bool à1320
		{
			get { return this.underline || (this.highlight != null && this.highlight.Kind != ColorSpaceKind.Auto); }
		}

		/// <summary>
		/// Takes the font as registered with the page (the instance drawing uses from then on).
		/// </summary>
		internal void a(PDFFont resolved)
		{
			if (resolved != null)
			{
				this.font = resolved;
			}
		}
	}

	/// <summary>
	/// The style of plain text in one font, size and colour (form field values).
	/// </summary>
	internal class TextStyle : StyleBase
	{
		internal TextStyle(PDFFont font, float fontSize, PDFColor textColor) : base(font, fontSize, textColor)
		{
		}
	}
}
