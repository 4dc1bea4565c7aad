using System.Drawing;
using System.Text;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// EAN-8: 7 digits and a check digit.
	/// </summary>
	internal class Ean8 : Ean13
	{
		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.EAN8;
			}
		}

		internal override int DataLength
		{
			get { return 7; }
		}

		// start guard, four digits of set A, centre guard, four digits of set C, end guard
		internal override string EncodeMain(string digits)
		{
			StringBuilder builder = new StringBuilder(67);
			builder.Append("202");
			for (int i = 0; i < 4; i++)
			{
				AppendSymbol(builder, SetA[CharToDigit(digits[i])], '1');
			}
			builder.Append("02020");
			for (int i = 4; i < 8; i++)
			{
				AppendSymbol(builder, SetC[CharToDigit(digits[i])], '1');
			}
			builder.Append("202");
			return builder.ToString();
		}

		// four digits under each half
		internal override void DrawDigits(Graphics graphics, Brush brush, int left, float top)
		{
			int m = moduleWidthPixels;
			this.DrawDigitGroup(graphics, brush, this.codeDigits.Substring(0, 4), left + 3 * m, left + 31 * m, top, TextAlignment.Center);
			this.DrawDigitGroup(graphics, brush, this.codeDigits.Substring(4, 4), left + 36 * m, left + 64 * m, top, TextAlignment.Center);
		}
	}
}
