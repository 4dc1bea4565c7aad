using System.Drawing;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// UPC-A: 11 digits and a check digit, drawn as EAN-13 with a leading 0.
	/// </summary>
	internal class UpcA : Ean13
	{
		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.UPCA;
			}
		}

		internal override int DataLength
		{
			get { return 11; }
		}

		internal override string EncodeMain(string digits)
		{
			return base.EncodeMain("0" + digits);
		}

		// the number system digit and the check digit are as long as the guard bars
		internal override char GetBarChar(int index)
		{
			return index == 1 || index == 12 ? '2' : '1';
		}

		// number system digit before the start guard, five digits under each half, check digit after the end guard
		internal override void DrawDigits(Graphics graphics, Brush brush, int left, float top)
		{
			int m = moduleWidthPixels;
			this.DrawDigitGroup(graphics, brush, this.codeDigits.Substring(0, 1), 0, left - m, top, TextAlignment.Right);
			this.DrawDigitGroup(graphics, brush, this.codeDigits.Substring(1, 5), left + 10 * m, left + 45 * m, top, TextAlignment.Center);
			this.DrawDigitGroup(graphics, brush, this.codeDigits.Substring(6, 5), left + 50 * m, left + 85 * m, top, TextAlignment.Center);
			this.DrawDigitGroup(graphics, brush, this.codeDigits.Substring(11, 1), left + 96 * m, left + 96 * m + rightMarginPixels, top, TextAlignment.Left);
		}
	}
}
