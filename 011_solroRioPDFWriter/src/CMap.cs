/*
 * Parses a CMap program from a PDF into a CMap that maps character codes to Unicode text and to
 * CIDs. CMapParser.Parse pulls tokens from NextToken, which reads the ReaderBase byte by byte and
 * can push one byte back through pending. Non-operator tokens pile up as operands until an
 * operator arrives. The begin operators hand off to Read methods that consume entries up to the
 * next operator. Each named CMap is remembered by the parser instance, so usecmap can only take in
 * a CMap parsed earlier by that same parser.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace solroRio.PDFWriter.CMap
{
    /// <summary>
    /// A CMap read from a PDF (a font's ToUnicode stream, or an embedded encoding CMap): its codespace ranges,
    /// the codes mapped to Unicode text (bfchar/bfrange) and the codes mapped to CIDs (cidchar/cidrange).
    /// </summary>
    internal class CMap
    {
        private List<CodespaceRange> codespaceRanges = new List<CodespaceRange>();

        /// <summary>Unicode text by code, one table per code length in bytes (1 to 4).</summary>
        private Dictionary<int, string>[] textByCode = new Dictionary<int, string>[5];

        /// <summary>
        /// Single codes from cidchar; lookupCID checks this table before cidRanges, so an explicit
        /// code wins over any range that covers it.
        /// </summary>
        private Dictionary<int, int> cidByCode = new Dictionary<int, int>();
        /// <summary>
        /// Each entry is {first code, last code, CID of the first code}. The list is searched in
        /// insertion order, so the first covering range decides.
        /// </summary>
        private List<int[]> cidRanges = new List<int[]>();

        /// <summary>
        /// Starts as the name passed to Parse and is replaced by a /CMapName def; the parser files
        /// the map under "/" + Name for later usecmap lookups.
        /// </summary>
        internal string Name;

        internal CMap()
        {
            // Every table is created up front so AddMapping, lookup and UseCMap can index any
            // length without null checks; slot 0 stays empty since lengths start at 1.
            for (int i = 0; i < textByCode.Length; i++)
            {
                textByCode[i] = new Dictionary<int, string>();
            }
        }

        internal List<CodespaceRange> CodespaceRanges
        {
            get { return codespaceRanges; }
        }

        internal void AddCodespaceRange(CodespaceRange range)
        {
            codespaceRanges.Add(range);
        }

        internal void AddMapping(int code, int length, string text)
        {
            // A mapping with a length outside 1 to 4 is dropped without error. A second mapping of
            // the same code and length replaces the first.
            if (length >= 1 && length < textByCode.Length)
            {
                textByCode[length][code] = text;
            }
        }

        internal void AddCidMapping(int code, int cid)
        {
            // The indexer makes a repeated code keep its last CID.
            cidByCode[code] = cid;
        }

        internal void AddCidRange(int first, int last, int cid)
        {
            cidRanges.Add(new int[] { first, last, cid });
        }

        /// <summary>Takes the mappings of a CMap this one uses (usecmap).</summary>
        internal void UseCMap(CMap parent)
        {
            codespaceRanges.AddRange(parent.codespaceRanges);
            for (int i = 0; i < textByCode.Length; i++)
            {
                foreach (KeyValuePair<int, string> entry in parent.textByCode[i])
                {
                    // Only codes this map lacks are copied, and AddMapping overwrites. Either way
                    // this map's own entries win, whether usecmap comes before or after them in
                    // the program.
                    if (!textByCode[i].ContainsKey(entry.Key))
                    {
                        textByCode[i].Add(entry.Key, entry.Value);
                    }
                }
            }
            foreach (KeyValuePair<int, int> entry in parent.cidByCode)
            {
                if (!cidByCode.ContainsKey(entry.Key))
                {
                    cidByCode.Add(entry.Key, entry.Value);
                }
            }
            // Parent ranges are appended after the ranges already held. Since lookupCID takes the
            // first covering range, earlier local ranges beat the parent's, while ranges added
            // after usecmap come behind them.
            cidRanges.AddRange(parent.cidRanges);
        }

        internal bool HasTextMappings
        {
            get
            {
                foreach (Dictionary<int, string> table in textByCode)
                {
                    if (table.Count > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>The Unicode text of a code of the given byte length, null when the map has none.</summary>
        internal string lookup(int code, int length)
        {
            string text;
            // The length must match the one the code was stored with. Code 0x41 read as one byte
            // and as <0041> (two bytes) are separate entries.
            if (length >= 1 && length < textByCode.Length && textByCode[length].TryGetValue(code, out text))
            {
                return text;
            }
            return null;
        }

        /// <summary>The CID of a code as a one-character string, null when the map has none.</summary>
        internal string lookupCID(int code)
        {
            int cid;
            if (cidByCode.TryGetValue(code, out cid))
            {
                // The CID is returned as a char, so only its low 16 bits are kept.
                return ((char)cid).ToString();
            }
            foreach (int[] range in cidRanges)
            {
                if (code >= range[0] && code <= range[1])
                {
                    // The offset into the range is added to the range's first CID. For a range
                    // {0x20, 0x7E, 1}, code 0x41 gives 1 + 0x21 = 34.
                    return ((char)(range[2] + code - range[0])).ToString();
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Reads a CMap program: the PostScript-like operators codespacerange, bfchar, bfrange, cidchar, cidrange,
    /// usecmap (of an earlier CMap given in the same parser) and the CMapName.
    /// </summary>
    internal class CMapParser
    {
        private ReaderBase input;
        /// <summary>
        /// -2 means no pushed-back byte. -1 cannot serve because Read passes on -1 from
        /// ReadRawByte, which NextToken takes as end of input.
        /// </summary>
        private int pending = -2;
        /// <summary>
        /// Keys carry a leading slash because usecmap operands arrive as /name tokens, which keep
        /// their slash.
        /// </summary>
        private Dictionary<string, CMap> known = new Dictionary<string, CMap>();

        /// <summary>Reads a CMap; name is the name it is known by (may be empty).</summary>
        internal CMap Parse(string name, ReaderBase reader)
        {
            this.input = reader;
            // Clears any byte pushed back during a previous Parse so it does not leak into this
            // reader's input.
            this.pending = -2;
            CMap result = new CMap();
            result.Name = name;
            List<object> operands = new List<object>();
            object token;
            while ((token = this.NextToken()) != null)
            {
                // Anything but an Operator is kept as an operand for the next operator. The list
                // is cleared after every operator, so operands never carry across operators.
                Operator op = token as Operator;
                if (op == null)
                {
                    operands.Add(token);
                    continue;
                }
                switch (op.Name)
                {
                    // Each Read method consumes entries until it meets any operator token,
                    // normally the matching end operator, and discards that token.
                    case "begincodespacerange":
                        this.ReadCodespaceRanges(result);
                        break;
                    case "beginbfchar":
                        this.ReadBfChars(result);
                        break;
                    case "beginbfrange":
                        this.ReadBfRanges(result);
                        break;
                    case "begincidchar":
                        this.ReadCidChars(result);
                        break;
                    case "begincidrange":
                        this.ReadCidRanges(result);
                        break;
                    case "usecmap":
                        {
                            // The CMap name is the operand just before usecmap, as in "/SomeName
                            // usecmap"; an unknown name is ignored and nothing is inherited.
                            string parent = operands.Count > 0 ? operands[operands.Count - 1] as string : null;
                            CMap used;
                            if (parent != null && this.known.TryGetValue(parent, out used))
                            {
                                result.UseCMap(used);
                            }
                        }
                        break;
                    case "def":
                        // Matches "/CMapName /X def": the operands end in "/CMapName" and "/X",
                        // and the slash is stripped so Name becomes "X".
                        if (operands.Count >= 2 && "/CMapName".Equals(operands[operands.Count - 2]) && operands[operands.Count - 1] is string)
                        {
                            result.Name = ((string)operands[operands.Count - 1]).TrimStart('/');
                        }
                        break;
                }
                operands.Clear();
            }
            // An unnamed map is not remembered. Parsing another map of the same name replaces the
            // earlier entry.
            if (!string.IsNullOrEmpty(result.Name))
            {
                this.known["/" + result.Name] = result;
            }
            return result;
        }

        private void ReadCodespaceRanges(CMap map)
        {
            object token;
            // Entries come in pairs of strings; a pair where either token is not a string is
            // consumed and skipped.
            while ((token = this.NextToken()) != null && !(token is Operator))
            {
                byte[] start = token as byte[];
                byte[] end = this.NextToken() as byte[];
                if (start != null && end != null)
                {
                    CodespaceRange range = new CodespaceRange();
                    range.setStart(start);
                    range.setEnd(end);
                    map.AddCodespaceRange(range);
                }
            }
        }

        private void ReadBfChars(CMap map)
        {
            object token;
            while ((token = this.NextToken()) != null && !(token is Operator))
            {
                byte[] code = token as byte[];
                object dest = this.NextToken();
                // The destination must be a string (hex or literal); an entry with a name or
                // number there is read and skipped.
                if (code != null && dest is byte[])
                {
                    // The code's bytes give both its value and its length: <0003> is code 3 with
                    // length 2.
                    map.AddMapping(ToInt(code), code.Length, ToText((byte[])dest));
                }
            }
        }

        private void ReadBfRanges(CMap map)
        {
            object token;
            while ((token = this.NextToken()) != null && !(token is Operator))
            {
                byte[] first = token as byte[];
                byte[] last = this.NextToken() as byte[];
                object dest = this.NextToken();
                // A malformed entry is skipped only after its three tokens have already been
                // consumed, so the following entries stay aligned.
                if (first == null || last == null)
                {
                    continue;
                }
                int start = ToInt(first);
                int end = ToInt(last);
                if (dest is byte[])
                {
                    // Consecutive codes take consecutive text: the last byte of the destination counts up.
                    byte[] text = (byte[])((byte[])dest).Clone();
                    // Example: <0020> <0022> <0041> maps 0x20, 0x21 and 0x22 to "A", "B" and "C".
                    // At most 65536 codes are mapped per range, and a range with end below start
                    // maps nothing.
                    for (int code = start; code <= end && code - start < 65536; code++)
                    {
                        map.AddMapping(code, first.Length, ToText(text));
                        Increment(text);
                    }
                }
                else if (dest is List<object>)
                {
                    List<object> texts = (List<object>)dest;
                    // In the array form each code takes the next array item. Items past the range
                    // end are ignored, and non-string items leave their code unmapped.
                    for (int i = 0; i < texts.Count && start + i <= end; i++)
                    {
                        if (texts[i] is byte[])
                        {
                            map.AddMapping(start + i, first.Length, ToText((byte[])texts[i]));
                        }
                    }
                }
            }
        }

        private void ReadCidChars(CMap map)
        {
            object token;
            while ((token = this.NextToken()) != null && !(token is Operator))
            {
                byte[] code = token as byte[];
                object cid = this.NextToken();
                // The CID must be an integer token; any other token is consumed and the entry
                // skipped.
                if (code != null && cid is int)
                {
                    map.AddCidMapping(ToInt(code), (int)cid);
                }
            }
        }

        private void ReadCidRanges(CMap map)
        {
            object token;
            while ((token = this.NextToken()) != null && !(token is Operator))
            {
                byte[] first = token as byte[];
                byte[] last = this.NextToken() as byte[];
                object cid = this.NextToken();
                if (first != null && last != null && cid is int)
                {
                    map.AddCidRange(ToInt(first), ToInt(last), (int)cid);
                }
            }
        }

        private static int ToInt(byte[] code)
        {
            int value = 0;
            // Big-endian, at most four bytes with any further bytes ignored: <0102> gives 0x0102 =
            // 258.
            for (int i = 0; i < code.Length && i < 4; i++)
            {
                value = (value << 8) | code[i];
            }
            return value;
        }

        /// <summary>UTF-16BE bytes as text (a single byte as its character).</summary>
        private static string ToText(byte[] bytes)
        {
            // A one-byte destination is taken as a character code, not as half of a UTF-16 unit.
            if (bytes.Length == 1)
            {
                return ((char)bytes[0]).ToString();
            }
            // An odd trailing byte is dropped: <004100> gives "A".
            return Encoding.BigEndianUnicode.GetString(bytes, 0, bytes.Length - bytes.Length % 2);
        }

        private static void Increment(byte[] bytes)
        {
            // Adds one with carry from the last byte: {0x00, 0xFF} becomes {0x01, 0x00}, and all
            // 0xFF bytes wrap to all zeros.
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                if (++bytes[i] != 0)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Marks bare words, so they can be told apart from /names, which come back as plain
        /// strings.
        /// </summary>
        private sealed class Operator
        {
            internal string Name;
        }

        private int Read()
        {
            if (this.pending != -2)
            {
                int value = this.pending;
                this.pending = -2;
                return value;
            }
            return this.input.ReadRawByte();
        }

        private static bool IsWhite(int c)
        {
            // NUL counts as white space, as it does in PDF syntax.
            return c == ' ' || c == '\r' || c == '\n' || c == '\t' || c == '\f' || c == 0;
        }

        private static bool IsDelimiter(int c)
        {
            return c == '(' || c == ')' || c == '<' || c == '>' || c == '[' || c == ']' || c == '{' || c == '}' || c == '/' || c == '%';
        }

        /// <summary>The next token: byte[] (hex or literal string), int, string (a /name), List&lt;object&gt;
        /// (an array), an Operator, or null at the end.</summary>
        private object NextToken()
        {
            int c = this.Read();
            // Skips white space and % comments, each comment running to the end of its line.
            while (c != -1 && (IsWhite(c) || c == '%'))
            {
                if (c == '%')
                {
                    while (c != -1 && c != '\r' && c != '\n')
                    {
                        c = this.Read();
                    }
                }
                c = this.Read();
            }
            if (c == -1)
            {
                return null;
            }
            StringBuilder text = new StringBuilder();
            switch (c)
            {
                case '<':
                    {
                        int next = this.Read();
                        // "<<" is returned as an operator so a dictionary opening is not read as a
                        // hex string.
                        if (next == '<')
                        {
                            return new Operator { Name = "<<" };
                        }
                        List<byte> bytes = new List<byte>();
                        int high = -1;
                        for (c = next; c != -1 && c != '>'; c = this.Read())
                        {
                            // Non-hex characters, such as white space inside the string, are
                            // skipped.
                            int digit = Uri.IsHexDigit((char)c) ? Convert.ToInt32(((char)c).ToString(), 16) : -1;
                            if (digit < 0)
                            {
                                continue;
                            }
                            if (high < 0)
                            {
                                high = digit;
                            }
                            else
                            {
                                bytes.Add((byte)(high * 16 + digit));
                                high = -1;
                            }
                        }
                        // With an odd number of digits the last one is a high nibble: <414> gives
                        // 0x41, 0x40.
                        if (high >= 0)
                        {
                            bytes.Add((byte)(high * 16));
                        }
                        return bytes.ToArray();
                    }
                case '>':
                    // The byte after '>' is consumed as the second '>' of ">>" without being
                    // checked.
                    this.Read();
                    return new Operator { Name = ">>" };
                case '(':
                    {
                        List<byte> bytes = new List<byte>();
                        int depth = 1;
                        // Balanced parentheses inside the string are kept: (a(b)c) gives the bytes
                        // "a(b)c".
                        for (c = this.Read(); c != -1; c = this.Read())
                        {
                            if (c == '\\')
                            {
                                c = this.Read();
                                if (c >= '0' && c <= '7')
                                {
                                    int value = c - '0';
                                    // Up to three octal digits make one byte; the first non-octal
                                    // byte is pushed back for the next Read.
                                    for (int i = 0; i < 2; i++)
                                    {
                                        int d = this.Read();
                                        if (d < '0' || d > '7')
                                        {
                                            this.pending = d;
                                            break;
                                        }
                                        value = value * 8 + d - '0';
                                    }
                                    bytes.Add((byte)value);
                                    continue;
                                }
                                // Other escaped characters stand for themselves, so \(, \) and \\
                                // give (, ) and \.
                                bytes.Add((byte)(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c == 'b' ? '\b' : c == 'f' ? '\f' : c));
                                continue;
                            }
                            if (c == '(')
                            {
                                depth++;
                            }
                            else if (c == ')' && --depth == 0)
                            {
                                break;
                            }
                            bytes.Add((byte)c);
                        }
                        return bytes.ToArray();
                    }
                case '[':
                    {
                        List<object> items = new List<object>();
                        object item;
                        // Items are read recursively until a "]" operator; an unclosed array ends
                        // at end of input.
                        while ((item = this.NextToken()) != null)
                        {
                            Operator op = item as Operator;
                            if (op != null && op.Name == "]")
                            {
                                break;
                            }
                            items.Add(item);
                        }
                        return items;
                    }
                case ']':
                case '{':
                case '}':
                    // In Parse these match no case, so their only effect there is to clear the
                    // collected operands.
                    return new Operator { Name = ((char)c).ToString() };
                case '/':
                    text.Append('/');
                    for (c = this.Read(); c != -1 && !IsWhite(c) && !IsDelimiter(c); c = this.Read())
                    {
                        text.Append((char)c);
                    }
                    // The byte that ended the name is pushed back so the next token starts with
                    // it, such as the '[' in "/Name[".
                    this.pending = c;
                    return text.ToString();
                default:
                    for (; c != -1 && !IsWhite(c) && !IsDelimiter(c); c = this.Read())
                    {
                        text.Append((char)c);
                    }
                    this.pending = c;
                    int number;
                    // Only integers become numbers. Other words, such as beginbfchar, and also a
                    // real such as 1.5, come back as operators.
                    if (int.TryParse(text.ToString(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number))
                    {
                        return number;
                    }
                    return new Operator { Name = text.ToString() };
            }
        }
    }
}
