using System.Drawing;
using System.Text;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Matrix 2 of 5: digits only, each digit in three bars and two spaces of which two elements are wide
	/// (three times the module), with a narrow gap between characters.
	/// </summary>
	internal class Matrix2of5 : BarcodeGraphics1D
	{
		private const float WideRatio = 3f;
		// the start and the stop character: bar, space, bar, space, bar
		private const string StartStopPattern = "wnnnn";

		// bar and space elements of the whole symbol
		private string pattern;
		private string checkSum;
		private int widePixels;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Matrix2of5;
			}
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			this.widePixels = Industrial2of5.WidePixels(pixelsPerPixelX, module, WideRatio);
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
			// every character but the stop is followed by a narrow gap
			StringBuilder builder = new StringBuilder(StartStopPattern + "n", 6 * digits.Length + 11);
			for (int i = 0; i < digits.Length; i++)
			{
				builder.Append(Industrial2of5.DigitPatterns[CharToDigit(digits[i])]).Append('n');
			}
			this.pattern = builder.Append(StartStopPattern).ToString();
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
