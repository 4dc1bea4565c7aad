using System.Drawing;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Code 11: digits and the dash, with the modulo 11 check characters C and K.
	/// </summary>
	internal class Code11 : BarcodeGraphics1D
	{
		private const string Charset = "0123456789-";
		// 5 elements per character (bar, space, bar, space, bar); bit 4 is the first element, a set bit is wide
		private static readonly int[] Patterns = new int[]
		{
			0x01, 0x11, 0x09, 0x18, 0x05, 0x14, 0x0C, 0x03, 0x12, 0x10, 0x04
		};
		private const int StartStopPattern = 0x06;
		private Code11CheckSum checkSum = Code11CheckSum.UseBoth_CandK;
		// data values followed by the check values
		private int[] symbols;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code11;
			}
		}

		/// <summary>
		/// C only, or C and, from 10 data characters on, K as well.
		/// </summary>
		internal void SetCheckSumType(Code11CheckSum type)
		{
			this.checkSum = type;
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			// wide elements are two modules: no measures of their own
		}

		internal override string GetValidCharSet()
		{
			return Charset;
		}

		// wide elements are two modules
		private int ElementWidth(int pattern, int k)
		{
			return ((pattern >> k) & 1) == 1 ? 2 * moduleWidthPixels : moduleWidthPixels;
		}

		private int CharWidth(int pattern)
		{
			int width = 0;
			for (int k = 4; k >= 0; k--)
			{
				width += this.ElementWidth(pattern, k);
			}
			return width;
		}

		internal override float MeasureWidth(bool full)
		{
			if (full)
			{
				this.IntializeData();
			}
			// start and stop, then every symbol, with a narrow gap between characters
			float width = 2 * this.CharWidth(StartStopPattern) + (this.symbols.Length + 1) * moduleWidthPixels;
			for (int i = 0; i < this.symbols.Length; i++)
			{
				width += this.CharWidth(Patterns[this.symbols[i]]);
			}
			return width + leftMarginPixels + rightMarginPixels;
		}

		internal override void IntializeData()
		{
			int length = Code.Length;
			int checks = 0;
			if (this.checkSum != Code11CheckSum.None)
			{
				checks = (this.checkSum == Code11CheckSum.UseBoth_CandK && length >= 10) ? 2 : 1;
			}
			this.symbols = new int[length + checks];
			for (int i = 0; i < length; i++)
			{
				this.symbols[i] = Charset.IndexOf(Code[i]);
			}
			for (int c = 0; c < checks; c++)
			{
				// C weighs 1 to 10 and K 1 to 9 from the right, modulo 11
				int count = length + c;
				int maxWeight = c == 0 ? 10 : 9;
				int sum = 0;
				for (int i = 0; i < count; i++)
				{
					sum += this.symbols[i] * ((count - 1 - i) % maxWeight + 1);
				}
				this.symbols[count] = sum % 11;
			}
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
				this.DrawPattern(graphics, brush, StartStopPattern, left, top);
			}
			string checkText = null;
			for (int i = Code.Length; i < this.symbols.Length; i++)
			{
				checkText += Charset[this.symbols[i]];
			}
			DrawBarcodeWithText(graphics, top, width, checkText);
		}

		// draws one character and the gap after it, returns the next left edge
		private int DrawPattern(Graphics graphics, Brush brush, int pattern, int left, int top)
		{
			for (int k = 4; k >= 0; k--)
			{
				int element = this.ElementWidth(pattern, k);
				if (k % 2 == 0)
				{
					graphics.FillRectangle(brush, left, top, element, tallBarHeightPixels);
				}
				left += element;
			}
			return left + moduleWidthPixels;
		}
	}
}
