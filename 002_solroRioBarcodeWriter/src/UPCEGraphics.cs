using System.Drawing;
using System.Text;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// UPC-E barcode: number system 0 or 1, six digits and the check digit of the UPC-A code it stands for.
	/// The data is the UPC-E code (7 or 8 digits) or a UPC-A code that has a UPC-E form (11 or 12 digits).
	/// </summary>
	public class UPCEGraphics : EAN13Graphics
	{
		//sets of the six digits for number system 0, chosen by the check digit; number system 1 swaps A and B
		private static readonly string[] checkDigitParity = new string[] { "BBBAAA", "BBABAA", "BBAABA", "BBAAAB", "BABBAA", "BAABBA", "BAAABB", "BABABA", "BABAAB", "BAABAB" };

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public UPCEGraphics()
		{}

		/// <summary>
		/// Barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.UPCE;
			}
		}

		/// <summary>
		/// Digits only: 7 or 8 digits of UPC-E, or 11 or 12 digits of a UPC-A code with a UPC-E form.
		/// The number system is 0 or 1, and a given check digit must match.
		/// </summary>
		public override bool IsValidData(string data)
		{
			return this.HasValidCharacters(data) && ToUPCE(data) != null;
		}

		//the 11 UPC-A digits of the number system and six UPC-E digits, e.g. 0425261 -> 04210000526
		internal static string ToUPCA(string upce)
		{
			string ns = upce.Substring(0, 1);
			string d = upce.Substring(1, 6);
			switch (d[5])
			{
				case '0':
				case '1':
				case '2':
					return ns + d.Substring(0, 2) + d[5] + "0000" + d.Substring(2, 3);
				case '3':
					return ns + d.Substring(0, 3) + "00000" + d.Substring(3, 2);
				case '4':
					return ns + d.Substring(0, 4) + "00000" + d[4];
				default:
					return ns + d.Substring(0, 5) + "0000" + d[5];
			}
		}

		//the number system and six UPC-E digits of 11 UPC-A digits; null when they have no UPC-E form
		internal static string FromUPCA(string upca)
		{
			string ns = upca.Substring(0, 1);
			string maker = upca.Substring(1, 5);
			string item = upca.Substring(6, 5);
			if (maker.EndsWith("00") && maker[2] <= '2' && item.StartsWith("00"))
				return ns + maker.Substring(0, 2) + item.Substring(2, 3) + maker[2];
			if (maker.EndsWith("00") && item.StartsWith("000"))
				return ns + maker.Substring(0, 3) + item.Substring(3, 2) + "3";
			if (maker.EndsWith("0") && item.StartsWith("0000"))
				return ns + maker.Substring(0, 4) + item[4] + "4";
			if (item.StartsWith("0000") && item[4] >= '5')
				return ns + maker + item[4];
			return null;
		}

		//the number system and six UPC-E digits of the data; null when the data is not UPC-E
		internal static string ToUPCE(string data)
		{
			string upce = null;
			string upca = null;
			if (data.Length == 7 || data.Length == 8)
			{
				upce = data.Substring(0, 7);
				upca = ToUPCA(upce);
			}
			else if (data.Length == 11 || data.Length == 12)
			{
				upca = data.Substring(0, 11);
				upce = FromUPCA(upca);
			}
			if (upce == null || upce[0] > '1')
				return null;
			if ((data.Length == 8 || data.Length == 12) && data[data.Length - 1] != CheckDigit(upca))
				return null;
			return upce;
		}

		internal override string GetCodeDigits(string data)
		{
			string upce = ToUPCE(data);
			return upce + CheckDigit(ToUPCA(upce));
		}

		//start guard, six digits of sets A/B chosen by number system and check digit, end guard 010101
		internal override string EncodeMain(string digits)
		{
			StringBuilder sb = new StringBuilder(51);
			string parity = checkDigitParity[BarcodeGraphics.ToDigitValue(digits[7])];
			sb.Append("202");
			for (int i = 1; i <= 6; i++)
			{
				int digit = BarcodeGraphics.ToDigitValue(digits[i]);
				AppendSymbol(sb, (parity[i - 1] == 'A') != (digits[0] == '1') ? SetA[digit] : SetB[digit], '1');
			}
			sb.Append("020202");
			return sb.ToString();
		}

		//number system before the start guard, six digits under the bars, check digit after the end guard
		internal override void DrawDigits(Graphics g, Brush brush, int left, float top)
		{
			int m = modulePixels;
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(0, 1), 0, left - m, top, TextAlignment.Right);
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(1, 6), left + 3 * m, left + 45 * m, top, TextAlignment.Center);
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(7, 1), left + 52 * m, left + 52 * m + rightMarginPixels, top, TextAlignment.Left);
		}
	}
}
