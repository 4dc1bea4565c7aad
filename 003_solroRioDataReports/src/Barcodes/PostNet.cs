using System;
using System.Drawing;
using System.Text;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// PostNet: a 5, 9 or 11 digit ZIP code and a check digit, each digit in five bars of equal width of
	/// which two are tall and three short, framed by a tall bar at each end.
	/// </summary>
	internal class PostNet : BarcodeGraphics1D
	{
		// the five bars of each digit 0-9 (T = tall, s = short)
		private static readonly string[] DigitPatterns = new string[]
		{
			"TTsss", "sssTT", "ssTsT", "ssTTs", "sTssT", "sTsTs", "sTTss", "TsssT", "TssTs", "TsTss"
		};

		// tall and short bars of the whole symbol, frame bars included
		private string pattern;
		private string checkSum;
		private int shortBarPixels;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.PostNet;
			}
		}

		/// <summary>
		/// Digits only, 5, 9 or 11 of them.
		/// </summary>
		internal override bool IsValidData(string data)
		{
			return base.IsValidData(data) && (data.Length == 5 || data.Length == 9 || data.Length == 11);
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			// short bars are two fifths of the tall bars (0.050 and 0.125 inch in the postal standard)
			this.shortBarPixels = Math.Max(1, (int)Math.Round((double)(pixelsPerPixelY * barHeight * 0.4f), 0));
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
			// each bar is followed by a space of the same width, but the last one
			return (2 * this.pattern.Length - 1) * moduleWidthPixels + leftMarginPixels + rightMarginPixels;
		}

		/// <summary>
		/// The check digit is part of every PostNet symbol, whatever EnableCheckSum says.
		/// </summary>
		internal override void IntializeData()
		{
			int sum = 0;
			for (int i = 0; i < Code.Length; i++)
			{
				sum += CharToDigit(Code[i]);
			}
			this.checkSum = ((10 - sum % 10) % 10).ToString();
			string digits = Code + this.checkSum;
			StringBuilder builder = new StringBuilder("T", 5 * digits.Length + 2);
			for (int i = 0; i < digits.Length; i++)
			{
				builder.Append(DigitPatterns[CharToDigit(digits[i])]);
			}
			this.pattern = builder.Append('T').ToString();
		}

		internal override void Reset()
		{
			Code = string.Empty;
			this.pattern = null;
			this.checkSum = null;
		}

		internal override void DrawBarcode(Graphics graphics, float width)
		{
			int left = leftMarginPixels;
			int top = GetBarTopInPixel();
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				// all bars stand on the same base line
				for (int i = 0; i < this.pattern.Length; i++, left += 2 * moduleWidthPixels)
				{
					if (this.pattern[i] == 'T')
						graphics.FillRectangle(brush, left, top, moduleWidthPixels, tallBarHeightPixels);
					else
						graphics.FillRectangle(brush, left, top + tallBarHeightPixels - this.shortBarPixels, moduleWidthPixels, this.shortBarPixels);
				}
			}
			DrawBarcodeWithText(graphics, top, width, this.checkSum);
		}
	}
}
