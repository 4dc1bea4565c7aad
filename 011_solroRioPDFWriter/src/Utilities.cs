/*
 * Holds the static helpers shared by the PDF reader and writer: character tests for tokenizing,
 * hex and byte/string conversions, stream filters (Flate, ASCIIHex, ASCII85, LZW) with PNG-style
 * predictors, resolving indirect dictionaries and arrays, annotation reply trees, style parsing,
 * path and MIME helpers, and two checks that choose between PDFVersion values. DecodeStreamFilters
 * is the main pipeline: it reads Filter and DecodeParms, runs each filter on the previous one's
 * output, and passes Flate and LZW output through ApplyPredictor. BuildAnnotGroups and
 * AddToChildGroup share a sorted entry list and a skip dictionary. Static state consists of lookup
 * tables, a scratch buffer, a UTF-8 encoder and a MIME table built on first use.
 */
using System;
using System.IO;
using System.Drawing;
using System.Net;
using System.Security.Cryptography;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

using solroRio.PDFWriter.Graphics;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    internal class Utilities
    {
        #region Class member variables

        internal static char[] ReverseMarkerChars = { 'R' };
        internal static char[] SpaceChars = { ' ' };

        // Hex Table Array
        internal static char[] HexDigits = new char [] {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9',  'A', 'B', 'C','D', 'E', 'F'};
        // Invalid Path Chars
        static readonly char[] InvalidPathChars = new char [] {
                '\"', '<', '>', '|', 
            '\0', (char)1, (char)2, (char)3, (char)4, (char)5, (char)6, (char)7, (char)8, (char)9, 
            (char)10, (char)11, (char)12, (char)13, (char)14, (char)15, (char)16, (char)17, (char)18, 
            (char)19, (char)20, (char)21, (char)22, (char)23, (char)24, (char)25, (char)26, (char)27, 
            (char)28, (char)29, (char)30, (char)31
        };

        // Static MirroredChars array
        internal static int[] BidiMirrorFrom = new int[]{
            40, 41, 60, 62, 91, 93, 123, 125, 171, 187, 
            3898, 3899, 3900, 3901, 5787, 5788, 8249, 8250, 8261, 8262, 
            8317, 8318, 8333, 8334, 8712, 8713, 8714, 8715, 8716, 8717, 
            8725, 8764, 8765, 8771, 8786, 8787, 8788, 8789, 8804, 8805, 
            8806, 8807, 8808, 8809, 8810, 8811, 8814, 8815, 8816, 8817, 
            8818, 8819, 8820, 8821, 8822, 8823, 8824, 8825, 8826, 8827, 
            8828, 8829, 8830, 8831, 8832, 8833, 8834, 8835, 8836, 8837, 
            8838, 8839, 8840, 8841, 8842, 8843, 8847, 8848, 8849, 8850, 
            8856, 8866, 8867, 8870, 8872, 8873, 8875, 8880, 8881, 8882, 
            8883, 8884, 8885, 8886, 8887, 8905, 8906, 8907, 8908, 8909, 
            8912, 8913, 8918, 8919, 8920, 8921, 8922, 8923, 8924, 8925, 
            8926, 8927, 8928, 8929, 8930, 8931, 8932, 8933, 8934, 8935, 
            8936, 8937, 8938, 8939, 8940, 8941, 8944, 8945, 8946, 8947, 
            8948, 8950, 8951, 8954, 8955, 8956, 8957, 8958, 8968, 8969, 
            8970, 8971, 9001, 9002, 10088, 10089, 10090, 10091, 10092, 10093, 10094, 10095, 
            10096, 10097, 10098, 10099, 10100, 10101, 10179, 10180, 10181, 10182, 10184, 10185, 
            10187, 10189, 10197, 10198, 10205, 10206, 10210, 10211, 10212, 10213, 10214, 10215, 
            10216, 10217, 10218, 10219, 10220, 10221, 10222, 10223, 10627, 10628, 10629, 10630, 
            10631, 10632, 10633, 10634, 10635, 10636, 10637, 10638, 10639, 10640, 10641, 10642, 
            10643, 10644, 10645, 10646, 10647, 10648, 10680, 10688, 10689, 10692, 10693, 10703, 
            10704, 10705, 10706, 10708, 10709, 10712, 10713, 10714, 10715, 10741, 10744, 10745, 
            10748, 10749, 10795, 10796, 10797, 10798, 10804, 10805, 10812, 10813, 10852, 10853, 
            10873, 10874, 10877, 10878, 10879, 10880, 10881, 10882, 10883, 10884, 10891, 10892, 
            10897, 10898, 10899, 10900, 10901, 10902, 10903, 10904, 10905, 10906, 10907, 10908, 
            10913, 10914, 10918, 10919, 10920, 10921, 10922, 10923, 10924, 10925, 10927, 10928, 
            10931, 10932, 10939, 10940, 10941, 10942, 10943, 10944, 10945, 10946, 10947, 10948, 
            10949, 10950, 10957, 10958, 10959, 10960, 10961, 10962, 10963, 10964, 10965, 10966, 
            10974, 10979, 10980, 10981, 10988, 10989, 10999, 11000, 11001, 11002, 11778, 11779, 
            11780, 11781, 11785, 11786, 11788, 11789, 11804, 11805, 11808, 11809, 11810, 11811, 
            11812, 11813, 11814, 11815, 11816, 11817, 12296, 12297, 12298, 12299, 12300, 12301, 
            12302, 12303, 12304, 12305, 12308, 12309, 12310, 12311, 12312, 12313, 12314, 12315, 
            65113, 65114, 65115, 65116, 65117, 65118, 65124, 65125, 65288, 65289, 65308, 65310, 
            65339, 65341, 65371, 65373, 65375, 65376, 65378, 65379
        };
        // Static MirroredCharsForTags array
        internal static int[] BidiMirrorTo = new int[]{
            41, 40, 62, 60, 93, 91, 125, 123, 187, 171, 
            3899, 3898, 3901, 3900, 5788, 5787, 8250, 8249, 8262, 8261, 
            8318, 8317, 8334, 8333, 8715, 8716, 8717, 8712, 8713, 8714, 
            10741, 8765, 8764, 8909, 8787, 8786, 8789, 8788, 8805, 8804, 
            8807, 8806, 8809, 8808, 8811, 8810, 8815, 8814, 8817, 8816, 
            8819, 8818, 8821, 8820, 8823, 8822, 8825, 8824, 8827, 8826, 
            8829, 8828, 8831, 8830, 8833, 8832, 8835, 8834, 8837, 8836, 
            8839, 8838, 8841, 8840, 8843, 8842, 8848, 8847, 8850, 8849, 
            10680, 8867, 8866, 10974, 10980, 10979, 10981, 8881, 8880, 8883, 
            8882, 8885, 8884, 8887, 8886, 8906, 8905, 8908, 8907, 8771, 
            8913, 8912, 8919, 8918, 8921, 8920, 8923, 8922, 8925, 8924, 
            8927, 8926, 8929, 8928, 8931, 8930, 8933, 8932, 8935, 8934, 
            8937, 8936, 8939, 8938, 8941, 8940, 8945, 8944, 8954, 8955, 
            8956, 8957, 8958, 8946, 8947, 8948, 8950, 8951, 8969, 8968, 
            8971, 8970, 9002, 9001, 10089, 10088, 10091, 10090, 10093, 10092, 
            10095, 10094, 10097, 10096, 10099, 10098, 10101, 10100, 10180, 10179, 
            10182, 10181, 10185, 10184, 10189, 10187, 10198, 10197, 10206, 10205, 
            10211, 10210, 10213, 10212, 10215, 10214, 10217, 10216, 10219, 10218, 
            10221, 10220, 10223, 10222, 10628, 10627, 10630, 10629, 10632, 10631, 
            10634, 10633, 10636, 10635, 10640, 10639, 10638, 10637, 10642, 10641, 
            10644, 10643, 10646, 10645, 10648, 10647, 8856, 10689, 10688, 10693, 
            10692, 10704, 10703, 10706, 10705, 10709, 10708, 10713, 10712, 10715, 
            10714, 8725, 10745, 10744, 10749, 10748, 10796, 10795, 10798, 10797, 
            10805, 10804, 10813, 10812, 10853, 10852, 10874, 10873, 10878, 10877, 
            10880, 10879, 10882, 10881, 10884, 10883, 10892, 10891, 10898, 10897, 
            10900, 10899, 10902, 10901, 10904, 10903, 10906, 10905, 10908, 10907, 
            10914, 10913, 10919, 10918, 10921, 10920, 10923, 10922, 10925, 10924, 
            10928, 10927, 10932, 10931, 10940, 10939, 10942, 10941, 10944, 10943, 
            10946, 10945, 10948, 10947, 10950, 10949, 10958, 10957, 10960, 10959, 
            10962, 10961, 10964, 10963, 10966, 10965, 8870, 8873, 8872, 8875, 
            10989, 10988, 11000, 10999, 11002, 11001, 11779, 11778, 11781, 11780, 
            11786, 11785, 11789, 11788, 11805, 11804, 11809, 11808, 11811, 11810, 
            11813, 11812, 11815, 11814, 11817, 11816, 12297, 12296, 12299, 12298, 
            12301, 12300, 12303, 12302, 12305, 12304, 12309, 12308, 12311, 12310, 
            12313, 12312, 12315, 12314, 65114, 65113, 65116, 65115, 65118, 65117, 
            65125, 65124, 65289, 65288, 65310, 65308, 65341, 65339, 65373, 65371, 
            65376, 65375, 65379, 65378
        };

        // Static MirroredChars array - for Tables
        internal static int[] BasicMirrorFrom = new int[]{40, 41, 60, 62, 91, 93, 123, 125};
        // Static MirroredCharsForTags array - for Tables
        internal static int[] BasicMirrorTo = new int[]{41, 40, 62, 60, 93, 91, 125, 123};

        /// <summary>
        /// Scratch target for SkipStreamBytes; its contents are overwritten on every call and never
        /// read back.
        /// </summary>
        private static byte[] overflowBuffer = new byte[4096];
        /// <summary>
        /// Created with false so the encoder has no byte order mark preamble; Utf8ToBytes uses it.
        /// </summary>
        private static UTF8Encoding utf8Encoder = new UTF8Encoding (false);

        // Base32 alphabet
        private const string _AdobePPKLiteAlphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
        // Offset AdobePPKLite
        private const uint _AdobePPKLiteOffset = 2567177986;
        // Prime AdobePPKLite
        private const uint _AdobePPKLitePrime = 16777619;
        // Basis AdobePPKLite
        private const uint _AdobePPKLiteBasis = 2166136261;

        // Static MimeTypes Dictionary
        private static Dictionary<string, string> mimeTypes = null;

        #endregion

        #region Common Utility functions

        /// <summary>
        /// Replaces, in place, every character of the array that appears in the active From table
        /// with the character at the same index of the matching To table; other characters stay as
        /// they are. The caller's array itself is modified.
        /// </summary>
        internal static void MirrorBidiChars(ref char[] rtlword)
        {
            // With DocumentBase.ReOrderAllBidiMirrors set, the full paired tables are used,
            // otherwise the eight-entry basic pair. Each pair must stay aligned index by index,
            // since a match at From[j] is replaced by To[j].
            int[] inMirroredCharsArray;
            int[] withMirroredCharsArray;

            // Set the mirrored character tables
            if (DocumentBase.ReOrderAllBidiMirrors)
            {
                inMirroredCharsArray = BidiMirrorFrom;
                withMirroredCharsArray = BidiMirrorTo;
            }
            else
            {
                inMirroredCharsArray = BasicMirrorFrom;
                withMirroredCharsArray = BasicMirrorTo;
            }
            
            int length = rtlword.Length;
            int mirrorCharsCount = inMirroredCharsArray.Length;

            int sChar;
            int sInChar;

            for (int i = 0; i < length; i++)
            {
                sInChar = rtlword[i];

                // Linear scan of the From table; the early break when an entry exceeds the input
                // code relies on From being sorted ascending, so an entry added out of order would
                // be skipped for larger inputs. Example with the basic tables: input code 41
                // passes 40, matches at index 1 and becomes 40.
                for (int j = 0; j < mirrorCharsCount; j++)
                {
                    sChar = inMirroredCharsArray[j];

                    if (sChar > sInChar)
                        break;
                    else if (sChar == sInChar)
                    {
                        rtlword[i] = (char) withMirroredCharsArray[j];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup as the char[] overload, but rtlword is left untouched and exactly one
        /// character per input character is appended to sb, the mirrored one on a match and the
        /// original otherwise. sb is not cleared first, so output follows whatever it already
        /// holds.
        /// </summary>
        internal static void MirrorBidiChars(ref string rtlword, ref System.Text.StringBuilder sb)
        {
            int[] inMirroredCharsArray;
            int[] withMirroredCharsArray;

            // Set the mirrored character tables
            if (DocumentBase.ReOrderAllBidiMirrors)
            {
                inMirroredCharsArray = BidiMirrorFrom;
                withMirroredCharsArray = BidiMirrorTo;
            }
            else
            {
                inMirroredCharsArray = BasicMirrorFrom;
                withMirroredCharsArray = BasicMirrorTo;
            }

            int length = rtlword.Length;
            int mirrorCharsCount = inMirroredCharsArray.Length;
            
            bool bAppended = false;

            int sChar;
            int sInChar;

            for (int i = 0; i < length; i++)
            {
                sInChar = rtlword[i];

                // bAppended is set before each lookup and cleared only when a mirrored character
                // has been appended, so a flag still true after the scan means the original
                // character is appended instead.
                bAppended = true;

                for (int j = 0; j < mirrorCharsCount; j++)
                {
                    sChar = inMirroredCharsArray[j];
                    if (sChar > sInChar)
                        break;
                    else if (sChar == sInChar)
                    {
                        sb.Append((char)withMirroredCharsArray[j]);
                        bAppended = false;
                        break;
                    }
                }

                if (bAppended)
                    sb.Append((char)sInChar);
            }
        }

        /// <summary>
        /// True for null or zero length; whitespace-only text counts as non-empty.
        /// </summary>
        internal static bool IsNullOrEmptyString (string s)
        {
            return s == null || s.Length == 0;
        }

        /// <summary>
        /// Both 10 and 13 count, so a CR LF pair tested character by character reports two newline
        /// characters.
        /// </summary>
        internal static bool IsNewlineChar (int c)
        {
            return (c == 10 || c == 13);
        }

        /// <summary>
        /// Tests token boundaries while scanning: the codes 32, 13, 10 and 9, the delimiter codes,
        /// and -1 so that the end-of-stream value returned by byte reads also ends a token. Unlike
        /// IsDelimiterChar it leaves out 123, 125 and 37, and it omits the codes 0 and 12 that
        /// IsWhitespaceChar accepts.
        /// </summary>
        internal static bool IsWhitespaceOrDelimiter (int ch)
        {
            return ch == 32 || ch == 13 || ch == 10 || ch == 9 || ch == 62 || ch == 60 || ch == 91 || ch == 47 || ch == 93 || ch == 41 || ch == 40 || ch == -1;
        }

        /// <summary>
        /// Ten delimiter codes with no whitespace, so callers that need both also call
        /// IsWhitespaceChar.
        /// </summary>
        internal static bool IsDelimiterChar (int ch)
        {
            return ch == 40 || ch == 41 || ch == 60 || ch == 62 || ch == 91 || ch == 93 || ch == 123 || ch == 125 || ch == 47 || ch == 37;
        }

        /// <summary>
        /// Accepts six codes, 0, 9, 10, 12, 13 and 32; AsciiHexDecode and Ascii85Decode use it to
        /// skip padding between encoded characters.
        /// </summary>
        internal static bool IsWhitespaceChar (int ch)
        {
            switch (ch)
            {
                case 0:
                case 9:
                case 10:
                case 12:
                case 13:
                case 32:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the same three code ranges that HexDigitValue tests with character literals, so any
        /// input accepted here yields a value from 0 to 15 there.
        /// </summary>
        internal static bool IsHexDigit (int ch)
        {
            if (ch >= 48 && ch <= 57) return true;
            if (ch >= 97 && ch <= 102) return true;
            if (ch >= 65 && ch <= 70) return true;

            return false;
        }

        /// <summary>
        /// Returns 0 to 15 for upper or lower case hex digits and -1 for anything else;
        /// AsciiHexDecode treats -1 as invalid data. Example: 'c' gives 99 - 97 + 10 = 12.
        /// </summary>
        internal static int HexDigitValue (int h)
        {
            if (h >= '0' && h <= '9') return h - '0';
            if (h >= 'A' && h <= 'F') return h - 'A' + 10;
            if (h >= 'a' && h <= 'f') return h - 'a' + 10;

            return -1;
        }

        /// <summary>
        /// Writes two uppercase digits per byte, high nibble first, from the HexDigits table; an
        /// empty array gives an empty string. Example: byte 0x3C gives '3' then 'C'.
        /// </summary>
        internal static string ToHexString(byte[] buf)
        {
            byte b;
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < buf.Length; i++)
            {
                b = buf[i];
                sb.Append(HexDigits[b >> 4]);
                sb.Append(HexDigits[b & 0xF]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Treats each char as one byte value, so characters must be below 256 for b &gt;&gt; 4 to
        /// index within the 16-entry table; b &amp; 0xF always stays within it.
        /// </summary>
        internal static string ToHexString(string buf)
        {
            char b;
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < buf.Length; i++)
            {
                b = buf[i];
                sb.Append(HexDigits[b >> 4]);
                sb.Append(HexDigits[b & 0xF]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// CR LF pairs become LF before splitting on LF, so a lone CR stays inside its line. A
        /// trailing newline yields a final empty element, and null or empty input yields one empty
        /// string through SplitByChars.
        /// </summary>
        internal static string[] SplitLines (string a)
        {
            if (!IsNullOrEmptyString (a))
                a = a.Replace ("\r\n", "\n");

            return SplitByChars (a, new char[] {'\n'});
        }

        /// <summary>
        /// Returns a one-element array holding string.Empty, rather than null, when the text is
        /// null or empty or no separators are given, so callers can always index element 0.
        /// </summary>
        internal static string[] SplitByChars (string a, char[] b)
        {
            if (!IsNullOrEmptyString (a) && b != null && b.Length != 0)
                return a.Split (b);

            return new string[] {string.Empty};
        }

        /// <summary>
        /// Compares with the invariant culture so results do not depend on the thread's culture;
        /// ignoreCase selects case-insensitive matching. As with string.Compare, two nulls count as
        /// equal and null against a non-null string does not.
        /// </summary>
        internal static bool EqualsInvariant (string a, string b, bool ignoreCase)
        {
            if (string.Compare (a, b, ignoreCase, System.Globalization.CultureInfo.InvariantCulture) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Sends a request with default WebRequest settings and returns the response stream, or
        /// null when creating the request, sending it or reading the response fails, since every
        /// exception is caught. The response is not closed here; the returned stream is the
        /// caller's to close.
        /// </summary>
        internal static Stream OpenUrlStream (Uri url)
        {
            try
            {
                WebRequest wr = WebRequest.Create (url);
                WebResponse resp = wr == null ? null : wr.GetResponse ();

                return resp == null ? null : resp.GetResponseStream ();
            }
            catch {}

            return null;
        }

        /// <summary>
        /// Returns the text after the last dot without the dot; string.Empty when the last path
        /// segment has no dot or the name ends with a dot, and null only for null input. Example:
        /// "dir.v2/file" meets '/' before any dot scanning backwards and returns empty, while
        /// "my_doc.pdf" returns "pdf".
        /// </summary>
        internal static string GetFileExtension (string fileName)
        {
            if (fileName == null)
                return null;

            int len = fileName.Length;
            int i = len;

            while (--i >= 0)
            {
                char ch1 = fileName [i];

                // we found an extension
                if (ch1 == '.')
                {
                    // if the file name ends with a '.' like: my_doc.pdf.
                    // the return value is going to be string.Empty.
                    i++;

                    // i now points just past the dot, so len - i is the extension length; zero
                    // means the name ended with the dot.
                    if (len - i > 0)
                        return fileName.Substring (i, (len - i));
                    else
                        return string.Empty;
                }

                // no extension found since we have ..\ OR /
                if (ch1 == '\\' || ch1 == '/' || ch1 == ':')
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// logical shift operation
        /// </summary>
        internal static int ShiftRightUnsigned (int op1, int op2)
        {
            // Counts below 1, including negative ones, return op1 unchanged. Otherwise the value
            // is shifted as unsigned so zeros, not sign bits, enter from the left: -8 shifted by 1
            // gives 2147483644 rather than -4. Counts above 31 are masked to their low five bits
            // by the language, so 33 acts as 1.
            if (op2 < 1)
                return op1;

            return (int) ((uint) op1 >> op2);
        }

        /// <summary>
        /// Copies stream to a memory buffer and returns it as a byte array
        /// After this function gets called, the input stream can be closed
        /// </summary>
        internal static byte[] ReadAllStreamBytes (ref Stream input)
        {
            // Requires a stream that reports Length; a null stream or one of length zero returns
            // null rather than an empty array. The buffer is sized from Length, but reading starts
            // at the current position.
            if (input == null || input.Length == 0)
                return null;

            byte[] b = new byte[input.Length];
            int index = 0;
            int left = (int) input.Length, read;

            while (left > 0)
            {
                // Reads in chunks of at most 1024 bytes until the expected total has arrived; a
                // read of zero ends the loop early, and unfilled bytes keep their default of zero.
                read = input.Read (b, index, Math.Min (1024, left));

                if (read <= 0)
                    break;

                index += read;
                left -= read;
            }

            return b;
        }

        /// <summary>
        /// Advances the stream by reading and discarding up to the given count through
        /// overflowBuffer, in chunks of at most 4096 bytes; it stops early at end of stream and
        /// does nothing for zero or negative counts. The stream does not need to be seekable.
        /// </summary>
        internal static void SkipStreamBytes (ref Stream a, int bytes)
        {
            int count;

            while (bytes > 0)
            {
                count = a.Read (overflowBuffer, 0, Math.Min (overflowBuffer.Length, bytes));

                if (count <= 0)
                    break;

                bytes -= count;
            }
        }
       
        /// <summary>
        /// Formats exactly six values separated by single spaces through PdfNumberFormat; null or
        /// any other length gives string.Empty rather than a partial matrix.
        /// </summary>
        internal static string FormatMatrix (float[] m)
        {
            if (m == null || m.Length != 6)
                return string.Empty;
            
            return string.Format ("{0} {1} {2} {3} {4} {5}", PdfNumberFormat.Format(m [0], true), PdfNumberFormat.Format(m [1], true),PdfNumberFormat.Format(m [2], true), PdfNumberFormat.Format(m [3], true),PdfNumberFormat.Format(m [4], true), PdfNumberFormat.Format(m [5], true) );
        }

        /// <summary>
        /// Converts a rectangle array of two opposite corners into a RectangleF, with the corners
        /// in either order: Min picks the lower coordinates and Abs the extents. Example: [100 200
        /// 50 20] gives X 50, Y 20, width 50, height 180. Null, fewer than four items or a
        /// non-numeric item among the first four gives RectangleF.Empty; later items are ignored.
        /// </summary>
        internal static RectangleF ToRectangleF (PdfArray rect)
        {
            if (rect == null || rect.Items == null || rect.Items.Count < 4)
                return RectangleF.Empty;
            
            float x1 = 0f, x2 = 0f, x3 = 0f, x4 = 0f;

            // retrieve values
            if (!PdfData.TryGetFloat(rect.Items [0], out x1))
                return RectangleF.Empty;

            if (!PdfData.TryGetFloat(rect.Items [1], out x2))
                return RectangleF.Empty;

            if (!PdfData.TryGetFloat(rect.Items [2], out x3))
                return RectangleF.Empty;

            if (!PdfData.TryGetFloat(rect.Items [3], out x4))
                return RectangleF.Empty;

            return new RectangleF
                (
                    Math.Min (x1, x3),
                    Math.Min (x2, x4),
                    Math.Abs (x3 - x1),
                    Math.Abs (x4 - x2)
                );
        }

        /// <summary>
        /// Writes [X, Y+Height, X+Width, Y], which ToRectangleF turns back into the same rectangle.
        /// Example: X 50, Y 20, width 50, height 180 gives [50 200 100 20]. The invariant culture
        /// keeps a dot as decimal separator in every number.
        /// </summary>
        internal static PdfArray ToPdfArray (RectangleF rect)
        {
            float x1 = rect.X;
            float x2 = rect.Y + rect.Height;
            float x3 = rect.X + rect.Width;
            float x4 = rect.Y;

            PdfArray pa = new PdfArray ();

            pa.Items.Add (new PdfNumber (x1.ToString (CultureInfo.InvariantCulture)));
            pa.Items.Add (new PdfNumber (x2.ToString (CultureInfo.InvariantCulture)));
            pa.Items.Add (new PdfNumber (x3.ToString (CultureInfo.InvariantCulture)));
            pa.Items.Add (new PdfNumber (x4.ToString (CultureInfo.InvariantCulture)));

            return pa;
        }
        
        /// <summary>
        /// int.Parse is called without a culture, so the current culture's number format applies;
        /// any exception, such as for null, empty text or overflow, is caught and reported as false
        /// with result 0.
        /// </summary>
        internal static bool TryParseInt (string a, out int result)
        {
            bool success = false;
            result = 0;

            try
            {
                result = int.Parse (a);
                success = true;
            }
            catch
            {
                result = 0;
                success = false;
            }

            return success;
        }
        
        /// <summary>
        /// Parses the raw text of the PDF value, so a real number such as 2.5 fails and gives false
        /// with 0; null input returns false.
        /// </summary>
        internal static bool TryParseInt (PdfData a, out int result)
        {
            result = 0;

            if (a == null)
                return false;

            return TryParseInt (a.RawData, out result);
        }

        /// <summary>
        /// Unlike TryParseInt this parses with the invariant culture, so a dot is the decimal
        /// separator whatever the thread's culture; failures of any kind give false and 0.
        /// </summary>
        internal static bool TryParseFloat (string a, out float result)
        {
            bool success = false;
            result = 0f;

            try
            {
                result = float.Parse (a, CultureInfo.InvariantCulture);
                success = true;
            }
            catch
            {
                result = 0f;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Null returns false without parsing; otherwise the raw text goes to the string overload.
        /// </summary>
        internal static bool TryParseFloat (PdfData a, out float result)
        {
            result = 0f;

            if (a == null)
                return false;

            return TryParseFloat (a.RawData, out result);
        }


        /// <summary>
        /// Keeps the first endIndex elements by replacing the reference with a new, shorter array;
        /// when endIndex is not below the current length the array is left as is. Other references
        /// to the old array still see all its elements.
        /// </summary>
        internal static void TruncateArray (ref int [] a, int endIndex)
        {
            if (a == null || endIndex >= a.Length)
                return;
            
            int [] a2 = new int [endIndex];
            Array.Copy (a, a2, endIndex);
            a = a2;
        }

        /// <summary>
        /// Same truncation for string arrays; the new array holds the same string references.
        /// </summary>
        internal static void TruncateArray (ref string [] a, int endIndex)
        {
            if (a == null || endIndex >= a.Length)
                return;

            string [] a2 = new string [endIndex];
            Array.Copy (a, a2, endIndex);
            a = a2;
        }

        /// <summary>
        /// Returns false when either array is null, even if both are, or when lengths differ;
        /// otherwise compares element by element and stops at the first difference.
        /// </summary>
        internal static bool ArraysEqual (byte[] first, byte[] second)
        {
            if (first == null || second == null ||
                first.Length != second.Length)
            {
                return false;
            }

            for (int i = 0; i < first.Length; ++i)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares only the first count bytes, so arrays of different lengths can match; null or
        /// an array shorter than count gives false, and a count of zero or less returns true for
        /// two non-null arrays.
        /// </summary>
        internal static bool ArraysEqual (byte[] first, byte[] second, int count)
        {
            if (first == null || second == null ||
                first.Length < count || second.Length < count)
            {
                return false;
            }

            for (int i = 0; i < count; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region String & Byte array Convertion Functions

        /// <summary>
        /// Keeps the low eight bits of each char, so a char with code 0x141 becomes byte 0x41; null
        /// or empty input returns null, not an empty array.
        /// </summary>
        internal static byte[] StringToBytes (string s)
        {
            if (Utilities.IsNullOrEmptyString (s))
                return null;

            int len = s.Length;
            byte[] a = new byte[len];

            for (int i = 0; i < len; ++i)
            {
                a[i] = (byte) s[i];
            }

            return a;
        }

        /// <summary>
        /// The ASCII encoding writes '?' for characters above 127, unlike StringToBytes, which
        /// keeps their low byte.
        /// </summary>
        internal static byte[] AsciiToBytes (string s)
        {
            return System.Text.Encoding.ASCII.GetBytes (s);
        }

        /// <summary>
        /// Null gives string.Empty; bytes above 127 decode to '?' under the ASCII encoding.
        /// </summary>
        internal static string BytesToAscii (byte[] a)
        {
            if (a == null)
                return string.Empty;

            return BytesToAscii (a, 0, a.Length);
        }

        internal static string BytesToAscii (byte[] a, int index, int count)
        {
            if (a == null)
                return string.Empty;

            return System.Text.Encoding.ASCII.GetString (a, index, count);
        }

        /// <summary>
        /// The string is passed by ref but not reassigned; the shared encoder emits no byte order
        /// mark.
        /// </summary>
        internal static byte[] Utf8ToBytes (ref string s)
        {
            return utf8Encoder.GetBytes (s);
        }

        /// <summary>
        /// First inflates with a 4092-byte read buffer, which returns null on any decoding error,
        /// then retries with a one-byte buffer, which keeps every byte produced before an error;
        /// damaged compressed data thus still yields its readable prefix.
        /// </summary>
        internal static byte[] Inflate (byte[] a)
        {
            byte[] b = Inflate (a, true);

            if (b == null)
                return Inflate (a, false);

            return b;
        }

        internal static byte[] Inflate (byte[] a, bool ignoreLength)
        {
            return Inflate (new MemoryStream (a), ignoreLength);
        }

        /// <summary>
        /// Position is reset to 0, so the stream must be seekable and is decompressed from its
        /// start whatever its current position.
        /// </summary>
        internal static byte[] Inflate (Stream a, bool ignoreLength)
        {
            a.Position = 0;

            ZInflaterInputStream zIn = new ZInflaterInputStream(a);
            MemoryStream decompressed = new MemoryStream();

            // The buffer size decides what survives an error: with one-byte reads, every byte
            // decoded before the failing read is already in decompressed and the catch block can
            // return it.
            byte[] buf = new byte[ignoreLength ? 4092 : 1];

            try
            {
                int read;

                while ((read = zIn.Read(buf, 0, buf.Length)) > 0)
                {
                    decompressed.Write(buf, 0, read);
                }

                zIn.Close();

                decompressed.Close();
                return decompressed.ToArray();
            }
            catch
            {
                // In the large-buffer mode a failure returns null so that Inflate(byte[]) retries;
                // in one-byte mode the partial output is returned instead of an exception.
                if (ignoreLength)
                {
                    return null;
                }

                return decompressed.ToArray ();
            }
            finally
            {	
                // Runs after ToArray has produced the returned array, which does not depend on the
                // stream staying open.
                decompressed.Dispose();
            }
        }

        /// <summary>
        /// Compresses the first length bytes of a at DocumentBase.CompressionLevel into a new
        /// MemoryStreamWriter with initial capacity 4192 and returns that writer; Finish runs
        /// before returning so the compressed data in ms is complete.
        /// </summary>
        internal static MemoryStreamWriter Deflate (byte[] a, int length)
        {
            MemoryStreamWriter ms = new MemoryStreamWriter (4192);
            ZDeflaterOutputStream zOut = new ZDeflaterOutputStream(ms, DocumentBase.CompressionLevel);

            zOut.Write(a, 0, length);
            zOut.Finish();

            return ms;
        }

        /// <summary>
        /// Compresses the StreamBytes of every object, in list order, as one continuous compressed
        /// stream, so their contents are joined without separators; null or empty StreamBytes add
        /// nothing, and an empty list still yields a finished stream.
        /// </summary>
        internal static MemoryStreamWriter Deflate (ref List<PdfObject> contList)
        {
            MemoryStreamWriter ms = new MemoryStreamWriter (4192);
            ZDeflaterOutputStream zOut = new ZDeflaterOutputStream(ms, DocumentBase.CompressionLevel);
            int size = contList.Count;
            byte [] rawBuff;

            for (int i = 0; i < size; ++i)
            {
                rawBuff = contList [i].StreamBytes;

                if (rawBuff != null && rawBuff.Length != 0)
                    zOut.Write (rawBuff, 0, rawBuff.Length);
            }

            zOut.Finish();

            return ms;
        }
        
        /// <summary>
        /// Maps each byte to the char with the same code, 0 to 255; null or empty input gives
        /// string.Empty.
        /// </summary>
        internal static string BytesToLatin1String (byte[] a)
        {
            if (a == null || a.Length == 0)
                return string.Empty;

            char[] chars = new char [a.Length];
            for (int i = 0; i < a.Length; ++i)
            {
                chars [i] = (char) (a [i] & 0xff);
            }

            return new string(chars);
        }

        #endregion

        #region Filter Utility Functions

        /// <summary>
        /// Whitespace is skipped, '&gt;' ends the data and each pair of hex digits becomes one
        /// byte. An odd final digit becomes the high nibble with a zero low nibble, so "4A3&gt;"
        /// gives 0x4A then 0x30. Any other character throws ArgumentException.
        /// </summary>
        internal static byte[] AsciiHexDecode (byte[] a)
        {
            MemoryStream ms = new MemoryStream ();
            bool bFirst = true;
            int first = 0;

            for (int i = 0, length = a.Length; i < length; ++i)
            {
                int ch = a [i] & 0xff;

                if (ch == '>')
                    break;

                if (IsWhitespaceChar (ch))
                    continue;

                int d = HexDigitValue (ch);

                if (d == -1)
                    throw new ArgumentException ("Invalid data in Ascii-Hex stream");

                // bFirst alternates per digit: the first digit of a pair waits in first, and the
                // second completes the byte as first * 16 + d.
                if (bFirst)
                    first = d;
                else
                    ms.WriteByte ((byte) ((first << 4) + d));

                bFirst = !bFirst;
            }

            if (!bFirst)
                ms.WriteByte ((byte) (first << 4));

            return ms.ToArray ();
        }

        /// <summary>
        /// Each group of five characters from '!' to 'u' is a base-85 number written as four
        /// big-endian bytes; 'z' at a group boundary writes four zero bytes, whitespace is skipped
        /// and '~' ends the data. Any other character throws ArgumentException, including 'z'
        /// inside a group, since it lies outside the range.
        /// </summary>
        internal static byte[] Ascii85Decode (byte[] a)
        {
            MemoryStream ms = new MemoryStream ();
            int state = 0;
            int[] chn = new int [5];

            for (int i = 0, length = a.Length; i < length; ++i)
            {
                int ch = a [i] & 0xff;

                if (ch == '~')
                    break;

                if (IsWhitespaceChar (ch))
                    continue;

                if (ch == 'z' && state == 0)
                {
                    ms.WriteByte (0);
                    ms.WriteByte (0);
                    ms.WriteByte (0);
                    ms.WriteByte (0);

                    continue;
                }

                if (ch < '!' || ch > 'u')
                    throw new ArgumentException ("Invalid data in Ascii-85 stream");

                // Digits are stored as 0 to 84 by subtracting the code of '!'.
                chn [state] = ch - '!';
                ++state;

                if (state == 5)
                {
                    state = 0;
                    int r = 0;

                    // Horner evaluation of the five digits; int arithmetic wraps in the default
                    // unchecked context, so the four shifted bytes carry the same bits an unsigned
                    // value would. Example: "!!!!#" gives r = 2 and bytes 0, 0, 0, 2.
                    for (int k = 0; k < 5; ++k)
                        r = r * 85 + chn [k];

                    ms.WriteByte ((byte) (r >> 24));
                    ms.WriteByte ((byte) (r >> 16));
                    ms.WriteByte ((byte) (r >> 8));
                    ms.WriteByte ((byte) (r));
                }
            }

            // A final partial group of n digits, n from 2 to 4, yields n - 1 bytes: the known
            // digits are weighted by position, constant terms are added in the missing lower
            // positions, and only the high bytes are written. A single leftover digit yields
            // nothing.
            int proc = 0;

            if (state == 2)
            {
                proc = chn [0] * 85 * 85 * 85 * 85 + chn [1] * 85 * 85 * 85 + 

                    (85 * 85 * 85) + (85 * 85) + 85;

                ms.WriteByte ((byte) (proc >> 24));
            }
            else if (state == 3)
            {
                proc = chn [0] * 85 * 85 * 85 * 85 + chn [1] * 85 * 85 * 85 + chn [2] * 85 * 85 + (85 * 85) + 85;

                ms.WriteByte ((byte) (proc >> 24));
                ms.WriteByte ((byte) (proc >> 16));
            }
            else if (state == 4)
            {
                proc = chn [0] * 85 * 85 * 85 * 85 + chn [1] * 85 * 85 * 85 + chn [2] * 85 * 85 + chn [3] * 85 + 85;

                ms.WriteByte ((byte) (proc >> 24));
                ms.WriteByte ((byte) (proc >> 16));
                ms.WriteByte ((byte) (proc >> 8));
            }

            return ms.ToArray ();
        }

        /// <summary>
        /// Runs LzwDecoder over the whole input into a memory stream; DecodeStreamFilters applies
        /// any predictor afterwards.
        /// </summary>
        internal static byte[] LzwDecode (byte[] a)
        {
            MemoryStream ms = new MemoryStream ();

            LzwDecoder dc = new LzwDecoder ();
            dc.Decode (a, ms);

            return ms.ToArray();
        }

        /// <summary>
        /// Undoes PNG-style row predictors: with Predictor 10 or more, each row starts with a
        /// filter-type byte followed by rowlength bytes. Null parameters, Predictor missing or
        /// below 10, non-positive Colors, Columns or BitsPerComponent, or sizes larger than the
        /// data return a unchanged; Colors and Columns default to 1 and BitsPerComponent to 8.
        /// </summary>
        internal static byte[] ApplyPredictor (byte[] a, PdfDictionary dcParams)
        {
            if (dcParams == null)
                return a;

            int predictor;

            // no predictor found
            if (!PdfData.TryGetInt(dcParams ["Predictor"], out predictor) || predictor < 10)
                return a;

            int bitsPerComponent, colors, columns;

            if (!PdfData.TryGetInt(dcParams ["Colors"], out colors))
                colors = 1;

            if (!PdfData.TryGetInt(dcParams ["Columns"], out columns))
                columns = 1;

            if (!PdfData.TryGetInt(dcParams ["BitsPerComponent"], out bitsPerComponent))
                bitsPerComponent = 8;

            // a row can never be longer than the encoded data itself
            if (colors < 1 || columns < 1 || bitsPerComponent < 1 || colors > a.Length || columns > a.Length)
                return a;

            // Computed in long so large parameters cannot overflow before the size check; both
            // round up to whole bytes. Example: Colors 3, Columns 4, BitsPerComponent 8 gives 3
            // bytes per pixel and a 12-byte row; Colors 1, Columns 10, BitsPerComponent 1 gives 1
            // byte per pixel and (10 + 7) / 8 = 2 bytes per row.
            long bytesPerPixelLong = ((long) colors * bitsPerComponent + 7) / 8;
            long rowlengthLong = ((long) columns * colors * bitsPerComponent + 7) / 8;

            if (rowlengthLong > a.Length)
                return a;

            MemoryStream inStream = new MemoryStream (a);
            MemoryStream outStream = new MemoryStream (a.Length);

            int bytesPerPixel = (int) bytesPerPixelLong;
            int rowlength = (int) rowlengthLong;
            // refBuff is the previous decoded row and starts as zeros, so Up, Average and Paeth
            // see a zero row above the first row.
            byte [] refBuff = new byte [rowlength];
            byte [] curBuff = new byte [rowlength];
            
            bool inError = false;
            int currentFilter = predictor;

            // Each pass handles one row and the loop ends at the end of the input or after a read
            // error.
            while (!inError && inStream.Position < inStream.Length )
            {
                try
                {
                    if (predictor >= 10)
                    {
                        // The row's filter-type byte is offset by 10 to select the cases below, so
                        // types 0 to 4 become 10 to 14; a type outside that range matches no case
                        // and the row is copied unchanged.
                        currentFilter = inStream.ReadByte ();

                        if (currentFilter == -1)
                        {
                            inError = true;
                            break;
                        }

                        currentFilter = currentFilter + 10;
                    }

                    int read = 0;
                    int tot_read = 0;

                    // Fills curBuff with up to rowlength bytes; a short final row stops when Read
                    // returns 0.
                    while (tot_read < rowlength &&
                        (read = inStream.Read (curBuff, tot_read, rowlength-tot_read)) > 0)
                    {
                        tot_read += read;
                    }
                }
                catch
                {
                    inError = true;
                    break;
                }

                switch (currentFilter)
                {
                    case 2:
                    {
                        if (bitsPerComponent != 8)
                            throw new System.IO.IOException ("TIFF-Predictor with " + bitsPerComponent + " bits per component not supported");

                        for (int k = 0; k < rowlength; ++k)
                        {
                            int sub = curBuff [k] & 0xff;
                            int ref_sub = k - bytesPerPixel >= 0 ? curBuff [k-bytesPerPixel] & 0xff : 0;
                            curBuff[k] = (byte) (sub + ref_sub);
                        }

                        break;
                    }
                    // Sub: each byte adds the already decoded byte one pixel to the left, or 0
                    // within the first pixel; the byte cast keeps the sum modulo 256.
                    case 11:
                    {
                        for (int k = 0; k < rowlength; k++)
                        {
                            int sub = curBuff[k];
                            int sub_left = ((k - bytesPerPixel) < 0) ? 0 : curBuff[k - bytesPerPixel];
                            curBuff[k] = (byte)(sub + sub_left);
                        }

                        break;
                    }
                    // Up: each byte adds the byte in the same column of the previous decoded row,
                    // modulo 256.
                    case 12:
                    {
                        for (int k = 0; k < rowlength; ++k)
                        {
                            int sub = curBuff [k] & 0xff;
                            int ref_sub = refBuff [k] & 0xff;
                            
                            curBuff[k] = (byte) (sub + ref_sub & 0xff);
                        }

                        break;
                    }
                    // Average: adds the floor of the mean of left and up. Example: left 10, up 5,
                    // stored byte 3 gives 3 + 7 = 10.
                    case 13:
                    {
                        for (int k = 0; k < rowlength; ++k)
                        {
                            int sub = curBuff [k] & 0xff;
                            int ref_subLeft = k - bytesPerPixel >= 0 ? curBuff [k-bytesPerPixel] & 0xff : 0;
                            int ref_subUp = refBuff [k] & 0xff;

                            curBuff[k] = (byte) (sub + (((int) Math.Floor ((ref_subLeft + ref_subUp) / 2.0)) & 0xff));
                        }

                        break;
                    }
                    // Paeth: predicts left + up - upleft and adds whichever of left, up and upleft
                    // lies nearest, preferring left, then up, on ties. Example: left 10, up 20,
                    // upleft 15 gives prediction 15 and distances 5, 5 and 0, so upleft is added.
                    case 14:
                    {
                        for (int k = 0; k < rowlength; ++k)
                        {
                            int sub = curBuff [k] & 0xff;
                            int ref_subLeft = k - bytesPerPixel >= 0 ? curBuff [k-bytesPerPixel] & 0xff : 0;
                            int ref_subUp = refBuff [k] & 0xff;
                            int ref_subUpLeft = k - bytesPerPixel >= 0 ? refBuff [k-bytesPerPixel] & 0xff : 0;
                            int paeth = ref_subLeft + ref_subUp - ref_subUpLeft;
                            int pa = Math.Abs (paeth - ref_subLeft);
                            int pb = Math.Abs (paeth - ref_subUp);
                            int pc = Math.Abs (paeth - ref_subUpLeft);

                            if (pa <= pb && pa <= pc)
                                curBuff [k] = (byte) (sub + ref_subLeft);
                            else if (pb <= pc)
                                curBuff [k] = (byte) (sub + ref_subUp);
                            else
                                curBuff [k] = (byte) (sub + ref_subUpLeft);
                        }

                        break;
                    }
                    // Type 0: the row is stored unfiltered and passes through.
                    case 10: break;
                }

                // A copy becomes the row above, because curBuff is overwritten by the next read.
                refBuff = (byte[]) curBuff.Clone();

                outStream.Write (curBuff, 0, curBuff.Length);
            }

            return outStream.ToArray ();
        }

        /// <summary>
        /// Decodes a stream's bytes through the names in its Filter entry, in order, each step
        /// taking the previous step's output; a missing Filter returns the input unchanged. Names
        /// are matched case-sensitively against FlateDecode, ASCIIHexDecode, ASCII85Decode,
        /// LZWDecode and the short forms Fl, AHx and A85; others are skipped, and when none is
        /// recognized the result is null rather than the input.
        /// </summary>
        internal static byte [] DecodeStreamFilters (byte [] inBuff, PdfDictionary dict, DocumentBase doc)
        {
            byte [] result = null;

            PdfData pdFilter = dict ["Filter"];

            if (pdFilter == null)
                return inBuff;

            PdfNameList filters = new PdfNameList();
 
            // Filter may be a single name or an array; array entries that are not names are left
            // out of the list.
            if(pdFilter.DataType == PdfDataType.Name)
            {
                filters.Add((PdfName)pdFilter);                
            }
            else if(pdFilter.DataType == PdfDataType.Array)
            {
                PdfDataList l = ((PdfArray)pdFilter).Items;
                for (int i = 0; i < l.Count; i++)
                {
                    pdFilter = l[i];

                    if (pdFilter.DataType == PdfDataType.Name)
                        filters.Add((PdfName)pdFilter);
                }
            }

            // DecodeParms may be direct or an object reference; a reference is loaded through
            // XRefReader and replaced by the object's Data, or its dictionary when Data is null.
            // If loading fails, pd stays a reference and GetFilterParamsFromPdfData finds no
            // parameters in it.
            PdfData pd = dict ["DecodeParms"];

            // filter_params can be a reference to an object
            if ( pd != null && pd.DataType == PdfDataType.ObjRef )
            {
                PdfObject ppo = XRefReader.LoadObject(((PdfObjectReference)(object)pd).ObjectNumber(), doc);

                if (ppo != null)
                    pd = ppo.Data != null ? ppo.Data : ppo.dictionary;
            }

            string filter;		
            
            for (int i = 0; i < filters.Count; ++i)
            {
                // From the second recognized filter on, the previous output becomes the input;
                // result stays null until some filter has run.
                if (result != null)
                    inBuff = result;

                filter = filters[i].RawData;

                if (Utilities.EqualsInvariant (filter, "FlateDecode", false) || Utilities.EqualsInvariant (filter, "Fl", false))
                {
                    result = Utilities.Inflate (inBuff);
 
                    // Predictors apply after Flate and LZW; parameters are looked up by this
                    // filter's position i in the list.
                    if (pd != null)
                    {
                        PdfDictionary pdict = GetFilterParamsFromPdfData(pd, i);

                        if (pdict != null)
                            result = ApplyPredictor (result, pdict);
                    }
                }
                else if (Utilities.EqualsInvariant (filter, "ASCIIHexDecode", false) || Utilities.EqualsInvariant (filter, "AHx", false))
                    result = AsciiHexDecode (inBuff);
                else if (Utilities.EqualsInvariant (filter, "ASCII85Decode", false) || Utilities.EqualsInvariant (filter, "A85", false))
                    result = Ascii85Decode (inBuff);
                else if (Utilities.EqualsInvariant (filter, "LZWDecode", false))
                {
                    result = LzwDecode(inBuff);

                    if (pd != null)
                    {
                        PdfDictionary pdict = GetFilterParamsFromPdfData(pd, i);
                        if (pdict != null)
                            result = ApplyPredictor(result, pdict);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// An array is indexed by filter position, and an entry that is missing or not a dictionary
        /// gives null; a single dictionary is returned for every index, and any other type gives
        /// null.
        /// </summary>
        private static PdfDictionary GetFilterParamsFromPdfData (PdfData pd, int index)
        {
            PdfDictionary result = null;

            if (pd.DataType == PdfDataType.Array)
            {
                PdfArray pa = (PdfArray) (object) pd;

                if (index < pa.Items.Count)
                {
                    PdfData p = pa.Items [index];

                    if (p != null && p.DataType == PdfDataType.Dictionary)
                        result = (PdfDictionary) (object) p;
                }
            }
            else if (pd.DataType == PdfDataType.Dictionary)
            {
                result = (PdfDictionary)(object)pd;                        
            }
                   
            return result;
        }
        
        /// <summary>
        /// A direct dictionary is returned as it is with po left null; a reference whose object
        /// number is below the xref table's count is loaded and its dictionary returned, po being
        /// set to the loaded object even when it has no dictionary. Null, other types or references
        /// out of range give null.
        /// </summary>
        internal static PdfDictionary ResolveDictionary(PdfData pd, DocumentBase doc, out PdfObject po)
        {
            po = null;
            PdfDictionary pdDict = null;

            if (pd != null)
            {
                if (pd.DataType == PdfDataType.Dictionary)
                    return (PdfDictionary)pd;
                else if (pd.DataType == PdfDataType.ObjRef)
                {
                    PdfObjectReference pref = (PdfObjectReference)(object)pd;

                    if (pref.ObjectNumber() < doc.xrefTable.Count)
                    {
                        po = XRefReader.LoadObject(pref.ObjectNumber(), doc);

                        if (po != null && po.dictionary != null)
                            pdDict = po.dictionary;
                    }
                }
            }

            return pdDict;
        }

        /// <summary>
        /// Same resolution as ResolveDictionary for arrays: a direct array is returned with po
        /// null, and a loaded object counts only when its Data is an array.
        /// </summary>
        internal static PdfArray ResolveArray(PdfData pd, DocumentBase doc, out PdfObject po)
        {
            po = null;
            PdfArray pdArray = null;

            if (pd != null)
            {
                if (pd.DataType == PdfDataType.Array)
                    return (PdfArray) pd;
                else if (pd.DataType == PdfDataType.ObjRef)
                {
                    PdfObjectReference pref = (PdfObjectReference)(object)pd;

                    if (pref.ObjectNumber() < doc.xrefTable.Count)
                    {
                        po = XRefReader.LoadObject(pref.ObjectNumber(), doc);

                        if (po != null && po.Data != null && po.Data.DataType == PdfDataType.Array)
                            pdArray = (PdfArray) po.Data;
                    }
                }
            }

            return pdArray;
        }

        #endregion

        #region Annotation Utility functions

        /// <summary>
        /// Finds the annotation an IRT value names: a reference is matched against each
        /// annotation's object number, a non-empty name against each annotation's NM string,
        /// case-sensitively. The first match in list order is returned; other value types or no
        /// match give null.
        /// </summary>
        internal static PdfObject FindReferencedAnnot (PdfData irt, ref List<PdfObject> pageAnnots)
        {
            PdfObject p = null;
            PdfObject po;

            if (irt is PdfObjectReference)
            {
                int irtObjId = ((PdfObjectReference)irt).ObjectNumber();

                for (int i = 0; i < pageAnnots.Count; i++)
                {
                    po = pageAnnots[i];

                    if (irtObjId == po.ObjectNumber)
                    {
                        p = po;
                        break;
                    }
                }
            }
            else if ((irt is PdfName) && !Utilities.IsNullOrEmptyString(irt.RawData))
            {
                string irtObjName = irt.RawData;

                for (int j = 0; j < pageAnnots.Count; j++)
                {
                    po = pageAnnots[j];

                    if (Utilities.EqualsInvariant(po.GetString("NM", true), irtObjName, false))
                    {
                        p = po;
                        break;
                    }
                }
            }

            return p;
        }

        /// <summary>
        /// Builds the reply tree of a page's annotations. Each annotation is paired with the object
        /// number of the annotation its IRT resolves to on the same page, or -1; after sorting,
        /// each -1 entry becomes a top-level group and AddToChildGroup hangs replies under it
        /// recursively.
        /// </summary>
        internal static List<AnnotGroup> BuildAnnotGroups(ref List<PdfObject> pageAnnots)
        {
            PdfObject po1;
            PdfObject po2;
            int irtAnnotObjID;
            List<AnnotationIrtEntry> unsortedIrtAnnots = new List<AnnotationIrtEntry>();

            // add all annots to unsortedIrtAnnots
            for (int i = 0; i < pageAnnots.Count; i++)
            {
                irtAnnotObjID = -1;
                po1 = pageAnnots[i];

                PdfData pd = po1.GetDictionaryItem("IRT");

                if (pd != null)
                {
                    po2 = FindReferencedAnnot(pd, ref pageAnnots);

                    // An IRT pointing to an annotation not in this page's list gives -1, the same
                    // as having no IRT, so that annotation becomes a top-level group.
                    irtAnnotObjID = po2 != null ? po2.ObjectNumber : -1;
                }

                unsortedIrtAnnots.Add(new AnnotationIrtEntry(po1, irtAnnotObjID));
            }

            // sort ascending
            unsortedIrtAnnots.Sort();
            
            // The loops below rely on the sort of AnnotationIrtEntry placing all -1 entries first
            // and entries sharing a parent next to each other; the first entry with a positive
            // parent number marks where replies begin, and the index stays -1 when there are none.
            int totalAnnots = unsortedIrtAnnots.Count;
            int firstIRTAnnotIIndex = -1;

            for (int i = 0; i < totalAnnots; ++i)
            {
                if (unsortedIrtAnnots[i].IRTAnnotObjID > 0)
                {
                    firstIRTAnnotIIndex = i;
                    break;
                }
            }

            List<AnnotGroup> groupedAnnots = new List<AnnotGroup>();
            Dictionary<int, bool> skipList = new Dictionary<int, bool>();
            AnnotationIrtEntry iIntAnnot;
            AnnotGroup ag;

            // find annots without IRT
            for (int i = 0; i < totalAnnots; ++i)
            {
                iIntAnnot = unsortedIrtAnnots[i];

                // The first entry with a parent ends the search for top-level annotations,
                // following the sort order.
                if (iIntAnnot.IRTAnnotObjID != -1)
                    break;

                ag = new AnnotGroup(iIntAnnot.MainAnnotObj, true);
                groupedAnnots.Add(ag);

                // With no replies firstIRTAnnotIIndex is -1, so this test also skips the search on
                // such pages.
                if (firstIRTAnnotIIndex > i)
                    AddToChildGroup(ag, firstIRTAnnotIIndex, ref unsortedIrtAnnots, ref groupedAnnots, ref skipList);
            }

            return groupedAnnots;
        }

        /// <summary>
        /// From irtStartIdx, skips entries already placed, finds the first entry whose parent
        /// number equals parentAnnot's object number, and takes it with the entries right after it
        /// that share that parent; the first following entry with another parent ends the scan.
        /// Each child found is recorded in skipList and its own replies are gathered by recursing
        /// from the same start index.
        /// </summary>
        private static void AddToChildGroup(AnnotGroup parentAnnot, int irtStartIdx, ref List<AnnotationIrtEntry> annotIRTList, ref List<AnnotGroup> annotGroups, ref Dictionary<int, bool> skipList)
        {
            bool foundIrtHead = false;
            AnnotationIrtEntry irtAnnot;

            for (int i = irtStartIdx, size = annotIRTList.Count; i < size; ++i)
            {
                irtAnnot = annotIRTList[i];

                // Entries attached by an earlier scan are passed over without ending this scan.
                if (!skipList.ContainsKey(irtAnnot.AnnotObjId))
                {
                    if (!foundIrtHead)
                    {
                        if (irtAnnot.IRTAnnotObjID != parentAnnot.ObjectNumber)
                            continue;
                        else
                            foundIrtHead = true;
                    }
                    else
                    {
                        // Once the first reply is found, the first entry with a different parent
                        // ends the scan, since the sort groups siblings together.
                        if (irtAnnot.IRTAnnotObjID != parentAnnot.ObjectNumber)
                            break;
                    }

                    AnnotGroup ag = new AnnotGroup(irtAnnot.MainAnnotObj, false);
                    parentAnnot.ChildAnnots.Add(ag);
                    // Recording the entry before recursing means no later scan, nested or outer,
                    // can attach the same annotation again.
                    skipList.Add(irtAnnot.AnnotObjId, true);
                    AddToChildGroup(ag, irtStartIdx, ref annotIRTList, ref annotGroups, ref skipList);
                }
            }
        }		
        #endregion

        #region Signature Utility functions

        /// <summary>
        /// UTC file time in ticks as a decimal string with a trailing underscore; two calls within
        /// the same tick return the same token.
        /// </summary>
        internal static string UniqueTimeToken ()
        {
            return DateTime.UtcNow.ToFileTimeUtc ().ToString () + "_";
        }

        internal static string FormatTimestampedName (string inFileName)
        {
            // Produces name|ticks| with the current UTC file time; a null or empty name gives
            // |ticks|.
            return string.Format ("{0}|{1}|", (IsNullOrEmptyString (inFileName) ? string.Empty : inFileName), DateTime.UtcNow.ToFileTimeUtc ());
        }

        /// <summary>
        /// This method encode the the chars (&, ', ", <, >).
        /// </summary>
        internal static string EscapeXml(string xml)
        {
            // Ampersands are replaced first so the & of entities added by later replacements is
            // not escaped again. Example: a<b&c becomes a&lt;b&amp;c. Null or empty input is
            // returned as is.
            if (xml != null && xml.Length > 0)
            {
                xml = xml.Replace("&", "&amp;");
                xml = xml.Replace("<", "&lt;");
                xml = xml.Replace(">", "&gt;");

                xml = xml.Replace("\"", "&quot;");
                xml = xml.Replace("'", "&apos;");
            }

            return xml;
        }

        /// <summary>
        /// Verify the signature
        /// </summary>
        internal static PDFVersion VerifyPdfVersionSignature(string[] files, string sigValue, string pubKey)
        {
            // PDF15 is returned only when a DSA signature over the challenge verifies against the
            // public key; every other outcome gives PDF14, including any exception such as fewer
            // than three entries in files, invalid Base64 or a malformed key.
            PDFVersion result = PDFVersion.PDF14;

            try
            {
                // CARD INFO VALIDATION
                //
                string checkNo = "0";
                const int MOD = 10;
                const int MULTIPLIER = 2;
                const int OFFSET = 9;

                int sum = 0;
                bool doubleit = true;

                // files[0] and files[1] are joined and read as decimal digits from the right,
                // doubling every second digit starting with the rightmost and subtracting 9 from
                // doubled values above 9; this yields the Luhn check digit of the joined number.
                // Example: 7992739871 sums to 67, so checkNo becomes 10 - 7 = 3.
                char[] numberChars = (files[0] + files[1]).ToCharArray();
                int count = numberChars.Length;

                for (int i = count - 1; i >= 0; --i)
                {
                    int val = numberChars[i] - '0';

                    if (doubleit)
                    {
                        val *= MULTIPLIER;

                        if (val > 9)
                           val -= OFFSET;
                    }

                    sum += val;
                    doubleit = !doubleit;
                }

                // ok, here we should have a valid leuhn
                if (sum % MOD == 0)
                    checkNo = "0";
                else
                    checkNo = (10 - (sum % MOD)).ToString();

                // The challenge is files[2] with the check digit appended, as ASCII bytes.
                byte[] challenge = new System.Text.ASCIIEncoding().GetBytes(files[2] + checkNo);
                byte[] sig = Convert.FromBase64String(sigValue);
                  
            	// The key size given to the constructor is replaced by the parameters loaded from
            	// the XML public key; VerifyData hashes the challenge with SHA-1 before checking
            	// the signature.
            	System.Security.Cryptography.DSACryptoServiceProvider dsa = new System.Security.Cryptography.DSACryptoServiceProvider(1024);
            	dsa.FromXmlString(pubKey);

            	result = dsa.VerifyData(challenge, sig) ? PDFVersion.PDF15 : PDFVersion.PDF14;
            }
            // if any exception occurs, return PDF version = 1.4
            catch 
            { 
                result = PDFVersion.PDF14; 
            }

            return result;
         
        }

        /// <summary>
        /// Decodes Base32 with the uppercase alphabet constant into floor(length * 5 / 8) bytes;
        /// characters beyond what those bytes need are ignored. Eight characters carry 40 bits and
        /// yield five bytes, and s tracks which position of that five-byte cycle comes next, each
        /// case combining leftover bits of b with one or two new characters. A character outside
        /// the alphabet gives IndexOf -1, which the byte cast turns into 255; null gives null.
        /// </summary>
        private static byte[] DecodeBase32(string a)
        {
            if (a == null)
                return null;

            // Example: 24 characters give 24 * 5 / 8 = 15 bytes, and 23 give 14 after integer
            // division.
            byte[] r = new byte[(a.Length * 5) / 8];
            
            byte b = 0;
            byte s = (byte)0;

            int q = 0;

            for (int i = 0; i < r.Length; ++i)
            {
                switch (s)
                {
                    case (byte)0:
                        {
                             b = (byte)_AdobePPKLiteAlphabet.IndexOf(a[q++]);
                             r[i] = (byte)(b << 3);
                             b = (byte)_AdobePPKLiteAlphabet.IndexOf(a[q++]);
                             r[i] |= (byte)(b >> 2);
                             s = (byte)3;
                         }
                         break;
       
                    case (byte)3:
                         {
                             r[i] = (byte)(b << 6);
                             b = (byte)_AdobePPKLiteAlphabet.IndexOf(a[q++]);
                             r[i] |= (byte)(b << 1);

                             b = (byte)_AdobePPKLiteAlphabet.IndexOf(a[q++]);
                             r[i] |= (byte)((b >> 4));
                             r[i] |= (byte)((b >> 4));
                             s = (byte)1;
                         }
                         break;

                    case (byte)1:
                         {
                             r[i] = (byte)(b << 4);
                             b = (byte)_AdobePPKLiteAlphabet.IndexOf(a[q++]);
                             r[i] |= (byte)(b >> 1);
                             s = (byte)4;
                         }
                         break;

                    case (byte)4:
                         {
                             r[i] = (byte)(b << 7);
                             b = (byte)_AdobePPKLiteAlphabet.IndexOf(a[q++]);
                             r[i] |= (byte)(b << 2);

                             b = (byte)_AdobePPKLiteAlphabet.IndexOf(a[q++]);
                             r[i] |= (byte)(b >> 3);
                             s = (byte)2;
                         }
                         break;

                    case (byte)2:
                         {
                             r[i] = (byte)(b << 5);
                             b = (byte)_AdobePPKLiteAlphabet.IndexOf(a[q++]);
                             r[i] |= b;
                             s = (byte)0;
                         }
                         break;
                }
            }

            return r;	
        }

        // compute 32-bit FNV hash
        private static uint ComputeFNVHash(byte[] b)
        {
            // XOR then multiply for each byte, starting from the basis constant; uint arithmetic
            // wraps modulo 2^32 in the default unchecked context, so no overflow exception occurs.
            // An empty array returns the basis.
            uint hval = _AdobePPKLiteBasis;

            for (int i = 0; i < b.Length; ++i)
            {
                hval = (hval ^ b[i]) * _AdobePPKLitePrime;
            }

            return hval;
        }

        /// <summary>
        /// Two running sums kept modulo 251: s1 is 1 plus the byte sum and s2 the sum of the
        /// successive s1 values, combined as s2 in the high byte and s1 in the low byte. Null gives
        /// 0 and an empty array gives 1.
        /// </summary>
        private static ushort ComputeChecksum(byte[] a)
        {
            if (a == null)
                return 0;

            uint s1 = 1;
            uint s2 = 0;

            int len = a.Length;
            int index = 0;

            while (len > 0)
            {
                // Blocks of at most 5550 bytes keep s2 within uint range before each reduction:
                // with every byte 255 and s1 starting at 250, s2 reaches about 3.93 billion, below
                // 4294967295.
                int tlen = len > 5550 ? 5550 : len;
                len -= tlen;

                do
                {
                    s1 += a[index++];
                    s2 += s1;
                }
                while (--tlen > 0);

                s1 %= 251;
                s2 %= 251;
            }

            return (ushort)((s2 << 8) | s1);
        }

        /// <summary>
        /// Validates a Base32 configuration hash and returns PDF15 when it passes, PDF14 otherwise
        /// or on any exception. The decoded bytes must end with a 2-byte checksum equal to
        /// ComputeChecksum over all preceding bytes, and the 4-byte value at offset ruleIndex * 4 +
        /// 4 must equal ComputeFNVHash of the first 4-byte value XORed with the offset constant.
        /// </summary>
        internal static PDFVersion ParsePdfVersion(string s32ConfHash)
        {
            PDFVersion result = PDFVersion.PDF14;
            // With ruleIndex 1 the hash sits at bytes 8 to 11, so together with the two checksum
            // bytes at least 14 decoded bytes, 23 Base32 characters, are needed.
            int ruleIndex = 1;

            try
            {
                #region Offline verification

                // decode the configuration hash
                s32ConfHash = s32ConfHash.ToUpperInvariant();

                // Hyphens are removed after upper-casing, so grouped input such as abcd-efgh
                // decodes the same as ABCDEFGH.
                int i;
                while ((i = s32ConfHash.IndexOf('-')) > -1)
                    s32ConfHash = s32ConfHash.Remove(i, 1);
                
                byte[] decConfHash = DecodeBase32(s32ConfHash);

                // Fewer than four decoded bytes cannot hold the first value, so PDF14 is returned
                // before any BitConverter call.
                if (decConfHash == null || decConfHash.Length < 4)
                    return result;

                // get the config hash value
                uint confhashValue = System.BitConverter.ToUInt32(decConfHash, 0);

                // get the checksum value
                ushort checksumValue = System.BitConverter.ToUInt16(decConfHash, decConfHash.Length - 2);

                // compose the array in which the checksum is computed
                byte[] calcOneKey = new byte[decConfHash.Length - 2];
                // BitConverter reads in the machine's byte order, little-endian on common
                // platforms; calcOneKey is every byte except the trailing checksum.
                System.Array.Copy(decConfHash, 0, calcOneKey, 0, calcOneKey.Length);

                // compare the verify the checksum
                if ((ushort)checksumValue != (ushort)ComputeChecksum(calcOneKey))
                {
                    // an error has occured in the verification process: checksums are not the same
                    return result;
                }

                // get the oneKeyHash configuration value
                int oneKeyHashIdx = ruleIndex * 4 + 4;
                
                // check the bounds of the array
                if (ruleIndex < 0 || oneKeyHashIdx + 4 > decConfHash.Length - 2) 
                {
                    // an error has occured in the verification process: check config hash's bounds
                    return result;
                }

                // Any mismatch between the stored and computed hash leaves PDF14.
                uint oneKeyHashValue = System.BitConverter.ToUInt32(decConfHash, oneKeyHashIdx);
                if (ComputeFNVHash(System.BitConverter.GetBytes(confhashValue ^ _AdobePPKLiteOffset)) == oneKeyHashValue)
                {
                    result = PDFVersion.PDF15;
                }
                else
                {
                    // an error has occured in the verification process: hash wanted is X and the calced hash X'
                    return result;
                }
                #endregion
            }
            // if any exception occurs, return PDF version = 1.4
            catch 
            { 
                result = PDFVersion.PDF14; 
            }

            return result;
         
        }

        /// <summary>
        /// Returns a new array holding the same bytes, or null for null.
        /// </summary>
        internal static byte[] CloneBytes(byte[] arr)
        {
            if (arr == null)
                return null;

            byte[] bytes = new byte[arr.Length]; 

            System.Array.Copy(arr, bytes, arr.Length);

            return bytes;
        }

        #endregion

        #region Style Utility Functions

        /// <summary>
        /// Matches the four rendering intent names case-sensitively; any other value, including
        /// null, gives RelativeColorimetric.
        /// </summary>
        internal static RenderingIntents ParseRenderingIntent(string intent)
        {
            RenderingIntents ri = RenderingIntents.RelativeColorimetric;

            switch (intent)
            {
                case "AbsoluteColorimetric":
                    ri = RenderingIntents.AbsoluteColorimetric;
                    break;

                case "RelativeColorimetric":
                    ri = RenderingIntents.RelativeColorimetric;
                    break;

                case "Saturation":
                    ri = RenderingIntents.Saturation;
                    break;

                case "Perceptual":
                    ri = RenderingIntents.Perceptual;
                    break;

                default:
                    ri = RenderingIntents.RelativeColorimetric;
                    break;
            }

            return ri;
        }

        /// <summary>
        /// Codes 0, 1 and 2 map to Butt, Round and ProjectedSquare; any other number falls back to
        /// Butt.
        /// </summary>
        internal static LineCap ToLineCap(int lineCap)
        {
            LineCap lc = LineCap.Butt;

            switch (lineCap)
            {
                case 0:
                    lc = LineCap.Butt;
                    break;

                case 1:
                    lc = LineCap.Round;
                    break;

                case 2:
                    lc = LineCap.ProjectedSquare;
                    break;

                default:
                    lc = LineCap.Butt;
                    break;
            }

            return lc;
        }

        /// <summary>
        /// Codes 0, 1 and 2 map to Miter, Round and Bevel; any other number falls back to Miter.
        /// </summary>
        internal static LineJoin ToLineJoin(int lineJoin)
        {
            LineJoin lc = LineJoin.Miter;

            switch (lineJoin)
            {
                case 0:
                    lc = LineJoin.Miter;
                    break;

                case 1:
                    lc = LineJoin.Round;
                    break;

                case 2:
                    lc = LineJoin.Bevel;
                    break;

                default:
                    lc = LineJoin.Miter;
                    break;
            }

            return lc;
        }

        /// <summary>
        /// Exact, case-sensitive match on blend mode names; unknown names and null give Normal.
        /// </summary>
        internal static BlendModes ParseBlendMode(string blend)
        {
            BlendModes result = BlendModes.Normal;

            switch (blend)
            {
                case "Normal":
                    result = BlendModes.Normal;
                    break;

                case "Compatible":
                    result = BlendModes.Compatible;
                    break;

                case "Multiply":
                    result = BlendModes.Multiply;
                    break;

                case "Screen":
                    result = BlendModes.Screen;
                    break;

                case "Overlay":
                    result = BlendModes.Overlay;
                    break;

                case "Darken":
                    result = BlendModes.Darken;
                    break;

                case "Lighten":
                    result = BlendModes.Lighten;
                    break;

                case "ColorDodge":
                    result = BlendModes.ColorDodge;
                    break;

                case "ColorBurn":
                    result = BlendModes.ColorBurn;
                    break;

                case "HardLight":
                    result = BlendModes.HardLight;
                    break;

                case "SoftLight":
                    result = BlendModes.SoftLight;
                    break;

                case "Difference":
                    result = BlendModes.Difference;
                    break;

                case "Exclusion":
                    result = BlendModes.Exclusion;
                    break;

                default:
                    result = BlendModes.Normal;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reads a dash pattern of the form [[dash values] phase]: the phase must parse as an
        /// integer or null is returned. Inner entries that are not numbers, or not integers such as
        /// 2.5, are left out; when none remain, or item 0 is not an array, the dash array is null
        /// while the phase is kept. Example: [[3 2] 0] gives dashes 3 and 2 with phase 0.
        /// </summary>
        internal static LineDashStyle GetLineDashStyle(PdfData pd)
        {
            if (pd == null || pd.DataType != PdfDataType.Array)
                return null;

            PdfArray parent = (PdfArray)pd;

            if (parent == null || parent.Items.Count < 2)
                return null;

            int phase;
            int[] dashArray = null;

            if (!TryParseInt(parent.Items[1], out phase))
                return null;

            PdfData tmpPd = parent.Items[0];

            if (tmpPd != null && tmpPd.DataType == PdfDataType.Array)
            {
                PdfData pOperand;
                PdfDataList list = ((PdfArray)tmpPd).Items;
                List<int> iDashArray = new List<int>();
                
                for (int k = 0; k < list.Count; k++)
                {
                    pOperand = list[k];

                    if (pOperand != null && pOperand.DataType == PdfDataType.Number)
                    {
                        int iDashStyle = 0;

                        if (TryParseInt(pOperand, out iDashStyle))
                            iDashArray.Add(iDashStyle);
                    }
                }

                if (iDashArray.Count > 0)
                    dashArray = iDashArray.ToArray();
            }

            return new LineDashStyle(dashArray, phase);
        }

        internal static bool GetLineDashStyle(LineDashStyle dashStyle, out PdfArray pa)
        {
            // pa is always assigned, so for a null style the method returns false with pa an empty
            // array rather than null.
            pa = new PdfArray();
            
            if (dashStyle == null)
                return false;

            PdfArray parent = new PdfArray();

            int[] dashArray = dashStyle.DashArray;
            if (dashArray != null && dashArray.Length != 0)
            {
                for (int i = 0; i < dashArray.Length; i++)
                {
                    parent.Add(new PdfNumber(dashArray[i]));
                }
            }

            // The result has the form [[dash values] phase]; a null or empty dash array gives [[]
            // phase].
            pa.Add(parent);
            pa.Add(new PdfNumber(dashStyle.Phase));

            return true;
        }
        #endregion

        #region Path Utility functions

        /// <summary>
        /// Returns the text after the last backslash, slash or colon, or the whole path when none
        /// occurs. Null, or a path containing a double quote, &lt;, &gt;, | or a control character
        /// below 32, is returned unchanged without searching. Example: C:\docs\a.pdf gives a.pdf,
        /// and a path ending in a separator gives an empty string.
        /// </summary>
        internal static string GetFileName(string path)
        {
            if (path == null)
                return path;
            else if (path.IndexOfAny(InvalidPathChars) >= 0)
                return path;

            int len = path.Length;
            int i = len;

            while (--i >= 0)
            {
                char ch1 = path[i];

                // we've found the first \ or /
                if (ch1 == '\\' || ch1 == '/' || ch1 == ':')
                    return path.Substring (i + 1, len - i - 1);
            }
            
            return path;
        }

        /// <summary>
        /// Unlike GetFileExtension, keeps the dot and returns null or paths with invalid characters
        /// unchanged. The last dot wins, so archive.tar.gz gives .gz; a trailing dot, or a
        /// separator met before any dot, gives string.Empty.
        /// </summary>
        internal static string GetExtensionWithDot(string path)
        {
            if (path == null)
                return path;
            else if (path.IndexOfAny(InvalidPathChars) >= 0)
                return path;

            int len = path.Length;
            int i = len;

            while (--i >= 0)
            {
                char ch1 = path[i];

                // we've found the firs extension
                if (ch1 == '.')
                    return (i != len - 1) ? path.Substring(i, len - i) : string.Empty;
                // ignore all the names with a extension like ..\
                else if (ch1 == '\\' || ch1 == '/' || ch1 == ':')
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Expects a dotted extension as produced by GetExtensionWithDot; keys are lower case and
        /// the default comparer is case-sensitive, so .PDF falls back to text/plain, as does any
        /// unknown extension. Some values hold several comma-separated types in one string.
        /// </summary>
        internal static string GetMimeType(string fileExt)
        {
            string mimeType = "text/plain";

            // The table is built on the first call and reused by every later call without being
            // rebuilt.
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

            return mimeTypes.ContainsKey(fileExt) ? mimeTypes[fileExt] : mimeType;
        }

        #endregion
    }
}
