using System;
using System.Drawing;
using System.Text;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Matrix 2 of 5 barcode: digits only, each digit in three bars and two spaces of which two
	/// elements are wide (three times the module), with a narrow gap between characters.
	/// </summary>
	public class Matrix2of5Graphics : BarcodeGraphics
	{
		private const float WideRatio = 3f;
		// the start and the stop character: bar, space, bar, space, bar
		private const string StartStopPattern = "wnnnn";

		//bar and space elements of the whole symbol
		private string pattern;
		private string checkSum;
		private int widePixels;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public Matrix2of5Graphics()
		{}

		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Matrix2of5;
			}
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
			this.widePixels = Math.Max(1, (int)Math.Round((double)(scaleX * this.moduleWidth * WideRatio), 0));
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
			// every character but the stop is followed by a narrow gap
			StringBuilder sb = new StringBuilder(StartStopPattern + "n", 6 * digits.Length + 11);
			for (int i = 0; i < digits.Length; i++)
				sb.Append(Industrial2of5Graphics.DigitPatterns[BarcodeGraphics.ToDigitValue(digits[i])]).Append('n');
			pattern = sb.Append(StartStopPattern).ToString();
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
