using System.Drawing;
using System.ComponentModel;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Code 11 barcode: digits and the dash, with the check characters C and K.
	/// </summary>
	public class Code11Graphics : BarcodeGraphics
	{
		private const string Charset = "0123456789-";
		// 5 elements per character (bar, space, bar, space, bar); bit 4 is the first element, a set bit is wide.
		private static readonly int[] patterns = new int[]
		{
			0x01, 0x11, 0x09, 0x18, 0x05, 0x14, 0x0C, 0x03, 0x12, 0x10, 0x04
		};
		private const int StartStopPattern = 0x06;
		private Code11CheckSum checkSum;
		//data values followed by the check values
		private int[] symbols;

		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public Code11Graphics()
		{
			this.checkSum = Code11CheckSum.UseBoth_CandK;
		}

		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code11;
			}
		}

		/// <summary>
		/// Gets or sets the check characters: C only, or C and, from 10 data characters on, K as well.
		/// </summary>
		[Category("Bar"), DefaultValue(typeof(Code11CheckSum), "UseBoth_CandK"), BarcodeDescription("Code11CheckSum")]
		public Code11CheckSum CheckSum
		{
			get
			{
				return this.checkSum;
			}
			set
			{
				this.checkSum = value;
			}
		}

		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
		}

		internal override string GetValidCharacters()
		{
			return Charset;
		}

		//wide elements are two modules
		private int ElementWidth(int pattern, int k)
		{
			return ((pattern >> k) & 1) == 1 ? 2 * modulePixels : modulePixels;
		}

		private int CharWidth(int pattern)
		{
			int width = 0;
			for (int k = 4; k >= 0; k--)
				width += ElementWidth(pattern, k);
			return width;
		}

		internal override float GetBarsWidth(bool encode)
		{
			if (encode)
				this.ResetLayout();
			// start and stop, then every symbol, with a narrow gap between characters
			float width = 2 * CharWidth(StartStopPattern) + (symbols.Length + 1) * modulePixels;
			for (int i = 0; i < symbols.Length; i++)
				width += CharWidth(patterns[symbols[i]]);
			return width + leftMarginPixels + rightMarginPixels;
		}

		internal override void ResetLayout()
		{
			int length = CurrentData.Length;
			int checks = 0;
			if (this.checkSum != Code11CheckSum.None)
				checks = (this.checkSum == Code11CheckSum.UseBoth_CandK && length >= 10) ? 2 : 1;
			symbols = new int[length + checks];
			for (int i = 0; i < length; i++)
				symbols[i] = Charset.IndexOf(CurrentData[i]);
			for (int c = 0; c < checks; c++)
			{
				// C weighs 1 to 10 and K 1 to 9 from the right, modulo 11
				int count = length + c;
				int maxWeight = c == 0 ? 10 : 9;
				int sum = 0;
				for (int i = 0; i < count; i++)
					sum += symbols[i] * ((count - 1 - i) % maxWeight + 1);
				symbols[count] = sum % 11;
			}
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
			using (SolidBrush sb = new SolidBrush(foreColorValue))
			{
				locX = DrawPattern(g, sb, StartStopPattern, locX, locY);
				for (int i = 0; i < symbols.Length; i++)
					locX = DrawPattern(g, sb, patterns[symbols[i]], locX, locY);
				DrawPattern(g, sb, StartStopPattern, locX, locY);
			}
			string checkText = null;
			for (int i = CurrentData.Length; i < symbols.Length; i++)
				checkText += Charset[symbols[i]];
			DrawLabels(g, (float)locY, value, checkText);
		}

		//draws one character and the gap after it, returns the next left edge
		private int DrawPattern(Graphics g, Brush brush, int pattern, int left, int top)
		{
			for (int k = 4; k >= 0; k--)
			{
				int width = ElementWidth(pattern, k);
				if (k % 2 == 0)
					g.FillRectangle(brush, left, top, width, barHeightPixels);
				left += width;
			}
			return left + modulePixels;
		}
	}
}
