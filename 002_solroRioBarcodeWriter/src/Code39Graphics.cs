using System;
using System.Drawing;
using System.ComponentModel;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Code 39 barcode: digits, upper case letters and - . space $ / + %, framed by '*'.
	/// </summary>
	public class Code39Graphics : BarcodeGraphics
	{
		internal const string Charset = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
		// 9 elements per character, bar first, bars and spaces alternating; bit 8 is the first element, a set bit is wide.
		private static readonly int[] patterns = new int[]
		{
			0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
			0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
			0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
			0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8,
			0x0A2, 0x08A, 0x02A
		};
		private const int StartStopPattern = 0x094;

		//encoded text including the '*' start and stop characters
		internal string fe;
		private float wideNarrowRatio;
		private int widePixels;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public Code39Graphics()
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
				return BarCodeType.Code39;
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

		//modulo 43 check character of the text
		internal static string ff(string text)
		{
			int sum = 0;
			for (int i = 0; i < text.Length; i++)
				sum += Charset.IndexOf(text[i]);
			return Charset[sum % 43].ToString();
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
			this.widePixels = Math.Max(1, (int)Math.Round((double)(scaleX * this.moduleWidth * this.wideNarrowRatio), 0));
		}

		internal override string GetValidCharacters()
		{
			return Charset;
		}

		internal override float GetBarsWidth(bool encode)
		{
			if (encode)
				this.ResetLayout();
			// each character: 6 narrow and 3 wide elements, then a narrow gap except after the stop character
			float width = this.fe.Length * (6 * modulePixels + 3 * widePixels) + (this.fe.Length - 1) * modulePixels;
			return width + leftMarginPixels + rightMarginPixels;
		}

		internal override void ResetLayout()
		{
			fe = CurrentData;
			if (EnableCheckSum)
				fe += Code39Graphics.ff(fe);
			fe = '*' + fe + '*';
		}

		internal override void ResetBarcode()
		{
			CurrentData = string.Empty;
			fe = null;
		}

		internal override void DrawBars(Graphics g, float value)
		{
			int locX = leftMarginPixels;
			int locY = GetTopEdge();
			using (SolidBrush sb = new SolidBrush(foreColorValue))
			{
				for (int i = 0; i < fe.Length; i++)
				{
					int pattern = fe[i] == '*' ? StartStopPattern : patterns[Charset.IndexOf(fe[i])];
					for (int k = 8; k >= 0; k--)
					{
						int width = ((pattern >> k) & 1) == 1 ? widePixels : modulePixels;
						if (k % 2 == 0)
							g.FillRectangle(sb, locX, locY, width, barHeightPixels);
						locX += width;
					}
					locX += modulePixels;
				}
			}
			// the check character is the one before the stop character
			DrawLabels(g, (float)locY, value, EnableCheckSum ? fe.Substring(fe.Length - 2, 1) : null);
		}
	}
}
