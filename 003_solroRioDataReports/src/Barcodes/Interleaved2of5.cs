using System.Drawing;
using System.Text;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Interleaved 2 of 5: digits only, encoded in pairs, the first digit of a pair in the bars and the
	/// second in the spaces. An odd count of digits is padded with a leading zero.
	/// </summary>
	internal class Interleaved2of5 : BarcodeGraphics1D
	{
		// bars and spaces alternate, bar first
		private const string StartPattern = "nnnn";
		private const string StopPattern = "wnn";

		// bar and space elements of the whole symbol
		private string pattern;
		private string checkSum;
		private float wideNarrowRatio = 3f;
		private int widePixels;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Interleaved2of5;
			}
		}

		internal void SetWideNarrowRatio(float ratio)
		{
			this.wideNarrowRatio = ratio;
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			this.widePixels = Industrial2of5.WidePixels(pixelsPerPixelX, module, this.wideNarrowRatio);
		}

		internal override string GetValidCharSet()
		{
			return Digits;
		}

		internal override float MeasureWidth(bool full)
		{
			if (full)
			{
				this.IntializeData();
			}
			return Industrial2of5.PatternWidth(this.pattern, moduleWidthPixels, this.widePixels) + leftMarginPixels + rightMarginPixels;
		}

		internal override void IntializeData()
		{
			this.checkSum = EnableCheckSum ? Industrial2of5.Modulo10(Code) : null;
			string digits = Code + this.checkSum;
			// pairs need an even count; a leading zero keeps the value and the check digit
			if (digits.Length % 2 == 1)
			{
				digits = '0' + digits;
			}
			StringBuilder builder = new StringBuilder(StartPattern, 5 * digits.Length + 7);
			for (int i = 0; i < digits.Length; i += 2)
			{
				string bars = Industrial2of5.DigitPatterns[CharToDigit(digits[i])];
				string spaces = Industrial2of5.DigitPatterns[CharToDigit(digits[i + 1])];
				for (int k = 0; k < 5; k++)
				{
					builder.Append(bars[k]).Append(spaces[k]);
				}
			}
			this.pattern = builder.Append(StopPattern).ToString();
		}

		internal override void Reset()
		{
			Code = string.Empty;
			this.pattern = null;
			this.checkSum = null;
		}

		internal override void DrawBarcode(Graphics graphics, float width)
		{
			int top = GetBarTopInPixel();
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				Industrial2of5.DrawPattern(graphics, brush, this.pattern, leftMarginPixels, top, moduleWidthPixels, this.widePixels, tallBarHeightPixels);
			}
			DrawBarcodeWithText(graphics, top, width, this.checkSum);
		}
	}
}
