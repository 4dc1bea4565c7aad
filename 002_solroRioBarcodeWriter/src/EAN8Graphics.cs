using System.Drawing;
using System.Text;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// EAN-8 barcode: 7 digits and a check digit.
	/// </summary>
	public class EAN8Graphics : EAN13Graphics
	{
		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public EAN8Graphics()
		{}

		/// <summary>
		/// Barcode type
		/// </summary>
		public override BarCodeType BarcodeType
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

		//start guard, four digits of set A, centre guard, four digits of set C, end guard
		internal override string EncodeMain(string digits)
		{
			StringBuilder sb = new StringBuilder(67);
			sb.Append("202");
			for (int i = 0; i < 4; i++)
				AppendSymbol(sb, SetA[BarcodeGraphics.ToDigitValue(digits[i])], '1');
			sb.Append("02020");
			for (int i = 4; i < 8; i++)
				AppendSymbol(sb, SetC[BarcodeGraphics.ToDigitValue(digits[i])], '1');
			sb.Append("202");
			return sb.ToString();
		}

		//four digits under each half
		internal override void DrawDigits(Graphics g, Brush brush, int left, float top)
		{
			int m = modulePixels;
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(0, 4), left + 3 * m, left + 31 * m, top, TextAlignment.Center);
			this.DrawDigitGroup(g, brush, this.codeDigits.Substring(4, 4), left + 36 * m, left + 64 * m, top, TextAlignment.Center);
		}
	}
}
