using System;
using System.Drawing;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Codabar: digits and - $ : / . +, framed by a start and a stop character A, B, C or D, with an
	/// optional modulo 16 check character before the stop character.
	/// </summary>
	internal class Codabar : BarcodeGraphics1D
	{
		private const string DataChars = "0123456789-$:/.+";
		private const string Alphabet = DataChars + "ABCD";
		// 7 elements per character, bar first, bars and spaces alternating; bit 6 is the first element, a set bit is wide
		private static readonly int[] Patterns = new int[]
		{
			0x003, 0x006, 0x009, 0x060, 0x012, 0x042, 0x021, 0x024, 0x030, 0x048,
			0x00C, 0x018, 0x045, 0x051, 0x054, 0x015, 0x01A, 0x029, 0x00B, 0x00E
		};
		private CodaBarStartStopPair startStopPair = CodaBarStartStopPair.AA;
		private float wideNarrowRatio = 3f;
		private int widePixels;
		// encoded text including start, check and stop characters
		private string encoded;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Codabar;
			}
		}

		/// <summary>
		/// None takes the start and stop characters from the data.
		/// </summary>
		internal void SetStartStopPair(CodaBarStartStopPair pair)
		{
			this.startStopPair = pair;
		}

		internal void SetWideNarrowRatio(float ratio)
		{
			this.wideNarrowRatio = ratio;
		}

		/// <summary>
		/// With StartStopPair None the data must begin and end with A, B, C or D and hold at least one
		/// data character between them.
		/// </summary>
		internal override bool IsValidData(string data)
		{
			if (!base.IsValidData(data))
				return false;
			if (this.startStopPair != CodaBarStartStopPair.None)
				return true;
			return data.Length > 2 && data.Substring(1, data.Length - 2).IndexOfAny("ABCD".ToCharArray()) < 0
				&& Alphabet.IndexOf(data[0]) >= 16 && Alphabet.IndexOf(data[data.Length - 1]) >= 16;
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			this.widePixels = Math.Max(1, (int)Math.Round((double)(pixelsPerPixelX * module * this.wideNarrowRatio), 0));
		}

		internal override string GetValidCharSet()
		{
			return this.startStopPair == CodaBarStartStopPair.None ? Alphabet : DataChars;
		}

		private int ElementWidth(int pattern, int k)
		{
			return ((pattern >> k) & 1) == 1 ? this.widePixels : moduleWidthPixels;
		}

		internal override float MeasureWidth(bool full)
		{
			if (full)
			{
				this.IntializeData();
			}
			// the elements of every character and a narrow gap between characters
			float width = (this.encoded.Length - 1) * moduleWidthPixels;
			for (int i = 0; i < this.encoded.Length; i++)
			{
				int pattern = Patterns[Alphabet.IndexOf(this.encoded[i])];
				for (int k = 6; k >= 0; k--)
				{
					width += this.ElementWidth(pattern, k);
				}
			}
			return width + leftMarginPixels + rightMarginPixels;
		}

		internal override void IntializeData()
		{
			this.encoded = Code;
			if (this.startStopPair != CodaBarStartStopPair.None)
			{
				string pair = this.startStopPair.ToString();
				this.encoded = pair[0] + this.encoded + pair[1];
			}
			if (EnableCheckSum)
			{
				// modulo 16 over every character including start and stop, placed before the stop character
				int sum = 0;
				for (int i = 0; i < this.encoded.Length; i++)
				{
					sum += Alphabet.IndexOf(this.encoded[i]);
				}
				this.encoded = this.encoded.Insert(this.encoded.Length - 1, Alphabet[(16 - sum % 16) % 16].ToString());
			}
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
					int pattern = Patterns[Alphabet.IndexOf(this.encoded[i])];
					for (int k = 6; k >= 0; k--)
					{
						int element = this.ElementWidth(pattern, k);
						if (k % 2 == 0)
						{
							graphics.FillRectangle(brush, left, top, element, tallBarHeightPixels);
						}
						left += element;
					}
					left += moduleWidthPixels;
				}
			}
			DrawBarcodeWithText(graphics, top, width, EnableCheckSum ? this.encoded.Substring(this.encoded.Length - 2, 1) : null);
		}
	}
}
