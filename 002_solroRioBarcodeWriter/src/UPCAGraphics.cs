using System.Drawing;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// UPC-A barcode: 11 digits and a check digit, drawn as EAN-13 with a leading 0.
	/// </summary>
	public class UPCAGraphics : EAN13Graphics
	{
		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public UPCAGraphics()
		{}

		/// <summary>
		/// Barcode type
		/// </summary>
		public override BarCodeType BarcodeType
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

		//the number system digit and the check digit are as long as the guard bars
		internal override char GetBarChar(int index)
		{
			return index == 1 || index == 12 ? '2' : '1';
		}

		//number system digit before the start guard, five digits under each half, check digit after the end guard
		internal override void DrawDigits(Graphics g, Brush brush, int left, float top)
		{
			int m = modulePixels;
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(0, 1), 0, left - m, top, TextAlignment.Right);
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(1, 5), left + 10 * m, left + 45 * m, top, TextAlignment.Center);
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(6, 5), left + 50 * m, left + 85 * m, top, TextAlignment.Center);
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(11, 1), left + 96 * m, left + 96 * m + rightMarginPixels, top, TextAlignment.Left);
		}
	}
}
