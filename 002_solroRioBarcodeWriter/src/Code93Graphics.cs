using System.Drawing;
using System.Text;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Code 93 barcode with the two check characters C and K.
	/// </summary>
	public class Code93Graphics : BarcodeGraphics
	{
		//symbol values 0-46; a, b, c and d stand for the shift characters ($), (%), (/) and (+)
		internal const string Alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%abcd";
		// 9 modules per character, a set bit is a bar module, bit 8 is the first module.
		private static readonly int[] patterns = new int[]
		{
			0x114, 0x148, 0x144, 0x142, 0x128, 0x124, 0x122, 0x150, 0x112, 0x10A,
			0x1A8, 0x1A4, 0x1A2, 0x194, 0x192, 0x18A, 0x168, 0x164, 0x162, 0x134,
			0x11A, 0x158, 0x14C, 0x146, 0x12C, 0x116, 0x1B4, 0x1B2, 0x1AC, 0x1A6,
			0x196, 0x19A, 0x16C, 0x166, 0x136, 0x13A, 0x12E, 0x1D4, 0x1D2, 0x1CA,
			0x16E, 0x176, 0x1AE, 0x126, 0x1DA, 0x1D6, 0x132
		};
		private const int StartStopPattern = 0x15E;
		//data values followed by the C and K check values
		private int[] symbols;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public Code93Graphics()
		{}

		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code93;
			}
		}

		//the text as symbols of Alphabet
		internal virtual string EncodeText(string text)
		{
			return text;
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
		}

		internal override string GetValidCharacters()
		{
			return Code39Graphics.Charset;
		}

		internal override float GetBarsWidth(bool encode)
		{
			if (encode)
				this.ResetLayout();
			// start, symbols, stop and the termination bar
			return ((symbols.Length + 2) * 9 + 1) * modulePixels + leftMarginPixels + rightMarginPixels;
		}

		internal override void ResetLayout()
		{
			string text = this.EncodeText(CurrentData);
			int length = text.Length;
			symbols = new int[length + 2];
			for (int i = 0; i < length; i++)
				symbols[i] = Alphabet.IndexOf(text[i]);
			symbols[length] = CheckValue(symbols, length, 20);
			symbols[length + 1] = CheckValue(symbols, length + 1, 15);
		}

		//modulo 47 sum, weights 1 to maxWeight counted from the right
		private static int CheckValue(int[] values, int count, int maxWeight)
		{
			int sum = 0;
			for (int i = 0; i < count; i++)
				sum += values[i] * ((count - 1 - i) % maxWeight + 1);
			return sum % 47;
		}

		internal override void ResetBarcode()
		{
			CurrentData = string.Empty;
			symbols = null;
		}

		internal override void DrawBars(Graphics g, float value)
		{
			int locX = leftMarginPixels;
			int locY = GetTopEdge();
			StringBuilder checkSum = new StringBuilder();
			using (SolidBrush sb = new SolidBrush(foreColorValue))
			{
				locX = DrawPattern(g, sb, StartStopPattern, locX, locY);
				for (int i = 0; i < symbols.Length; i++)
					locX = DrawPattern(g, sb, patterns[symbols[i]], locX, locY);
				locX = DrawPattern(g, sb, StartStopPattern, locX, locY);
				g.FillRectangle(sb, locX, locY, modulePixels, barHeightPixels);
			}
			for (int i = symbols.Length - 2; i < symbols.Length; i++)
			{
				if (symbols[i] < 43)
					checkSum.Append(Alphabet[symbols[i]]);
				else
					checkSum.Append('(').Append("$%/+"[symbols[i] - 43]).Append(')');
			}
			DrawLabels(g, (float)locY, value, checkSum.ToString());
		}

		//draws the bar modules of one character, returns the next left edge
		private int DrawPattern(Graphics g, Brush brush, int pattern, int left, int top)
		{
			for (int k = 8; k >= 0; k--)
			{
				if (((pattern >> k) & 1) == 1)
					g.FillRectangle(brush, left, top, modulePixels, barHeightPixels);
				left += modulePixels;
			}
			return left;
		}
	}
}
