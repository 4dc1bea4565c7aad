using System;
using System.Drawing;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Code 39: digits, upper case letters and - . space $ / + %, framed by '*', with an optional
	/// modulo 43 check character.
	/// </summary>
	internal class Code39 : BarcodeGraphics1D
	{
		internal const string Charset = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";
		// 9 elements per character, bar first, bars and spaces alternating; bit 8 is the first element, a set bit is wide
		private static readonly int[] Patterns = new int[]
		{
			0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
			0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
			0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
			0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x0A8,
			0x0A2, 0x08A, 0x02A
		};
		private const int StartStopPattern = 0x094;

		// encoded text including the '*' start and stop characters
		private string encoded;
		private float wideNarrowRatio = 3f;
		private int widePixels;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code39;
			}
		}

		internal void SetWideNarrowRatio(float ratio)
		{
			this.wideNarrowRatio = ratio;
		}

		/// <summary>
		/// The text as characters of Charset.
		/// </summary>
		internal virtual string EncodeText(string text)
		{
			return text;
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			this.widePixels = Math.Max(1, (int)Math.Round((double)(pixelsPerPixelX * module * this.wideNarrowRatio), 0));
		}

		internal override string GetValidCharSet()
		{
			return Charset;
		}

		internal override float MeasureWidth(bool full)
		{
			if (full)
			{
				this.IntializeData();
			}
			// each character: 6 narrow and 3 wide elements, then a narrow gap except after the stop character
			return this.encoded.Length * (6 * moduleWidthPixels + 3 * this.widePixels) + (this.encoded.Length - 1) * moduleWidthPixels
				+ leftMarginPixels + rightMarginPixels;
		}

		internal override void IntializeData()
		{
			this.encoded = this.EncodeText(Code);
			if (EnableCheckSum)
			{
				// modulo 43 of the character values
				int sum = 0;
				for (int i = 0; i < this.encoded.Length; i++)
				{
					sum += Charset.IndexOf(this.encoded[i]);
				}
				this.encoded += Charset[sum % 43];
			}
			this.encoded = '*' + this.encoded + '*';
		}

		internal override void Reset()
		{
			Code = string.Empty;
			this.encoded = null;
		}

		internal override void DrawBarcode(Graphics graphics, float width)
		{
			int left = leftMarginPixels;
			int top = GetBarTopInPixel();
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				for (int i = 0; i < this.encoded.Length; i++)
				{
					int pattern = this.encoded[i] == '*' ? StartStopPattern : Patterns[Charset.IndexOf(this.encoded[i])];
					for (int k = 8; k >= 0; k--)
					{
						int element = ((pattern >> k) & 1) == 1 ? this.widePixels : moduleWidthPixels;
						if (k % 2 == 0)
						{
							graphics.FillRectangle(brush, left, top, element, tallBarHeightPixels);
						}
						left += element;
					}
					left += moduleWidthPixels;
				}
			}
			// the check character is the one before the stop character
			DrawBarcodeWithText(graphics, top, width, EnableCheckSum ? this.encoded.Substring(this.encoded.Length - 2, 1) : null);
		}
	}
}
