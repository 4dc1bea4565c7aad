using System;
using System.Drawing;
using System.ComponentModel;
using System.Text;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// PostNet barcode: a 5, 9 or 11 digit ZIP code and a check digit, each digit in five bars of equal
	/// width of which two are tall and three short, framed by a tall bar at each end.
	/// </summary>
	public class PostNetGraphics : BarcodeGraphics
	{
		// the five bars of each digit 0-9 (T = tall, s = short)
		private static readonly string[] digitPatterns = new string[]
		{
			"TTsss", "sssTT", "ssTsT", "ssTTs", "sTssT", "sTsTs", "sTTss", "TsssT", "TssTs", "TsTss"
		};

		//tall and short bars of the whole symbol, frame bars included
		private string pattern;
		private string checkSum;
		private int shortBarPixels;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public PostNetGraphics()
		{}

		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.PostNet;
			}
		}

		/// <summary>
		/// The check digit is part of every PostNet symbol.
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
		/// Checks for digits only, 5, 9 or 11 of them.
		/// </summary>
		/// <param name="data">the data to check.</param>
		public override bool IsValidData(string data)
		{
			return base.IsValidData(data) && (data.Length == 5 || data.Length == 9 || data.Length == 11);
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
			// short bars are two fifths of the tall bars (0.050 and 0.125 inch in the postal standard)
			this.shortBarPixels = Math.Max(1, (int)Math.Round((double)(scaleY * this.barHeightValue * 0.4f), 0));
		}

		internal override string GetValidCharacters()
		{
			return Industrial2of5Graphics.Digits;
		}

		internal override float GetBarsWidth(bool encode)
		{
			if (encode)
				this.ResetLayout();
			// each bar is followed by a space of the same width, but the last one
			return (2 * pattern.Length - 1) * modulePixels + leftMarginPixels + rightMarginPixels;
		}

		internal override void ResetLayout()
		{
			int sum = 0;
			for (int i = 0; i < CurrentData.Length; i++)
				sum += BarcodeGraphics.ToDigitValue(CurrentData[i]);
			checkSum = ((10 - sum % 10) % 10).ToString();
			string digits = CurrentData + checkSum;
			StringBuilder sb = new StringBuilder("T", 5 * digits.Length + 2);
			for (int i = 0; i < digits.Length; i++)
				sb.Append(digitPatterns[BarcodeGraphics.ToDigitValue(digits[i])]);
			pattern = sb.Append('T').ToString();
		}

		internal override void ResetBarcode()
		{
			CurrentData = string.Empty;
			pattern = null;
			checkSum = null;
		}

		internal override void DrawBars(Graphics g, float value)
		{
			int locX = leftMarginPixels;
			int locY = GetTopEdge();
			using (SolidBrush sb = new SolidBrush(foreColorValue))
			{
				// all bars stand on the same base line
				for (int i = 0; i < pattern.Length; i++, locX += 2 * modulePixels)
				{
					if (pattern[i] == 'T')
						g.FillRectangle(sb, locX, locY, modulePixels, barHeightPixels);
					else
						g.FillRectangle(sb, locX, locY + barHeightPixels - shortBarPixels, modulePixels, shortBarPixels);
				}
			}
			DrawLabels(g, (float)locY, value, checkSum);
		}
	}
}
