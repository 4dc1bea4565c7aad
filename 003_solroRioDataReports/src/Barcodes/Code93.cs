using System.Drawing;
using System.Text;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Code 93 with the two modulo 47 check characters C and K.
	/// </summary>
	internal class Code93 : BarcodeGraphics1D
	{
		// symbol values 0-46; a, b, c and d stand for the shift characters ($), (%), (/) and (+)
		private const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%abcd";
		// 9 modules per character, a set bit is a bar module, bit 8 is the first module
		private static readonly int[] Patterns = new int[]
		{
			0x114, 0x148, 0x144, 0x142, 0x128, 0x124, 0x122, 0x150, 0x112, 0x10A,
			0x1A8, 0x1A4, 0x1A2, 0x194, 0x192, 0x18A, 0x168, 0x164, 0x162, 0x134,
			0x11A, 0x158, 0x14C, 0x146, 0x12C, 0x116, 0x1B4, 0x1B2, 0x1AC, 0x1A6,
			0x196, 0x19A, 0x16C, 0x166, 0x136, 0x13A, 0x12E, 0x1D4, 0x1D2, 0x1CA,
			0x16E, 0x176, 0x1AE, 0x126, 0x1DA, 0x1D6, 0x132
		};
		private const int StartStopPattern = 0x15E;
		// data values followed by the C and K check values
		private int[] symbols;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code93;
			}
		}

		/// <summary>
		/// The text as symbols of Alphabet.
		/// </summary>
		internal virtual string EncodeText(string text)
		{
			return text;
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			// every element is a whole number of modules: no measures of its own
		}

		internal override string GetValidCharSet()
		{
			return Code39.Charset;
		}

		internal override float MeasureWidth(bool full)
		{
			if (full)
			{
				this.IntializeData();
			}
			// start, symbols, stop and the termination bar
			return ((this.symbols.Length + 2) * 9 + 1) * moduleWidthPixels + leftMarginPixels + rightMarginPixels;
		}

		internal override void IntializeData()
		{
			string text = this.EncodeText(Code);
			int length = text.Length;
			this.symbols = new int[length + 2];
			for (int i = 0; i < length; i++)
			{
				this.symbols[i] = Alphabet.IndexOf(text[i]);
			}
			this.symbols[length] = CheckValue(this.symbols, length, 20);
			this.symbols[length + 1] = CheckValue(this.symbols, length + 1, 15);
		}

		// modulo 47 sum, weights 1 to maxWeight counted from the right
		private static int CheckValue(int[] values, int count, int maxWeight)
		{
			int sum = 0;
			for (int i = 0; i < count; i++)
			{
				sum += values[i] * ((count - 1 - i) % maxWeight + 1);
			}
			return sum % 47;
		}

		internal override void Reset()
		{
			Code = string.Empty;
			this.symbols = null;
		}

		internal override void DrawBarcode(Graphics graphics, float width)
		{
			int left = leftMarginPixels;
			int top = GetBarTopInPixel();
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				left = this.DrawPattern(graphics, brush, StartStopPattern, left, top);
				for (int i = 0; i < this.symbols.Length; i++)
				{
					left = this.DrawPattern(graphics, brush, Patterns[this.symbols[i]], left, top);
				}
				left = this.DrawPattern(graphics, brush, StartStopPattern, left, top);
				graphics.FillRectangle(brush, left, top, moduleWidthPixels, tallBarHeightPixels);
			}
			StringBuilder checkSum = new StringBuilder();
			for (int i = this.symbols.Length - 2; i < this.symbols.Length; i++)
			{
				if (this.symbols[i] < 43)
					checkSum.Append(Alphabet[this.symbols[i]]);
				else
					checkSum.Append('(').Append("$%/+"[this.symbols[i] - 43]).Append(')');
			}
			DrawBarcodeWithText(graphics, top, width, checkSum.ToString());
		}

		// draws the bar modules of one character, returns the next left edge
		private int DrawPattern(Graphics graphics, Brush brush, int pattern, int left, int top)
		{
			for (int k = 8; k >= 0; k--)
			{
				if (((pattern >> k) & 1) == 1)
				{
					graphics.FillRectangle(brush, left, top, moduleWidthPixels, tallBarHeightPixels);
				}
				left += moduleWidthPixels;
			}
			return left;
		}
	}
}
