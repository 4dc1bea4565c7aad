using System;
using System.Drawing;
using System.ComponentModel;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Industrial (standard) 2 of 5 barcode: digits only, each digit in five bars of which two are wide,
	/// all spaces narrow.
	/// </summary>
	public class Industrial2of5Graphics : BarcodeGraphics
	{
		internal const string Digits = "0123456789";
		// the five elements of each digit 0-9, two of them wide (n = narrow, w = wide)
		internal static readonly string[] DigitPatterns = new string[]
		{
			"nnwwn", "wnnnw", "nwnnw", "wwnnn", "nnwnw", "wnwnn", "nwwnn", "nnnww", "wnnwn", "nwnwn"
		};
		// bars and spaces alternate, bar first
		private const string StartPattern = "wnwnnn";
		private const string StopPattern = "wnnnw";

		//bar and space elements of the whole symbol
		private string pattern;
		private string checkSum;
		private float wideNarrowRatio;
		private int widePixels;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public Industrial2of5Graphics()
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
				return BarCodeType.Industrial2of5;
			}
		}

		/// <summary>
		/// Gets or sets the width ratio of wide to narrow bars.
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

		//modulo 10 check digit, weights 3 and 1 alternating from the rightmost digit
		internal static string Modulo10(string digits)
		{
			int sum = 0;
			for (int i = digits.Length - 1, weight = 3; i >= 0; i--, weight = 4 - weight)
				sum += BarcodeGraphics.ToDigitValue(digits[i]) * weight;
			return ((10 - sum % 10) % 10).ToString();
		}

		//width in pixels of a bar/space pattern
		internal static int PatternWidth(string pattern, int narrow, int wide)
		{
			int width = 0;
			for (int i = 0; i < pattern.Length; i++)
				width += pattern[i] == 'w' ? wide : narrow;
			return width;
		}

		//draws the bars of a pattern whose elements alternate bar/space starting with a bar
		internal static int DrawPattern(Graphics g, Brush brush, string pattern, int left, int top, int narrow, int wide, int height)
		{
			int total = 0;
			for (int i = 0; i < pattern.Length; i++)
			{
				int width = pattern[i] == 'w' ? wide : narrow;
				if (i % 2 == 0)
					g.FillRectangle(brush, left + total, top, width, height);
				total += width;
			}
			return total;
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
			this.widePixels = Math.Max(1, (int)Math.Round((double)(scaleX * this.moduleWidth * this.wideNarrowRatio), 0));
		}

		internal override string GetValidCharacters()
		{
			return Digits;
		}

		internal override float GetBarsWidth(bool encode)
		{
			if (encode)
				this.ResetLayout();
			return PatternWidth(pattern, modulePixels, widePixels) + leftMarginPixels + rightMarginPixels;
		}

		internal override void ResetLayout()
		{
			checkSum = EnableCheckSum ? Modulo10(CurrentData) : null;
			string digits = CurrentData + checkSum;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(StartPattern, 10 * digits.Length + 11);
			for (int i = 0; i < digits.Length; i++)
			{
				// each bar is followed by a narrow space
				string bars = DigitPatterns[BarcodeGraphics.ToDigitValue(digits[i])];
				for (int k = 0; k < 5; k++)
					sb.Append(bars[k]).Append('n');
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
				DrawPattern(g, sb, pattern, leftMarginPixels, locY, modulePixels, widePixels, barHeightPixels);
			}
			DrawLabels(g, (float)locY, value, checkSum);
		}
	}
}
