using System;
using System.Drawing;
using System.Text;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Industrial (standard) 2 of 5: digits only, each digit in five bars of which two are wide, all
	/// spaces narrow, with an optional modulo 10 check digit.
	/// </summary>
	internal class Industrial2of5 : BarcodeGraphics1D
	{
		// the five elements of each digit 0-9, two of them wide (n = narrow, w = wide)
		internal static readonly string[] DigitPatterns = new string[]
		{
			"nnwwn", "wnnnw", "nwnnw", "wwnnn", "nnwnw", "wnwnn", "nwwnn", "nnnww", "wnnwn", "nwnwn"
		};
		// bars and spaces alternate, bar first
		private const string StartPattern = "wnwnnn";
		private const string StopPattern = "wnnnw";

		// bar and space elements of the whole symbol
		private string pattern;
		private string checkSum;
		private float wideNarrowRatio = 3f;
		private int widePixels;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Industrial2of5;
			}
		}

		internal void SetWideNarrowRatio(float ratio)
		{
			this.wideNarrowRatio = ratio;
		}

		// modulo 10 check digit, weights 3 and 1 alternating from the rightmost digit
		internal static string Modulo10(string digits)
		{
			int sum = 0;
			for (int i = digits.Length - 1, weight = 3; i >= 0; i--, weight = 4 - weight)
			{
				sum += CharToDigit(digits[i]) * weight;
			}
			return ((10 - sum % 10) % 10).ToString();
		}

		// width in pixels of a bar/space pattern
		internal static int PatternWidth(string pattern, int narrow, int wide)
		{
			int width = 0;
			for (int i = 0; i < pattern.Length; i++)
			{
				width += pattern[i] == 'w' ? wide : narrow;
			}
			return width;
		}

		// draws the bars of a pattern whose elements alternate bar/space starting with a bar
		internal static void DrawPattern(Graphics graphics, Brush brush, string pattern, int left, int top, int narrow, int wide, int height)
		{
			for (int i = 0; i < pattern.Length; i++)
			{
				int width = pattern[i] == 'w' ? wide : narrow;
				if (i % 2 == 0)
				{
					graphics.FillRectangle(brush, left, top, width, height);
				}
				left += width;
			}
		}

		// wide elements from the module and the ratio, at least one pixel
		internal static int WidePixels(float pixelsPerPixelX, float module, float ratio)
		{
			return Math.Max(1, (int)Math.Round((double)(pixelsPerPixelX * module * ratio), 0));
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			this.widePixels = WidePixels(pixelsPerPixelX, module, this.wideNarrowRatio);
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
			return PatternWidth(this.pattern, moduleWidthPixels, this.widePixels) + leftMarginPixels + rightMarginPixels;
		}

		internal override void IntializeData()
		{
			this.checkSum = EnableCheckSum ? Modulo10(Code) : null;
			string digits = Code + this.checkSum;
			StringBuilder builder = new StringBuilder(StartPattern, 10 * digits.Length + 11);
			for (int i = 0; i < digits.Length; i++)
			{
				// each bar is followed by a narrow space
				string bars = DigitPatterns[CharToDigit(digits[i])];
				for (int k = 0; k < 5; k++)
				{
					builder.Append(bars[k]).Append('n');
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
				DrawPattern(graphics, brush, this.pattern, leftMarginPixels, top, moduleWidthPixels, this.widePixels, tallBarHeightPixels);
			}
			DrawBarcodeWithText(graphics, top, width, this.checkSum);
		}
	}
}
