using System;
using System.Drawing;
using System.Text;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// EAN-13 with an optional 2 or 5 digit supplement, and the base of EAN-8, UPC-A and UPC-E.
	/// </summary>
	internal class Ean13 : BarcodeGraphics1D
	{
		// number set A (odd parity) of the left half; set C of the right half is its complement, and
		// set B (even parity) is set C reversed
		internal static readonly string[] SetA = new string[] { "0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011" };
		internal static readonly string[] SetB = new string[10];
		internal static readonly string[] SetC = new string[10];

		// sets of the left six digits, chosen by the first digit of EAN-13
		private static readonly string[] FirstDigitParity = new string[] { "AAAAAA", "AABABB", "AABBAB", "AABBBA", "ABAABB", "ABBAAB", "ABBBAA", "ABABAB", "ABABBA", "ABBABA" };

		// sets of the 5-digit supplement, chosen by its checksum
		private static readonly string[] Supplement5Parity = new string[] { "BBAAA", "BABAA", "BAABA", "BAAAB", "ABBAA", "AABBA", "AAABB", "ABABA", "ABAAB", "AABAB" };

		// modules of the main symbol and the supplement: '1' bar, '2' bar as long as the guard bars, '0' space
		private string modules;
		private string supplementModules;
		// the encoded digits, check digit included
		internal string codeDigits;
		private int supplementPadPixels;
		private UPCSupplement supplementType = UPCSupplement.None;
		private string supplementText = string.Empty;
		private float supplementLeftPad = 5f;

		static Ean13()
		{
			for (int i = 0; i < 10; i++)
			{
				char[] chars = new char[7];
				for (int j = 0; j < 7; j++)
				{
					chars[j] = SetA[i][j] == '1' ? '0' : '1';
				}
				SetC[i] = new string(chars);
				Array.Reverse(chars);
				SetB[i] = new string(chars);
			}
		}

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.EAN13;
			}
		}

		/// <summary>
		/// The gap between the main symbol and the supplement, in Unit.
		/// </summary>
		internal void SetSupplementLeftPad(float pad)
		{
			this.supplementLeftPad = pad;
		}

		internal void SetSupplementType(UPCSupplement type)
		{
			this.supplementType = type;
		}

		/// <summary>
		/// The supplement is drawn only when its digits fit the supplement type.
		/// </summary>
		internal void SetSupplementText(string text)
		{
			this.supplementText = text;
		}

		/// <summary>
		/// Checks supplement digits: any text with None, else 2 or 5 digits as the type says.
		/// </summary>
		internal static bool IsValidData(UPCSupplement supplement, string data)
		{
			if (supplement == UPCSupplement.None)
				return true;
			int length = supplement == UPCSupplement.Supplement_2_Digit ? 2 : 5;
			if (data == null || data.Length != length)
				return false;
			for (int i = 0; i < length; i++)
			{
				if (data[i] < '0' || data[i] > '9')
					return false;
			}
			return true;
		}

		// number of digits before the check digit
		internal virtual int DataLength
		{
			get { return 12; }
		}

		/// <summary>
		/// Digits only, DataLength digits or DataLength + 1 with a matching check digit.
		/// </summary>
		internal override bool IsValidData(string data)
		{
			if (!this.IsValidCharSet(data) || (data.Length != this.DataLength && data.Length != this.DataLength + 1))
				return false;
			return data.Length == this.DataLength || data[this.DataLength] == CheckDigit(data.Substring(0, this.DataLength));
		}

		// modulo 10 check digit, weights 3 and 1 from the rightmost digit
		internal static char CheckDigit(string digits)
		{
			int sum = 0;
			for (int i = digits.Length - 1, weight = 3; i >= 0; i--, weight = 4 - weight)
			{
				sum += weight * CharToDigit(digits[i]);
			}
			return (char)('0' + (10 - sum % 10) % 10);
		}

		// the digits to encode, check digit included
		internal virtual string GetCodeDigits(string data)
		{
			string digits = data.Substring(0, this.DataLength);
			return digits + CheckDigit(digits);
		}

		// bar character of the digit at the index; UPC-A draws its first and last digits as long as the guards
		internal virtual char GetBarChar(int index)
		{
			return '1';
		}

		internal static void AppendSymbol(StringBuilder builder, string pattern, char bar)
		{
			for (int i = 0; i < pattern.Length; i++)
			{
				builder.Append(pattern[i] == '1' ? bar : '0');
			}
		}

		// start guard, six digits of sets A/B chosen by the first digit, centre guard, six digits of set C, end guard
		internal virtual string EncodeMain(string digits)
		{
			StringBuilder builder = new StringBuilder(95);
			string parity = FirstDigitParity[CharToDigit(digits[0])];
			builder.Append("202");
			for (int i = 1; i <= 6; i++)
			{
				int digit = CharToDigit(digits[i]);
				AppendSymbol(builder, parity[i - 1] == 'A' ? SetA[digit] : SetB[digit], this.GetBarChar(i));
			}
			builder.Append("02020");
			for (int i = 7; i <= 12; i++)
			{
				AppendSymbol(builder, SetC[CharToDigit(digits[i])], this.GetBarChar(i));
			}
			builder.Append("202");
			return builder.ToString();
		}

		// start 1011, digits separated by 01; sets by value mod 4 (2 digits) or by the checksum (5 digits)
		private static string EncodeSupplement(string digits)
		{
			string parity;
			if (digits.Length == 2)
			{
				int value = int.Parse(digits) % 4;
				parity = value == 0 ? "AA" : value == 1 ? "AB" : value == 2 ? "BA" : "BB";
			}
			else
			{
				int sum = 0;
				for (int i = 0; i < 5; i++)
				{
					sum += (i % 2 == 0 ? 3 : 9) * CharToDigit(digits[i]);
				}
				parity = Supplement5Parity[sum % 10];
			}
			StringBuilder builder = new StringBuilder(47);
			builder.Append("1011");
			for (int i = 0; i < digits.Length; i++)
			{
				if (i > 0)
				{
					builder.Append("01");
				}
				int digit = CharToDigit(digits[i]);
				AppendSymbol(builder, parity[i] == 'A' ? SetA[digit] : SetB[digit], '1');
			}
			return builder.ToString();
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			this.supplementPadPixels = (int)Math.Round((double)(pixelsPerPixelX * this.supplementLeftPad), 0);
		}

		internal override string GetValidCharSet()
		{
			return Digits;
		}

		internal override void IntializeData()
		{
			this.codeDigits = this.GetCodeDigits(Code);
			this.modules = this.EncodeMain(this.codeDigits);
			this.supplementModules = null;
			if (this.supplementType != UPCSupplement.None && IsValidData(this.supplementType, this.supplementText))
			{
				this.supplementModules = EncodeSupplement(this.supplementText);
			}
		}

		internal override void Reset()
		{
			Code = string.Empty;
			this.codeDigits = null;
			this.modules = null;
			this.supplementModules = null;
		}

		internal override float MeasureWidth(bool full)
		{
			if (full)
			{
				this.IntializeData();
			}
			float width = this.modules.Length * moduleWidthPixels + leftMarginPixels + rightMarginPixels;
			if (this.supplementModules != null)
			{
				width += this.supplementPadPixels + this.supplementModules.Length * moduleWidthPixels;
			}
			return width;
		}

		// guard bars reach 5 modules below the data bars
		private int GetGuardPixels()
		{
			return 5 * moduleWidthPixels;
		}

		internal override float TallBarHeightInPixel()
		{
			return tallBarHeightPixels + this.GetGuardPixels();
		}

		internal override void DrawBarcode(Graphics graphics, float width)
		{
			int left = leftMarginPixels;
			int top = GetBarTopInPixel();
			int bottom = top + tallBarHeightPixels + this.GetGuardPixels();
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				for (int i = 0; i < this.modules.Length; i++)
				{
					if (this.modules[i] != '0')
					{
						graphics.FillRectangle(brush, left + i * moduleWidthPixels, top, moduleWidthPixels, tallBarHeightPixels + (this.modules[i] == '2' ? this.GetGuardPixels() : 0));
					}
				}
				if (CodeTextVisible)
				{
					this.DrawDigits(graphics, brush, left, top + tallBarHeightPixels + codeTextGapPixels);
				}
				if (this.supplementModules != null)
				{
					// the supplement digits stand above its bars, which end with the guard bars
					int supplementLeft = left + this.modules.Length * moduleWidthPixels + this.supplementPadPixels;
					int supplementTop = top;
					if (CodeTextVisible)
					{
						supplementTop += (int)codeTextHeight + codeTextGapPixels;
						this.DrawDigitGroup(graphics, brush, this.supplementText, supplementLeft, supplementLeft + this.supplementModules.Length * moduleWidthPixels, top, TextAlignment.Center);
					}
					for (int i = 0; i < this.supplementModules.Length; i++)
					{
						if (this.supplementModules[i] == '1')
						{
							graphics.FillRectangle(brush, supplementLeft + i * moduleWidthPixels, supplementTop, moduleWidthPixels, bottom - supplementTop);
						}
					}
				}
			}
			DrawBarcodeWithCheckSum(graphics, top, width, string.Empty, null);
		}

		// draws text between two x positions (pixels) at the digits line
		internal void DrawDigitGroup(Graphics graphics, Brush brush, string text, float left, float right, float top, TextAlignment alignment)
		{
			ApplyTextAlignment(alignment);
			graphics.DrawString(text, codeTextFont, brush, new RectangleF(left, top, right - left, codeTextHeight), TextFormat);
		}

		// first digit before the start guard, six digits under each half
		internal virtual void DrawDigits(Graphics graphics, Brush brush, int left, float top)
		{
			int m = moduleWidthPixels;
			this.DrawDigitGroup(graphics, brush, this.codeDigits.Substring(0, 1), 0, left - m, top, TextAlignment.Right);
			this.DrawDigitGroup(graphics, brush, this.codeDigits.Substring(1, 6), left + 3 * m, left + 45 * m, top, TextAlignment.Center);
			this.DrawDigitGroup(graphics, brush, this.codeDigits.Substring(7, 6), left + 50 * m, left + 92 * m, top, TextAlignment.Center);
		}
	}
}
