using System.Text;

namespace solroRio.DataReports.Barcodes
{
	/// <summary>
	/// Code 39 full ASCII: characters outside Code 39 are written as pairs of a shift character and a letter.
	/// </summary>
	internal class Code39Extended : Code39
	{
		internal override BarCodeType BarcodeType
		{
			get
			{
				return BarCodeType.Code39Extended;
			}
		}

		internal override string GetValidCharSet()
		{
			return AsciiCharacters;
		}

		internal override string EncodeText(string text)
		{
			return ToFullAscii(text, "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. ", "$%/+");
		}

		/// <summary>
		/// The full ASCII table shared by Code 39 and Code 93: the characters of direct stay as they are,
		/// the others become one of the shifts ($), (%), (/), (+) followed by a letter.
		/// </summary>
		internal static string ToFullAscii(string text, string direct, string shifts)
		{
			StringBuilder builder = new StringBuilder(2 * text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (direct.IndexOf(c) >= 0)
					builder.Append(c);
				else if (c == 0)
					builder.Append(shifts[1]).Append('U');
				else if (c <= 26)
					builder.Append(shifts[0]).Append((char)('A' + c - 1));
				else if (c <= 31)
					builder.Append(shifts[1]).Append((char)('A' + c - 27));
				else if (c <= ':')
					builder.Append(shifts[2]).Append((char)('A' + c - '!'));
				else if (c <= '?')
					builder.Append(shifts[1]).Append((char)('F' + c - ';'));
				else if (c == '@')
					builder.Append(shifts[1]).Append('V');
				else if (c <= '_')
					builder.Append(shifts[1]).Append((char)('K' + c - '['));
				else if (c == '`')
					builder.Append(shifts[1]).Append('W');
				else if (c <= 'z')
					builder.Append(shifts[3]).Append((char)('A' + c - 'a'));
				else
					builder.Append(shifts[1]).Append((char)('P' + c - '{'));
			}
			return builder.ToString();
		}
	}
}
