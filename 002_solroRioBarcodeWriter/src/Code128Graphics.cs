/*
 * Encodes CurrentData as a sequence of Code 128 symbol values and paints them as bars. ResetLayout
 * scans the text once and splits it into runs of digits, set-A-only control characters and all
 * other characters. It turns each run into values, adding start, code-switch and shift symbols as
 * needed. ToSymbolArray then appends the mod-103 check symbol and the stop symbol and stores the
 * array in symbols. GetBarsWidth and DrawBars both read symbols, so ResetLayout must run first,
 * directly or through GetBarsWidth(true). ResetBarcode clears it again.
 */
using System.Drawing;
using System.ComponentModel;
using System.Web.UI;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Summary description for Code128Graphics.
	/// </summary>
	public class Code128Graphics : BarcodeGraphics
	{
		//code sets
		const int CodeA= 0;
		const int CodeB= 1;
		const int CodeC= 2;	

		/// <summary>
		/// Indexed by set A value: position i holds the character that set A encodes as value i,
		/// and IndexOfChar returns that position.
		/// </summary>
		internal static char[] SetAChars ;
		private static string defaultText;
		/// <summary>
		/// Set B lookup table; positions 0 to 95 run from space to DEL, so a character's position
		/// is its set B value. The further entries come after DEL.
		/// </summary>
		private static char[] setBChars;
		/// <summary>
		/// NUL and control characters 1 to 31, which only set A can carry; ResetLayout uses
		/// membership here to start or extend a control-character run.
		/// </summary>
		private static char[] setAOnlyChars;
		/// <summary>
		/// Backquote, lowercase letters, braces, bar, tilde and DEL: the characters only set B
		/// covers.
		/// </summary>
		private static char[] setBOnlyChars;
		/// <summary>
		/// Final values including start, check and stop symbols; rebuilt by ResetLayout and set to
		/// null by ResetBarcode.
		/// </summary>
		private int[] symbols;

		/// <summary>
		/// Runs once before the class is first used, so the tables searched by IndexOfChar and the
		/// run tests exist before any layout.
		/// </summary>
		static Code128Graphics()
		{
			defaultText = BarcodeGraphics.AsciiCharset;
			SetAChars = BuildSetAChars();
			setBChars = BuildSetBChars();
			setAOnlyChars = BuildSetAOnlyChars();
			setBOnlyChars = BuildSetBOnlyChars();
		}

		/// <summary>
		/// The 64 printable characters from space to underscore take values 0 to 63, NUL sits at 64
		/// and control characters 1 to 31 fill 65 to 95. The result is a 96-entry table whose index
		/// equals the set A value.
		/// </summary>
		private static char[] BuildSetAChars()
		{
			int index =0;
			string chars = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_";
			// control characters 1 to 31 follow NUL in set A (values 65 to 95)
			string extra = "\u0001\u0002\u0003\u0004\u0005\u0006\u0007\u0008\u0009\u000a\u000b\u000c\u000d\u000e\u000f\u0010\u0011\u0012\u0013\u0014\u0015\u0016\u0017\u0018\u0019\u001a\u001b\u001c\u001d\u001e\u001f";
			int length = chars.Length+extra.Length+1;
			char[] result = new char[length];
			AppendChars(ref result,ref index,chars);
			// Writing NUL between the two appends is what puts it at value 64 and moves the
			// control characters to 65 through 95.
			result[index]= '\0';
			index++;
			AppendChars(ref result,ref index,extra);
			return result;
		}

		/// <summary>
		/// NUL at index 0 followed by control characters 1 to 31, 32 entries in all; order is
		/// irrelevant because the array is only searched linearly.
		/// </summary>
		private static char[] BuildSetAOnlyChars()
		{
			int index =0;
			string chars = "\u0001\u0002\u0003\u0004\u0005\u0006\u0007\u0008\u0009\u000a\u000b\u000c\u000d\u000e\u000f\u0010\u0011\u0012\u0013\u0014\u0015\u0016\u0017\u0018\u0019\u001a\u001b\u001c\u001d\u001e\u001f";
			int length = chars.Length+1;
			char[] result = new char[length];
			result[index]= '\0';
			index++;
			AppendChars(ref result,ref index,chars);
			return result;
		}
		
		/// <summary>
		/// Copies the set B characters in order, so IndexOfChar gives 0 for space, 16 for '0' and
		/// 65 for 'a'.
		/// </summary>
		private static char[] BuildSetBChars()
		{
			int index =0;
			string chars = " !\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~\x7fõö÷øùúûüýþÿ";
			int length = chars.Length;
			char[] result = new char[length];
			AppendChars(ref result,ref index,chars);
			return result;
		}

		private static char[] BuildSetBOnlyChars()
		{
			int index =0;
			string chars = "`abcdefghijklmnopqrstuvwxyz{|}~\x7f";
			int length = chars.Length;
			char[] result = new char[length];
			AppendChars(ref result,ref index,chars);
			return result;
		}
		
		/// <summary>
		/// Copies chars into target starting at index and leaves index just past them, so
		/// consecutive calls lay strings end to end; target must already have room, or the write
		/// throws IndexOutOfRangeException.
		/// </summary>
		private static void AppendChars(ref char[] target,ref int index,string chars)
		{
			int i=0;
			for(int j=chars.Length;i<j;i++)
			{
				target[index]=chars[i];
				index++;
			}			
		}		
		
		/// <summary>
		/// Barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code128;
			}
		}
		/// <summary>
		/// Get or set a value indicationg whether has 
		/// check sum.
		/// </summary>
		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public override bool EnableCheckSum
		{
			// Always true, and the setter discards its value; ToSymbolArray adds the check symbol
			// unconditionally.
			get
			{
				return true;
			}
			set{}
		}
		
		/// <summary>
		/// Get or set a value indicataing whether draw the text or not
		/// </summary>
		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public override bool CodeTextAsSymbol
		{
			// Always false; assignments are ignored.
			get
			{
				return false;
			}
			set{}
		}
	
		/// <summary>
		/// Left empty: the layout is built in ResetLayout, and drawing reads symbols directly.
		/// </summary>
		internal override void LayoutBars(float scaleX, float scaleY, float dpiX, float dpiY)
		{
		}

		internal override string GetValidCharacters()
		{
			return defaultText;
		}


		/// <summary>
		/// Sums the module count of each symbol, scales by modulePixels and adds both margins. With
		/// encode false it relies on an earlier ResetLayout, otherwise symbols is null. Example:
		/// 105,12,34,100,21,54,106 give 6*11+13 = 79 modules, so modulePixels 2 yields 158 pixels
		/// plus margins.
		/// </summary>
		internal override float GetBarsWidth(bool encode)
		{
			float width=0f;
			if(encode)
				this.ResetLayout();
			int j = symbols.Length;
			for(int k=0;k<j;k++)			
				width +=SymbolModules(symbols[k]);
			width *= modulePixels;
			width += leftMarginPixels + rightMarginPixels;
			return width;
		}

		/// <summary>
		/// Turns one pattern digit into pixels; '3' with modulePixels 2 gives 6.
		/// </summary>
		private int ModuleWidth(char module)
		{
			return modulePixels*(module-'0');
		}

		/// <summary>
		/// Values 0 to 105 are 11 modules wide and the stop symbol 106 is 13. Any other value,
		/// including -1 from IndexOfChar, counts as 0. These totals equal the digit sums of
		/// GetPattern's strings.
		/// </summary>
		private static int SymbolModules(int symbol)
		{
			switch (symbol)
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
			}
			return 0;
		}

		/// <summary>
		/// Returns a symbol's alternating bar and space widths in modules, starting with a bar;
		/// values outside 0 to 106 give an empty string, which DrawPattern draws as nothing.
		/// </summary>
		private static string GetPattern(int symbol)
		{
			switch (symbol)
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
			}
			return "";
		}

		/// <summary>
		/// Only ASCII '0' to '9' count as digits; any other character goes to one of the other
		/// runs.
		/// </summary>
		private bool IsDigit(char ch)
		{
			return ch>='0' && ch<='9';
		}

		/// <summary>
		/// Linear search over the 32 set-A-only characters.
		/// </summary>
		private bool IsSetAOnlyChar(char ch)
		{
			int j = setAOnlyChars.Length;
			for(int i=0;i<j;i++)
			{
				if(setAOnlyChars[i]== ch)
					return true;
			}
			return false;
		}
		private bool IsSetBOnlyChar(char ch)
		{
			int j = setBOnlyChars.Length;
			for(int i=0;i<j;i++)
			{
				if(setBOnlyChars[i]== ch)
					return true;
			}
			return false;
		}
		
		
		/// <summary>
		/// numberLength counts the current digit run, charGroupCounter the current control run and
		/// numericGroupCounter the current run of anything else. prevGroupIndex marks where the
		/// pending run starts. A run is written only when a different kind of character arrives, or
		/// after the loop, so its set can depend on what follows. lastChar is the active set (0 A,
		/// 1 B, 2 C), or -1 before any start symbol.
		/// </summary>
		internal override void ResetLayout()
		{
			char ch;
			int charGroupCounter=0;
			int numericGroupCounter=0;
			int numberLength=0;
			int lastChar = -1;
			int prevGroupIndex=0;			
			// Twice the text length is only an initial capacity; the list grows if more values are
			// added.
			System.Collections.ArrayList alCode128Value = new System.Collections.ArrayList(2*CurrentData.Length);
			int length=CurrentData.Length;
			int i;
			for(i=0;i<length;i++)
			{
				ch = CurrentData[i];
				// A digit closes a pending control or other run but is itself only counted; digit
				// runs are written later, when a non-digit arrives or the text ends.
				if(this.IsDigit(ch))
				{
					numberLength++;
					if(charGroupCounter>0)
					{
						// First run: start symbol 103 opens set A.
						if(lastChar==-1)
						{
							alCode128Value.Add(103);							
							lastChar=0;
						}
						else if(lastChar!=0)
						{
							if(lastChar == 1 && charGroupCounter==1)
								alCode128Value.Add(98);							
							else
							{
								alCode128Value.Add(101);
								lastChar = 0;
							}
						}
						// Control characters are written with their set A index.
						for(int j=prevGroupIndex;j<i;j++)
							alCode128Value.Add(IndexOfChar(CurrentData[j],true));
						prevGroupIndex=i;
						charGroupCounter=0;
					}
					else if(numericGroupCounter>0)
					{
						if(lastChar==-1)
						{
							alCode128Value.Add(104);							
							lastChar=1;
						}
						else if(lastChar!=1)
						{
							// The mirror case: a single other character inside set A goes out as
							// shift 98 plus its set B index, and lastChar stays 0.
							if(lastChar == 0 && numericGroupCounter==1)
								alCode128Value.Add(98);							
							else
							{
								alCode128Value.Add(100);
								lastChar = 1;
							}
						}
						for(int j=prevGroupIndex;j<i;j++)
							alCode128Value.Add(IndexOfChar(CurrentData[j],false));		
						prevGroupIndex=i;
						numericGroupCounter=0;
					}
				}				
				else if(this.IsSetAOnlyChar(ch))
				{
					// A control character closes a pending other-character or digit run, while the
					// control run itself keeps growing.
					charGroupCounter++;
					if(numericGroupCounter>0)
					{
						if(lastChar==-1)
						{
							alCode128Value.Add(104);							
							lastChar =1;
						}
						else if(lastChar != 1)
						{
							if(lastChar == 0 && numericGroupCounter==1)
								alCode128Value.Add(98);							
							else
							{
								alCode128Value.Add(100);
								lastChar = 1;
							}
						}
						for(int j=prevGroupIndex;j<i;j++)
							alCode128Value.Add(IndexOfChar(CurrentData[j],false));
						prevGroupIndex=i;
						numericGroupCounter=0;
					}
					else if(numberLength >0)
					{
						// Runs of four or more digits use set C, two digits per value; shorter
						// runs are written one digit per value in set A, the set the following
						// control character needs.
						if(numberLength >=4)
						{
							if(lastChar==-1)
							{
								alCode128Value.Add(105);								
								lastChar =2;
							}
							else if(lastChar != 2)
							{														
								alCode128Value.Add(99);								
								lastChar =2;
							}
							// Even run: pairs cover every digit, so "1234" gives 12 and 34.
							if((numberLength%2)==0)
							{
								int n=0;
								for(int j=prevGroupIndex;j<i;j++)
								{									
									n = BarcodeGraphics.ToDigitValue(CurrentData[j])*10;
									j++;
									n += BarcodeGraphics.ToDigitValue(CurrentData[j]);	
									alCode128Value.Add(n);
								}								
								lastChar=2;
							}
							else
							{
								int m=0;
								// Odd run: all but the last digit are paired, then 101 switches to
								// set A for the leftover digit, the set the following control
								// character also needs.
								for(int j=prevGroupIndex;j<(i-1);j++)
								{									
									m = BarcodeGraphics.ToDigitValue(CurrentData[j])*10;									
									j++;
									m += BarcodeGraphics.ToDigitValue(CurrentData[j]);	
									alCode128Value.Add(m);
								}
								alCode128Value.Add(101);											
								alCode128Value.Add(IndexOfChar(CurrentData[i-1],true)); //Last number char in ALPHABET
								lastChar=0;
							}
						}
						else
						{
							if(lastChar==-1)
							{
								alCode128Value.Add(103);							
								lastChar=0;
							}
							else if(lastChar!=0)
							{
								alCode128Value.Add(101);
								lastChar = 0;
							}
							for(int j=prevGroupIndex;j<i;j++)
								alCode128Value.Add(IndexOfChar(CurrentData[j],true));
						}
						prevGroupIndex=i;
						numberLength=0;
					}
				}
				else
				{
					// Any character that is neither a digit nor set-A-only, printable ones shared
					// with set A included, is counted here and later written with its set B index.
					numericGroupCounter++;
					if(charGroupCounter>0)
					{
						if(lastChar==-1)
						{
							alCode128Value.Add(103);							
							lastChar=0;
						}
						else if(lastChar!=0)
						{
							if(lastChar == 1 && charGroupCounter==1)
								alCode128Value.Add(98);							
							else
							{
								alCode128Value.Add(101);
								lastChar = 0;
							}
						}
						for(int j=prevGroupIndex;j<i;j++)
							alCode128Value.Add(IndexOfChar(CurrentData[j],true));
						prevGroupIndex=i;
						charGroupCounter=0;
					}
					else if(numberLength >0)
					{
						// Same digit handling as above, but the odd leftover digit and short runs
						// use set B, matching the character that ends the run.
						if(numberLength >=4)
						{
							if(lastChar==-1)
							{
								alCode128Value.Add(105);								
								lastChar =2;
							}
							else if(lastChar != 2)
							{								
								alCode128Value.Add(99);								
								lastChar =2;
							}
							if((numberLength%2)==0)
							{
								int n=0;
								for(int j=prevGroupIndex;j<i;j++)
								{									
									n = BarcodeGraphics.ToDigitValue(CurrentData[j])*10;
									j++;
									n += BarcodeGraphics.ToDigitValue(CurrentData[j]);	
									alCode128Value.Add(n);
								}
								lastChar=2;
							}
							else
							{
								int m=0;
								for(int j=prevGroupIndex;j<i-1;j++)
								{									
									m = BarcodeGraphics.ToDigitValue(CurrentData[j])*10;									
									j++;									
									m += BarcodeGraphics.ToDigitValue(CurrentData[j]);									
									alCode128Value.Add(m);
								}
								alCode128Value.Add(100);
								alCode128Value.Add(IndexOfChar(CurrentData[i-1],false));//Last number character in BETA
								lastChar=1;
							}
						}
						else
						{
							if(lastChar==-1)
							{
								alCode128Value.Add(104);							
								lastChar=1;
							}
							else if(lastChar!=1)
							{								
								alCode128Value.Add(100);
								lastChar = 1;
							}
							for(int j=prevGroupIndex;j<i;j++)
								alCode128Value.Add(IndexOfChar(CurrentData[j],false));
						}
						prevGroupIndex=i;
						numberLength=0;
					}
				}
			}
			// The run still pending at the end is written through the last character, with the
			// same set choices as inside the loop.
			if(charGroupCounter>0)
			{				
				if(lastChar==-1)
				{
					alCode128Value.Add(103);							
					lastChar=0;
				}
				else if(lastChar!=0)
				{
					if(lastChar == 1 && charGroupCounter==1)
						alCode128Value.Add(98);							
					else
					{
						alCode128Value.Add(101);
						lastChar = 0;
					}
				}
				for(int j=prevGroupIndex;j<length;j++)
					alCode128Value.Add(IndexOfChar(CurrentData[j],true));
			}
			else if(numericGroupCounter>0)
			{
				if(lastChar==-1)
				{
					alCode128Value.Add(104);							
					lastChar=1;
				}
				else if(lastChar!=1)
				{
					if(lastChar == 0 && numericGroupCounter==1)
						alCode128Value.Add(98);							
					else
					{
						alCode128Value.Add(100);
						lastChar = 1;
					}
				}
				for(int j=prevGroupIndex;j<length;j++)
					alCode128Value.Add(IndexOfChar(CurrentData[j],false));
			}
			else if(numberLength >0)
			{
				// Trailing digit run. Example: "12345" alone gives 105, 12, 34, then 100 and '5'
				// at set B index 21.
				if(numberLength >=4)
				{
					if(lastChar==-1)
					{
						alCode128Value.Add(105);								
						lastChar =2;
					}
					else if(lastChar != 2)
					{						
						alCode128Value.Add(99);								
						lastChar =2;
					}
					if((numberLength%2)==0)
					{
						int n=0;
						// j moves two places per pass, so an even run uses every digit without
						// reading past length.
						for(int j=prevGroupIndex;j<length;j++)
						{
							n = BarcodeGraphics.ToDigitValue(CurrentData[j])*10;
							j++;
							n += BarcodeGraphics.ToDigitValue(CurrentData[j]);	
							alCode128Value.Add(n);
						}
					}
					else
					{
						int m=0;
						for(int j=prevGroupIndex;j<length-1;j++)
						{								
							m = BarcodeGraphics.ToDigitValue(CurrentData[j])*10;
							j++;						
							m += BarcodeGraphics.ToDigitValue(CurrentData[j]);	
							alCode128Value.Add(m);
						}
						alCode128Value.Add(100);
						alCode128Value.Add(IndexOfChar(CurrentData[length-1],false));	
						lastChar=1;
					}
				}
				else
				{
					if(lastChar==-1)
					{
						alCode128Value.Add(104);							
						lastChar=1;
					}
					else if(lastChar!=1)
					{						
						alCode128Value.Add(100);
						lastChar = 1;
					}
					for(int j=prevGroupIndex;j<length;j++)
						alCode128Value.Add(IndexOfChar(CurrentData[j],false));
				}
			}
			int[] sizes = ToSymbolArray(alCode128Value);
			symbols = sizes;
		}

		/// <summary>
		/// Copies the values into an array with room for the check and stop symbols. The start
		/// value counts once, every later value is weighted by its position, and the sum is taken
		/// mod 103. Example: 105,12,34,100,21 give 105+12+68+300+84 = 569, and 569 mod 103 = 54, so
		/// the array ends 54, 106. c needs at least one value, otherwise c[0] throws.
		/// </summary>
		private int[] ToSymbolArray(System.Collections.ArrayList c)
		{
			int value;int checkSum;int count;
			int[] result;
			int total = c.Count;
			// For EAN128, value 102 goes in after the start symbol with weight 1, which raises
			// every later weight by one; the BarcodeType of this class itself never reports
			// EAN128.
			if(BarcodeType == BarCodeType.EAN128)				
			{
				result = new int[c.Count+3];
				result[0]=(int)c[0];
				result[1]=102;
				checkSum = result[0]+102;                                       
				count = 2;
			}
			else
			{
				result = new int[c.Count+2];
				result[0]=(int)c[0];
				checkSum = result[0];
				count=1;
			}

			for(int h=1;h<total;h++)
			{
				value=(int)c[h];
				result[count] = value;
				checkSum += value*count;				
				count++;
			}
			result[result.Length-2] = checkSum%103;
			result[result.Length-1] = 106;
			
			return result;
		}

		/// <summary>
		/// Returns the character's position in the set A or set B table, which is its value in that
		/// set, or -1 when it is absent.
		/// </summary>
		private static int IndexOfChar(char ch, bool setA)
		{
			char[] chars;
			if(setA)
				chars =SetAChars ;
			else
				chars =setBChars ;
			int i=0;
			for(int j=chars.Length;i<j;i++)
			{
				if(ch ==chars[i])
					return i;
			}
			return -1;
		}
		
		/// <summary>
		/// Clears both the text and the symbols, so a later width or draw call needs ResetLayout
		/// again.
		/// </summary>
		internal override void ResetBarcode()
		{
			CurrentData = string.Empty;
			symbols =null;
		}

		/// <summary>
		/// Paints the symbols left to right from the left margin, moving x by each pattern's pixel
		/// width, then passes locY and value to DrawLabels.
		/// </summary>
		internal override void DrawBars(Graphics g, float value)
		{
			int locX = leftMarginPixels;
			int locY =GetTopEdge();
			using(SolidBrush sb = new SolidBrush(foreColorValue))
			{
				int j = symbols.Length;
				for(int i=0;i<j;i++)	
				{
					locX += DrawPattern(g,sb,GetPattern(symbols[i]), locX,locY);
				}															
			}
			DrawLabels(g,(float)locY,value,null);
		}

		/// <summary>
		/// Even pattern positions are bars filled to barHeightPixels, and odd positions are spaces
		/// that only advance left. The total pixel width is returned so the caller can place the
		/// next symbol; "2331112" at modulePixels 1 gives 13.
		/// </summary>
		private int DrawPattern(Graphics g ,Brush brush , string pattern,int left,int top)
		{
			int total=0;	
			int width=0;
			for(int i=0;i<pattern.Length;i++)
			{
				width = ModuleWidth(pattern[i]);				
				if(i%2==0)
					g.FillRectangle(brush,left,top,width,barHeightPixels);
				left +=width;
				total +=width;
			}
			return total;
		}		

	}
}
