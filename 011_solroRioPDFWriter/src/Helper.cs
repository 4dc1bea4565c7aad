/*
 * Static helpers for reading and writing PDF data: character tests for PDF syntax, hex and number
 * parsing, byte-array and stream utilities, bidi mirror-character mapping, and decoding of stream
 * filters. The main data path runs through ApplyFilters, which reads an object's Filter and
 * DecodeParms entries and passes the bytes through InflateData, DecodeAsciiHex, DecodeAscii85 or
 * DecodeLzw in turn, with ApplyPredictor undoing PNG-style row predictors after Flate and LZW.
 * CompressObjects feeds those decoded bytes into one shared deflate stream. The other methods
 * convert between PDF objects and .NET values such as RectangleF, dash styles and blend modes,
 * mostly falling back to a default or null instead of throwing. State lives only in static fields:
 * tables set once by the static constructor, a scratch buffer reused by SkipBytes, and a MIME
 * table built on first use.
 */
namespace solroRio.PDFWriter
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;

    /// <summary>
    /// Every member is static, so each table and buffer below is shared by all callers in the
    /// process.
    /// </summary>
    public class Helper
    {
        internal static char[] RChars;
        internal static char[] SpaceChars;
        /// <summary>
        /// Uppercase hex characters indexed by a nibble value 0 to 15; BytesToHex and StringToHex
        /// look up both halves of each byte here.
        /// </summary>
        internal static char[] HexDigits;
        /// <summary>
        /// Parallel with MirrorCounterparts: the character at MirrorCodes[i] is replaced by
        /// MirrorCounterparts[i]. The lookup in MapMirrorChars stops once a code exceeds the
        /// character, so this array must stay in ascending order.
        /// </summary>
        internal static int[] MirrorCodes;
        internal static int[] MirrorCounterparts;
        /// <summary>
        /// Smaller pair of tables used when full mirroring is off; the same index pairing and
        /// ascending-order rule apply.
        /// </summary>
        internal static int[] BasicMirrorCodes;
        internal static int[] BasicMirrorCounterparts;
        /// <summary>
        /// 4096-byte scratch area that SkipBytes reads into and then discards; its contents are
        /// never used.
        /// </summary>
        private static byte[] skipBuffer;
        private static UTF8Encoding utf8Encoding;
        /// <summary>
        /// The double quote, '&lt;', '&gt;', '|' and every control character from 0 to 31;
        /// GetFileNameOnly and GetSafeExtension return a path containing any of these without
        /// searching it.
        /// </summary>
        private static readonly char[] invalidPathChars;
        /// <summary>
        /// Stays null until the first GetMimeType call fills it.
        /// </summary>
        private static Dictionary<string, string> mimeTypes;

        /// <summary>
        /// Runs once, before any static member of Helper is first used, so every table is ready by
        /// the time a method reads it.
        /// </summary>
        static Helper()
        {
            RChars = new char[] { 'R' };
            SpaceChars = new char[] { ' ' };
            HexDigits = new char[] { 
                '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
             };
            skipBuffer = new byte[0x1000];
            utf8Encoding = new UTF8Encoding(false);
            // Covers the 32 control characters 0 through 31 plus four printable ones, so a path
            // with a tab or newline is treated as invalid too.
            invalidPathChars = new char[] { 
                '"', '<', '>', '|', '\0', '\x0001', '\x0002', '\x0003', '\x0004', '\x0005', '\x0006', '\a', '\b', '\t', '\n', '\v', 
                '\f', '\r', '\x000e', '\x000f', '\x0010', '\x0011', '\x0012', '\x0013', '\x0014', '\x0015', '\x0016', '\x0017', '\x0018', '\x0019', '\x001a', '\x001b', 
                '\x001c', '\x001d', '\x001e', '\x001f'
             };
            // Codes rise from start to end; inserting an entry out of order would make the early
            // break in MapMirrorChars skip it and every later code.
            MirrorCodes = new int[] { 
                40, 41, 60, 62, 91, 93, 123, 125, 171, 187, 3898, 3899, 3900, 3901, 5787, 5788, 
                8249, 8250, 8261, 8262, 8317, 8318, 8333, 8334, 8712, 8713, 8714, 8715, 8716, 8717, 8725, 8764, 
                8765, 8771, 8786, 8787, 8788, 8789, 8804, 8805, 8806, 8807, 8808, 8809, 8810, 8811, 8814, 8815, 
                8816, 8817, 8818, 8819, 8820, 8821, 8822, 8823, 8824, 8825, 8826, 8827, 8828, 8829, 8830, 8831, 
                8832, 8833, 8834, 8835, 8836, 8837, 8838, 8839, 8840, 8841, 8842, 8843, 8847, 8848, 8849, 8850, 
                8856, 8866, 8867, 8870, 8872, 8873, 8875, 8880, 8881, 8882, 8883, 8884, 8885, 8886, 8887, 8905, 
                8906, 8907, 8908, 8909, 8912, 8913, 8918, 8919, 8920, 8921, 8922, 8923, 8924, 8925, 8926, 8927, 
                8928, 8929, 8930, 8931, 8932, 8933, 8934, 8935, 8936, 8937, 8938, 8939, 8940, 8941, 8944, 8945, 
                8946, 8947, 8948, 8950, 8951, 8954, 8955, 8956, 8957, 8958, 8968, 8969, 8970, 8971, 9001, 9002, 
                10088, 10089, 10090, 10091, 10092, 10093, 10094, 10095, 10096, 10097, 10098, 10099, 10100, 10101, 10179, 10180, 
                10181, 10182, 10184, 10185, 10187, 10189, 10197, 10198, 10205, 10206, 10210, 10211, 10212, 10213, 10214, 10215, 
                10216, 10217, 10218, 10219, 10220, 10221, 10222, 10223, 10627, 10628, 10629, 10630, 10631, 10632, 10633, 10634, 
                10635, 10636, 10637, 10638, 10639, 10640, 10641, 10642, 10643, 10644, 10645, 10646, 10647, 10648, 10680, 10688, 
                10689, 10692, 10693, 10703, 10704, 10705, 10706, 10708, 10709, 10712, 10713, 10714, 10715, 10741, 10744, 10745, 
                10748, 10749, 10795, 10796, 10797, 10798, 10804, 10805, 10812, 10813, 10852, 10853, 10873, 10874, 10877, 10878, 
                10879, 10880, 10881, 10882, 10883, 10884, 10891, 10892, 10897, 10898, 10899, 10900, 10901, 10902, 10903, 10904, 
                10905, 10906, 10907, 10908, 10913, 10914, 10918, 10919, 10920, 10921, 10922, 10923, 10924, 10925, 10927, 10928, 
                10931, 10932, 10939, 10940, 10941, 10942, 10943, 10944, 10945, 10946, 10947, 10948, 10949, 10950, 10957, 10958, 
                10959, 10960, 10961, 10962, 10963, 10964, 10965, 10966, 10974, 10979, 10980, 10981, 10988, 10989, 10999, 11000, 
                11001, 11002, 11778, 11779, 11780, 11781, 11785, 11786, 11788, 11789, 11804, 11805, 11808, 11809, 11810, 11811, 
                11812, 11813, 11814, 11815, 11816, 11817, 12296, 12297, 12298, 12299, 12300, 12301, 12302, 12303, 12304, 12305, 
                12308, 12309, 12310, 12311, 12312, 12313, 12314, 12315, 65113, 65114, 65115, 65116, 65117, 65118, 65124, 65125, 
                65288, 65289, 65308, 65310, 65339, 65341, 65371, 65373, 65375, 65376, 65378, 65379
             };
            // Entry i here is the partner of MirrorCodes[i], so both arrays must keep the same
            // length and order; for example the first pair turns 40 into 41 and 41 back into 40.
            MirrorCounterparts = new int[] { 
                41, 40, 62, 60, 93, 91, 125, 123, 187, 171, 3899, 3898, 3901, 3900, 5788, 5787, 
                8250, 8249, 8262, 8261, 8318, 8317, 8334, 8333, 8715, 8716, 8717, 8712, 8713, 8714, 10741, 8765, 
                8764, 8909, 8787, 8786, 8789, 8788, 8805, 8804, 8807, 8806, 8809, 8808, 8811, 8810, 8815, 8814, 
                8817, 8816, 8819, 8818, 8821, 8820, 8823, 8822, 8825, 8824, 8827, 8826, 8829, 8828, 8831, 8830, 
                8833, 8832, 8835, 8834, 8837, 8836, 8839, 8838, 8841, 8840, 8843, 8842, 8848, 8847, 8850, 8849, 
                10680, 8867, 8866, 10974, 10980, 10979, 10981, 8881, 8880, 8883, 8882, 8885, 8884, 8887, 8886, 8906, 
                8905, 8908, 8907, 8771, 8913, 8912, 8919, 8918, 8921, 8920, 8923, 8922, 8925, 8924, 8927, 8926, 
                8929, 8928, 8931, 8930, 8933, 8932, 8935, 8934, 8937, 8936, 8939, 8938, 8941, 8940, 8945, 8944, 
                8954, 8955, 8956, 8957, 8958, 8946, 8947, 8948, 8950, 8951, 8969, 8968, 8971, 8970, 9002, 9001, 
                10089, 10088, 10091, 10090, 10093, 10092, 10095, 10094, 10097, 10096, 10099, 10098, 10101, 10100, 10180, 10179, 
                10182, 10181, 10185, 10184, 10189, 10187, 10198, 10197, 10206, 10205, 10211, 10210, 10213, 10212, 10215, 10214, 
                10217, 10216, 10219, 10218, 10221, 10220, 10223, 10222, 10628, 10627, 10630, 10629, 10632, 10631, 10634, 10633, 
                10636, 10635, 10640, 10639, 10638, 10637, 10642, 10641, 10644, 10643, 10646, 10645, 10648, 10647, 8856, 10689, 
                10688, 10693, 10692, 10704, 10703, 10706, 10705, 10709, 10708, 10713, 10712, 10715, 10714, 8725, 10745, 10744, 
                10749, 10748, 10796, 10795, 10798, 10797, 10805, 10804, 10813, 10812, 10853, 10852, 10874, 10873, 10878, 10877, 
                10880, 10879, 10882, 10881, 10884, 10883, 10892, 10891, 10898, 10897, 10900, 10899, 10902, 10901, 10904, 10903, 
                10906, 10905, 10908, 10907, 10914, 10913, 10919, 10918, 10921, 10920, 10923, 10922, 10925, 10924, 10928, 10927, 
                10932, 10931, 10940, 10939, 10942, 10941, 10944, 10943, 10946, 10945, 10948, 10947, 10950, 10949, 10958, 10957, 
                10960, 10959, 10962, 10961, 10964, 10963, 10966, 10965, 8870, 8873, 8872, 8875, 10989, 10988, 11000, 10999, 
                11002, 11001, 11779, 11778, 11781, 11780, 11786, 11785, 11789, 11788, 11805, 11804, 11809, 11808, 11811, 11810, 
                11813, 11812, 11815, 11814, 11817, 11816, 12297, 12296, 12299, 12298, 12301, 12300, 12303, 12302, 12305, 12304, 
                12309, 12308, 12311, 12310, 12313, 12312, 12315, 12314, 65114, 65113, 65116, 65115, 65118, 65117, 65125, 65124, 
                65289, 65288, 65310, 65308, 65341, 65339, 65373, 65371, 65376, 65375, 65379, 65378
             };
            // The ASCII bracket pairs only: '(' and ')', '<' and '>', '[' and ']', '{' and '}',
            // each mapped to its partner in BasicMirrorCounterparts.
            BasicMirrorCodes = new int[] { 40, 0x29, 60, 0x3e, 0x5b, 0x5d, 0x7b, 0x7d };
            BasicMirrorCounterparts = new int[] { 0x29, 40, 0x3e, 60, 0x5d, 0x5b, 0x7d, 0x7b };
        }

        /// <summary>
        /// Replaces each mirrored character in the array in place with its partner, for example
        /// "(a)" becomes ")a(". Characters not in the table are left as they are.
        /// </summary>
        internal static void MapMirrorChars(ref char[] chars)
        {
            int[] codes;
            int[] counterparts;
            // A global switch picks the tables: true uses the full set of mirrored symbols, false
            // only the eight ASCII brackets.
            if (DocumentBase.ReOrderAllBidiMirrors)
            {
                codes = MirrorCodes;
                counterparts = MirrorCounterparts;
            }
            else
            {
                codes = BasicMirrorCodes;
                counterparts = BasicMirrorCounterparts;
            }
            int count = chars.Length;
            int codeCount = codes.Length;
            for (int i = 0; i < count; i++)
            {
                int code;
                int ch = chars[i];
                // Linear scan over the ascending codes; stopping at the first code above ch means
                // a character below every code costs a single comparison.
                for (int j = 0; j < codeCount; j++)
                {
                    code = codes[j];
                    if (code > ch)
                    {
                        break;
                    }
                    // The break after a match makes each character change once; without it a
                    // swapped character could match its partner later in the table and be swapped
                    // back.
                    if (code == ch)
                    {
                        chars[i] = (char)counterparts[j];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same mapping as the array overload, but appends the mapped text to builder instead of
        /// changing text. The builder is not cleared first, so the result follows whatever it
        /// already holds.
        /// </summary>
        internal static void MapMirrorChars(ref string text, ref StringBuilder builder)
        {
            int[] codes;
            int[] counterparts;
            if (DocumentBase.ReOrderAllBidiMirrors)
            {
                codes = MirrorCodes;
                counterparts = MirrorCounterparts;
            }
            else
            {
                codes = BasicMirrorCodes;
                counterparts = BasicMirrorCounterparts;
            }
            int length = text.Length;
            int codeCount = codes.Length;
            bool unmapped = false;
            for (int i = 0; i < length; i++)
            {
                int code;
                int ch = text[i];
                // Reset for every character; it stays true only when the scan finds no matching
                // code, and then the original character is appended unchanged.
                unmapped = true;
                for (int j = 0; j < codeCount; j++)
                {
                    code = codes[j];
                    if (code > ch)
                    {
                        break;
                    }
                    if (code == ch)
                    {
                        builder.Append((char)counterparts[j]);
                        unmapped = false;
                        break;
                    }
                }
                if (unmapped)
                {
                    builder.Append((char)ch);
                }
            }
        }

        public static bool IsNullOrEmpty(string s) =>
            ((s == null) || (s.Length == 0));

        /// <summary>
        /// Only LF (10) and CR (13) count; a CRLF pair is two separate line-break characters to
        /// this test.
        /// </summary>
        internal static bool IsLineBreak(int ch) =>
            ((ch == 10) || (ch == 13));

        /// <summary>
        /// True for space, CR, LF, tab, '&lt;', '&gt;', '[', ']', '/', '(' and ')', and also for
        /// -1, so a reader that gets -1 at the end of its input treats that as the end of a token
        /// too.
        /// </summary>
        internal static bool IsPdfDelimiter(int ch) =>
            ((((((ch == 0x20) || (ch == 13)) || (ch == 10)) || (ch == 9)) || ((ch == 0x3e) || (ch == 60))) || (((((ch == 0x5b) || (ch == 0x2f)) || (ch == 0x5d)) || (ch == 0x29)) || (((ch == 40) || (ch == -1)))));

        /// <summary>
        /// Tests the delimiter characters '(', ')', '&lt;', '&gt;', '[', ']', '{', '}', '/' and
        /// '%'; unlike IsPdfDelimiter it includes braces and '%' but no whitespace and not -1.
        /// </summary>
        internal static bool IsPdfSpecialChar(int ch) =>
            (((((ch == 40) || (ch == 0x29)) || (ch == 60)) || (ch == 0x3e)) || ((ch == 0x5b) || (ch == 0x5d)) || ((ch == 0x7b) || (ch == 0x7d)) || ((ch == 0x2f) || (ch == 0x25)));

        /// <summary>
        /// The six PDF whitespace characters: NUL (0), tab (9), LF (10), form feed (12), CR (13)
        /// and space (32).
        /// </summary>
        internal static bool IsPdfWhitespace(int ch)
        {
            if (((ch != 0) && (ch != 9)) && (((ch != 10) && (ch != 12)) && (ch != 13)))
            {
                return (ch == 0x20);
            }
            return true;
        }

        /// <summary>
        /// Accepts '0'-'9', 'a'-'f' and 'A'-'F'; any other code, including negative ones, gives
        /// false.
        /// </summary>
        internal static bool IsHexDigit(int ch)
        {
            if ((ch >= 0x30) && (ch <= 0x39))
            {
                return true;
            }
            if ((ch >= 0x61) && (ch <= 0x66))
            {
                return true;
            }
            if (ch < 0x41)
            {
                return false;
            }
            return (ch <= 70);
        }

        /// <summary>
        /// Returns a digit's value, or -1 when ch is not a hex digit. Examples: '7' gives 0x37 -
        /// 0x30 = 7, 'B' gives 0x42 - 0x37 = 11, 'f' gives 0x66 - 0x57 = 15.
        /// </summary>
        internal static int GetHexValue(int ch)
        {
            if ((ch >= 0x30) && (ch <= 0x39))
            {
                return (ch - 0x30);
            }
            if ((ch >= 0x41) && (ch <= 70))
            {
                return (ch - 0x37);
            }
            if ((ch >= 0x61) && (ch <= 0x66))
            {
                return (ch - 0x57);
            }
            return -1;
        }

        /// <summary>
        /// Two uppercase characters per byte, high nibble first: { 0x0F, 0xA0 } gives "0FA0". An
        /// empty array gives an empty string.
        /// </summary>
        internal static string BytesToHex(byte[] data)
        {
            byte value;
            byte low;
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                value = data[i];
                low = (byte)(value & 15);
                builder.Append(HexDigits[value >> 4]);
                builder.Append(HexDigits[low]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Same layout as BytesToHex, using each character's code where that method uses a byte:
        /// "AB" gives "4142".
        /// </summary>
        internal static string StringToHex(string text)
        {
            char ch;
            char low;
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                ch = text[i];
                low = (char)((byte)(ch & '\x000f'));
                builder.Append(HexDigits[ch >> 4]);
                builder.Append(HexDigits[low]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// CRLF is turned into LF first, so "a\r\nb" and "a\nb" both give { "a", "b" }; a lone CR
        /// is not a split point.
        /// </summary>
        internal static string[] SplitLines(string text)
        {
            if (!IsNullOrEmpty(text))
            {
                text = text.Replace("\r\n", "\n");
            }
            // Empty pieces are kept, so "a\n\nb" gives three entries and a trailing newline adds
            // an empty last entry.
            return SplitString(text, new char[] { '\n' });
        }

        /// <summary>
        /// A null or empty text, or a null or empty separator list, gives a one-element array
        /// holding an empty string instead of an empty array, so callers always get at least one
        /// line.
        /// </summary>
        internal static string[] SplitString(string text, char[] separators)
        {
            if (!IsNullOrEmpty(text) && ((separators != null) && (separators.Length != 0)))
            {
                return text.Split(separators);
            }
            return new string[] { string.Empty };
        }

        /// <summary>
        /// Uses culture-aware comparison under the invariant culture rather than ordinal
        /// comparison; two nulls compare as equal, and null against any string does not.
        /// </summary>
        public static bool StringEquals(string strA, string strB, bool ignoreCase) =>
            (string.Compare(strA, strB, ignoreCase, InvariantCulture) == 0);

        /// <summary>
        /// Opens a request to the URI and returns the response body stream; any exception while
        /// creating the request or getting the response yields null instead of propagating.
        /// </summary>
        internal static Stream OpenUriStream(Uri uri)
        {
            try
            {
                WebRequest request = WebRequest.Create(uri);
                return request?.GetResponse()?.GetResponseStream();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the text after the last dot, without the dot: "dir/file.pdf" gives "pdf". The
        /// backward scan stops at '\\', '/' or ':', so "dir.v2/file" gives an empty string; a null
        /// path gives null.
        /// </summary>
        internal static string GetExtension(string path)
        {
            if (path == null)
            {
                return null;
            }
            int length = path.Length;
            int index = length;
            while (--index >= 0)
            {
                char ch = path[index];
                if (ch == '.')
                {
                    // Moves past the dot; if the dot was the last character, nothing remains and
                    // an empty string is returned.
                    index++;
                    if ((length - index) > 0)
                    {
                        return path.Substring(index, length - index);
                    }
                    return string.Empty;
                }
                if (((ch == '\\') || (ch == '/')) || (ch == ':'))
                {
                    break;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Unsigned right shift for an int: -16 (0xFFFFFFF0) shifted by 28 gives 15, where the
        /// signed operator would give -1. A bit count below 1 returns the value unchanged.
        /// </summary>
        internal static int ShiftRight(int value, int bits)
        {
            if (bits < 1)
            {
                return value;
            }
            return (int)((uint)value >> bits);
        }

        /// <summary>
        /// Allocates the full stream length and reads it in blocks of at most 1024 bytes. A null or
        /// zero-length stream gives null; if the stream ends early, the buffer is still returned at
        /// full length with its unread tail left as zeros.
        /// </summary>
        internal static byte[] ReadAllBytes(ref Stream stream)
        {
            if ((stream == null) || (stream.Length == 0L))
            {
                return null;
            }
            int count = (int)stream.Length;
            byte[] buffer = new byte[count];
            int offset = 0;
            // count is reassigned by each Read before the loop step subtracts it, so remaining
            // drops by the bytes actually read.
            for (int remaining = (int)stream.Length; remaining > 0; remaining -= count)
            {
                count = stream.Read(buffer, offset, Math.Min(0x400, remaining));
                if (count <= 0)
                {
                    return buffer;
                }
                offset += count;
            }
            return buffer;
        }

        /// <summary>
        /// Advances the stream by reading and discarding up to count bytes through the shared
        /// skipBuffer, 4096 at a time; it stops quietly if the stream ends first.
        /// </summary>
        internal static void SkipBytes(ref Stream stream, int count)
        {
            int read = 0;
            while (count > 0)
            {
                read = stream.Read(skipBuffer, 0, Math.Min(skipBuffer.Length, count));
                if (read <= 0)
                {
                    return;
                }
                count -= read;
            }
        }

        /// <summary>
        /// Needs exactly six entries, written space-separated in array order; null or any other
        /// length gives an empty string.
        /// </summary>
        internal static string FormatMatrix(float[] matrix)
        {
            if ((matrix == null) || (matrix.Length != 6))
            {
                return string.Empty;
            }
            return string.Format("{0} {1} {2} {3} {4} {5}", new object[] { PdfNumberFormat.Format(matrix[0], true), PdfNumberFormat.Format(matrix[1], true), PdfNumberFormat.Format(matrix[2], true), PdfNumberFormat.Format(matrix[3], true), PdfNumberFormat.Format(matrix[4], true), PdfNumberFormat.Format(matrix[5], true) });
        }

        /// <summary>
        /// Reads a four-number PDF rectangle and normalises it, so the corners may come in any
        /// order. Example [100 200 50 20]: x = 50, y = 200 (the larger y), width = 50, height =
        /// 180. Fewer than four items or any non-numeric entry gives RectangleF.Empty.
        /// </summary>
        public static RectangleF GetRectangle(PdfArray rect)
        {
            float x1;
            float y1;
            float x2;
            float y2;
            if ((((rect != null) && (rect.Items != null)) && (rect.Items.Count >= 4)) && PdfData.TryGetFloat(rect.Items[0], out x1))
            {
                if (!PdfData.TryGetFloat(rect.Items[1], out y1))
                {
                    return RectangleF.Empty;
                }
                if (!PdfData.TryGetFloat(rect.Items[2], out x2))
                {
                    return RectangleF.Empty;
                }
                if (!PdfData.TryGetFloat(rect.Items[3], out y2))
                {
                    return RectangleF.Empty;
                }
                float width = Math.Abs((float)(x2 - x1));
                float height = Math.Abs((float)(y2 - y1));
                float x = Math.Min(x1, x2);
                float y = Math.Max(y1, y2);
                return new RectangleF(x, y, width, height);
            }
            return RectangleF.Empty;
        }

        /// <summary>
        /// Writes [X, Y + Height, X + Width, Y] with invariant-culture numbers: a RectangleF at
        /// (10, 20) sized 30 by 40 gives [10 60 40 20].
        /// </summary>
        internal static PdfArray ToPdfArray(RectangleF rect)
        {
            float left = rect.X;
            float top = rect.Y + rect.Height;
            float right = rect.X + rect.Width;
            float bottom = rect.Y;
            return new PdfArray { Items = {
                new PdfNumber(left.ToString(InvariantCulture)),
                new PdfNumber(top.ToString(InvariantCulture)),
                new PdfNumber(right.ToString(InvariantCulture)),
                new PdfNumber(bottom.ToString(InvariantCulture))
            } };
        }

        /// <summary>
        /// Parses with the invariant culture and default integer style, so a sign and surrounding
        /// whitespace are accepted but "1.5" fails. Any exception, including from a null text,
        /// gives false with value 0.
        /// </summary>
        internal static bool TryParseInt(string text, out int value)
        {
            bool success = false;
            value = 0;
            try
            {
                value = int.Parse(text, CultureInfo.InvariantCulture);
                success = true;
            }
            catch
            {
                value = 0;
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Parses the object's raw text; a null object gives false and 0.
        /// </summary>
        internal static bool TryGetInt(PdfData data, out int value)
        {
            value = 0;
            return ((data != null) && TryParseInt(data.RawData, out value));
        }

        /// <summary>
        /// Same pattern as TryParseInt with float.Parse under the invariant culture, so '.' is the
        /// decimal mark whatever the current culture.
        /// </summary>
        internal static bool TryParseFloat(string text, out float value)
        {
            bool success = false;
            value = 0f;
            try
            {
                value = float.Parse(text, CultureInfo.InvariantCulture);
                success = true;
            }
            catch
            {
                value = 0f;
                success = false;
            }
            return success;
        }

        internal static bool TryGetFloat(PdfData data, out float value)
        {
            value = 0f;
            return ((data != null) && TryParseFloat(data.RawData, out value));
        }

        /// <summary>
        /// Only ever shrinks: the array is replaced by a copy of its first length items when length
        /// is smaller, and left as it is otherwise or when null.
        /// </summary>
        internal static void TruncateIntArray(ref int[] values, int length)
        {
            if ((values != null) && (length < values.Length))
            {
                int[] destinationArray = new int[length];
                Array.Copy(values, destinationArray, length);
                values = destinationArray;
            }
        }

        internal static void TruncateStringArray(ref string[] values, int length)
        {
            if ((values != null) && (length < values.Length))
            {
                string[] destinationArray = new string[length];
                Array.Copy(values, destinationArray, length);
                values = destinationArray;
            }
        }

        /// <summary>
        /// Length and byte-by-byte comparison; a null on either side gives false, even when both
        /// are null.
        /// </summary>
        internal static bool BytesEqual(byte[] first, byte[] second)
        {
            if (((first == null) || (second == null)) || (first.Length != second.Length))
            {
                return false;
            }
            for (int i = 0; i < first.Length; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares only the first count bytes. Both arrays must be non-null and at least count
        /// long, otherwise false; a count of 0 with two non-null arrays gives true.
        /// </summary>
        internal static bool BytesEqualPrefix(byte[] first, byte[] second, int count)
        {
            if (((first != null) && (second != null)) && ((first.Length >= count) && (second.Length >= count)))
            {
                for (int i = 0; i < count; i++)
                {
                    if (first[i] != second[i])
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only the low 8 bits of each character, so characters up to 255 map one to one and
        /// higher ones lose their upper bits. Null or empty text gives null, not an empty array.
        /// </summary>
        internal static byte[] StringToBytes(string text)
        {
            if (IsNullOrEmpty(text))
            {
                return null;
            }
            int length = text.Length;
            byte[] buffer = new byte[length];
            for (int i = 0; i < length; i++)
            {
                buffer[i] = (byte)text[i];
            }
            return buffer;
        }

        /// <summary>
        /// ASCII encoding; characters outside 0 to 127 become '?'.
        /// </summary>
        public static byte[] à586(string s) =>
            Encoding.ASCII.GetBytes(s);

        /// <summary>
        /// Decodes the whole array as ASCII; a null array gives an empty string.
        /// </summary>
        public static string à134(byte[] bytes)
        {
            if (bytes == null)
            {
                return string.Empty;
            }
            return à134(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// ASCII decoding of count bytes from index; bytes above 127 decode to '?'. Only a null
        /// array is handled here.
        /// </summary>
        public static string à134(byte[] bytes, int index, int count)
        {
            if (bytes == null)
            {
                return string.Empty;
            }
            return Encoding.ASCII.GetString(bytes, index, count);
        }

        internal static byte[] Utf8Bytes(ref string text) =>
            utf8Encoding.GetBytes(text);

        /// <summary>
        /// Tries a strict inflate first and, if that fails, a lenient pass that keeps whatever was
        /// decoded before the error.
        /// </summary>
        internal static byte[] InflateData(byte[] data)
        {
            byte[] buffer = Inflate(data, true);
            if (buffer == null)
            {
                return Inflate(data, false);
            }
            return buffer;
        }

        internal static byte[] Inflate(byte[] data, bool strict)
        {
            MemoryStream stream = new MemoryStream(data);
            return InflateStream(stream, strict);
        }

        /// <summary>
        /// Rewinds the input to position 0 before decoding, so any earlier reads on it do not
        /// matter. In strict mode a decode error gives null; in lenient mode the bytes produced up
        /// to the error are returned.
        /// </summary>
        internal static byte[] InflateStream(Stream input, bool strict)
        {
            input.Position = 0L;
            ZInflaterInputStream stream = new ZInflaterInputStream(input);
            MemoryStream output = new MemoryStream();
            // Lenient mode reads one byte at a time, so when the decoder throws, every byte it
            // already produced is in output; a large buffer could lose the partly filled last
            // block.
            byte[] buffer = new byte[strict ? 0xffc : 1];
            try
            {
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, count);
                }
                stream.Close();
                output.Close();
                return output.ToArray();
            }
            catch
            {
                if (strict)
                {
                    return null;
                }
                return output.ToArray();
            }
            finally
            {
                output.Dispose();
            }
        }

        /// <summary>
        /// Deflates the first count bytes of data into a new in-memory writer at the document's
        /// compression level. Finish writes the remaining compressed data, and the writer is
        /// returned for the caller to use.
        /// </summary>
        internal static MemoryStreamWriter CompressBytes(byte[] data, int count)
        {
            MemoryStreamWriter output = new MemoryStreamWriter(4192L);
            ZDeflaterOutputStream outputStream = new ZDeflaterOutputStream(output, DocumentBase.CompressionLevel);
            outputStream.Write(data, 0, count);
            outputStream.Finish();
            return output;
        }

        /// <summary>
        /// Decodes each object's stream with ApplyFilters and writes all results, in list order,
        /// into one deflate stream; objects whose decoded data is null or empty add nothing.
        /// </summary>
        internal static MemoryStreamWriter CompressObjects(ref List<solroRio.PDFWriter.Element.PdfObject> objects)
        {
            byte[] buffer;
            MemoryStreamWriter output = new MemoryStreamWriter(4192L);
            ZDeflaterOutputStream outputStream = new ZDeflaterOutputStream(output, DocumentBase.CompressionLevel);
            foreach (solroRio.PDFWriter.Element.PdfObject obj in objects)
            {
                buffer = ApplyFilters(obj.StreamBytes, obj.dictionary, obj.document);
                if ((buffer != null) && (buffer.Length != 0))
                {
                    outputStream.Write(buffer, 0, buffer.Length);
                }
            }
            outputStream.Finish();
            return output;
        }

        /// <summary>
        /// Maps each byte to the character with the same code, the reverse of StringToBytes for
        /// characters up to 255. Null or empty input gives an empty string.
        /// </summary>
        internal static string BytesToLatin1String(byte[] data)
        {
            if ((data == null) || (data.Length == 0))
            {
                return string.Empty;
            }
            char[] chArray = new char[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                chArray[i] = (char)(data[i] & 0xff);
            }
            return new string(chArray);
        }

        /// <summary>
        /// Turns pairs of hex digits into bytes, skipping PDF whitespace and stopping at '&gt;'. An
        /// odd count pads the last low nibble with 0, so "4A6&gt;" gives 0x4A, 0x60. Any other
        /// character throws ArgumentException.
        /// </summary>
        internal static byte[] DecodeAsciiHex(byte[] data)
        {
            MemoryStream stream = new MemoryStream();
            bool highNibble = true;
            int high = 0;
            int length = data.Length;
            for (int i = 0; i < length; i++)
            {
                int ch = data[i] & 0xff;
                if (ch == 0x3e)
                {
                    break;
                }
                if (!IsPdfWhitespace(ch))
                {
                    int value = GetHexValue(ch);
                    if (value == -1)
                    {
                        throw new ArgumentException("Invalid data in Ascii-Hex stream");
                    }
                    // highNibble flips after each digit: the first of a pair is held in high and
                    // the second completes the byte.
                    if (highNibble)
                    {
                        high = value;
                    }
                    else
                    {
                        stream.WriteByte((byte)((high << 4) + value));
                    }
                    highNibble = !highNibble;
                }
            }
            if (!highNibble)
            {
                stream.WriteByte((byte)(high << 4));
            }
            return stream.ToArray();
        }

        /// <summary>
        /// Decodes base-85 text: '~' ends the data, whitespace is skipped, and every five digits
        /// from '!' to 'u' become four bytes, big-endian. For example "!!!!\"" has digits 0,0,0,0,1
        /// and gives 00 00 00 01.
        /// </summary>
        internal static byte[] DecodeAscii85(byte[] data)
        {
            MemoryStream stream = new MemoryStream();
            int state = 0;
            int[] digits = new int[5];
            int length = data.Length;
            for (int i = 0; i < length; i++)
            {
                int ch = data[i] & 0xff;
                if (ch == 0x7e)
                {
                    break;
                }
                if (!IsPdfWhitespace(ch))
                {
                    // 'z' stands for four zero bytes, but only between groups; a 'z' inside a
                    // group falls to the range test below and throws.
                    if ((ch == 0x7a) && (state == 0))
                    {
                        stream.WriteByte(0);
                        stream.WriteByte(0);
                        stream.WriteByte(0);
                        stream.WriteByte(0);
                        continue;
                    }
                    if ((ch < 0x21) || (ch > 0x75))
                    {
                        throw new ArgumentException("Invalid data in Ascii-85 stream");
                    }
                    // Digit value is the character code minus 33, so '!' is 0 and 'u' is 84.
                    digits[state] = ch - 0x21;
                    state++;
                    if (state == 5)
                    {
                        state = 0;
                        int value = 0;
                        for (int j = 0; j < 5; j++)
                        {
                            value = (value * 0x55) + digits[j];
                        }
                        stream.WriteByte((byte)(value >> 0x18));
                        stream.WriteByte((byte)(value >> 0x10));
                        stream.WriteByte((byte)(value >> 8));
                        stream.WriteByte((byte)value);
                    }
                }
            }
            // A final partial group of n digits, for n from 2 to 4, yields n - 1 bytes taken from
            // the top of the assembled value; a single leftover digit yields nothing.
            int rest = 0;
            if (state == 2)
            {
                rest = ((((digits[0] * 0x55) * 0x55) * 0x55) * 0x55) + (((digits[1] * 0x55) * 0x55) * 0x55) + 614125 + 7225 + 85;
                stream.WriteByte((byte)(rest >> 0x18));
                return stream.ToArray();
            }
            if (state == 3)
            {
                rest = ((((((digits[0] * 0x55) * 0x55) * 0x55) * 0x55) + (((digits[1] * 0x55) * 0x55) * 0x55)) + ((digits[2] * 0x55) * 0x55)) + 7225 + 85;
                stream.WriteByte((byte)(rest >> 0x18));
                stream.WriteByte((byte)(rest >> 0x10));
                return stream.ToArray();
            }
            if (state == 4)
            {
                rest = ((((((digits[0] * 0x55) * 0x55) * 0x55) * 0x55) + (((digits[1] * 0x55) * 0x55) * 0x55)) + (((digits[2] * 0x55) * 0x55) + (digits[3] * 0x55)) + 0x55);
                stream.WriteByte((byte)(rest >> 0x18));
                stream.WriteByte((byte)(rest >> 0x10));
                stream.WriteByte((byte)(rest >> 8));
            }
            return stream.ToArray();
        }

        /// <summary>
        /// The decoding itself is done by LzwDecoder; this collects its output into a byte array.
        /// </summary>
        internal static byte[] DecodeLzw(byte[] data)
        {
            MemoryStream stream = new MemoryStream();
            new LzwDecoder().Decode(data, stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Reverses PNG-style row prediction. Each row starts with one filter-type byte followed by
        /// rowLength data bytes, and each decoded row becomes the reference row for the next.
        /// </summary>
        internal static byte[] ApplyPredictor(byte[] data, PdfDictionary decodeParms)
        {
            int predictor;
            int colors;
            int bitsPerComponent;
            int columns;
            int offset;
            int count;
            if (decodeParms == null)
            {
                return data;
            }
            // A missing Predictor or any value below 10 returns the data unchanged, so only
            // PNG-style predictors are undone here.
            if (!PdfData.TryGetInt(decodeParms["Predictor"], out predictor) || (predictor < 10))
            {
                return data;
            }
            // Missing Colors, Columns or BitsPerComponent entries default to 1, 1 and 8.
            if (!PdfData.TryGetInt(decodeParms["Colors"], out colors))
            {
                colors = 1;
            }
            if (!PdfData.TryGetInt(decodeParms["Columns"], out columns))
            {
                columns = 1;
            }
            if (!PdfData.TryGetInt(decodeParms["BitsPerComponent"], out bitsPerComponent))
            {
                bitsPerComponent = 8;
            }
            MemoryStream input = new MemoryStream(data);
            MemoryStream output = new MemoryStream(data.Length);
            // Worked example: Colors 3 and BitsPerComponent 8 give (3 * 8 + 7) / 8 = 3 bytes per
            // pixel, so Columns 100 gives a 300-byte row; 16 bits give 6 bytes, 4 bits 2 bytes.
            int bytesPerPixel = (colors * bitsPerComponent + 7) / 8;
            // Bytes of data per row, rounded up, not counting the filter-type byte read
            // separately; 100 columns of 1-bit gray give (100 + 7) / 8 = 13.
            int rowLength = (columns * colors * bitsPerComponent + 7) / 8;
            byte[] row = new byte[rowLength];
            byte[] previousRow = new byte[rowLength];
            bool done = false;
            int filter = predictor;
            while (!done && (input.Position < input.Length))
            {
                try
                {
                    if (predictor >= 10)
                    {
                        filter = input.ReadByte();
                        if (filter == -1)
                        {
                            done = true;
                            break;
                        }
                        // Adds 10 to the PNG filter type (0 None, 1 Sub, 2 Up, 3 Average, 4 Paeth)
                        // so it matches the case labels; 10 has no case, so such a row is copied
                        // unchanged.
                        filter += 10;
                    }
                    offset = 0;
                    count = 0;
                    // Keeps reading until the row is full, because a single Read may return fewer
                    // bytes than asked for.
                    while ((offset < rowLength) && ((count = input.Read(row, offset, rowLength - offset)) > 0))
                    {
                        offset += count;
                    }
                }
                catch
                {
                    done = true;
                    break;
                }
                switch (filter)
                {
                    case 2:
                        if (bitsPerComponent != 8)
                        {
                            throw new IOException("TIFF-Predictor with " + bitsPerComponent.ToString() + " bits per component not supported");
                        }
                        for (int i = 0; i < rowLength; i++)
                        {
                            int current = row[i] & 0xff;
                            int left = ((i - bytesPerPixel) >= 0) ? (row[i - bytesPerPixel] & 0xff) : 0;
                            row[i] = (byte)(current + left);
                        }
                        break;

                    // Sub: each byte adds the decoded byte one pixel to its left. With 3 bytes per
                    // pixel, [10 20 30 5 5 5] becomes [10 20 30 15 25 35]; the sum wraps within a
                    // byte.
                    case 11:
                        for (int i = 0; i < rowLength; i++)
                        {
                            int current = row[i];
                            int left = ((i - bytesPerPixel) >= 0) ? row[i - bytesPerPixel] : 0;
                            row[i] = (byte)(current + left);
                        }
                        break;

                    // Up: each byte adds the byte above it. previousRow starts as zeros, so the
                    // first row comes through unchanged.
                    case 12:
                        for (int i = 0; i < rowLength; i++)
                        {
                            int current = row[i] & 0xff;
                            int up = previousRow[i] & 0xff;
                            row[i] = (byte)((current + up) & 0xff);
                        }
                        break;

                    // Average: adds the floor of the mean of left and above, e.g. left 10 and
                    // above 21 add 15.
                    case 13:
                        for (int i = 0; i < rowLength; i++)
                        {
                            int current = row[i] & 0xff;
                            int left = ((i - bytesPerPixel) >= 0) ? (row[i - bytesPerPixel] & 0xff) : 0;
                            int up = previousRow[i] & 0xff;
                            row[i] = (byte)((current + ((int)Math.Floor((double)((left + up) / 2f)))) & 0xff);
                        }
                        break;

                    // Paeth: predicts left + above - upper-left and adds whichever neighbour is
                    // closest, with ties going to left, then above. Example: left 50, above 60,
                    // upper-left 40 give estimate 70 and distances 20, 10 and 30, so above is
                    // added.
                    case 14:
                        for (int i = 0; i < rowLength; i++)
                        {
                            int current = row[i] & 0xff;
                            int left = ((i - bytesPerPixel) >= 0) ? (row[i - bytesPerPixel] & 0xff) : 0;
                            int up = previousRow[i] & 0xff;
                            int upLeft = ((i - bytesPerPixel) >= 0) ? (previousRow[i - bytesPerPixel] & 0xff) : 0;
                            int estimate = (left + up) - upLeft;
                            int distanceLeft = Math.Abs((int)(estimate - left));
                            int distanceUp = Math.Abs((int)(estimate - up));
                            int distanceUpLeft = Math.Abs((int)(estimate - upLeft));
                            if ((distanceLeft <= distanceUp) && (distanceLeft <= distanceUpLeft))
                            {
                                row[i] = (byte)((current + left) & 0xff);
                            }
                            else if (distanceUp <= distanceUpLeft)
                            {
                                row[i] = (byte)((current + up) & 0xff);
                            }
                            else
                            {
                                row[i] = (byte)((current + upLeft) & 0xff);
                            }
                        }
                        break;
                }
                // Clone is needed because row is filled again for the next row; keeping a
                // reference would make Up, Average and Paeth read bytes of the row being decoded.
                previousRow = (byte[])row.Clone();
                output.Write(row, 0, row.Length);
            }
            return output.ToArray();
        }

        /// <summary>
        /// Decodes a stream's data through every filter named in its dictionary, in the order
        /// listed. Without a Filter entry the same data array is returned as is.
        /// </summary>
        internal static byte[] ApplyFilters(byte[] data, PdfDictionary dictionary, DocumentBase document)
        {
            byte[] buffer = null;
            PdfData filter = dictionary["Filter"];
            if (filter == null)
            {
                return data;
            }
            // A single name becomes a one-item list; in an array, any entry that is not a name is
            // skipped.
            PdfNameList list = new PdfNameList();
            if (filter.DataType == PdfDataType.Name)
            {
                list.Add((PdfName)filter);
            }
            else if (filter.DataType == PdfDataType.Array)
            {
                List<PdfData> items = ((PdfArray)filter).Items;
                for (int i = 0; i < items.Count; i++)
                {
                    filter = items[i];
                    if (filter.DataType == PdfDataType.Name)
                    {
                        list.Add((PdfName)filter);
                    }
                }
            }
            // DecodeParms given as an indirect reference is loaded from the document and replaced
            // by the object's data, or by its dictionary when it has no data.
            PdfData decodeParms = dictionary["DecodeParms"];
            if ((decodeParms != null) && (decodeParms.DataType == PdfDataType.ObjRef))
            {
                solroRio.PDFWriter.Element.PdfObject parmsObject = XRefReader.LoadObject(((PdfObjectReference)decodeParms).ObjectNumber(), document);
                if (parmsObject != null)
                {
                    decodeParms = (parmsObject.Data != null) ? parmsObject.Data : parmsObject.dictionary;
                }
            }
            // Each filter decodes what the one before it gave; an unrecognised filter passes it on.
            for (int j = 0; j < list.Count; j++)
            {
                // buffer stays null until a recognised filter has run, so the first filter reads
                // the original data and later ones read the previous output.
                data = buffer ?? data;
                string rawData = list[j].RawData;
                if (StringEquals(rawData, "FlateDecode", false) || StringEquals(rawData, "Fl", false))
                {
                    buffer = InflateData(data);
                    if (decodeParms != null)
                    {
                        // Parameters are looked up by the filter's position j, so in an array of
                        // DecodeParms each filter gets its own entry.
                        PdfDictionary parms = GetDecodeParms(decodeParms, j);
                        if (parms != null)
                        {
                            buffer = ApplyPredictor(buffer, parms);
                        }
                    }
                }
                else if (StringEquals(rawData, "ASCIIHexDecode", false) || StringEquals(rawData, "AHx", false))
                {
                    buffer = DecodeAsciiHex(data);
                }
                else if (StringEquals(rawData, "ASCII85Decode", false) || StringEquals(rawData, "A85", false))
                {
                    buffer = DecodeAscii85(data);
                }
                else if (StringEquals(rawData, "LZWDecode", false))
                {
                    buffer = DecodeLzw(data);
                    if (decodeParms != null)
                    {
                        PdfDictionary parms = GetDecodeParms(decodeParms, j);
                        if (parms != null)
                        {
                            buffer = ApplyPredictor(buffer, parms);
                        }
                    }
                }
            }
            // Holds the output of the last recognised filter in the chain.
            return buffer;
        }

        /// <summary>
        /// An array gives the dictionary at the filter's index, or null when the index is past the
        /// end or that entry is not a dictionary; a single dictionary is used for every filter; any
        /// other type gives null.
        /// </summary>
        private static PdfDictionary GetDecodeParms(PdfData decodeParms, int index)
        {
            PdfDictionary dictionary = null;
            if (decodeParms.DataType == PdfDataType.Array)
            {
                PdfArray array = (PdfArray)decodeParms;
                if (index < array.Items.Count)
                {
                    PdfData data = array.Items[index];
                    if ((data != null) && (data.DataType == PdfDataType.Dictionary))
                    {
                        dictionary = (PdfDictionary)data;
                    }
                    return dictionary;
                }
                return dictionary;
            }
            if (decodeParms.DataType == PdfDataType.Dictionary)
            {
                dictionary = (PdfDictionary)decodeParms;
            }
            return dictionary;
        }

        /// <summary>
        /// Returns a direct dictionary as it is, or loads a referenced object and returns its
        /// dictionary, passing the loaded object back in resolved. Null input, other types or a
        /// failed load give null.
        /// </summary>
        internal static PdfDictionary ResolveDictionary(PdfData data, DocumentBase document, out solroRio.PDFWriter.Element.PdfObject resolved)
        {
            resolved = null;
            PdfDictionary dictionary = null;
            if (data != null)
            {
                if (data.DataType == PdfDataType.Dictionary)
                {
                    return (PdfDictionary)data;
                }
                if (data.DataType == PdfDataType.ObjRef)
                {
                    PdfObjectReference reference = (PdfObjectReference)data;
                    // The object number must fall inside the cross-reference table before anything
                    // is loaded; numbers past its end give null without a load attempt.
                    if (reference.ObjectNumber() < document.xrefTable.Count)
                    {
                        resolved = XRefReader.LoadObject(reference.ObjectNumber(), document);
                        if ((resolved != null) && (resolved.dictionary != null))
                        {
                            dictionary = resolved.dictionary;
                        }
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Same resolution as ResolveDictionary, but for an array, which must be the loaded
        /// object's data rather than its dictionary.
        /// </summary>
        internal static PdfArray ResolveArray(PdfData data, DocumentBase document, out solroRio.PDFWriter.Element.PdfObject resolved)
        {
            resolved = null;
            PdfArray array = null;
            if (data != null)
            {
                if (data.DataType == PdfDataType.Array)
                {
                    return (PdfArray)data;
                }
                if (data.DataType == PdfDataType.ObjRef)
                {
                    PdfObjectReference reference = (PdfObjectReference)data;
                    if (reference.ObjectNumber() < document.xrefTable.Count)
                    {
                        resolved = XRefReader.LoadObject(reference.ObjectNumber(), document);
                        if (((resolved != null) && (resolved.Data != null)) && (resolved.Data.DataType == PdfDataType.Array))
                        {
                            array = (PdfArray)resolved.Data;
                        }
                    }
                }
            }
            return array;
        }

        /// <summary>
        /// The current UTC time as file-time ticks (100-nanosecond units) followed by '_'; two
        /// calls within the same tick give the same text.
        /// </summary>
        internal static string UniqueFileStamp() =>
            (DateTime.UtcNow.ToFileTimeUtc().ToString(InvariantCulture) + "_");

        /// <summary>
        /// Builds "key|ticks|", e.g. "abc|&lt;ticks&gt;|"; a null or empty key gives
        /// "|&lt;ticks&gt;|".
        /// </summary>
        internal static string TimestampedKey(string key) =>
            string.Format("{0}|{1}|", (object)(IsNullOrEmpty(key) ? string.Empty : key), (object)DateTime.UtcNow.ToFileTimeUtc());

        internal static string EscapeXml(string text)
        {
            if ((text != null) && (text.Length > 0))
            {
                // '&' must be replaced first. Otherwise the '&' in entities added by later
                // replacements would be escaped again, turning "&lt;" into "&amp;lt;". Example:
                // "a<b" becomes "a&lt;b". Null and empty input are returned as is.
                text = text.Replace("&", "&amp;");
                text = text.Replace("<", "&lt;");
                text = text.Replace(">", "&gt;");
                text = text.Replace("\"", "&quot;");
                text = text.Replace("'", "&apos;");
            }
            return text;
        }

        /// <summary>
        /// Returns a new array holding the same bytes, so changes to the copy leave the source
        /// alone; null gives null.
        /// </summary>
        internal static byte[] CloneBytes(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            byte[] destinationArray = new byte[data.Length];
            Array.Copy(data, destinationArray, data.Length);
            return destinationArray;
        }

        /// <summary>
        /// Exact, case-sensitive names; null or any other name falls back to RelativeColorimetric.
        /// </summary>
        internal static RenderingIntents ParseRenderingIntent(string name)
        {
            switch (name)
            {
                case "AbsoluteColorimetric":
                    return RenderingIntents.AbsoluteColorimetric;

                case "RelativeColorimetric":
                    return RenderingIntents.RelativeColorimetric;

                case "Saturation":
                    return RenderingIntents.Saturation;

                case "Perceptual":
                    return RenderingIntents.Perceptual;
            }
            return RenderingIntents.RelativeColorimetric;
        }

        /// <summary>
        /// 0, 1 and 2 map to Butt, Round and ProjectedSquare; any other value falls back to Butt.
        /// </summary>
        internal static LineCap ToLineCap(int value)
        {
            switch (value)
            {
                case 0:
                    return LineCap.Butt;

                case 1:
                    return LineCap.Round;

                case 2:
                    return LineCap.ProjectedSquare;
            }
            return LineCap.Butt;
        }

        /// <summary>
        /// 0, 1 and 2 map to Miter, Round and Bevel; any other value falls back to Miter.
        /// </summary>
        internal static LineJoin ToLineJoin(int value)
        {
            switch (value)
            {
                case 0:
                    return LineJoin.Miter;

                case 1:
                    return LineJoin.Round;

                case 2:
                    return LineJoin.Bevel;
            }
            return LineJoin.Miter;
        }

        /// <summary>
        /// Case-sensitive match on the blend mode name; null or any unlisted name gives Normal.
        /// </summary>
        internal static BlendModes ParseBlendMode(string name)
        {
            switch (name)
            {
                case "Normal":
                    return BlendModes.Normal;

                case "Compatible":
                    return BlendModes.Compatible;

                case "Multiply":
                    return BlendModes.Multiply;

                case "Screen":
                    return BlendModes.Screen;

                case "Overlay":
                    return BlendModes.Overlay;

                case "Darken":
                    return BlendModes.Darken;

                case "Lighten":
                    return BlendModes.Lighten;

                case "ColorDodge":
                    return BlendModes.ColorDodge;

                case "ColorBurn":
                    return BlendModes.ColorBurn;

                case "HardLight":
                    return BlendModes.HardLight;

                case "SoftLight":
                    return BlendModes.SoftLight;

                case "Difference":
                    return BlendModes.Difference;

                case "Exclusion":
                    return BlendModes.Exclusion;
            }
            return BlendModes.Normal;
        }

        /// <summary>
        /// Reads a dash pattern of the form [ [dash values] phase ]. Anything not an array, with
        /// fewer than two items, or whose phase is not an integer gives null.
        /// </summary>
        internal static solroRio.PDFWriter.Graphics.LineDashStyle ParseDashStyle(PdfData data)
        {
            PdfData item;
            if ((data == null) || (data.DataType != PdfDataType.Array))
            {
                return null;
            }
            PdfArray array = (PdfArray)data;
            if (array.Items.Count < 2)
            {
                return null;
            }
            int phase = 0;
            int[] dashArray = null;
            // The phase must parse as an integer; "3.5" fails here and the whole style is
            // rejected.
            if (!TryGetInt(array.Items[1], out phase))
            {
                return null;
            }
            PdfData dashData = array.Items[0];
            if ((dashData != null) && (dashData.DataType == PdfDataType.Array))
            {
                List<PdfData> items = ((PdfArray)dashData).Items;
                List<int> values = new List<int>();
                for (int i = 0; i < items.Count; i++)
                {
                    item = items[i];
                    // Dash entries that are not numbers, or do not parse as integers, are dropped
                    // without error.
                    if ((item != null) && (item.DataType == PdfDataType.Number))
                    {
                        int value = 0;
                        if (TryGetInt(item, out value))
                        {
                            values.Add(value);
                        }
                    }
                }
                // An empty or missing dash list leaves dashArray null, which the style receives as
                // is.
                if (values.Count > 0)
                {
                    dashArray = values.ToArray();
                }
            }
            return new solroRio.PDFWriter.Graphics.LineDashStyle(dashArray, phase);
        }

        /// <summary>
        /// result gets [ [dash values] phase ]; the dash array is empty when DashArray is null or
        /// empty. A null style returns false with result still an empty array.
        /// </summary>
        internal static bool ToPdfDashArray(solroRio.PDFWriter.Graphics.LineDashStyle style, out PdfArray result)
        {
            result = new PdfArray();
            if (style == null)
            {
                return false;
            }
            PdfArray array = new PdfArray();
            int[] dashArray = style.DashArray;
            if ((dashArray != null) && (dashArray.Length != 0))
            {
                for (int i = 0; i < dashArray.Length; i++)
                {
                    array.Add(new PdfNumber(dashArray[i]));
                }
            }
            result.Add(array);
            result.Add(new PdfNumber(style.Phase));
            return true;
        }

        /// <summary>
        /// Returns the part after the last '\\', '/' or ':': "C:\\dir\\file.pdf" gives "file.pdf"
        /// and "C:file" gives "file". A path with no separator, null, or one holding any
        /// invalidPathChars entry is returned unchanged.
        /// </summary>
        internal static string GetFileNameOnly(string path)
        {
            if ((path == null) || (path.IndexOfAny(invalidPathChars) >= 0))
            {
                return path;
            }
            int length = path.Length;
            int index = length;
            while (--index >= 0)
            {
                char ch = path[index];
                if (((ch == '\\') || (ch == '/')) || (ch == ':'))
                {
                    return path.Substring(index + 1, (length - index) - 1);
                }
            }
            return path;
        }

        /// <summary>
        /// Unlike GetExtension, the result keeps the dot, so "docs/Report.PDF" gives ".PDF", in the
        /// form GetMimeType looks up. A trailing dot or no dot before a separator gives an empty
        /// string; a null path or one with invalid characters is returned unchanged.
        /// </summary>
        internal static string GetSafeExtension(string path)
        {
            if ((path == null) || (path.IndexOfAny(invalidPathChars) >= 0))
            {
                return path;
            }
            int length = path.Length;
            int index = length;
            while (--index >= 0)
            {
                char ch = path[index];
                if (ch == '.')
                {
                    if (index != (length - 1))
                    {
                        return path.Substring(index, length - index);
                    }
                    return string.Empty;
                }
                if (((ch == '\\') || (ch == '/')) || (ch == ':'))
                {
                    break;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks up an extension that includes its leading dot, comparing case-sensitively, so
        /// ".PNG" does not match ".png". Unknown extensions give "text/plain"; a null extension
        /// makes ContainsKey throw ArgumentNullException.
        /// </summary>
        internal static string GetMimeType(string extension)
        {
            string str = "text/plain";
            // The table is built on the first call and reused afterwards.
            if (mimeTypes == null)
            {
                mimeTypes = new Dictionary<string, string>();
                mimeTypes.Add(".au", "audio/basic");
                mimeTypes.Add(".avi", "video/msvideo, video/avi, video/x-msvideo");
                mimeTypes.Add(".bmp", "image/bmp");
                mimeTypes.Add(".bz2", "application/x-bzip2");
                mimeTypes.Add(".css", "text/css");
                mimeTypes.Add(".dtd", "application/xml-dtd");
                mimeTypes.Add(".doc", "application/msword");
                mimeTypes.Add(".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                mimeTypes.Add(".dotx", "application/vnd.openxmlformats-officedocument.wordprocessingml.template");
                mimeTypes.Add(".es", "application/ecmascript");
                mimeTypes.Add(".exe", "application/octet-stream");
                mimeTypes.Add(".gif", "image/gif");
                mimeTypes.Add(".gz", "application/x-gzip");
                mimeTypes.Add(".hqx", "application/mac-binhex40");
                mimeTypes.Add(".html", "text/html");
                mimeTypes.Add(".jar", "application/java-archive");
                mimeTypes.Add(".jpg", "image/jpeg");
                mimeTypes.Add(".js", "application/x-javascript");
                mimeTypes.Add(".midi", "audio/x-midi");
                mimeTypes.Add(".mp3", "audio/mpeg");
                mimeTypes.Add(".mpeg", "video/mpeg");
                mimeTypes.Add(".ogg", "audio/vorbis, application/ogg");
                mimeTypes.Add(".pdf", "application/pdf");
                mimeTypes.Add(".pl", "application/x-perl");
                mimeTypes.Add(".png", "image/png");
                mimeTypes.Add(".potx", "application/vnd.openxmlformats-officedocument.presentationml.template");
                mimeTypes.Add(".ppsx", "application/vnd.openxmlformats-officedocument.presentationml.slideshow");
                mimeTypes.Add(".ppt", "application/vnd.ms-powerpoint");
                mimeTypes.Add(".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation");
                mimeTypes.Add(".ps", "application/postscript");
                mimeTypes.Add(".qt", "video/quicktime");
                mimeTypes.Add(".ra", "audio/x-pn-realaudio, audio/vnd.rn-realaudio");
                mimeTypes.Add(".ram", "audio/x-pn-realaudio, audio/vnd.rn-realaudio");
                mimeTypes.Add(".rdf", "application/rdf, application/rdf+xml");
                mimeTypes.Add(".rtf", "application/rtf");
                mimeTypes.Add(".sgml", "text/sgml");
                mimeTypes.Add(".sit", "application/x-stuffit");
                mimeTypes.Add(".sldx", "application/vnd.openxmlformats-officedocument.presentationml.slide");
                mimeTypes.Add(".svg", "image/svg+xml");
                mimeTypes.Add(".swf", "application/x-shockwave-flash");
                mimeTypes.Add(".tar.gz", "application/x-tar");
                mimeTypes.Add(".tgz", "application/x-tar");
                mimeTypes.Add(".tiff", "image/tiff");
                mimeTypes.Add(".tsv", "text/tab-separated-values");
                mimeTypes.Add(".txt", "text/plain");
                mimeTypes.Add(".wav", "audio/wav, audio/x-wav");
                mimeTypes.Add(".xlam", "application/vnd.ms-excel.addin.macroEnabled.12");
                mimeTypes.Add(".xls", "application/vnd.ms-excel");
                mimeTypes.Add(".xlsb", "application/vnd.ms-excel.sheet.binary.macroEnabled.12");
                mimeTypes.Add(".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                mimeTypes.Add(".xltx", "application/vnd.openxmlformats-officedocument.spreadsheetml.template");
                mimeTypes.Add(".xml", "application/xml");
                mimeTypes.Add(".zip", "application/zip, application/x-compressed-zip");
            }
            if (mimeTypes.ContainsKey(extension))
            {
                str = mimeTypes[extension];
            }
            return str;
        }

        internal static CultureInfo InvariantCulture =>
            CultureInfo.InvariantCulture;

        /// <summary>
        /// Returns count spaces followed by one carriage return, so 3 gives 20 20 20 0D, four bytes
        /// in all.
        /// </summary>
        internal static byte[] CreateSpacePadding(int count)
        {
            byte space = 0x20;
            byte[] buffer = new byte[count + 1];
            for (int i = 0; i < count; i++)
            {
                buffer[i] = space;
            }
            buffer[count] = 13;
            return buffer;
        }

        /// <summary>
        /// Passes straight to string.Join, which calls ToString on each value and treats null
        /// values as empty strings.
        /// </summary>
        public static string Join(string separator, params object[] values) =>
            string.Join(separator, values);
    }
}
