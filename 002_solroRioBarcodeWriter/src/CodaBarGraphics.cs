using System;
using System.Drawing;
using System.ComponentModel;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Codabar barcode: digits and - $ : / . +, framed by a start and a stop character A, B, C or D.
	/// </summary>
	public class CodaBarGraphics : BarcodeGraphics
	{
		private const string DataChars = "0123456789-$:/.+";
		private const string Alphabet = DataChars + "ABCD";
		// 7 elements per character, bar first, bars and spaces alternating; bit 6 is the first element, a set bit is wide.
		private static readonly int[] patterns = new int[]
		{
			0x003, 0x006, 0x009, 0x060, 0x012, 0x042, 0x021, 0x024, 0x030, 0x048,
			0x00C, 0x018, 0x045, 0x051, 0x054, 0x015, 0x01A, 0x029, 0x00B, 0x00E
		};
		private CodaBarStartStopPair startStopPair;
		private float wideNarrowRatio;
		private int widePixels;
		//encoded text including start, check and stop characters
		private string encoded;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public CodaBarGraphics()
		{
			this.startStopPair = CodaBarStartStopPair.AA;
			this.wideNarrowRatio = 3f;
		}

		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Codabar;
			}
		}

		/// <summary>
		/// Gets or sets the start and stop characters; None takes them from the data.
		/// </summary>
		[Category("Bar"), DefaultValue(typeof(CodaBarStartStopPair), "AA"), BarcodeDescription("CodaBarStartStopPair")]
		public CodaBarStartStopPair StartStopPair
		{
			get
			{
				return this.startStopPair;
			}
			set
			{
				this.startStopPair = value;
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

		/// <summary>
		/// Checks the characters; with StartStopPair None the data must begin and end with A, B, C or D and hold
		/// at least one data character between them.
		/// </summary>
		public override bool IsValidData(string data)
		{
			if (!base.IsValidData(data))
				return false;
			if (this.startStopPair != CodaBarStartStopPair.None)
				return true;
			return data.Length > 2 && data.Substring(1, data.Length - 2).IndexOfAny("ABCD".ToCharArray()) < 0
				&& Alphabet.IndexOf(data[0]) >= 16 && Alphabet.IndexOf(data[data.Length - 1]) >= 16;
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
			this.widePixels = Math.Max(1, (int)Math.Round((double)(scaleX * this.moduleWidth * this.wideNarrowRatio), 0));
		}

		internal override string GetValidCharacters()
		{
			return this.startStopPair == CodaBarStartStopPair.None ? Alphabet : DataChars;
		}

		internal override float GetBarsWidth(bool encode)
		{
			if (encode)
				this.ResetLayout();
			float width = 0f;
			for (int i = 0; i < encoded.Length; i++)
				width += CharWidth(patterns[Alphabet.IndexOf(encoded[i])]);
			// a narrow gap between characters
			width += (encoded.Length - 1) * modulePixels;
			return width + leftMarginPixels + rightMarginPixels;
		}

		private int ElementWidth(int pattern, int k)
		{
			return ((pattern >> k) & 1) == 1 ? widePixels : modulePixels;
		}

		private int CharWidth(int pattern)
		{
			int width = 0;
			for (int k = 6; k >= 0; k--)
				width += ElementWidth(pattern, k);
			return width;
		}

		internal override void ResetLayout()
		{
			encoded = CurrentData;
			if (this.startStopPair != CodaBarStartStopPair.None)
			{
				string pair = this.startStopPair.ToString();
				encoded = pair[0] + encoded + pair[1];
			}
			if (EnableCheckSum)
			{
				// modulo 16 over every character including start and stop, placed before the stop character
				int sum = 0;
				for (int i = 0; i < encoded.Length; i++)
					sum += Alphabet.IndexOf(encoded[i]);
				encoded = encoded.Insert(encoded.Length - 1, Alphabet[(16 - sum % 16) % 16].ToString());
			}
		}

		internal override void ResetBarcode()
		{
			CurrentData = string.Empty;
			encoded = null;
		}

		internal override void DrawBars(Graphics g, float value)
		{
			int locX = leftMarginPixels;
			int locY = GetTopEdge();
			using (SolidBrush sb = new SolidBrush(foreColorValue))
			{
				for (int i = 0; i < encoded.Length; i++)
				{
					int pattern = patterns[Alphabet.IndexOf(encoded[i])];
					for (int k = 6; k >= 0; k--)
					{
						int width = ElementWidth(pattern, k);
						if (k % 2 == 0)
							g.FillRectangle(sb, locX, locY, width, barHeightPixels);
						locX += width;
					}
					locX += modulePixels;
				}
			}
			DrawLabels(g, (float)locY, value, EnableCheckSum ? encoded.Substring(encoded.Length - 2, 1) : null);
		}
	}
}
