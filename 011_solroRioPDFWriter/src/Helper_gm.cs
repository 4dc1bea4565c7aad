/*
 * Static helpers shared across the PDF writer. They cover mirroring of paired characters in
 * right-to-left text, character-class tests such as delimiters, white space and hex digits, hex
 * and byte conversion, string splitting, lenient number parsing, and conversion between PDF
 * rectangle arrays and RectangleF. They also handle Flate compression through the Z stream
 * classes. The methods keep no state between calls except read-only tables and the scratch buffer
 * used by Skip_gm. On null or unparsable input, many return null, false, an empty value or a
 * fallback rather than throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace solroRio.PDFWriter {
	/// <summary>
	/// PDFWriter supporting methods.
	/// </summary>
	internal class Helper_gm {
		#region Fields

		/// <summary>
		/// Shared separator arrays for splitting; every caller gets the same instance, so their
		/// contents must not be changed.
		/// </summary>
		internal static char[] SPLIT_R_gm = new char[] { 'R' };
		internal static char[] SPLIT_SPACE_gm = new char[] { ' ' };
		/// <summary>
		/// Uppercase digits indexed by a 4-bit value; ConvertToHex_gm relies on the index staying
		/// within 0 to 15.
		/// </summary>
		internal static char[] HexDigits_gm = new char[] {
			'0','1','2','3','4','5','6','7','8','9','A','B','C','D','E','F'};

		#endregion

		#region Bidi Map

		/// <summary>
		/// bidi Mirror Keys map.
		/// </summary>
		internal static int[] allBidiMirrorKeys_pm = new int[] {
			40,		  41,		   60,		62,		  91,		93,		 123,	   125,		 171,	   187,
			3898,	  3899,		   3900,	3901,	  5787,		5788,
			8249,	  8250,		   8261,	8262,	  8317,		8318,	8333,	  8334,		 8712,	   8713,
			8714,	  8715,		   8716,	8717,	  8725,		8764,	8765,	  8771,		 8786,	   8787,
			8788,	  8789,		   8804,	8805,	  8806,		8807,	8808,	  8809,		 8810,	   8811,
			8814,	  8815,		   8816,	8817,	  8818,		8819,	8820,	  8821,		 8822,	   8823,
			8824,	  8825,		   8826,	8827,	  8828,		8829,	8830,	  8831,		 8832,	   8833,
			8834,	  8835,		   8836,	8837,	  8838,		8839,	8840,	  8841,		 8842,	   8843,
			8847,	  8848,		   8849,	8850,	  8856,		8866,	8867,	  8870,		 8872,	   8873,
			8875,	  8880,		   8881,	8882,	  8883,		8884,	8885,	  8886,		 8887,	   8905,
			8906,	  8907,		   8908,	8909,	  8912,		8913,	8918,	  8919,		 8920,	   8921,
			8922,	  8923,		   8924,	8925,	  8926,		8927,	8928,	  8929,		 8930,	   8931,
			8932,	  8933,		   8934,	8935,	  8936,		8937,	8938,	  8939,		 8940,	   8941,
			8944,	  8945,		   8946,	8947,	  8948,		8950,	8951,	  8954,		 8955,	   8956,
			8957,	  8958,		   8968,	8969,	  8970,		8971,	9001,	  9002,		10088,	10089,
			10090,  10091,		10092,	10093,	  10094,	10095,	10096,	  10097,	10098,	10099,
			10100,  10101,		10179,	10180,	  10181,	10182,	10184,	  10185,	10187,	10189,
			10197,  10198,		10205,	10206,	  10210,	10211,	10212,	  10213,	10214,	10215,
			10216,  10217,		10218,	10219,	  10220,	10221,	10222,	  10223,	10627,	10628,
			10629,  10630,		10631,	10632,	  10633,	10634,	10635,	  10636,	10637,	10638,
			10639,  10640,		10641,	10642,	  10643,	10644,	10645,	  10646,	10647,	10648,
			10680,  10688,		10689,	10692,	  10693,	10703,	10704,	  10705,	10706,	10708,
			10709,  10712,		10713,	10714,	  10715,	10741,	10744,	  10745,	10748,	10749,
			10795,  10796,		10797,	10798,	  10804,	10805,	10812,	  10813,	10852,	10853,
			10873,  10874,		10877,	10878,	  10879,	10880,	10881,	  10882,	10883,	10884,
			10891,  10892,		10897,	10898,	  10899,	10900,	10901,	  10902,	10903,	10904,
			10905,  10906,		10907,	10908,	  10913,	10914,	10918,	  10919,	10920,	10921,
			10922,  10923,		10924,	10925,	  10927,	10928,	10931,	  10932,	10939,	10940,
			10941,  10942,		10943,	10944,	  10945,	10946,	10947,	  10948,	10949,	10950,
			10957,  10958,		10959,	10960,	  10961,	10962,	10963,	  10964,	10965,	10966,
			10974,	10979,		10980,	10981,	  10988,	10989,	10999,	  11000,	11001,	11002,
			11778,	11779,		11780,	11781,	11785,	11786,	11788,	  11789,	11804,	11805,
			11808,	11809,		11810,	11811,	11812,	11813,	11814,	  11815,	11816,	11817,
			12296,	12297,		12298,	12299,	12300,	12301,	12302,	  12303,	12304,	12305,
			12308,	12309,		12310,	12311,	12312,	12313,	12314,	  12315,	65113,	65114,
			65115,	65116,		65117,	65118,	65124,	65125,	65288,	  65289,	65308,	65310,
			65339,	65341,		65371,	65373,	65375,	65376,	65378,	  65379
		};
		/// <summary>
		/// bidi Mirror Values map.
		/// </summary>
		internal static int[] allBidiMirrorValues_pm = new int[] {
			41,		40,			62,		60,		  93,		91,		 125,	   123,		 187,	   171,
			3899,	3898,		3901,	3900,	  5788,		5787,
			8250,	8249,		8262,	8261,	  8318,		8317,	8334,	  8333,		 8715,	   8716,
			8717,	8712,		8713,	8714,	  10741,	8765,	8764,	  8909,		 8787,	   8786,
			8789,	8788,		8805,	8804,	  8807,		8806,	8809,	  8808,		 8811,	   8810,
			8815,	8814,		8817,	8816,	  8819,		8818,	8821,	  8820,		 8823,	   8822,
			8825,	8824,		8827,	8826,	  8829,		8828,	8831,	  8830,		 8833,	   8832,
			8835,	8834,		8837,	8836,	  8839,		8838,	8841,	  8840,		 8843,	   8842,
			8848,	8847,		8850,	8849,	  10680,	8867,	8866,	  10974,	 10980,	   10979,
			10981,	8881,		8880,	8883,	  8882,		8885,	8884,	  8887,	     8886,	   8906,
			8905,	8908,		8907,	8771,	  8913,		8912,	8919,	  8918,		 8921,     8920,
			8923,	8922,		8925,	8924,	  8927,		8926,	8929,	  8928,		 8931,     8930,
			8933,	8932,		8935,	8934,	  8937,		8936,	8939,	  8938,		 8941,	   8940,
			8945,	8944,		8954,	8955,	  8956,		8957,	8958,	  8946,		 8947,	   8948,
			8950,	8951,		8969,	8968,	  8971,		8970,	9002,	  9001,		10089,	10088,
			10091,	10090,		10093,	10092,	  10095,	10094,	10097,	  10096,	10099,	  10098,
			10101,	10100,		10180,	10179,	  10182,	10181,	10185,	  10184,	10189,    10187,
			10198,	10197,		10206,	10205,	  10211,	10210,	10213,	  10212,	10215,	  10214,
			10217,	10216,		10219,	10218,	  10221,	10220,	10223,	  10222,	10628,	  10627,
			10630,	10629,		10632,	10631,	  10634,	10633,	10636,	  10635,	10640,	  10639,
			10638,	10637,		10642,	10641,	  10644,	10643,	10646,	  10645,	10648,	  10647,
			8856,	10689,		10688,	10693,	  10692,	10704,	10703,	  10706,	10705,	  10709,
			10708,	10713,		10712,	10715,	  10714,	8725,	10745,	  10744,	10749,	  10748,
			10796,	10795,		10798,	10797,	  10805,	10804,	10813,	  10812,	10853,	  10852,
			10874,	10873,		10878,	10877,	  10880,	10879,	10882,	  10881,	10884,	  10883,
			10892,	10891,		10898,	10897,	  10900,	10899,	10902,	  10901,	10904,	  10903,
			10906,	10905,		10908,	10907,	  10914,	10913,	10919,	  10918,	10921,	  10920,
			10923,	10922,		10925,	10924,	  10928,	10927,	10932,	  10931,	10940,	  10939,
			10942,	10941,		10944,	10943,	  10946,	10945,	10948,	  10947,	10950,	  10949,
			10958,	10957,		10960,	10959,	  10962,	10961,	10964,	  10963,	10966,	  10965,
			8870,	8873,		8872,	8875,	  10989,	10988,	11000,	  10999,	11002,	  11001,
			11779,	11778,		11781,	11780,	  11786,	11785,	11789,	  11788,	11805,	  11804,
			11809,	11808,		11811,	11810,	  11813,	11812,	11815,	  11814,	11817,	  11816,
			12297,	12296,		12299,	12298,	  12301,	12300,	12303,	  12302,	12305,	  12304,
			12309,	12308,		12311,	12310,	  12313,	12312,	12315,	  12314,	65114,	  65113,
			65116,	65115,		65118,	65117,	  65125,	65124,	65289,	  65288,	65310,	  65308,
			65341,	65339,		65373,	65371,	  65376,	65375,	65379,	  65378
		};
		/// <summary>
		/// Main bidi Mirror Keys map.
		/// </summary>
		internal static int[] mainBidiMirrorKeys_pm = new int[] {
			40,		  41,		   60,		62,		  91,		93,		 123,	   125
		};
		/// <summary>
		/// Main bidi Mirror Values map.
		/// </summary>
		internal static int[] mainBidiMirrorValues_pm = new int[] {
			41,		40,			62,		60,		  93,		91,		 125,	   123
		};

		/// <summary>
		/// Does bidi Mirror.
		/// </summary>
		/// <param name="rtlword">Input characters.</param>
		internal static void DoBidiMirror_gm(ref char[] rtlword) {
			// Rewrites the array in place, replacing each character found in the key table with
			// the value at the same index; characters not in the table stay as they are.
			int[] bidikeys;
			int[] bidivalues;
			// The flag picks the full key/value tables or the short ones; in both, keys and values
			// are parallel arrays, so the entry at index i in one must pair with index i in the
			// other.
			if (DocumentBase.ReOrderAllBidiMirrors) {
				bidikeys = allBidiMirrorKeys_pm;
				bidivalues = allBidiMirrorValues_pm;
			}
			else {
				bidikeys = mainBidiMirrorKeys_pm;
				bidivalues = mainBidiMirrorValues_pm;
			}
			int ssize = rtlword.Length;
			int mapsize = bidikeys.Length;
			int dkey;
			int ch;
			for (int sndx = 0; sndx < ssize; sndx++) {
				ch = rtlword[sndx];
				// Linear search that stops as soon as a key exceeds the character, so the key
				// tables must stay sorted ascending or later entries are never reached. Example
				// with the short tables: character 41 passes key 40, matches key 41 at index 1,
				// and becomes value 40.
				for (int mndx = 0; mndx < mapsize; mndx++) {
					dkey = bidikeys[mndx];
					if (dkey > ch) {
						break;
					}
					if (dkey == ch) {
						rtlword[sndx] = (char)bidivalues[mndx];
						break;
					}
				}
			}
		}

		/// <summary>
		/// Does bidi Mirror.
		/// </summary>
		/// <param name="rtlword">Input characters.</param>
		internal static void DoBidiMirror_gm(ref string rtlword, ref StringBuilder sb) {
			// Same lookup as the array overload, but the input string is left untouched; every
			// character, mirrored or not, is appended to sb, which the caller owns and which may
			// already hold text.
			int[] bidikeys;
			int[] bidivalues;
			if (DocumentBase.ReOrderAllBidiMirrors) {
				bidikeys = allBidiMirrorKeys_pm;
				bidivalues = allBidiMirrorValues_pm;
			}
			else {
				bidikeys = mainBidiMirrorKeys_pm;
				bidivalues = mainBidiMirrorValues_pm;
			}
			int ssize = rtlword.Length;
			int mapsize = bidikeys.Length;
			int dkey;
			int ch;
			bool added = false;
			for (int sndx = 0; sndx < ssize; sndx++) {
				ch = rtlword[sndx];
				// True means no mapping has been found yet, so the original character still needs
				// appending after the search.
				added = true;
				for (int mndx = 0; mndx < mapsize; mndx++) {
					dkey = bidikeys[mndx];
					if (dkey > ch) {
						break;
					}
					if (dkey == ch) {
						sb.Append((char)bidivalues[mndx]);
						added = false;
						break;
					}
				}
				if (added) {
					sb.Append((char)ch);
				}
			}
		}

		#endregion

		#region String

		/// <summary>
		/// Gets whether input string is null or empty.
		/// </summary>
		/// <param name="s_pm">Input string.</param>
		internal static bool IsNullString_gm(string s_pm) {
			// Null and zero-length strings both count as empty; many helpers below use this as
			// their guard.
			if (s_pm == null || s_pm.Length == 0) {
				return true;
			}
			return false;
		}

		#endregion

		#region Character

		/// <summary>
		/// Takes an int so a read result can be passed directly; only line feed and carriage return
		/// match.
		/// </summary>
		internal static bool IsEOL_gm(int c_pm) {
			return (c_pm == '\n' || c_pm == '\r');
		}

		/// <summary>
		/// A name ends at white space, at any bracket, angle bracket, parenthesis or slash, or at
		/// -1. Unlike IsDelimiter_gm it does not stop at braces or percent, and unlike
		/// IsWhitespace_gm it ignores form feed and the zero character.
		/// </summary>
		internal static bool IsEndOfName_gm(int ch_pm) {
			return (ch_pm == ' ' || ch_pm == '\r' || ch_pm == '\n' || ch_pm == '\t' ||
					ch_pm == '>' || ch_pm == '<' || ch_pm == '[' || ch_pm == '/' 
					|| ch_pm == ']' || ch_pm == ')' || ch_pm == '(' || ch_pm == -1);
		}

		internal static bool IsDelimiter_gm(int ch_pm) {
			switch (ch_pm) {
				case '(':
				case ')':
				case '<':
				case '>':
				case '[':
				case ']':
				case '{':
				case '}':
				case '/':
				case '%':
					return true;
			}
			return false;
		}

		internal static bool IsWhitespace_gm(int ch_pm) {
			switch (ch_pm) {
				case '\0':
				case '\t':
				case '\n':
				case '\f':
				case '\r':
				case ' ':
					return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts both letter cases, matching what GetHexIndex_gm can convert.
		/// </summary>
		internal static bool IsHexDigit_gm(int ch_pm) {
			if ((ch_pm >= '0' && ch_pm <= '9') || 
				(ch_pm >= 'a' && ch_pm <= 'f') || 
				(ch_pm >= 'A' && ch_pm <= 'F')) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Maps a hex digit to 0 to 15; for example 'c' gives 'c' - 'a' + 10 = 12. Any other value
		/// gives -1, so callers must check before using the result as a digit.
		/// </summary>
		internal static int GetHexIndex_gm(int h_pm) {
			if (h_pm >= '0' && h_pm <= '9') {
				return (h_pm - '0');
			}
			else if (h_pm >= 'A' && h_pm <= 'F') {
				return (h_pm - 'A' + 10);
			}
			else if (h_pm >= 'a' && h_pm <= 'f') {
				return (h_pm - 'a' + 10);
			}
			return -1;
		}

		/// <summary>
		/// Gets hex string values from array of numbers.
		/// </summary>
		/// <param name="buf_pm">Input bytes.</param>
		internal static string ConvertToHex_gm(byte[] buf_pm) {
			// Each byte becomes two uppercase digits, high nibble first: 0x3C gives '3' then 'C';
			// an empty array gives an empty string.
			byte b;
			StringBuilder sb = new StringBuilder();
			for (int ndx = 0; ndx < buf_pm.Length; ndx++) {
				b = buf_pm[ndx];
				sb.Append(HexDigits_gm[b >> 4]);
				sb.Append(HexDigits_gm[b & 0xf]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gets hex string values from a string values.
		/// </summary>
		/// <param name="buf_pm">Input characters.</param>
		internal static string ConvertToHex_gm(string buf_pm) {
			// Works per char like the byte overload, using the char code as the number: 'A' (65)
			// gives 65 >> 4 = 4 and 65 & 0xf = 1, so "41".
			char ch;
			StringBuilder sb = new StringBuilder();
			for (int ndx = 0; ndx < buf_pm.Length; ndx++) {
				ch = buf_pm[ndx];
				sb.Append(HexDigits_gm[ch >> 4]);
				sb.Append(HexDigits_gm[ch & 0xf]);
			}
			return sb.ToString();
		}
		
		#endregion

		#region Array

		/// <summary>
		/// Windows line endings become single line feeds first, so each line is split once; a lone
		/// carriage return stays inside its line. Null or empty input gives one empty string.
		/// </summary>
		internal static string[] SplitNewLine_gm(string src_pm) {
			if (!IsNullString_gm(src_pm)) {
				src_pm = src_pm.Replace("\r\n", "\n");
			}
			return SplitString_gm(src_pm, new char[] { '\n' });
		}

		/// <summary>
		/// Splits a string.
		/// </summary>
		/// <param name="src_pm">Input source values.</param>
		/// <param name="split_pm">Separator characters.</param>
		internal static string[] SplitString_gm(string src_pm, char[] split_pm) {
			// Null or empty input, or no separators, yields a one-item array holding an empty
			// string, never null; the overload below returns null instead.
			if (!IsNullString_gm(src_pm) && split_pm != null && split_pm.Length > 0) {
				return src_pm.Split(split_pm);
			}
			return new string[] { string.Empty };
		}

		/// <summary>
		/// Returns null for null or empty input or missing separators. With omitEmptyEntries_pm,
		/// non-empty pieces are packed to the front and the array trimmed, so "a,,b" split on ','
		/// gives ["a","b"].
		/// </summary>
		internal static string[] SplitString_gm(ref string input_pm, char[] separator_pm, bool omitEmptyEntries_pm) {
			if (IsNullString_gm(input_pm) || separator_pm == null || separator_pm.Length == 0) {
				return null;
			}
			string[] names = input_pm.Split(separator_pm);
			if (omitEmptyEntries_pm) {
				string item;
				string[] oe_names = new string[names.Length];
				int ndx = 0;
				for (int newId = 0; newId < names.Length; newId++) {
					if (!IsNullString_gm(item = names[newId])) {
						oe_names[ndx] = item;
						ndx += 1;
					}
				}
				if (ndx < names.Length) {
					// Shrinks the packed array to the number of kept items; if every piece is
					// empty, ndx is 0 and the result is an empty array.
					ResizeArray_gm(ref oe_names, ndx);
				}
				names = oe_names;
			}
			return names;
		}

		#endregion

		#region Stream

		/// <summary>
		/// Compares with the invariant culture so the outcome does not vary with the machine's
		/// locale; true only when the strings match under the chosen case rule.
		/// </summary>
		internal static bool strCompare_gm(string strA_pm, string strB_pm, bool ignoreCase_pm) {
			if (string.Compare(strA_pm, strB_pm, ignoreCase_pm, System.Globalization.CultureInfo.InvariantCulture) == 0) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets response stream from the input webpage.
		/// </summary>
		/// <param name="url_pm">Web page URL.</param>
		internal static Stream GetResponseStream_gm(System.Uri url_pm) {
			// Any exception while creating the request or getting the response is swallowed and
			// reported as null, so callers must check the result.
			try {
				System.Net.WebRequest imageRequest = System.Net.WebRequest.Create(url_pm);
				System.Net.WebResponse response = (imageRequest != null) ? imageRequest.GetResponse() : null;
				return (response != null) ? response.GetResponseStream() : null;
			}
			catch {}
			return null;
		}

		/// <summary>
		/// Gets the file extension from the input path.
		/// </summary>
		/// <param name="path_pm">Input path.</param>
		internal static string GetExtension_gm(string path_pm) {
			// A null path gives null; a path without an extension gives an empty string.
			if (path_pm == null) {
				return null;
			}
			char ch;
			int ndx;
			int length = path_pm.Length;
			// Scans backward from the end and stops at the first dot or path separator.
			// "dir/file.pdf" returns "pdf", "file." returns an empty string, and "a.b/c" hits '/'
			// before any dot and returns an empty string.
			for (ndx = length; --ndx >= 0;) {
				ch = path_pm[ndx];
				if (ch == '.') {
					if ((length - ++ndx) > 0) {
						return path_pm.Substring(ndx, length - ndx);
					}
					return string.Empty;
				}
				else if (ch == '\\' || ch == '/' || ch == ':') {
					break;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Unsigned shift right.
		/// </summary>
		/// <param name="op1_pm">Operator 1.</param>
		/// <param name="op2_pm">Operator 2.</param>
		internal static int USR_gm(int op1_pm, int op2_pm) {
			// A shift count of zero or less returns the value unchanged.
			if (op2_pm < 1) {
				return op1_pm;
			}
			// The arithmetic shift copies the sign bit, so the mask clears the top op2_pm bits.
			// Example: -16 (0xFFFFFFF0) shifted by 4 gives -1; the mask ~(-1 << 28) is 0x0FFFFFFF,
			// so the result is 268435455.
			return (op1_pm >> op2_pm) & ~((-1 << (32 - op2_pm)));
		}

		#endregion

		#region Skip

		/// <summary>
		/// Skips stream content.
		/// </summary>
		/// <param name="input_pm">Input stream data.</param>
		/// <param name="size_pm">Number of bytes to skip.</param>
		internal static void Skip_gm(Stream input_pm, int size_pm) {
			// Reads and discards up to size_pm bytes, in chunks no larger than the scratch buffer.
			// It stops early when the stream returns no more data, so fewer bytes may be skipped
			// without any error.
			int bytesread;
			while (size_pm > 0) {
				bytesread = input_pm.Read(skipBuffer_pm, 0, Math.Min(skipBuffer_pm.Length, size_pm));
				if (bytesread <= 0) {
					break;
				}
				size_pm -= bytesread;
			}
		}
		/// <summary>
		/// Scratch space for Skip_gm only; its contents are never read back.
		/// </summary>
		private static byte[] skipBuffer_pm = new byte[4096];

		#endregion

		#region Rectangle

		/// <summary>
		/// Needs at least four items, each readable as a float, or it returns RectangleF.Empty.
		/// Corners may come in any order: [100 200 50 20] gives X 50, Y 20, width 50, height 180.
		/// </summary>
		internal static System.Drawing.RectangleF GetRectangle_gm(PdfArray rect) {
			if (rect == null || rect.Items == null || rect.Items.Count < 4) {
				return System.Drawing.RectangleF.Empty;
			}
			float x1 = 0f;
			if (PdfData.GetValueAsFloat_gm(rect.Items[0], out x1)) {
				float y1 = 0f;
				if (PdfData.GetValueAsFloat_gm(rect.Items[1], out y1)) {
					float x2 = 0f;
					if (PdfData.GetValueAsFloat_gm(rect.Items[2], out x2)) {
						float y2 = 0f;
						if (PdfData.GetValueAsFloat_gm(rect.Items[3], out y2)) {
							return new System.Drawing.RectangleF(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2-x1), Math.Abs(y2-y1));
						}
					}
				}
			}
			return System.Drawing.RectangleF.Empty;
		}

		/// <summary>
		/// Writes the values as left, top, right, bottom, with top = Y + Height. For example, X 10,
		/// Y 20, width 30, height 40 gives [10 60 40 20].
		/// </summary>
		internal static PdfArray GetRectangle_gm(System.Drawing.RectangleF rect) {
			float left = rect.X;
			float top = rect.Y + rect.Height;
			float right = rect.X + rect.Width;
			float bottom = rect.Y;
			PdfArray arrRect = new PdfArray();
			// ToString uses the invariant culture, so the number text always has a dot decimal
			// separator.
			arrRect.Items.Add(new PdfNumber(left.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			arrRect.Items.Add(new PdfNumber(top.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			arrRect.Items.Add(new PdfNumber(right.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			arrRect.Items.Add(new PdfNumber(bottom.ToString(System.Globalization.CultureInfo.InvariantCulture)));
			return arrRect;
		}

		#endregion

		#region int

		internal static bool ParseInt_gm(string input_pm, out int output_pm) {
			bool good = false;
			output_pm = 0;
			try {
				// Uses the current culture; any exception, including null input or overflow,
				// leaves the output at 0 and returns false.
				output_pm = int.Parse(input_pm);
				good = true;
			}
			catch {
				output_pm = 0;
				good = false;
			}
			return good;
		}

		#endregion

		#region float

		internal static bool Parsefloat_gm(string input_pm, out float output_pm) {
			bool good = false;
			output_pm = 0f;
			try {
				// Parses with the invariant culture, so the decimal separator is always a dot.
				output_pm = float.Parse(input_pm, System.Globalization.CultureInfo.InvariantCulture);
				good = true;
			}
			catch {
				output_pm = 0f;
				good = false;
			}
			return good;
		}

		/// <summary>
		/// Converts string characters to floats.
		/// </summary>
		/// <param name="pd_pm">PDF data type.</param>
		/// <param name="output_pm">String characters to be converted to float.</param>
		internal static bool Parsefloat_gm(PdfData pd_pm, out float output_pm) {
			// A null value fails without parsing; otherwise the RawData text goes through the
			// string overload.
			output_pm = 0f;
			if (pd_pm == null) {
				return false;
			}
			return Parsefloat_gm(pd_pm.RawData, out output_pm);
		}

		#endregion

		#region Resize Arrays

		/// <summary>
		/// Resizes array to specified size.
		/// </summary>
		/// <param name="data_pm">Array to be resized.</param>
		/// <param name="newSize_pm">New size.</param>
		internal static void ResizeArray_gm(ref int[] data_pm, int newSize_pm) {
			// Only shrinks. A null array, or a size not smaller than the current length, leaves
			// the reference untouched; otherwise the first newSize_pm items are copied into a new
			// array that replaces the caller's reference.
			if (data_pm == null || newSize_pm >= data_pm.Length) {
				return;
			}
			int[] newData = new int[newSize_pm];
			Array.Copy(data_pm, newData, newSize_pm);
			data_pm = newData;
		}

		/// <summary>
		/// Resizes array to specified size.
		/// </summary>
		/// <param name="data_pm">Array to be resized.</param>
		/// <param name="newSize_pm">New size.</param>
		internal static void ResizeArray_gm(ref string[] data_pm, int newSize_pm) {
			// Same rules as the int overload; SplitString_gm uses it to trim its packed result.
			if (data_pm == null || newSize_pm >= data_pm.Length) {
				return;
			}
			string[] newData = new string[newSize_pm];
			Array.Copy(data_pm, newData, newSize_pm);
			data_pm = newData;
		}

		#endregion

		#region Bytes

		/// <summary>
		/// Compares both byte arrays. 
		/// </summary>
		/// <param name="first_pm">First byte array to be compared.</param>
		/// <param name="second_pm">Second byte array to be compared.</param>
		/// <returns>True if both are equal.</returns>
		internal static bool IsEqualBytes_gm(byte[] first_pm, byte[] second_pm) {
			// Both arrays must be non-null and equal in length; the loop stops at the first
			// differing byte.
			if (first_pm == null || second_pm == null || first_pm.Length != second_pm.Length) {
				return false;
			}
			bool good = false;
			for (int ndx = 0; ndx < first_pm.Length; ndx++) {
				good = (first_pm[ndx] == second_pm[ndx]);
				if (!good) {
					break;
				}
			}
			return good;
		}

		/// <summary>
		/// Compares both byte arrays. 
		/// </summary>
		/// <param name="first_pm">First byte array to be compared.</param>
		/// <param name="second_pm">Second byte array to be compared.</param>
		/// <param name="count_pm">Number of chars to be compared.</param>
		/// <returns>True if both are equal.</returns>
		internal static bool IsEqualBytes_gm(byte[] first_pm, byte[] second_pm, int count_pm) {
			// Compares only the first count_pm bytes, so arrays of different lengths can match;
			// either array being shorter than count_pm gives false.
			if (first_pm == null || second_pm == null || first_pm.Length < count_pm || second_pm.Length < count_pm) {
				return false;
			}
			bool good = false;
			for (int ndx = 0; ndx < count_pm; ndx++) {
				good = (first_pm[ndx] == second_pm[ndx]);
				if (!good) {
					break;
				}
			}
			return good;
		}

		/// <summary>
		/// Gets a byte array from the specified string input.
		/// </summary>
		/// <param name="s_pm">String input values.</param>
		internal static byte[] GetISOBytes_gm(string s_pm) {
			// Null or empty input gives null; otherwise each char is cast to one byte, so the
			// result has exactly one byte per char.
			if (IsNullString_gm(s_pm)) {
				return null;
			}
			int length = s_pm.Length;
			byte[] bytearr = new byte[length];
			for (int ndx = 0; ndx < length; ndx++) {
				bytearr[ndx] = (byte)s_pm[ndx];
			}
			return bytearr;
		}

		#endregion

		#region Zip

		/// <summary>
		/// Inflates values.
		/// </summary>
		/// <param name="input_pm">Values to be inflated.</param>
		internal static byte[] FlateDecode_gm(byte[] input_pm) {
			// Tries a strict decode first; only if that ends in an exception does it rerun
			// leniently and keep whatever was decoded before the error.
			byte[] arr = FlateDecode_gm(input_pm, true);
			if (arr == null) {
				return FlateDecode_gm(input_pm, false);
			}
			return arr;
		}

		/// <summary>
		/// Inflates values.
		/// </summary>
		/// <param name="input_pm">Values to be inflated.</param>
		/// <param name="strict_pm">Is inflate strict?</param>
		internal static byte[] FlateDecode_gm(byte[] input_pm, bool strict_pm) {
			MemoryStream stream = new MemoryStream(input_pm);
			ZInflaterInputStream zip = new ZInflaterInputStream(stream);
			MemoryStream output = new MemoryStream();
			// The lenient path reads one byte at a time, so every byte decoded before a failure is
			// already in output when the exception hits.
			byte[] b = new byte[strict_pm ? 4092 : 1];
			try {
				int n;
				while ((n = zip.Read(b, 0, b.Length)) > 0) {
					output.Write(b, 0, n);
				}
				zip.Close();
				output.Close();
				return output.ToArray();
			}
			catch {
				// Strict mode signals failure with null so the one-argument overload can retry;
				// lenient mode returns the partial output.
				if (strict_pm) {
					return null;
				}
				return output.ToArray();
			}
		}

		/// <summary>
		/// Deflates content and write to internal bytes.
		/// </summary>
		/// <param name="data_pm">Input bytes.</param>
		/// <param name="size_pm">Data size.</param>
		internal static OutputBytes_gm FlateEncode_gm(byte[] data_pm, int size_pm) {
			// Compresses the first size_pm bytes of data_pm at DocumentBase.CompressionLevel;
			// Finish must run before returning so all compressed bytes reach output.
			OutputBytes_gm output = new OutputBytes_gm(4192L);
			ZDeflaterOutputStream stream = new ZDeflaterOutputStream(output, DocumentBase.CompressionLevel);
			stream.Write(data_pm, 0, size_pm);
			stream.Finish();
			return output;
		}

		#endregion

		#region Timestamp

		internal static string GetTimeStamp_gm() {
			// UTC file time in 100-nanosecond ticks, followed by an underscore.
			return DateTime.UtcNow.ToFileTimeUtc().ToString() + "_";
		}

		#endregion

		#region Unique names

		/// <summary>
		/// Gets unique name based on current time.
		/// </summary>
		internal static string GetUniqueName_gm(string name_pm) {
			// Builds "name|ticks|" from the current UTC file time; a null or empty name gives
			// "|ticks|".
			return string.Format("{0}|{1}|", (IsNullString_gm(name_pm) ? string.Empty : name_pm), DateTime.UtcNow.ToFileTimeUtc());
		}

		#endregion

		#region XML

		/// <summary>
		/// Escapes XML characters.
		/// </summary>
		/// <param name="xml">Xml string to be escapted.</param>
		internal static string EscapeXml_gm(string xml) {
			// Ampersands are replaced first so the ones added by later entities are not escaped
			// again: "<a&b>" becomes "&lt;a&amp;b&gt;". Null or empty input is returned as is.
			if (xml != null && xml.Length > 0) {
				xml = xml.Replace("&", "&amp;");
				xml = xml.Replace("<", "&lt;");
				xml = xml.Replace(">", "&gt;");
				xml = xml.Replace("\"", "&quot;");
				xml = xml.Replace("\'", "&apos;");
			}
			return xml;
		}
		#endregion

		#region Encoding

		/// <summary>
		/// Created without a byte order mark and shared by every call.
		/// </summary>
		private static UTF8Encoding utf8Encoding_pm = new UTF8Encoding(false);
		internal static byte[] GetUTF8Bytes_gm(ref string s) {
			return utf8Encoding_pm.GetBytes(s);
		}

		#endregion
	}
}
