using System.Text;

namespace solroRio.BarcodeWriter
{
	/// <summary>
	/// Code 93 full ASCII: characters outside Code 93 are written as shift character pairs.
	/// </summary>
	public class Code93ExtendedGraphics : Code93Graphics
	{
		/// <summary>
		/// Initializes a new instance
		/// </summary>
		public Code93ExtendedGraphics()
		{}

		/// <summary>
		/// Gets barcode type
		/// </summary>
		public override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code93Extended;
			}
		}

		internal override string GetValidCharacters()
		{
			return BarcodeGraphics.AsciiCharset;
		}

		//a = ($), b = (%), c = (/), d = (+) of Code93Graphics.Alphabet
		internal override string EncodeText(string text)
		{
			StringBuilder sb = new StringBuilder(2 * text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == 0)
					sb.Append("bU");
				else if (c <= 26)
					sb.Append('a').Append((char)('A' + c - 1));
				else if (c <= 31)
					sb.Append('b').Append((char)('A' + c - 27));
				else if (c == ' ' || c == '$' || c == '%' || c == '+' || (c >= '-' && c <= '9') || (c >= 'A' && c <= 'Z'))
					sb.Append(c);
				else if (c <= ',')
					sb.Append('c').Append((char)('A' + c - '!'));
				else if (c == ':')
					sb.Append("cZ");
				else if (c <= '?')
					sb.Append('b').Append((char)('F' + c - ';'));
				else if (c == '@')
					sb.Append("bV");
				else if (c <= '_')
					sb.Append('b').Append((char)('K' + c - '['));
				else if (c == '`')
					sb.Append("bW");
				else if (c <= 'z')
					sb.Append('d').Append((char)('A' + c - 'a'));
				else
					sb.Append('b').Append((char)('P' + c - '{'));
			}
			return sb.ToString();
		}
	}
}
