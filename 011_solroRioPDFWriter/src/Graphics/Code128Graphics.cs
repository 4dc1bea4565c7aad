/*
 * Encodes a text as a Code 128 barcode and draws it as filled bars. A static constructor builds
 * the character tables once, and Encode scans the text class by class (digit, set-A-only control
 * character, or any other character). It flushes each finished run into code values with the
 * needed start, switch or shift codes, then AddChecksum adds the check value and stop code into
 * codeValues. CalculateWidth and Draw both read codeValues, so Encode must run first, either
 * directly or through CalculateWidth(true); ClearEncoding resets it to null.
 */
namespace solroRio.PDFWriter.Graphics
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;

	/// <summary>
	/// Créé une codification code 128 à partir d'une chaine de caractère   
	/// </summary>
	public class Code128Graphics : BarcodeGraphics
	{
		/// <summary>
		/// Set A lookup table in which the index of a character is its Code 128 value: space to
		/// underscore take 0 to 63, NUL takes 64 and controls 1 to 31 take 65 to 95.
		/// </summary>
		internal static char[] SetAChars = null;
		private static string allowedCharacters = null;
		/// <summary>
		/// Set B lookup table in which the index is the value, so for example 'A' (ASCII 65) sits
		/// at 33 and 'a' at 65.
		/// </summary>
		private static char[] setBChars = null;
		/// <summary>
		/// Characters that Encode treats as needing set A: NUL and controls 1 to 31, 32 entries in
		/// all.
		/// </summary>
		private static char[] setAOnlyChars = null;
		/// <summary>
		/// Characters from the backquote to DEL, 32 entries, which are in set B's table but not in
		/// set A's.
		/// </summary>
		private static char[] setBOnlyChars = null;
		/// <summary>
		/// Encoded symbol values from the start code to the stop code 106; null until Encode runs
		/// or after ClearEncoding.
		/// </summary>
		private int[] codeValues = null;
		/// <summary>
		/// Encode writes the literals 0, 1 and 2 for these sets, plus -1 for no set chosen yet.
		/// </summary>
		private const int CodeSetA = 0;
		private const int CodeSetB = 1;
		private const int CodeSetC = 2;

		public Code128Graphics()
			: base()
		{
		}

		/// <summary>
		/// The tables are built once per type before first use, and every Encode call shares them
		/// without changing them.
		/// </summary>
		static Code128Graphics()
		{
			allowedCharacters = BarcodeGraphics.BaseCharacterSet;
			SetAChars = BuildSetAChars();
			setBChars = BuildSetBChars();
			setAOnlyChars = BuildSetAOnlyChars();
			setBOnlyChars = BuildSetBOnlyChars();
		}

		private static char[] BuildSetAChars()
		{
			int position;
			position = 0;
			string printable = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_" + "";
			// control characters 1 to 31 follow NUL in set A (values 65 to 95)
			string controls = "\u0001\u0002\u0003\u0004\u0005\u0006\u0007\u0008\u0009\u000a\u000b\u000c\u000d\u000e\u000f\u0010\u0011\u0012\u0013\u0014\u0015\u0016\u0017\u0018\u0019\u001a\u001b\u001c\u001d\u001e\u001f";
			// Sized for 64 printable characters, 31 controls and NUL, so 96 entries, which fill
			// values 0 to 95 exactly.
			char[] chars = new char[printable.Length + controls.Length + 1];
			AppendChars(ref chars, ref position, printable);
			// NUL goes between the printable run and the controls so that it gets value 64.
			chars[position] = '\x0000';
			position++;
			AppendChars(ref chars, ref position, controls);
			return chars;
		}

		private static char[] BuildSetAOnlyChars()
		{
			int position;
			position = 0;
			// control characters 1 to 31 follow NUL in set A (values 65 to 95)
			string controls = "\u0001\u0002\u0003\u0004\u0005\u0006\u0007\u0008\u0009\u000a\u000b\u000c\u000d\u000e\u000f\u0010\u0011\u0012\u0013\u0014\u0015\u0016\u0017\u0018\u0019\u001a\u001b\u001c\u001d\u001e\u001f";
			char[] chars = new char[controls.Length + 1];
			chars[position] = '\x0000';
			position++;
			AppendChars(ref chars, ref position, controls);
			return chars;
		}

		private static char[] BuildSetBChars()
		{
			int position;
			position = 0;
			string printable = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x007Fõö÷øùúûüýþÿ"; 
			char[] chars = new char[printable.Length];
			AppendChars(ref chars, ref position, printable);
			return chars;
		}

		private static char[] BuildSetBOnlyChars()
		{
			int position;
			position = 0;
			string printable = "`abcdefghijklmnopqrstuvwxyz{|}~\x007F"; 
			char[] chars = new char[printable.Length];
			AppendChars(ref chars, ref position, printable);
			return chars;
		}

		/// <summary>
		/// Copies source into target from position onward and leaves position just past the last
		/// copied character, so calls can be chained; target must already have room.
		/// </summary>
		private static void AppendChars(ref char[] target, ref int position, string source)
		{
			for (int count = source.Length, index = 0; index < count; index += 1)
			{
				target[position] = source[index];
				position++;
			}
		}

		/// <summary>
		/// Retourne le type de codification
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code128;
			}
		}

		/// <summary>
		/// Activation du code de controle
		/// </summary>
		public override bool EnableCheckSum
		{
			get
			{
				// The check value is always added, so setting this property has no effect.
				return true;
			}
			set
			{
			}
		}

		/// <summary>
		/// Permet de subsituer les caractères spéciaux par leur code ascii
		/// </summary>
		public override bool CodeTextAsSymbol
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		internal override void ValidateCode()
		{
		}

		internal override string GetValidCharacters()
		{
			return allowedCharacters;
		}

		/// <summary>
		/// Counts modules per symbol, scales by moduleWidth and adds both quiet zones; for example,
		/// codeValues [104,33,34,102,106] gives 4×11+13 = 57 modules. With encode false, codeValues
		/// from an earlier Encode is used, and it must not be null.
		/// </summary>
		internal override float CalculateWidth(bool encode)
		{
			float width;
			width = 0;
			if (encode)
			{
				Encode();
			}
			for (int count = codeValues.Length, index = 0; index < count; index += 1)
			{
				width += GetModuleCount(codeValues[index]);
			}
			width *= moduleWidth;
			width += quietZoneLeft + quietZoneRight;
			return width;
		}

		/// <summary>
		/// Turns a pattern digit from '1' to '4' into a width of that many modules.
		/// </summary>
		private float GetBarWidth(char digit)
		{
			return moduleWidth * (digit - '0');
		}

		/// <summary>
		/// Every data, start and control symbol from 0 to 105 is 11 modules wide, the stop symbol
		/// 106 is 13, and any other value, such as -1 from an unknown character, counts as 0.
		/// </summary>
		private static float GetModuleCount(int value)
		{
			switch (value)
			{
				case 0:
					return 11;
				case 1:
					return 11;
				case 2:
					return 11;
				case 3:
					return 11;
				case 4:
					return 11;
				case 5:
					return 11;
				case 6:
					return 11;
				case 7:
					return 11;
				case 8:
					return 11;
				case 9:
					return 11;
				case 10:
					return 11;
				case 11:
					return 11;
				case 12:
					return 11;
				case 13:
					return 11;
				case 14:
					return 11;
				case 15:
					return 11;
				case 16:
					return 11;
				case 17:
					return 11;
				case 18:
					return 11;
				case 19:
					return 11;
				case 20:
					return 11;
				case 21:
					return 11;
				case 22:
					return 11;
				case 23:
					return 11;
				case 24:
					return 11;
				case 25:
					return 11;
				case 26:
					return 11;
				case 27:
					return 11;
				case 28:
					return 11;
				case 29:
					return 11;
				case 30:
					return 11;
				case 31:
					return 11;
				case 32:
					return 11;
				case 33:
					return 11;
				case 34:
					return 11;
				case 35:
					return 11;
				case 36:
					return 11;
				case 37:
					return 11;
				case 38:
					return 11;
				case 39:
					return 11;
				case 40:
					return 11;
				case 41:
					return 11;
				case 42:
					return 11;
				case 43:
					return 11;
				case 44:
					return 11;
				case 45:
					return 11;
				case 46:
					return 11;
				case 47:
					return 11;
				case 48:
					return 11;
				case 49:
					return 11;
				case 50:
					return 11;
				case 51:
					return 11;
				case 52:
					return 11;
				case 53:
					return 11;
				case 54:
					return 11;
				case 55:
					return 11;
				case 56:
					return 11;
				case 57:
					return 11;
				case 58:
					return 11;
				case 59:
					return 11;
				case 60:
					return 11;
				case 61:
					return 11;
				case 62:
					return 11;
				case 63:
					return 11;
				case 64:
					return 11;
				case 65:
					return 11;
				case 66:
					return 11;
				case 67:
					return 11;
				case 68:
					return 11;
				case 69:
					return 11;
				case 70:
					return 11;
				case 71:
					return 11;
				case 72:
					return 11;
				case 73:
					return 11;
				case 74:
					return 11;
				case 75:
					return 11;
				case 76:
					return 11;
				case 77:
					return 11;
				case 78:
					return 11;
				case 79:
					return 11;
				case 80:
					return 11;
				case 81:
					return 11;
				case 82:
					return 11;
				case 83:
					return 11;
				case 84:
					return 11;
				case 85:
					return 11;
				case 86:
					return 11;
				case 87:
					return 11;
				case 88:
					return 11;
				case 89:
					return 11;
				case 90:
					return 11;
				case 91:
					return 11;
				case 92:
					return 11;
				case 93:
					return 11;
				case 94:
					return 11;
				case 95:
					return 11;
				case 96:
					return 11;
				case 97:
					return 11;
				case 98:
					return 11;
				case 99:
					return 11;
				case 100:
					return 11;
				case 101:
					return 11;
				case 102:
					return 11;
				case 103:
					return 11;
				case 104:
					return 11;
				case 105:
					return 11;
				case 106:
					return 13;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Returns the bar and space widths in modules for a value, starting with a bar; the stop
		/// value 106 has seven widths totalling 13, matching GetModuleCount, and unknown values
		/// give an empty string, which draws nothing.
		/// </summary>
		private static string GetPattern(int value)
		{
			switch (value)
			{
				case 0:
					return "212222";
				case 1:
					return "222122";
				case 2:
					return "222221";
				case 3:
					return "121223";
				case 4:
					return "121322";
				case 5:
					return "131222";
				case 6:
					return "122213";
				case 7:
					return "122312";
				case 8:
					return "132212";
				case 9:
					return "221213";
				case 10:
					return "221312";
				case 11:
					return "231212";
				case 12:
					return "112232";
				case 13:
					return "122132";
				case 14:
					return "122231";
				case 15:
					return "113222";
				case 16:
					return "123122";
				case 17:
					return "123221";
				case 18:
					return "223211";
				case 19:
					return "221132";
				case 20:
					return "221231";
				case 21:
					return "213212";
				case 22:
					return "223112";
				case 23:
					return "312131";
				case 24:
					return "311222";
				case 25:
					return "321122";
				case 26:
					return "321221";
				case 27:
					return "312212";
				case 28:
					return "322112";
				case 29:
					return "322211";
				case 30:
					return "212123";
				case 31:
					return "212321";
				case 32:
					return "232121";
				case 33:
					return "111323";
				case 34:
					return "131123";
				case 35:
					return "131321";
				case 36:
					return "112313";
				case 37:
					return "132113";
				case 38:
					return "132311";
				case 39:
					return "211313";
				case 40:
					return "231113";
				case 41:
					return "231311";
				case 42:
					return "112133";
				case 43:
					return "112331";
				case 44:
					return "132131";
				case 45:
					return "113123";
				case 46:
					return "113321";
				case 47:
					return "133121";
				case 48:
					return "313121";
				case 49:
					return "211331";
				case 50:
					return "231131";
				case 51:
					return "213113";
				case 52:
					return "213311";
				case 53:
					return "213131";
				case 54:
					return "311123";
				case 55:
					return "311321";
				case 56:
					return "331121";
				case 57:
					return "312113";
				case 58:
					return "312311";
				case 59:
					return "332111";
				case 60:
					return "314111";
				case 61:
					return "221411";
				case 62:
					return "431111";
				case 63:
					return "111224";
				case 64:
					return "111422";
				case 65:
					return "121124";
				case 66:
					return "121421";
				case 67:
					return "141122";
				case 68:
					return "141221";
				case 69:
					return "112214";
				case 70:
					return "112412";
				case 71:
					return "122114";
				case 72:
					return "122411";
				case 73:
					return "142112";
				case 74:
					return "142211";
				case 75:
					return "241211";
				case 76:
					return "221114";
				case 77:
					return "413111";
				case 78:
					return "241112";
				case 79:
					return "134111";
				case 80:
					return "111242";
				case 81:
					return "121142";
				case 82:
					return "121241";
				case 83:
					return "114212";
				case 84:
					return "124112";
				case 85:
					return "124211";
				case 86:
					return "411212";
				case 87:
					return "421112";
				case 88:
					return "421211";
				case 89:
					return "212141";
				case 90:
					return "214121";
				case 91:
					return "412121";
				case 92:
					return "111143";
				case 93:
					return "111341";
				case 94:
					return "131141";
				case 95:
					return "114113";
				case 96:
					return "114311";
				case 97:
					return "411113";
				case 98:
					return "411311";
				case 99:
					return "113141";
				case 100:
					return "114131";
				case 101:
					return "311141";
				case 102:
					return "411131";
				case 103:
					return "211412";
				case 104:
					return "211214";
				case 105:
					return "211232";
				case 106:
					return "2331112";
				default:
					return "";
			}
		}

		private bool IsDigit(char c)
		{
			return c >= '0' && c <= '9';
		}

		/// <summary>
		/// Linear search of the 32-entry set-A-only table.
		/// </summary>
		private bool IsSetAOnly(char c)
		{
			for (int count = setAOnlyChars.Length, index = 0; index < count; index += 1)
			{
				if (setAOnlyChars[index] == c)
				{
					return true;
				}
			}
			return false;
		}

		private bool IsSetBOnly(char c)
		{
			for (int count = setBOnlyChars.Length, index = 0; index < count; index += 1)
			{
				if (setBOnlyChars[index] == c)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds codeValues from codeText. Characters add to a counter for their class, and when a
		/// character of another class arrives, the pending run from runStart up to the current
		/// index is written out; only one counter is nonzero after each flush. For example,
		/// "AB1234" gives 104, 33, 34 for the letters in set B, then 99 and the pairs 12, 34 in set
		/// C, before the checksum is added.
		/// </summary>
		internal override void Encode()
		{
			char current;
			int setACount;
			int setBCount;
			int digitCount;

			int codeSet;
			int runStart;
			List<int> values;
			int length;
			int[] result;

			setACount = 0;
			setBCount = 0;
			digitCount = 0;
			// -1 means no start code has been written yet, so the first flush writes a start code
			// (103, 104 or 105) instead of a switch code.
			codeSet = -1;
			runStart = 0;
			// Capacity of twice the text length leaves room for switch codes.
			values = new List<int>(2 * codeText.Length);
			length = codeText.Length;
			for (int index = 0; index < length; index += 1)
			{
				current = codeText[index];
				// digitCount is raised before any flush, so after a flush the counter already
				// includes the digit at index, which becomes the new runStart.
				if (IsDigit(current))
				{
					digitCount++;
					if (setACount > 0)
					{
						if (codeSet == -1)
						{
							values.Add(103);
							codeSet = 0;
						}
						else if (codeSet != 0)
						{
							// A lone set-A character inside set B uses shift 98 and codeSet stays
							// 1; for example, with "a", control 1 and "b", the output is 104, 65,
							// 98, 65, 66.
							if (codeSet == 1 && setACount == 1)
							{
								values.Add(98);
							}
							else
							{
								values.Add(101);
								codeSet = 0;
							}
						}
						// Writes the pending set-A run without the current character; runStart
						// then moves to index so that the current character starts the next run.
						for (int pos = runStart; pos < index; pos++)
						{
							values.Add(GetCharValue(codeText[pos], true));
						}
						runStart = index;
						setACount = 0;
					}
					else if (setBCount > 0)
					{
						if (codeSet == -1)
						{
							values.Add(104);
							codeSet = 1;
						}
						else if (codeSet != 1)
						{
							if (codeSet == 0 && setBCount == 1)
							{
								values.Add(98);
							}
							else
							{
								values.Add(100);
								codeSet = 1;
							}
						}
						for (int pos = runStart; pos < index; pos++)
						{
							values.Add(GetCharValue(codeText[pos], false));
						}
						runStart = index;
						setBCount = 0;
					}
				}
				else if (IsSetAOnly(current))
				{
					// A set-A-only character closes a pending set-B run or digit run; a pending
					// set-A run just grows.
					setACount++;
					if (setBCount > 0)
					{
						if (codeSet == -1)
						{
							values.Add(104);
							codeSet = 1;
						}
						else if (codeSet != 1)
						{
							if (codeSet == 0 && setBCount == 1)
							{
								values.Add(98);
							}
							else
							{
								values.Add(100);
								codeSet = 1;
							}
						}
						for (int pos = runStart; pos < index; pos++)
						{
							values.Add(GetCharValue(codeText[pos], false));
						}
						runStart = index;
						setBCount = 0;
					}
					else if (digitCount > 0)
					{
						// Runs of four or more digits go into set C as two-digit values; shorter
						// runs are written one character at a time in the set that the next
						// character needs.
						if (digitCount >= 4)
						{
							if (codeSet == -1)
							{
								values.Add(105);
								codeSet = 2;
							}
							else if (codeSet != 2)
							{
								values.Add(99);
								codeSet = 2;
							}
							// The loop moves pos forward twice per pass, so "1234" gives 12 and
							// 34; an even count ensures that the second read stays before index.
							if (digitCount % 2 == 0)
							{
								int pair = 0;
								for (int pos = runStart; pos < index; pos++)
								{
									pair = GetDigitValue(codeText[pos]) * 10;
									pos++;
									pair += GetDigitValue(codeText[pos]);
									values.Add(pair);
								}
								codeSet = 2;
							}
							else
							{
								int pair = 0;
								// With an odd count, the pairs stop one digit short, and the last
								// digit is sent in set A after code 101 because the next character
								// needs set A; for example, "12345" gives 12, 34, 101, 21.
								for (int pos = runStart; pos < index - 1; pos++)
								{
									pair = GetDigitValue(codeText[pos]) * 10;
									pos++;
									pair += GetDigitValue(codeText[pos]);
									values.Add(pair);
								}
								values.Add(101);
								values.Add(GetCharValue(codeText[index - 1], true));
								codeSet = 0;
							}
						}
						else
						{
							// Fewer than four digits go into set A because the character that
							// ended the run is set-A-only.
							if (codeSet == -1)
							{
								values.Add(103);
								codeSet = 0;
							}
							else if (codeSet != 0)
							{
								values.Add(101);
								codeSet = 0;
							}
							for (int pos = runStart; pos < index; pos++)
							{
								values.Add(GetCharValue(codeText[pos], true));
							}
						}
						runStart = index;
						digitCount = 0;
					}
				}
				else
				{
					// Any character that is neither a digit nor set-A-only counts as set B, even
					// if setBChars lacks it, in which case GetCharValue gives -1.
					setBCount++;
					if (setACount > 0)
					{
						if (codeSet == -1)
						{
							values.Add(103);
							codeSet = 0;
						}
						else if (codeSet != 0)
						{
							if (codeSet == 1 && setACount == 1)
							{
								values.Add(98);
							}
							else
							{
								values.Add(101);
								codeSet = 0;
							}
						}
						for (int pos = runStart; pos < index; pos++)
						{
							values.Add(GetCharValue(codeText[pos], true));
						}
						runStart = index;
						setACount = 0;
					}
					else if (digitCount > 0)
					{
						// Same digit handling as above, except that an odd last digit and short
						// runs use set B, since the next character needs set B.
						if (digitCount >= 4)
						{
							if (codeSet == -1)
							{
								values.Add(105);
								codeSet = 2;
							}
							else if (codeSet != 2)
							{
								values.Add(99);
								codeSet = 2;
							}
							if (digitCount % 2 == 0)
							{
								int pair = 0;
								for (int pos = runStart; pos < index; pos++)
								{
									pair = GetDigitValue(codeText[pos]) * 10;
									pos++;
									pair += GetDigitValue(codeText[pos]);
									values.Add(pair);
								}
								codeSet = 2;
							}
							else
							{
								int pair = 0;
								for (int pos = runStart; pos < index - 1; pos++)
								{
									pair = GetDigitValue(codeText[pos]) * 10;
									pos++;
									pair += GetDigitValue(codeText[pos]);
									values.Add(pair);
								}
								// For example, "12345A" gives 105, 12, 34, 100, 21, then 33 for
								// 'A' at the end.
								values.Add(100);
								values.Add(GetCharValue(codeText[index - 1], false));
								codeSet = 1;
							}
						}
						else
						{
							if (codeSet == -1)
							{
								values.Add(104);
								codeSet = 1;
							}
							else if (codeSet != 1)
							{
								values.Add(100);
								codeSet = 1;
							}
							for (int pos = runStart; pos < index; pos++)
							{
								values.Add(GetCharValue(codeText[pos], false));
							}
						}
						runStart = index;
						digitCount = 0;
					}
				}
			}
			// After the loop, the one run still pending is flushed up to the end of the text; a
			// shift 98 is still possible here for a single trailing character.
			if (setACount > 0)
			{
				if (codeSet == -1)
				{
					values.Add(103);
					codeSet = 0;
				}
				else if (codeSet != 0)
				{
					if (codeSet == 1 && setACount == 1)
					{
						values.Add(98);
					}
					else
					{
						values.Add(101);
						codeSet = 0;
					}
				}
				for (int pos = runStart; pos < length; pos++)
				{
					values.Add(GetCharValue(codeText[pos], true));
				}
			}
			else if (setBCount > 0)
			{
				if (codeSet == -1)
				{
					values.Add(104);
					codeSet = 1;
				}
				else if (codeSet != 1)
				{
					if (codeSet == 0 && setBCount == 1)
					{
						values.Add(98);
					}
					else
					{
						values.Add(100);
						codeSet = 1;
					}
				}
				for (int pos = runStart; pos < length; pos++)
				{
					values.Add(GetCharValue(codeText[pos], false));
				}
			}
			else if (digitCount > 0)
			{
				// A trailing digit run follows the same rules, with an odd last digit and short
				// runs sent in set B.
				if (digitCount >= 4)
				{
					if (codeSet == -1)
					{
						values.Add(105);
						codeSet = 2;
					}
					else if (codeSet != 2)
					{
						values.Add(99);
						codeSet = 2;
					}
					if (digitCount % 2 == 0)
					{
						int pair = 0;
						for (int pos = runStart; pos < length; pos++)
						{
							pair = GetDigitValue(codeText[pos]) * 10;
							pos++;
							pair += GetDigitValue(codeText[pos]);
							values.Add(pair);
						}
					}
					else
					{
						int pair = 0;
						for (int pos = runStart; pos < length - 1; pos++)
						{
							pair = GetDigitValue(codeText[pos]) * 10;
							pos++;
							pair += GetDigitValue(codeText[pos]);
							values.Add(pair);
						}
						values.Add(100);
						values.Add(GetCharValue(codeText[length - 1], false));
						codeSet = 1;
					}
				}
				else
				{
					if (codeSet == -1)
					{
						values.Add(104);
						codeSet = 1;
					}
					else if (codeSet != 1)
					{
						values.Add(100);
						codeSet = 1;
					}
					for (int pos = runStart; pos < length; pos++)
					{
						values.Add(GetCharValue(codeText[pos], false));
					}
				}
			}

			// With empty text, values stays empty, and reading values[0] in AddChecksum throws
			// ArgumentOutOfRangeException.
			result = AddChecksum(values);
			codeValues = result;
		}

		/// <summary>
		/// Copies the values, then appends the modulo-103 check value and the stop code 106. The
		/// start value has weight 1 and each later value is weighted by its position; for example,
		/// [104,33,34] gives 104 + 33×1 + 34×2 = 205, and 205 mod 103 = 102, so the result is
		/// [104,33,34,102,106].
		/// </summary>
		private int[] AddChecksum(List<int> values)
		{
			int value;
			int sum;
			int position;
			int[] result;
			int count = values.Count;

			// Taken only when BarcodeType reports EAN128, which this class's own property never
			// does; 102 is then placed after the start code with weight 1, and the array gets one
			// more slot.
			if (BarcodeType == BarCodeType.EAN128)
			{
				result = new int[values.Count + 3];
				result[0] = values[0];
				result[1] = 102;
				sum = result[0] + 102;
				position = 2;
			}
			else
			{
				result = new int[values.Count + 2];
				result[0] = values[0];
				sum = result[0];
				position = 1;
			}

			for (int index = 1; index < count; index++)
			{
				value = values[index];
				result[position] = value;
				sum += value * position;
				position++;
			}
			result[result.Length - 2] = sum % 103;
			result[result.Length - 1] = 106;

			return result;
		}

		/// <summary>
		/// The index found in the set A or set B table is the symbol value; the method returns -1
		/// when c is absent from the chosen table.
		/// </summary>
		private static int GetCharValue(char c, bool useSetA)
		{
			char[] chars;

			if ((useSetA) == (true))
			{
				chars = SetAChars;
			}
			else
			{
				chars = setBChars;
			}

			for (int count = chars.Length, index = 0; index < count; index += 1)
			{
				if (c == chars[index])
				{
					return index;
				}
			}
			return -1;
		}

		internal override void ClearEncoding()
		{
			codeValues = null;
		}

		internal override void Draw(ref à88 page, ref à14 writer, float textTop)
		{
			float barX;
			float barY;
			int index;
			int count;
			// The cast drops the fractional part of the starting x before any bar is placed.
			barX = ((int)(quietZoneLeft + X));
			barY = (int)page.à489(GetBarTop());
			GraphicsElement.à87(this.barColor, ref page, ref writer);
			count = codeValues.Length;
			for (index = 0; index < count; index += 1)
			{
				// Each pattern returns the width it covered, so the symbols sit side by side
				// without gaps.
				barX += this.DrawPattern(ref page, ref writer, GetPattern(codeValues[index]), barX, barY);
			}
			this.DrawCodeText(ref page, ref writer, barY, textTop, null);
		}

		/// <summary>
		/// Walks the widths of one symbol: even positions are bars, passed to the drawing calls
		/// with GraphicsMode.fill, and odd positions are spaces that only advance x. Returns the
		/// total width drawn, for example 11 modules times moduleWidth for a data symbol.
		/// </summary>
		private float DrawPattern(ref à88 page, ref à14 writer, string pattern, float x, float y)
		{
			float totalWidth;
			float barWidth;
			int index;
			totalWidth = 0;
			for (index = 0; index < pattern.Length; index += 1)
			{
				barWidth = this.GetBarWidth(pattern[index]);
				if ((index % 2) == 0)
				{
					GraphicsElement.à273(writer, x, y, barWidth, this.barHeight);
					GraphicsElement.à393(writer, GraphicsMode.fill, false);
				}
				x += barWidth;
				totalWidth += barWidth;
			}
			return totalWidth;
		}
	}
}
