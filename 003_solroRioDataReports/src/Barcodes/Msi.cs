using System.Drawing;
using System.Text;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// MSI (modified Plessey): digits only, each digit in four bits, most significant first. A 1 bit is a
	/// wide bar and a narrow space, a 0 bit a narrow bar and a wide space; wide is two modules.
	/// </summary>
	internal class Msi : BarcodeGraphics1D
	{
		// bars and spaces alternate, bar first
		private const string StartPattern = "wn";
		private const string StopPattern = "nwn";

		// bar and space elements of the whole symbol
		private string pattern;
		private string checkSum;
		private MSICheckSum checkSumType = MSICheckSum.Modulo10;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.MSI;
			}
		}

		/// <summary>
		/// The check digits added when EnableCheckSum is set.
		/// </summary>
		internal void SetCheckSumType(MSICheckSum type)
		{
			this.checkSumType = type;
		}

		// modulo 10 (Luhn) check digit: from the rightmost digit every second digit is doubled
		private static string Modulo10(string digits)
		{
			int sum = 0;
			bool doubled = true;
			for (int i = digits.Length - 1; i >= 0; i--, doubled = !doubled)
			{
				int d = CharToDigit(digits[i]);
				if (doubled)
				{
					d = d * 2 > 9 ? d * 2 - 9 : d * 2;
				}
				sum += d;
			}
			return ((10 - sum % 10) % 10).ToString();
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			// wide elements are two modules: no measures of their own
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
			return Industrial2of5.PatternWidth(this.pattern, moduleWidthPixels, 2 * moduleWidthPixels) + leftMarginPixels + rightMarginPixels;
		}

		internal override void IntializeData()
		{
			this.checkSum = null;
			if (EnableCheckSum && this.checkSumType != MSICheckSum.None)
			{
				this.checkSum = Modulo10(Code);
				// the second digit is the modulo 10 of the data followed by the first one
				if (this.checkSumType == MSICheckSum.DoubleModulo10)
				{
					this.checkSum += Modulo10(Code + this.checkSum);
				}
			}
			string digits = Code + this.checkSum;
			StringBuilder builder = new StringBuilder(StartPattern, 8 * digits.Length + 5);
			for (int i = 0; i < digits.Length; i++)
			{
				int d = CharToDigit(digits[i]);
				for (int bit = 3; bit >= 0; bit--)
				{
					builder.Append(((d >> bit) & 1) == 1 ? "wn" : "nw");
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
				Industrial2of5.DrawPattern(graphics, brush, this.pattern, leftMarginPixels, top, moduleWidthPixels, 2 * moduleWidthPixels, tallBarHeightPixels);
			}
			DrawBarcodeWithText(graphics, top, width, this.checkSum);
		}
	}
}
