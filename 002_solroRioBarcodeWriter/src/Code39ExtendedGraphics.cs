/*
 * Turns CurrentData into an extended Code 39 string that the base class then measures and draws.
 * ResetLayout replaces each character that EncodeExtendedChar maps with its two-character sequence
 * and keeps unmapped ones as they are. When EnableCheckSum is true it appends the result of ff,
 * then wraps the text in '*' and stores it in fe. GetBarsWidth runs that layout first when asked
 * to encode, then defers to the base width with encode false.
 */
using System.Text;
using System.Web.UI;
using System.ComponentModel;
using System.Security;
using System.Security.Permissions;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Summary description for Code39ExtendedGraphics.
	/// </summary>
	public class Code39ExtendedGraphics : Code39Graphics
	{
		private static string defaultText; 

		static Code39ExtendedGraphics()
		{
			defaultText = BarcodeGraphics.AsciiCharset;
		}
		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public Code39ExtendedGraphics()
		{}	
		
		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code39Extended;
			}
		}

		/// <summary>
		/// Get or set a value indicataing whether draw the text or not
		/// </summary>
		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public override bool CodeTextAsSymbol
		{
			// Always false; the setter discards assignments.
			get
			{
				return false;
			}
			set{}
		}

		
		internal override string GetValidCharacters()
		{
			return defaultText;
		}

		/// <summary>
		/// Rebuilds fe first when encode is true, then calls the base with false so the base gets
		/// no second request to encode.
		/// </summary>
		internal override float GetBarsWidth(bool encode)
		{
			if(encode)
				this.ResetLayout();
			return base.GetBarsWidth(false);
		}
	
		/// <summary>
		/// ff receives the expanded text before the '*' characters are added, so they are not part
		/// of its input. Example: "ab" becomes "+A+B", and the stored value is "*+A+B", then ff's
		/// result if enabled, then "*".
		/// </summary>
		internal override void ResetLayout()
		{
			fe = EncodeExtended(CurrentData);
			if(EnableCheckSum)
				fe += Code39Graphics.ff(fe);
			fe = '*'+fe+'*';
		}
		
		
		/// <summary>
		/// Returns a two-character sequence for control characters, lowercase letters, DEL and most
		/// punctuation. Everything else, such as digits, uppercase letters, space, '-' and '.',
		/// gets null, and the caller copies those characters unchanged.
		/// </summary>
		private string EncodeExtendedChar(char c)
		{	
			switch(c)
			{
				case (char)0: return "%U";		
				case (char)1: return "$A";		
				case (char)2: return "$B";
				case (char)3: return "$C";		
				case (char)4: return "$D";		
				case (char)5: return "$E";		
				case (char)6: return "$F";		
				case (char)7: return "$G";		
				case (char)8: return "$H";		
				case (char)9: return "$I";		
				case (char)10: return "$J";		
				case (char)11: return "$K";		
				case (char)12: return "$L";		
				case (char)13: return "$M";		
				case (char)14: return "$N";							
				case (char)15: return "$O";							
				case (char)16: return "$P";							
				case (char)17: return "$Q";							
				case (char)18: return "$R";							
				case (char)19: return "$S";							
				case (char)20: return "$T";							
				case (char)21: return "$U";							
				case (char)22: return "$V";							
				case (char)23: return "$W";							
				case (char)24: return "$X";							
				case (char)25: return "$Y";							
				case (char)26: return "$Z";									
				case (char)27: return "%A";							
				case (char)28: return "%B";					
				case (char)29: return "%C";							
				case (char)30: return "%D";							
				case (char)31: return "%E";				
				case '!': return "/A";									
				case '"': return "/B";									
				case '#': return "/C";									
				case '%': return "/E";									
				case '$': return "/D";									
				case '&': return "/F";									
				case '\'': return "/G";					
				case '(': return "/H";									
				case ')': return "/I";									
				case '*': return "/J";									
				case '+': return "/K";									
				case ',': return "/L";					
				case '/': return "/O";	
				case ':': return "/Z";			
				case ';': return "%F";									
				case '<': return "%G";									
				case '=': return "%H";									
				case '>': return "%I";									
				case '?': return "%J";				
				case '@': return "%V";									
				case '[': return "%K";				
				case '\\':return "%L";				
				case ']': return "%M";				
				case '^': return "%N";				
				case '_': return "%O";				
				case '`': return "%W";			
				case 'a': return "+A";								
				case 'b': return "+B";				
				case 'c': return "+C";								
				case 'd': return "+D";								
				case 'e': return "+E";				
				case 'f': return "+F";								
				case 'g': return "+G";				
				case 'h': return "+H";				
				case 'i': return "+I";								
				case 'j': return "+J";								
				case 'k': return "+K";				
				case 'l': return "+L";				
				case 'm': return "+M";								
				case 'n': return "+N";								
				case 'o': return "+O";				
				case 'p': return "+P";				
				case 'q': return "+Q";				
				case 'r': return "+R";								
				case 's': return "+S";								
				case 't': return "+T";				
				case 'u': return "+U";				
				case 'v': return "+V";				
				case 'w': return "+W";								
				case 'x': return "+X";								
				case 'y': return "+Y";				
				case 'z': return "+Z";				
				case '{': return "%P";							
				case '|': return "%Q";				
				case '}': return "%R";				
				case '~': return "%S";				
				case (char)127: return "%T";																
			}
			return null;
		}

		/// <summary>
		/// Builds the expanded text in input order; the builder starts at the input length and
		/// grows as two-character sequences are added. Example: "a-1" gives "+A-1".
		/// </summary>
		private string EncodeExtended(string p)
		{
			string s;
			int len = p.Length;	
			StringBuilder sb = new StringBuilder(len);
			for(int j=0;j<len;j++)
			{
				s = this.EncodeExtendedChar(p[j]);
				if(s!=null)						
					sb.Append(s);
				else										
					sb.Append(p[j]);
			}				
			
			return sb.ToString();
		}
	}	
}
