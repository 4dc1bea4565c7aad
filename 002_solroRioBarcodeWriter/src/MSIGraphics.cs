using System.Drawing;
using System.ComponentModel;
using System.Text;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// MSI (modified Plessey) barcode: digits only, each digit in four bits, most significant first.
	/// A 1 bit is a wide bar and a narrow space, a 0 bit a narrow bar and a wide space; wide is two modules.
	/// </summary>
	public class MSIGraphics : BarcodeGraphics
	{
		// bars and spaces alternate, bar first
		private const string StartPattern = "wn";
		private const string StopPattern = "nwn";

		//bar and space elements of the whole symbol
		private string pattern;
		private string checkSum;
		private MSICheckSum checkSumType;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public MSIGraphics()
		{
			this.checkSumType = MSICheckSum.Modulo10;
		}

		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.MSI;
			}
		}

		/// <summary>
		/// Gets or sets the check digits added when EnableCheckSum is set.
		/// </summary>
		[Category("Bar"), DefaultValue(typeof(MSICheckSum), "Modulo10"), BarcodeDescription("MSICheckSum")]
		public MSICheckSum CheckSumType
		{
			get
			{
				return this.checkSumType;
			}
			set
			{
				this.checkSumType = value;
			}
		}

		//modulo 10 (Luhn) check digit: from the rightmost digit every second digit is doubled
		private static string Modulo10(string digits)
		{
			int sum = 0;
			bool doubled = true;
			for (int i = digits.Length - 1; i >= 0; i--, doubled = !doubled)
			{
				int d = BarcodeGraphics.ToDigitValue(digits[i]);
				if (doubled)
					d = d * 2 > 9 ? d * 2 - 9 : d * 2;
				sum += d;
			}
			return ((10 - sum % 10) % 10).ToString();
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
		}

		internal override string GetValidCharacters()
		{
			return Industrial2of5Graphics.Digits;
		}

		internal override float GetBarsWidth(bool encode)
		{
			if (encode)
				this.ResetLayout();
			return Industrial2of5Graphics.PatternWidth(pattern, modulePixels, 2 * modulePixels) + leftMarginPixels + rightMarginPixels;
		}

		internal override void ResetLayout()
		{
			checkSum = null;
			if (EnableCheckSum && checkSumType != MSICheckSum.None)
			{
				checkSum = Modulo10(CurrentData);
				// the second digit is the modulo 10 of the data followed by the first one
				if (checkSumType == MSICheckSum.DoubleModulo10)
					checkSum += Modulo10(CurrentData + checkSum);
			}
			string digits = CurrentData + checkSum;
			StringBuilder sb = new StringBuilder(StartPattern, 8 * digits.Length + 5);
			for (int i = 0; i < digits.Length; i++)
			{
				int d = BarcodeGraphics.ToDigitValue(digits[i]);
				for (int bit = 3; bit >= 0; bit--)
					sb.Append(((d >> bit) & 1) == 1 ? "wn" : "nw");
			}
			pattern = sb.Append(StopPattern).ToString();
		}

		internal override void ResetBarcode()
		{
			CurrentData = string.Empty;
			pattern = null;
			checkSum = null;
		}

		internal override void DrawBars(Graphics g, float value)
		{
			int locY = GetTopEdge();
			using (SolidBrush sb = new SolidBrush(foreColorValue))
			{
				Industrial2of5Graphics.DrawPattern(g, sb, pattern, leftMarginPixels, locY, modulePixels, 2 * modulePixels, barHeightPixels);
			}
			DrawLabels(g, (float)locY, value, checkSum);
		}
	}
}
