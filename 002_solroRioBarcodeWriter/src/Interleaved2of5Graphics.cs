using System;
using System.Drawing;
using System.ComponentModel;
using System.Text;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Interleaved 2 of 5 barcode: digits only, encoded in pairs, the first digit of a pair in the
	/// bars and the second in the spaces. An odd count of digits is padded with a leading zero.
	/// </summary>
	public class Interleaved2of5Graphics : BarcodeGraphics
	{
		// bars and spaces alternate, bar first
		private const string StartPattern = "nnnn";
		private const string StopPattern = "wnn";

		//bar and space elements of the whole symbol
		private string pattern;
		private string checkSum;
		private float wideNarrowRatio;
		private int widePixels;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public Interleaved2of5Graphics()
		{
			this.wideNarrowRatio = 3f;
		}

		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Interleaved2of5;
			}
		}

		/// <summary>
		/// Gets or sets the width ratio of wide to narrow elements.
		/// </summary>
		[Category("Bar"), DefaultValue(typeof(float), "3"), BarcodeDescription("WideNarrowRatio")]
		public float WideNarrowRatio
		{
			get
			{
				return this.wideNarrowRatio;
			}
			set
			{
				this.wideNarrowRatio = value;
			}
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
			this.widePixels = Math.Max(1, (int)Math.Round((double)(scaleX * this.moduleWidth * this.wideNarrowRatio), 0));
		}

		internal override string GetValidCharacters()
		{
			return Industrial2of5Graphics.Digits;
		}

		internal override float GetBarsWidth(bool encode)
		{
			if (encode)
				this.ResetLayout();
			return Industrial2of5Graphics.PatternWidth(pattern, modulePixels, widePixels) + leftMarginPixels + rightMarginPixels;
		}

		internal override void ResetLayout()
		{
			checkSum = EnableCheckSum ? Industrial2of5Graphics.Modulo10(CurrentData) : null;
			string digits = CurrentData + checkSum;
			// pairs need an even count; a leading zero keeps the value and the check digit
			if (digits.Length % 2 == 1)
				digits = '0' + digits;
			StringBuilder sb = new StringBuilder(StartPattern, 5 * digits.Length + 7);
			for (int i = 0; i < digits.Length; i += 2)
			{
				string bars = Industrial2of5Graphics.DigitPatterns[BarcodeGraphics.ToDigitValue(digits[i])];
				string spaces = Industrial2of5Graphics.DigitPatterns[BarcodeGraphics.ToDigitValue(digits[i + 1])];
				for (int k = 0; k < 5; k++)
					sb.Append(bars[k]).Append(spaces[k]);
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
				Industrial2of5Graphics.DrawPattern(g, sb, pattern, leftMarginPixels, locY, modulePixels, widePixels, barHeightPixels);
			}
			DrawLabels(g, (float)locY, value, checkSum);
		}
	}
}
