using System.Collections.Generic;
using System.Drawing;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Code 128: each run of characters takes symbol set A (control characters), B (other characters) or,
	/// for four digits or more, C (digit pairs), followed by the modulo 103 check symbol and the stop symbol.
	/// </summary>
	internal class Code128Graphics : BarcodeGraphics1D
	{
		/// <summary>
		/// Set B by symbol value; the characters of values 96 to 106 stand for the function, shift, code,
		/// start and stop symbols (102, '\u00fb', is FNC1).
		/// </summary>
		internal static readonly string SymbolChars = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\u007f\u00f5\u00f6\u00f7\u00f8\u00f9\u00fa\u00fb\u00fc\u00fd\u00fe\u00ff";

		// set A: the first 64 characters of set B, then NUL and the control characters 1 to 31 (values 64 to 95)
		private static readonly string SetAChars = SymbolChars.Substring(0, 64) + "\0" + AsciiCharacters.Substring(0, 31);

		// widths of bar, space, bar, space, bar, space in modules; the stop symbol has a seventh bar
		private static readonly string[] Patterns = new string[]
		{
			"212222", "222122", "222221", "121223", "121322", "131222", "122213", "122312", "132212", "221213", "221312", "231212",
			"112232", "122132", "122231", "113222", "123122", "123221", "223211", "221132", "221231", "213212", "223112", "312131",
			"311222", "321122", "321221", "312212", "322112", "322211", "212123", "212321", "232121", "111323", "131123", "131321",
			"112313", "132113", "132311", "211313", "231113", "231311", "112133", "112331", "132131", "113123", "113321", "133121",
			"313121", "211331", "231131", "213113", "213311", "213131", "311123", "311321", "331121", "312113", "312311", "332111",
			"314111", "221411", "431111", "111224", "111422", "121124", "121421", "141122", "141221", "112214", "112412", "122114",
			"122411", "142112", "142211", "241211", "221114", "413111", "241112", "134111", "111242", "121142", "121241", "114212",
			"124112", "124211", "411212", "421112", "421211", "212141", "214121", "412121", "111143", "111341", "131141", "114113",
			"114311", "411113", "411311", "113141", "114131", "311141", "411131", "211412", "211214", "211232", "2331112"
		};

		/// <summary>
		/// The data as it is encoded; Code keeps the data as given for the code text.
		/// </summary>
		internal string barcodeValue;
		private int[] symbols;

		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code128;
			}
		}

		/// <summary>
		/// Replaces substitute characters in barcodeValue before it is encoded. Plain Code 128 has no
		/// substitute, so its data is encoded as given.
		/// </summary>
		internal virtual void ApplyFnc1Substitution()
		{
		}

		internal override void ConvertUnits(float pixelsPerPixelX, float pixelsPerPixelY, float dpiX, float dpiY)
		{
			// every element is a whole number of modules: no measures of its own
		}

		internal override string GetValidCharSet()
		{
			return AsciiCharacters;
		}

		internal override float MeasureWidth(bool full)
		{
			if (full)
			{
				this.IntializeData();
			}
			// 11 modules per symbol, 13 for the stop symbol
			return (11 * this.symbols.Length + 2) * moduleWidthPixels + leftMarginPixels + rightMarginPixels;
		}

		internal override void IntializeData()
		{
			this.barcodeValue = Code;
			this.ApplyFnc1Substitution();
			this.symbols = this.Encode(this.barcodeValue);
		}

		internal override void Reset()
		{
			Code = string.Empty;
			this.barcodeValue = null;
			this.symbols = null;
		}

		/// <summary>
		/// Start symbol, data symbols (EAN-128 puts FNC1 after the start), check symbol, stop symbol.
		/// </summary>
		private int[] Encode(string text)
		{
			List<int> values = new List<int>(2 * text.Length + 4);
			int set = -1;      // set of the symbols written last: -1 none yet, 0 A, 1 B, 2 C
			int runSet = 0;    // kind of the pending run: 0 set-A-only characters, 1 other characters, 2 digits
			int runLength = 0;
			int start = 0;
			for (int i = 0; i < text.Length; i++)
			{
				char ch = text[i];
				int kind = (ch >= '0' && ch <= '9') ? 2 : (SetAChars.IndexOf(ch, 64) >= 0 ? 0 : 1);
				if (runLength > 0 && kind != runSet)
				{
					this.AddPending(values, ref set, runSet, runLength, kind, text, start, i);
					start = i;
					runLength = 0;
				}
				runSet = kind;
				runLength++;
			}
			this.AddPending(values, ref set, runSet, runLength, 1, text, start, text.Length);
			if (this.BarcodeType == BarCodeType.EAN128)
			{
				values.Insert(1, 102);
			}
			int sum = values[0];
			for (int i = 1; i < values.Count; i++)
			{
				sum += values[i] * i;
			}
			values.Add(sum % 103);
			values.Add(106);
			return values.ToArray();
		}

		private void AddPending(List<int> values, ref int set, int runSet, int runLength, int next, string text, int from, int to)
		{
			if (runSet == 2)
			{
				this.AddDigits(values, ref set, next, text, from, to);
			}
			else
			{
				this.AddRun(values, ref set, runSet, runLength == 1, text, from, to);
			}
		}

		/// <summary>
		/// Writes the characters from..to of one run in set A (runSet 0) or B (1). A single character
		/// between runs of the other of the two sets is written after a shift symbol.
		/// </summary>
		private void AddRun(List<int> values, ref int set, int runSet, bool shift, string text, int from, int to)
		{
			if (set == -1)
			{
				values.Add(103 + runSet);
				set = runSet;
			}
			else if (set != runSet)
			{
				if (shift && set == 1 - runSet)
				{
					values.Add(98);
				}
				else
				{
					values.Add(101 - runSet);
					set = runSet;
				}
			}
			string chars = runSet == 0 ? SetAChars : SymbolChars;
			for (int j = from; j < to; j++)
			{
				values.Add(chars.IndexOf(text[j]));
			}
		}

		/// <summary>
		/// Four digits or more go into set C in pairs, and an odd last digit into the set of the run that
		/// follows (next: 0 set A, else B); fewer digits take that set as they are.
		/// </summary>
		private void AddDigits(List<int> values, ref int set, int next, string text, int from, int to)
		{
			int textSet = next == 0 ? 0 : 1;
			if (to - from < 4)
			{
				this.AddRun(values, ref set, textSet, false, text, from, to);
				return;
			}
			if (set != 2)
			{
				values.Add(set == -1 ? 105 : 99);
				set = 2;
			}
			for (int j = from; j + 1 < to; j += 2)
			{
				values.Add(CharToDigit(text[j]) * 10 + CharToDigit(text[j + 1]));
			}
			if ((to - from) % 2 == 1)
			{
				this.AddRun(values, ref set, textSet, false, text, to - 1, to);
			}
		}

		internal override void DrawBarcode(Graphics graphics, float width)
		{
			int left = leftMarginPixels;
			int top = GetBarTopInPixel();
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				for (int i = 0; i < this.symbols.Length; i++)
				{
					string pattern = Patterns[this.symbols[i]];
					for (int k = 0; k < pattern.Length; k++)
					{
						int element = moduleWidthPixels * (pattern[k] - '0');
						if (k % 2 == 0)
						{
							graphics.FillRectangle(brush, left, top, element, tallBarHeightPixels);
						}
						left += element;
					}
				}
			}
			DrawBarcodeWithText(graphics, top, width, null);
		}
	}

	internal class Code128 : Code128Graphics
	{
	}
}
