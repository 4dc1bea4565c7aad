using System;
using System.Text;

namespace solroRio.PDFWriter.Graphics
{
	/// <summary>
	/// The symbologies a barcode element draws.
	/// </summary>
	public enum BarCodeType
	{
		Code128,
		EAN128
	}

	/// <summary>
	/// Base of the barcode elements drawn on a page: the code text, its position (top left of the
	/// barcode, page coordinates), module width, bar height, quiet zones and colour, and the text
	/// line printed under the bars. A symbology encodes the text (CalculateWidth) and draws its
	/// bars (Draw).
	/// </summary>
	public abstract class BarcodeGraphics : GraphicsElement
	{
		/// <summary>
		/// The 128 ASCII characters, the widest set a symbology accepts.
		/// </summary>
		internal static readonly string BaseCharacterSet = BuildBaseCharacterSet();

		internal string codeText = string.Empty;
		internal float moduleWidth = 1f;
		internal float barHeight = 40f;
		internal float quietZoneLeft = 10f;
		internal float quietZoneRight = 10f;
		internal PDFColor barColor = PDFColor.Black;
		private float x;
		private float y;
		private bool codeTextVisible = true;
		private float fontSize = 10f;
		private PDFFont font;

		protected BarcodeGraphics()
		{
		}

		private static string BuildBaseCharacterSet()
		{
			StringBuilder characters = new StringBuilder(128);
			for (int c = 0; c < 128; c++)
			{
				characters.Append((char)c);
			}
			return characters.ToString();
		}

		public abstract BarCodeType BarcodeType { get; }

		public virtual bool EnableCheckSum { get; set; }

		public virtual bool CodeTextAsSymbol { get; set; }

		/// <summary>
		/// The data encoded.
		/// </summary>
		public string CodeText
		{
			get { return this.codeText; }
			set
			{
				this.codeText = value ?? string.Empty;
				this.ClearEncoding();
			}
		}

		/// <summary>Left edge of the barcode (the quiet zone starts here).</summary>
		public float X { get { return this.x; } set { this.x = value; } }

		/// <summary>Top of the bars.</summary>
		public float Y { get { return this.y; } set { this.y = value; } }

		/// <summary>Width of the narrowest bar.</summary>
		public float ModuleWidth { get { return this.moduleWidth; } set { this.moduleWidth = value; this.ClearEncoding(); } }

		public float BarHeight { get { return this.barHeight; } set { this.barHeight = value; } }

		public float QuietZoneLeft { get { return this.quietZoneLeft; } set { this.quietZoneLeft = value; } }

		public float QuietZoneRight { get { return this.quietZoneRight; } set { this.quietZoneRight = value; } }

		public PDFColor BarColor { get { return this.barColor; } set { this.barColor = value; } }

		/// <summary>Whether the code text is printed under the bars.</summary>
		public bool CodeTextVisible { get { return this.codeTextVisible; } set { this.codeTextVisible = value; } }

		/// <summary>Font of the code text; the document's barcode font when null.</summary>
		public PDFFont Font { get { return this.font; } set { this.font = value; } }

		public float FontSize { get { return this.fontSize; } set { this.fontSize = value; } }

		/// <summary>
		/// The whole width: the bars and both quiet zones.
		/// </summary>
		public float Width
		{
			get
			{
				this.ValidateCode();
				return this.CalculateWidth(true);
			}
		}

		/// <summary>
		/// Throws when the code text holds a character the symbology cannot encode.
		/// </summary>
		internal virtual void ValidateCode()
		{
			string valid = this.GetValidCharacters();
			foreach (char c in this.codeText)
			{
				if (valid.IndexOf(c) < 0)
				{
					throw new ArgumentException(string.Format("The character '{0}' cannot be encoded in {1}.", c, this.BarcodeType));
				}
			}
		}

		internal abstract string GetValidCharacters();

		/// <summary>
		/// Width of bars and quiet zones; with encode the text is encoded first.
		/// </summary>
		internal abstract float CalculateWidth(bool encode);

		/// <summary>
		/// Turns the code text into the symbology's values (with start, check and stop values).
		/// </summary>
		internal abstract void Encode();

		/// <summary>
		/// Drops the encoding, after the text or the module changed.
		/// </summary>
		internal abstract void ClearEncoding();

		/// <summary>
		/// Draws the bars (and the code text, whose baseline is textTop plus the font ascent).
		/// </summary>
		internal abstract void Draw(ref à88 page, ref à14 writer, float textTop);

		/// <summary>
		/// The top of the bars (page coordinates).
		/// </summary>
		internal float GetBarTop()
		{
			return this.y;
		}

		/// <summary>
		/// The numeric value of a digit character.
		/// </summary>
		internal static int GetDigitValue(char digit)
		{
			return digit - '0';
		}

		/// <summary>
		/// Prints text (the code text when null) centred under the bars: its top at textTop
		/// (page coordinates).
		/// </summary>
		internal void DrawCodeText(ref à88 page, ref à14 writer, float barY, float textTop, string text)
		{
			if (!this.codeTextVisible)
			{
				return;
			}
			text = text ?? this.codeText;
			if (text.Length == 0)
			{
				return;
			}
			PDFFont textFont = page.à90(this.font ?? DocumentBase.DefaultBarcodeFont);
			if (textFont == null)
			{
				return;
			}
			textFont.AddText(text);
			float width = this.CalculateWidth(false);
			float textWidth = textFont.GetTextWidth(text, this.fontSize);
			float textX = this.x + (width - textWidth) / 2f;
			float baseline = textTop + textFont.GetAscent(this.fontSize);
			à87(this.barColor, ref page, ref writer);
			writer.WriteLine("BT");
			à92(textFont, this.fontSize, ref page, ref writer);
			à580(writer, textX, page.à489(baseline), 0f, textFont.ConvertString(text), true);
			writer.WriteLine("ET");
		}

		/// <summary>
		/// Encodes the text and draws the bars with the text line under them, inside q ... Q.
		/// </summary>
		internal override void à55(ref à88 page, ref à14 writer)
		{
			if (this.codeText.Length == 0)
			{
				return;
			}
			this.ValidateCode();
			this.CalculateWidth(true);
			writer.WriteLine("q");
			this.Draw(ref page, ref writer, this.y + this.barHeight + 2f);
			writer.WriteLine("Q");
		}
	}
}
