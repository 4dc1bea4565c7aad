using System;
using System.Drawing;
using System.ComponentModel;
using System.Text;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// EAN-13 barcode, and the base of the EAN-8, UPC-A and UPC-E barcodes.
	/// </summary>
	public class EAN13Graphics : BarcodeGraphics
	{
		//number set A (odd parity) of the left half; set C of the right half is its complement,
		//and set B (even parity) is set C reversed.
		internal static readonly string[] SetA = new string[] { "0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011" };
		internal static readonly string[] SetB = new string[10];
		internal static readonly string[] SetC = new string[10];

		//sets of the left six digits, chosen by the first digit of EAN-13
		private static readonly string[] firstDigitParity = new string[] { "AAAAAA", "AABABB", "AABBAB", "AABBBA", "ABAABB", "ABBAAB", "ABBBAA", "ABABAB", "ABABBA", "ABBABA" };

		//sets of the 5-digit supplement, chosen by its checksum
		private static readonly string[] supplement5Parity = new string[] { "BBAAA", "BABAA", "BAABA", "BAAAB", "ABBAA", "AABBA", "AAABB", "ABABA", "ABAAB", "AABAB" };

		//modules of the main symbol and the supplement: '1' bar, '2' bar as long as the guard bars, '0' space
		internal string modules;
		internal string supplementModules;
		//the encoded digits, check digit included
		internal string codeDigits;
		internal int supplementPadPixels;
		private UPCSupplement supplementType;
		private string supplementText;
		private float supplementLeftPad;

		static EAN13Graphics()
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

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public EAN13Graphics()
		{
			this.supplementType = UPCSupplement.None;
			this.supplementText = string.Empty;
			this.supplementLeftPad = 5f;
		}

		/// <summary>
		/// Barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.EAN13;
			}
		}

		/// <summary>
		/// The check digit is always encoded.
		/// </summary>
		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public override bool EnableCheckSum
		{
			get
			{
				return true;
			}
			set{}
		}

		/// <summary>
		/// The code text is always drawn as the symbol's digits, check digit included.
		/// </summary>
		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public override bool CodeTextAsSymbol
		{
			get
			{
				return true;
			}
			set{}
		}

		/// <summary>
		/// Gets or sets the supplement type drawn after the main symbol.
		/// </summary>
		[Category("UPCSupplement"),DefaultValue(typeof(UPCSupplement), "None"),BarcodeDescription("UPCSupplement")]
		public UPCSupplement UPCSupplement
		{
			get { return this.supplementType; }
			set { this.supplementType = value; }
		}

		/// <summary>
		/// Gets or sets the supplement digits. The supplement is drawn only when they fit the supplement type.
		/// </summary>
		[Category("UPCSupplement"),BarcodeDescription("UPCSupplementText")]
		public string UPCSupplementText
		{
			get { return this.supplementText; }
			set { this.supplementText = value; }
		}

		/// <summary>
		/// Gets or sets the gap between the main symbol and the supplement, in Unit.
		/// </summary>
		[Category("UPCSupplement"),DefaultValue(typeof(float), "5"),BarcodeDescription("SupplementLeftPad")]
		public float SupplementLeftPad
		{
			get { return this.supplementLeftPad; }
			set { this.supplementLeftPad = value; }
		}

		/// <summary>
		/// Checks the supplement digits: any text with None, else 2 or 5 digits as the type says.
		/// </summary>
		public static bool IsValidSupplement(UPCSupplement supplement, string data)
		{
			if (supplement == UPCSupplement.None)
				return true;
			int length = supplement == UPCSupplement.Supplement_2_Digit ? 2 : 5;
			return data != null && data.Length == length && IsDigits(data);
		}

		private static bool IsDigits(string data)
		{
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] < '0' || data[i] > '9')
					return false;
			}
			return true;
		}

		//number of digits before the check digit
		internal virtual int DataLength
		{
			get { return 12; }
		}

		/// <summary>
		/// Digits only, DataLength digits or DataLength + 1 with a matching check digit.
		/// </summary>
		public override bool IsValidData(string data)
		{
			if (!this.HasValidCharacters(data) || (data.Length != this.DataLength && data.Length != this.DataLength + 1))
				return false;
			return data.Length == this.DataLength || data[this.DataLength] == CheckDigit(data.Substring(0, this.DataLength));
		}

		//modulo 10 check digit, weights 3 and 1 from the rightmost digit
		internal static char CheckDigit(string digits)
		{
			int sum = 0;
			for (int i = digits.Length - 1, weight = 3; i >= 0; i--, weight = 4 - weight)
				sum += weight * BarcodeGraphics.ToDigitValue(digits[i]);
			return (char)('0' + (10 - sum % 10) % 10);
		}

		//the digits to encode, check digit included
		internal virtual string GetCodeDigits(string data)
		{
			string digits = data.Substring(0, this.DataLength);
			return digits + CheckDigit(digits);
		}

		//bar character of the digit at the index; UPC-A draws its first and last digits as long as the guards
		internal virtual char GetBarChar(int index)
		{
			return '1';
		}

		internal static void AppendSymbol(StringBuilder sb, string pattern, char bar)
		{
			for (int i = 0; i < pattern.Length; i++)
				sb.Append(pattern[i] == '1' ? bar : '0');
		}

		//start guard, six digits of sets A/B chosen by the first digit, centre guard, six digits of set C, end guard
		internal virtual string EncodeMain(string digits)
		{
			StringBuilder sb = new StringBuilder(95);
			string parity = firstDigitParity[BarcodeGraphics.ToDigitValue(digits[0])];
			sb.Append("202");
			for (int i = 1; i <= 6; i++)
			{
				int digit = BarcodeGraphics.ToDigitValue(digits[i]);
				AppendSymbol(sb, parity[i - 1] == 'A' ? SetA[digit] : SetB[digit], this.GetBarChar(i));
			}
			sb.Append("02020");
			for (int i = 7; i <= 12; i++)
				AppendSymbol(sb, SetC[BarcodeGraphics.ToDigitValue(digits[i])], this.GetBarChar(i));
			sb.Append("202");
			return sb.ToString();
		}

		//start 1011, digits separated by 01; sets by value mod 4 (2 digits) or by the checksum (5 digits)
		internal static string EncodeSupplement(string digits)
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
					sum += (i % 2 == 0 ? 3 : 9) * BarcodeGraphics.ToDigitValue(digits[i]);
				parity = supplement5Parity[sum % 10];
			}
			StringBuilder sb = new StringBuilder(47);
			sb.Append("1011");
			for (int i = 0; i < digits.Length; i++)
			{
				if (i > 0)
					sb.Append("01");
				int digit = BarcodeGraphics.ToDigitValue(digits[i]);
				AppendSymbol(sb, parity[i] == 'A' ? SetA[digit] : SetB[digit], '1');
			}
			return sb.ToString();
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
			this.supplementPadPixels = (int)Math.Round((double)(scaleX * this.supplementLeftPad), 0);
		}

		internal override string GetValidCharacters()
		{
			return BarcodeGraphics.ValidSetA;
		}

		internal override void ResetLayout()
		{
			this.codeDigits = this.GetCodeDigits(CurrentData);
			this.modules = this.EncodeMain(this.codeDigits);
			this.supplementModules = null;
			if (this.supplementType != UPCSupplement.None && IsValidSupplement(this.supplementType, this.supplementText))
				this.supplementModules = EncodeSupplement(this.supplementText);
		}

		internal override void ResetBarcode()
		{
			CurrentData = string.Empty;
			this.codeDigits = null;
			this.modules = null;
			this.supplementModules = null;
		}

		internal override float GetBarsWidth(bool measuring)
		{
			if (measuring)
				this.ResetLayout();
			float width = this.modules.Length * modulePixels + leftMarginPixels + rightMarginPixels;
			if (this.supplementModules != null)
				width += this.supplementPadPixels + this.supplementModules.Length * modulePixels;
			return width;
		}

		//guard bars reach 5 modules below the data bars
		internal int GetGuardPixels()
		{
			return 5 * modulePixels;
		}

		internal override float GetCodeTextSpacing()
		{
			return barHeightPixels + this.GetGuardPixels();
		}

		internal override void DrawBars(Graphics g, float width)
		{
			int left = leftMarginPixels;
			int top = GetTopEdge();
			int bottom = top + barHeightPixels + this.GetGuardPixels();
			using (SolidBrush brush = new SolidBrush(foreColorValue))
			{
				this.DrawModules(g, brush, this.modules, left, top);
				int digitsTop = top + barHeightPixels + codeTextSpacePixels;
				if (this.CodeTextVisible)
					this.DrawDigits(g, brush, left, digitsTop);
				if (this.supplementModules != null)
				{
					// the supplement digits stand above its bars, which end with the guard bars
					int supplementLeft = left + this.modules.Length * modulePixels + this.supplementPadPixels;
					int supplementTop = top;
					if (this.CodeTextVisible)
					{
						supplementTop += (int)codeTextHeight + codeTextSpacePixels;
						this.DrawDigitGroup(g, brush, this.supplementText, supplementLeft, supplementLeft + this.supplementModules.Length * modulePixels, top, TextAlignment.Center);
					}
					for (int i = 0; i < this.supplementModules.Length; i++)
					{
						if (this.supplementModules[i] == '1')
							g.FillRectangle(brush, supplementLeft + i * modulePixels, supplementTop, modulePixels, bottom - supplementTop);
					}
				}
			}
			DrawLabels(g, (float)top, width, string.Empty, null);
		}

		private void DrawModules(Graphics g, Brush brush, string pattern, int left, int top)
		{
			for (int i = 0; i < pattern.Length; i++)
			{
				if (pattern[i] != '0')
					g.FillRectangle(brush, left + i * modulePixels, top, modulePixels, barHeightPixels + (pattern[i] == '2' ? this.GetGuardPixels() : 0));
			}
		}

		//draws text between two x positions (pixels) at the digits line
		internal void DrawDigitGroup(Graphics g, Brush brush, string text, float left, float right, float top, TextAlignment alignment)
		{
			BarcodeGraphics.ApplyTextAlignment(alignment);
			RectangleF rect = new RectangleF(left, top, right - left, codeTextHeight);
			g.DrawString(text, CodeTextFontValue, brush, rect, BarcodeGraphics.TextFormat);
		}

		//first digit before the start guard, six digits under each half
		internal virtual void DrawDigits(Graphics g, Brush brush, int left, float top)
		{
			int m = modulePixels;
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(0, 1), 0, left - m, top, TextAlignment.Right);
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(1, 6), left + 3 * m, left + 45 * m, top, TextAlignment.Center);
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(7, 6), left + 50 * m, left + 92 * m, top, TextAlignment.Center);
		}
	}
}
