/*
 * Converts between text and URL percent-encoded form and parses query strings into name/value
 * collections. The decoders treat %XX, %uXXXX and '+' the same way: UrlDecode gathers every
 * character as bytes and decodes them with one encoding at the end, while DecodeBytesRange and
 * UnescapeBytesRange walk byte arrays. The encoding paths pass their text or bytes to TextCodec.
 * ParseQueryWithEncoding strips a leading '?' and has FillQueryParameters split the rest on '&'
 * and each pair's first '=', URL-decoding names and values into a QueryCollection.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Specialized;

namespace SvgEngine
{
	
	/// <summary>
	/// Implements HTTP utility methods.
	/// </summary>
	public static class UrlCodec
	{
		public static void WriteEncoded(string str, TextWriter output)
		{
			// A null writer raises NullReferenceException rather than ArgumentNullException, and
			// this check runs before any text is converted.
			if (output == null) { throw new NullReferenceException(".NET emulation"); }
			output.Write(TextCodec.b(str));
		}
		
		// Methods
		
		public static string EncodeText(string str) {
			return TextCodec.b(str);
		}

		public static string UrlDecodeUtf8(string str)
		{
			return UrlDecode(str, System.Text.Encoding.UTF8);
		}


		private static char[] GetChars(MemoryStream b, Encoding encoding)
		{
			// GetBuffer can return an array longer than the data written, so only the first Length
			// bytes are decoded.
			return encoding.GetChars(b.GetBuffer(), 0, (int) b.Length);
		}

		private static void AddChar(IList bytes, char c, Encoding encoding)
		{
			// Characters up to 0xFF are stored as one raw byte; wider ones go through the
			// encoding, so %u20AC under UTF-8 adds the bytes E2 82 AC.
			if (c > 0xff)
			{
				byte[] buffer = encoding.GetBytes(new char[] { c });
				foreach (byte num in buffer)
				{
					bytes.Add(num);
				}
			}
			else
			{
				bytes.Add((byte) c);
			}
		}

		public static string UrlDecode(string str, Encoding e)
		{
			if (str == null)
			{
				return null;
			}
			// When there is no '%' and no '+', the input is returned as is, without a round trip
			// through the encoding.
			if ((str.IndexOf('%') == -1) && (str.IndexOf('+') == -1))
			{
				return str;
			}
			if (e == null)
			{
				e = Encoding.UTF8;
			}
			long length = str.Length;
			System.Collections.Generic.List<byte> bytes = new System.Collections.Generic.List<byte>();
			for (int i = 0; i < length; i++)
			{
				char ch = str[i];
				// An escape needs at least two characters after the '%'. A '%' followed by '%' is
				// kept as a literal, and the second one is then read as a fresh escape.
				if ((ch == '%') && ((i + 2) < length) && (str[i + 1] != '%'))
				{
					// The %uXXXX form needs five characters after the '%'. If the four hex digits
					// are invalid, only the '%' is kept and the rest is read as plain text.
					if ((str[i + 1] == 'u') && ((i + 5) < length))
					{
						int num4 = ParseHex(str, i + 2, 4);
						if (num4 != -1)
						{
							AddChar(bytes, (char) num4, e);
							i += 5;
						}
						else
						{
							AddChar(bytes, '%', e);
						}
						continue;
					}
					int hi = ParseHex(str, i + 1, 2);
					if (hi != -1)
					{
						AddChar(bytes, (char) hi, e);
						i += 2;
						continue;
					}
					AddChar(bytes, '%', e);
				}
				else if (ch == '+')
				{
					AddChar(bytes, ' ', e);
				}
				else
				{
					AddChar(bytes, ch, e);
				}
			}
			byte[] byteResult = bytes.ToArray();
			bytes = null;
			// Building all bytes first lets a multi-byte sequence such as %C3%A9 decode to a
			// single character under UTF-8.
			return e.GetString(byteResult);
		}

		public static string DecodeBytes(byte[] bytes, Encoding encoding)
		{
			if (bytes == null)
			{
				return null;
			}
			return DecodeBytesRange(bytes, 0, bytes.Length, encoding);
		}

		private static int HexValue(byte b)
		{
			char c = (char) b;
			if ((c >= '0') && (c <= '9'))
			{
				return (c - '0');
			}
			if ((c >= 'a') && (c <= 'f'))
			{
				return (10 + (c - 'a'));
			}
			if ((c >= 'A') && (c <= 'F'))
			{
				return (10 + (c - 'A'));
			}
			return -1;
		}

		private static int ParseHex(byte[] bytes, int offset, int count)
		{
			int num = 0;
			int num2 = offset + count;
			for (int i = offset; i < num2; i++)
			{
				int num4 = HexValue(bytes[i]);
				if (num4 == -1)
				{
					return -1;
				}
				// Each digit shifts the total by one hex place: "4F" gives 4*16+15 = 79.
				num = (num << 4) + num4;
			}
			return num;
		}

		private static int ParseHex(string s, int offset, int count)
		{
			int num = 0;
			int num2 = offset + count;
			for (int i = offset; i < num2; i++)
			{
				char ch = s[i];
				if (ch > '\x007f')
				{
					return -1;
				}
				int num4 = HexValue((byte) ch);
				if (num4 == -1)
				{
					return -1;
				}
				num = (num << 4) + num4;
			}
			return num;
		}

		public static string DecodeBytesRange(byte[] bytes, int offset, int count, Encoding encoding)
		{
			if (bytes == null)
			{
				return null;
			}
			// A zero count returns an empty string before the offset is checked. Offset equal to
			// the array length is allowed.
			if (count == 0)
			{
				return String.Empty;
			}
			if ((offset < 0) || (offset > bytes.Length))
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if ((count < 0) || ((offset + count) > bytes.Length))
			{
				throw new ArgumentOutOfRangeException("count");
			}

			System.Text.StringBuilder sb = new StringBuilder();
			MemoryStream b = new MemoryStream();
			int num = offset + count;
			for (int i = offset; i < num; i++)
			{
				int num3;
				if (((bytes[i] == 0x25) && ((i + 2) < num)) && (bytes[i + 1] != 0x25))
				{
					// Any buffered %XX bytes are flushed before the %uXXXX character is appended.
					// This keeps the output in input order, since %u values go straight into the
					// builder rather than through the encoding.
					if ((bytes[i + 1] == 0x75) && ((i + 5) < num))
					{
						if (b.Length > 0L)
						{
							sb.Append(GetChars(b, encoding));
							b.SetLength(0L);
						}
						num3 = ParseHex(bytes, i + 2, 4);
						if (num3 != -1)
						{
							sb.Append((char)num3);
							i += 5;
							continue;
						}
					}
					else if ((num3 = ParseHex(bytes, i + 1, 2)) != -1)
					{
						// %XX bytes accumulate in b, so consecutive escapes are decoded together
						// by the encoding.
						b.WriteByte((byte) num3);
						i += 2;
						continue;
					}
				}
				// This point is reached for plain bytes and for escapes whose hex failed to parse,
				// so a bad escape leaves a literal '%'. Plain bytes are appended as the char with
				// the same number, without going through the encoding.
				if (b.Length > 0L)
				{
					sb.Append(GetChars(b, encoding));
					b.SetLength(0L);
				}
				if (bytes[i] == 0x2b)
				{
					sb.Append(' ');
				}
				else
				{
					sb.Append((char) bytes[i]);
				}
			}
			// This flush catches escapes that end the range.
			if (b.Length > 0L)
			{
				sb.Append(GetChars(b, encoding));
			}
			b = null;
			return sb.ToString();
		}

		public static byte[] UnescapeBytes(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}
			return UnescapeBytesRange(bytes, 0, bytes.Length);
		}

		public static byte[] UrlDecodeToBytesUtf8(string str)
		{
			return UrlDecodeToBytes(str, System.Text.Encoding.UTF8);
		}

		 
		public static byte[] UrlDecodeToBytes(string str, Encoding e)
		{
			if (str == null)
			{
				return null;
			}
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}
			return UnescapeBytes(e.GetBytes(str));
		}


		
		public static byte[] UnescapeBytesRange(byte[] bytes, int offset, int count)
		{
			if (bytes == null)
			{
				return null;
			}
			// Unlike DecodeBytesRange, offset must be strictly below the array length here. An
			// empty count still returns early.
			if (count == 0)
			{
				return new byte[0];
			}
			int num = bytes.Length;
			if ((offset < 0) || (offset >= num))
			{
				throw new ArgumentOutOfRangeException("offset");
			}
			if ((count < 0) || (offset > (num - count)))
			{
				throw new ArgumentOutOfRangeException("count");
			}
			MemoryStream stream = new MemoryStream();
			int num2 = offset + count;
			for (int i = offset; i < num2; i++)
			{
				char ch = (char) bytes[i];
				if (ch == '+')
				{
					ch = ' ';
				}
				else if ((ch == '%') && (i < (num2 - 2)))
				{
					int num4 = ParseHex(bytes, i + 1, 2);
					if (num4 != -1)
					{
						ch = (char) num4;
						i += 2;
					}
				}
				stream.WriteByte((byte) ch);
			}
			return stream.ToArray();
		}


		public static string UrlEncodeUtf8(string str)
		{
			return UrlEncode(str, System.Text.Encoding.UTF8);
		}

		
		public static string UrlEncode(string str, Encoding e)
		{
			if (str == null)
			{
				return null;
			}
			if (str == string.Empty)
			{
				return string.Empty;
			}
			bool flag = false;
			int length = str.Length;
			for (int i = 0; i < length; i++)
			{
				char ch = str[i];
				// The scan looks for any character outside 0-9, A-Z and a-z that TextCodec.a
				// flags. If none is flagged, the string is returned unchanged with no encoding
				// work.
				if ((((ch < '0') || ((ch < 'A') && (ch > '9'))) || ((ch > 'Z') && (ch < 'a'))) || (ch > 'z'))
				{
					if (!TextCodec.a(ch))
					{
						flag = true;
						break;
					}
				}
			}
			if (!flag)
			{
				return str;
			}
			// The buffer is sized for the worst case, and only the num4 bytes actually produced
			// are passed on.
			byte[] buffer = new byte[e.GetMaxByteCount(str.Length)];
			int num4 = e.GetBytes(str, 0, str.Length, buffer, 0);
			return System.Text.Encoding.ASCII.GetString(EncodeBytesRange(buffer, 0, num4));
		}

		public static string DecodeAsciiBytes(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}
			if (bytes.Length == 0)
			{
				return string.Empty;
			}
			return System.Text.Encoding.ASCII.GetString(EncodeBytesRange(bytes, 0, bytes.Length));
		}

		public static string DecodeAsciiBytesRange(byte[] bytes, int offset, int count)
		{
			if (bytes == null)
			{
				return null;
			}
			// This empty test is on the whole array, not on count.
			if (bytes.Length == 0)
			{
				return string.Empty;
			}
			return System.Text.Encoding.ASCII.GetString(EncodeBytesRange(bytes, offset, count));
		}

		public static byte[] EncodeToBytesUtf8(string str)
		{
			return EncodeToBytes(str, System.Text.Encoding.UTF8);
		}


		
		public static byte[] EncodeToBytes(string str, Encoding e)
		{
			if (str == null)
			{
				return null;
			}
			if (str.Length == 0)
			{
				return new byte[0];
			}
			byte[] bytes = e.GetBytes(str);
			return EncodeBytesRange(bytes, 0, bytes.Length);
		}


		public static byte[] EncodeBytes(byte[] bytes) {
			if (bytes == null)
				return null;
			if (bytes.Length == 0)
				return new byte[0];

			return EncodeBytesRange(bytes, 0, bytes.Length);
		}

		public static byte[] EncodeBytesRange(byte[] bytes, int offset, int count) {
			if (bytes == null)
				return null;

			return TextCodec.a(bytes, offset, count);
		}

		public static string DecodeAsciiString(string str)
		{
			if (str == null)
			{
				return null;
			}
			return System.Text.Encoding.ASCII.GetString(ConvertToBytes(str));
		}

		public static byte[] ConvertToBytes(string str)
		{
			if (str == null)
				return null;
			if (str.Length == 0)
				return new byte[0];

			// The stream starts with a capacity of one byte per character and grows if a character
			// adds more.
			MemoryStream result = new MemoryStream(str.Length);

			foreach (char c in str)
			{
				TextCodec.a(c, result, true);
			}
			return result.ToArray();
		}

		public static string EncodeSafeText(string str)
		{
			return TextCodec.a(str);
		}

		public static void WriteAsciiText(string value, TextWriter output) {
			if (output == null) { throw new NullReferenceException(".NET emulation"); }
			if (string.IsNullOrEmpty(value)) { return; }
			output.Write(TextCodec.a(value));
		}

		public static string EncodeQueryText(string str) {
			return TextCodec.sa(str);
		}

		public static void WriteSafeText(string value, TextWriter output) {
			if (output == null) { throw new NullReferenceException(".NET emulation"); }
			if (string.IsNullOrEmpty(value)) { return; }
			output.Write(TextCodec.sa(value));
		}

		public static string DecodeText(string str) {
			return TextCodec.d(str);
		}

		public static NameValueCollection ParseQuery(string query) {
			return ParseQueryWithEncoding(query, System.Text.Encoding.UTF8);
		}

		
		public static NameValueCollection ParseQueryWithEncoding(string query, Encoding encoding) {
			if (query == null)
				throw new ArgumentNullException("query");
			if (encoding == null)
				throw new ArgumentNullException("encoding");
			// An empty query or a lone "?" returns a plain NameValueCollection, not a
			// QueryCollection, so its ToString differs.
			if (query.Length == 0 || (query.Length == 1 && query[0] == '?'))
				return new NameValueCollection();

			if (query[0] == '?')
				query = query.Substring(1);

			NameValueCollection result = new QueryCollection();
			FillQueryParameters(query, encoding, result);
			return result;
		}

		// Parse POST or GET buffer from request.
		internal static void FillQueryParameters(string str, Encoding e, NameValueCollection coll) {
			if (str.Length == 0)
				return;
			string dec = EncodeSafeText(str);

			int l = dec.Length;
			int num = 0;
			bool first_pair = true;
			// Each pass reads one pair from num up to the next '&'. Only the first '=' before that
			// '&' splits the name from the value. For "a=1&b&c=x=y" this adds (a,1), (null,b) and
			// (c,x=y).
			while (num <= l) {
				int name_start = -1;
				int val_start = -1;
				for (int i = num; i < l; i++) {
					if (name_start == -1 && dec[i] == '=') {
						name_start = i + 1;
						continue;
					}
					if (dec[i] == '&') {
						val_start = i;
						break;
					}
				}

				if (first_pair) {
					first_pair = false;
					// Only the first pair skips a leading '?'.
					if (dec[num] == '?')
						num++;
				}

				string name;
				if (name_start == -1) {
					name = null;
					name_start = num;
				} else {
					name = UrlDecode(dec.Substring(num, (name_start - 1) - num), e);
				}

				// The last pair sets num to -1 to end the loop. A trailing '&', as in "a=1&",
				// makes one more pass that adds a null name with an empty value.
				if (val_start < 0) {
					num = -1;
					val_start = dec.Length;
				} else {
					num = val_start + 1;
				}

				string value = UrlDecode(dec.Substring(name_start, val_start - name_start), e);
				coll.Add(name, value);
				if (num == -1)
					break;
			}
		}


		private sealed class QueryCollection : NameValueCollection {

			public override string ToString()
			{
				int length = this.Count;
				if (length == 0)
				{
					return "";
				}
				System.Text.StringBuilder builder = new System.Text.StringBuilder();
				string[] keys = AllKeys;
				for (int i = 0; i < length; i++)
				{
					// Names and values are written without escaping. The indexer joins the values
					// of a repeated key with commas, and the final '&' is trimmed below.
					builder.AppendFormat("{0}={1}&", keys[i], base[keys[i]]);
				}
				if (builder.Length > 0)
				{
					builder.Length--;
				}
				return builder.ToString();
			}
		}
	}

	

}
