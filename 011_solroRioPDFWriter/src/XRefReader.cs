/*
 * Reads a PDF's cross-reference data and turns the recorded offsets into loaded objects for the
 * document. Reading starts at the offset after the last "startxref". It tries a cross-reference
 * stream first, then a classic xref table, and follows Prev links through a set of visited offsets
 * so that a looping chain ends. If the offset does not lead to an "xref" keyword, the table is
 * rebuilt by scanning every line. SetXrefEntry places entries in document.xrefTable and lets the
 * first section read win unless told to overwrite. Static loaders read objects through the
 * document's StringHelper, expand object streams and cache each result on its entry's Target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using solroRio.PDFWriter;
using solroRio.PDFWriter.Element;
namespace solroRio.PDFWriter
{
    // .PDF file parser: This class contains the methods to read the
    //  cross-reference data of a .pdf file and load the objects it points to.
    internal class XRefReader : ObjectParser
    {
        /// <summary>
        /// ASCII codes of the letters that IsEndOfLine compares byte by byte to recognise
        /// "endstream" and "endobj".
        /// </summary>
        private static int CharE = 101;
        private static int CharN = 110;
        private static int CharD = 100;
        private static int CharS = 115;
        private static int CharT = 116;
        private static int CharR = 114;
        private static int CharA = 97;
        private static int CharM = 109;
        private static int CharO = 111;
        private static int CharB = 98;
        private static int CharJ = 106;
        /// <summary>
        /// The bytes of "endstream"; when a partial match fails, the prefix that matched is written
        /// back into the data from here.
        /// </summary>
        private static byte[] EndstreamBytes = new byte[]
        {
            (byte)CharE,
            (byte)CharN,
            (byte)CharD,
            (byte)CharS,
            (byte)CharT,
            (byte)CharR,
            (byte)CharE,
            (byte)CharA,
            (byte)CharM
        };
        private static byte[] EndobjBytes = new byte[]
        {
            (byte)CharE,
            (byte)CharN,
            (byte)CharD,
            (byte)CharO,
            (byte)CharB,
            (byte)CharJ
        };
        /// <summary>
        /// Offsets of the xref sections read in the current pass. A Prev offset is followed only
        /// when adding it here succeeds, which ends a Prev chain that loops back.
        /// </summary>
        private HashSet<int> visitedXRefOffsets = new HashSet<int>();

        internal XRefReader(DocumentBase document, ReaderBase reader)
            : base(reader, document, false)
        {
        }

        /// <summary>
        /// Decodes hex digits into one char per pair, from ch (a byte already read) up to '&gt;' or
        /// end of input, ignoring PDF whitespace. The first digit of a pair appends its value
        /// shifted left by 4 and the second is added to it, so "4F" gives 0x40 and then 0x4F. With
        /// an odd number of digits the last char keeps a low nibble of 0. A non-hex byte throws.
        /// </summary>
        internal System.Text.StringBuilder ReadHexString(int ch)
        {
            bool highNibble = true;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            int num = 0;
            while (ch >= 0 && ch != 62)
            {
                if (!Helper.IsPdfWhitespace(ch))
                {
                    ch = Helper.GetHexValue(ch);
                    if (ch < 0)
                    {
                        stringBuilder.Length = 0;
                        throw new PDFWriterException("Error Reading Hex String");
                    }
                    if (highNibble)
                    {
                        num = ch << 4;
                        stringBuilder.Append((char)num);
                        highNibble = false;
                    }
                    else
                    {
                        stringBuilder[stringBuilder.Length - 1] = (char)(num + ch);
                        highNibble = true;
                    }
                }
                ch = this.lexer.ReadRawByte();
            }
            return stringBuilder;
        }

        /// <summary>
        /// Reads an unsigned run of ASCII digits after whitespace. No digits, or digits that do not
        /// parse as an int, give 0. The first non-digit byte is pushed back, so "-5" reads as 0 and
        /// leaves '-' unread.
        /// </summary>
        private int ReadInteger()
        {
            this.SkipWhitespace();
            int result = 0;
            int ch = 0;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            while (true)
            {
                ch = this.lexer.ReadRawByte();
                if (ch == -1 || ch < 48 || ch > 57)
                {
                    break;
                }
                stringBuilder.Append((char)ch);
            }
            if (stringBuilder.Length > 0 && !Helper.TryParseInt(stringBuilder.ToString(), out result))
            {
                result = 0;
            }
            if (ch != -1)
            {
                this.lexer.UnreadByte(ch);
            }
            return result;
        }

        /// <summary>
        /// Searches only the last 1024 bytes, or the whole input if it is shorter, for the last
        /// "startxref". With length 5000 the tail starts at 3976, and a match at index 1000 seeks
        /// to 3976 + 1000 + 9, just past the keyword. A missing keyword is noted on the document's
        /// readErrors and then throws.
        /// </summary>
        private int FindStartXRef()
        {
            int num = System.Math.Min(1024, this.lexer.GetLength());
            int length = this.lexer.GetLength();
            this.lexer.Seek(length - num);
            string text = this.lexer.ReadString(num);
            int index = text.LastIndexOf("startxref");
            if (index < 0)
            {
                this.document.readErrors.b = true;
                this.document.readErrors.f += "startxref not found";
                throw new PDFWriterException("startxref not found");
            }
            this.lexer.Seek(length - num + index + 9);
            this.SkipEol();
            index = this.ReadInteger();
            return index;
        }

        /// <summary>
        /// Clears the table and assumes a classic table. It first tries an xref stream through
        /// startxref and reads a table from that offset only if the stream read returns false. Both
        /// calls pass findStart true, so each one resets the visited offsets.
        /// </summary>
        internal void SkipInlineImageEnd()
        {
            this.document.xrefTable.Clear();
            this.document.xrefType = XRefType.Table;
            if (this.ReadXRefStream(-1, true))
            {
                this.document.xrefType = XRefType.Stream;
                return;
            }
            this.ReadXRefTable(-1, true);
        }

        /// <summary>
        /// Reads one classic section and its trailer at offset, or at the startxref offset when
        /// findStart is true, then recurses into Prev. An offset of 0 or less does nothing, and
        /// text other than "xref" at the offset triggers a full rebuild instead.
        /// </summary>
        internal void ReadXRefTable(int offset, bool findStart)
        {
            if (findStart)
            {
                offset = this.FindStartXRef();
                this.document.previousXRefOffset = offset;
                this.visitedXRefOffsets.Clear();
                this.visitedXRefOffsets.Add(offset);
            }
            if (offset <= 0)
            {
                return;
            }
            this.lexer.Seek(offset);
            string text = this.ReadBareText();
            if (Helper.IsNullOrEmpty(text) || !text.Trim().Equals("xref"))
            {
                this.RebuildXRef();
                return;
            }
            int objectNumber = 0;
            int count = 0;
            int entryOffset = 0;
            int generation = 0;
            int peek = -1;
            // Each subsection begins "first count". At "trailer", ReadInteger returns 0 for both
            // numbers, and a count of 0 ends the loop.
            while (true)
            {
                objectNumber = this.ReadInteger();
                count = this.ReadInteger();
                if (count == 0)
                {
                    break;
                }
                this.SkipWhitespace();
                // Entry lines read "offset generation n|f". A line that starts with a delimiter or
                // 't', is empty, or has fewer than three fields ends this subsection.
                for (int i = 0; i < count; i++)
                {
                    peek = this.lexer.PeekByte();
                    if (peek == -1 || Helper.IsPdfDelimiter(peek) || peek == 116)
                    {
                        break;
                    }
                    string text2 = this.lexer.ReadLine();
                    if (Helper.IsNullOrEmpty(text2))
                    {
                        break;
                    }
                    string[] array = text2.Split(new char[]
                    {
                        ' '
                    }, StringSplitOptions.RemoveEmptyEntries);
                    if (array.Length < 3)
                    {
                        break;
                    }
                    // When a subsection that starts at 1 opens with "0000000000 65535 f", that
                    // line is taken as object 0 and the following lines count up from 1.
                    if (i == 0 && objectNumber == 1 && array[0] == "0000000000" && array[1] == "65535" && array[2] == "f")
                    {
                        objectNumber--;
                    }
                    // The last field picks the kind. In-use entries are stored only if offset and
                    // generation parse. A free object 0 is stored as null, and other free objects
                    // get a default XrefEntry.
                    string text3 = array[array.Length - 1];
                    if (text3 == "n")
                    {
                        if (Helper.TryParseInt(array[0], out entryOffset) && Helper.TryParseInt(array[1], out generation))
                        {
                            this.SetXrefEntry(objectNumber, new XrefEntry(entryOffset, generation), false, false);
                        }
                    }
                    else if (text3 == "f")
                    {
                        this.SetXrefEntry(objectNumber, (objectNumber != 0) ? new XrefEntry() : null, false, false);
                    }
                    objectNumber++;
                    this.SkipWhitespace();
                }
            }
            // The trailer is read only if the next byte, possibly after whitespace, is 't';
            // otherwise the section ends with no trailer or Prev.
            if (this.lexer.PeekByte() != 116)
            {
                this.SkipWhitespace();
                if (this.lexer.PeekByte() != 116)
                {
                    return;
                }
            }
            int position = this.lexer.GetPosition();
            string text4 = this.lexer.ReadLine();
            if (Helper.IsNullOrEmpty(text4))
            {
                return;
            }
            // XRefStm switches the type to Hybrid before its stream is read, which changes how
            // SetXrefEntry merges the stream's entries with the table's.
            PdfTrailer pdfTrailer = this.ReadTrailer(text4, position);
            int xrefStreamOffset = -1;
            if (pdfTrailer.TryGetInt(PdfKey.XRefStm, out xrefStreamOffset))
            {
                this.document.xrefType = XRefType.Hybrid;
                this.ReadXRefStream(xrefStreamOffset, false);
            }
            // Only the first trailer read is kept, which is the trailer of the section that
            // startxref points to.
            if (this.document.trailer == null)
            {
                this.document.trailer = pdfTrailer;
            }
            int previous = pdfTrailer.PreviousOffset();
            if (previous > 0 && this.visitedXRefOffsets.Add(previous))
            {
                this.ReadXRefTable(previous, false);
                return;
            }
        }

        /// <summary>
        /// A line that is exactly "trailer" parses its dictionary from the current position. A line
        /// that only starts with it, such as "trailer&lt;&lt;", seeks to lineStart + 7, just past
        /// the keyword. Any other line gives null. pendingOffset records where the dictionary
        /// ended.
        /// </summary>
        private PdfTrailer ReadTrailer(string line, int lineStart)
        {
            if (!line.Trim().Equals("trailer"))
            {
                if (line.StartsWith("trailer"))
                {
                    this.lexer.Seek(lineStart + 7);
                }
                else
                {
                    return null;
                }
            }
            PdfTrailer pdfTrailer = new PdfTrailer(this.document, false);
            int endOffset = -1;
            pdfTrailer.dictionary = this.ParseDictionary(out endOffset, true);
            pdfTrailer.pendingOffset = endOffset;
            return pdfTrailer;
        }

        /// <summary>
        /// Pads the table with nulls until the index exists: with 3 entries, object 5 adds 3 nulls.
        /// With overwrite, the entry replaces whatever is there. Otherwise, in non-hybrid files
        /// only a null slot is filled. In hybrid files a stream entry can also replace an existing
        /// empty entry that is not in use, and a table entry that matches an in-use entry's
        /// GetObjectNumber value only marks that entry active.
        /// </summary>
        private void SetXrefEntry(int objectNumber, XrefEntry entry, bool fromStream, bool overwrite)
        {
            if (objectNumber >= this.document.xrefTable.Count)
            {
                for (int i = objectNumber - this.document.xrefTable.Count + 1; i > 0; i--)
                {
                    this.document.xrefTable.AddEntry(null);
                }
            }
            if (overwrite)
            {
                this.document.xrefTable.SetEntry(objectNumber, entry);
                return;
            }
            if (this.document.xrefType == XRefType.Hybrid)
            {
                XrefEntry existing = this.document.xrefTable.GetEntry(objectNumber);
                if (existing == null)
                {
                    this.document.xrefTable.SetEntry(objectNumber, entry);
                    return;
                }
                if (fromStream)
                {
                    if (existing.IsEmptyEntry() && !existing.IsInUse())
                    {
                        this.document.xrefTable.SetEntry(objectNumber, entry);
                        return;
                    }
                }
                else if (entry != null && !entry.IsEmptyEntry() && existing.IsInUse() && existing.GetObjectNumber() == entry.GetObjectNumber())
                {
                    existing.SetActive(true);
                    return;
                }
            }
            else if (this.document.xrefTable.GetEntry(objectNumber) == null)
            {
                this.document.xrefTable.SetEntry(objectNumber, entry);
            }
        }

        /// <summary>
        /// Returns false if the object at offset is not a usable xref stream, which lets
        /// SkipInlineImageEnd fall back to a table. It needs Type XRef, Length, Size, and a W array
        /// of three non-negative numbers whose sum is between 1 and int.MaxValue.
        /// </summary>
        internal bool ReadXRefStream(int offset, bool findStart)
        {
            if (findStart)
            {
                offset = this.FindStartXRef();
                this.document.previousXRefOffset = offset;
                this.visitedXRefOffsets.Clear();
                this.visitedXRefOffsets.Add(offset);
            }
            if (offset <= 0)
            {
                return false;
            }
            this.lexer.Seek(offset);
            int dataStart = -1;
            PdfObjectReference reference = this.ReadObjectHeader(offset, out dataStart);
            if (reference == null)
            {
                return false;
            }
            PdfObject PdfObject = XRefReader.LoadObjectAt(reference.ObjectNumber(), reference.GenerationNumber(), offset, this.document);
            if (PdfObject == null)
            {
                return false;
            }
            PdfData DictionaryItem = PdfObject.GetDictionaryItem(PdfKey.Type);
            if (DictionaryItem == null || DictionaryItem.DataType != PdfDataType.Name || !Helper.StringEquals(DictionaryItem.RawData, "XRef", false))
            {
                return false;
            }
            DictionaryItem = PdfObject.GetDictionaryItem("Length");
            if (DictionaryItem == null)
            {
                return false;
            }
            int size = 0;
            if (!PdfObject.TryGetInt("Size", out size))
            {
                return false;
            }
            DictionaryItem = PdfObject.GetDictionaryItem("W");
            if (DictionaryItem == null || DictionaryItem.DataType != PdfDataType.Array)
            {
                return false;
            }
            PdfArray PdfArray = (PdfArray)DictionaryItem;
            if (PdfArray.Items.Count != 3)
            {
                return false;
            }
            int typeWidth = 0;
            DictionaryItem = PdfArray.Items[0];
            if (DictionaryItem == null || DictionaryItem.DataType != PdfDataType.Number || !Helper.TryParseInt(DictionaryItem.RawData, out typeWidth))
            {
                return false;
            }
            int field2Width = 0;
            DictionaryItem = PdfArray.Items[1];
            if (DictionaryItem == null || DictionaryItem.DataType != PdfDataType.Number || !Helper.TryParseInt(DictionaryItem.RawData, out field2Width))
            {
                return false;
            }
            int field3Width = 0;
            DictionaryItem = PdfArray.Items[2];
            if (DictionaryItem == null || DictionaryItem.DataType != PdfDataType.Number || !Helper.TryParseInt(DictionaryItem.RawData, out field3Width))
            {
                return false;
            }
            if (typeWidth < 0 || field2Width < 0 || field3Width < 0)
            {
                return false;
            }
            // Summed as a long so that large widths cannot wrap around before the range check.
            long widthSum = (long)typeWidth + field2Width + field3Width;
            if (widthSum <= 0L || widthSum > int.MaxValue)
            {
                return false;
            }
            DictionaryItem = PdfObject.GetDictionaryItem("Index");
            PdfArray PdfArray2;
            // With no Index, one run covers objects 0 to Size-1.
            if (DictionaryItem == null)
            {
                PdfArray2 = new PdfArray();
                PdfArray2.Add(new PdfNumber("0"));
                PdfArray2.Add(new PdfNumber(size));
            }
            else
            {
                if (DictionaryItem.DataType != PdfDataType.Array)
                {
                    return false;
                }
                PdfArray2 = (PdfArray)DictionaryItem;
            }
            byte[] Data = XRefReader.GetStreamBytes(PdfObject, false);
            int first = 0;
            int count = 0;
            int entryWidth = typeWidth + field2Width + field3Width;
            int position = 0;
            // Index is read as pairs of first object number and count. A trailing odd item is
            // ignored, and pairs that fail to parse or are negative are skipped.
            for (int i = 0; i + 1 < PdfArray2.Items.Count; i += 2)
            {
                if (Helper.TryParseInt(PdfArray2.Items[i].RawData, out first) && Helper.TryParseInt(PdfArray2.Items[i + 1].RawData, out count) && first >= 0 && count >= 0)
                {
                    // Each entry takes entryWidth bytes, and the loop stops once less than a full
                    // entry remains. Objects already marked free keep that state, but their bytes
                    // are still skipped.
                    for (int end = count + first, objectNumber = first; objectNumber < end && Data != null && Data.Length - position >= entryWidth; objectNumber++)
                    {
                        if (this.IsFreeEntry(objectNumber))
                        {
                            position += entryWidth;
                        }
                        else
                        {
                            // Fields are big-endian, and a type width of 0 means type 1. With W [1
                            // 2 1], the bytes 01 00 0F 00 give type 1, field2 15 and field3 0.
                            int type = 1;
                            if (typeWidth > 0)
                            {
                                type = 0;
                                for (int b = 0; b < typeWidth; b++)
                                {
                                    type += ((int)(Data[position + b]) & 255) << (typeWidth - b - 1) * 8;
                                }
                            }
                            int field2 = 0;
                            for (int b = 0; b < field2Width; b++)
                            {
                                field2 += ((int)(Data[position + b + typeWidth]) & 255) << (field2Width - b - 1) * 8;
                            }
                            int field3 = 0;
                            for (int b = 0; b < field3Width; b++)
                            {
                                field3 += ((int)(Data[position + b + typeWidth + field2Width]) & 255) << (field3Width - b - 1) * 8;
                            }
                            // Type 0 is free. Type 1 is an object at offset field2 with generation
                            // field3. Type 2 is an object at index field3 inside object stream
                            // field2. Other types store nothing but still use up their bytes.
                            switch (type)
                            {
                                case 0:
                                    this.SetXrefEntry(objectNumber, new StreamXrefEntry(), true, false);
                                    break;
                                case 1:
                                    this.SetXrefEntry(objectNumber, new StreamXrefEntry(field2, field3), true, false);
                                    break;
                                case 2:
                                    this.SetXrefEntry(objectNumber, new StreamXrefEntry(field2, field3, 0), true, false);
                                    break;
                            }
                            position += entryWidth;
                        }
                    }
                }
            }
            // Registers the xref stream's own object number with a default entry; as a
            // non-overwriting call, this does not displace an entry already there.
            this.SetXrefEntry(PdfObject.ObjectNumber, new XrefEntry(), true, false);
            // If there is no trailer yet, a non-hybrid stream whose dictionary has Root supplies
            // one built from its Size, Root, Info, Encrypt and ID.
            if (this.document.trailer == null && this.document.xrefType != XRefType.Hybrid && PdfObject.GetDictionaryItem("Root") != null)
            {
                PdfTrailer pdfTrailer = new PdfTrailer(this.document, false);
                pdfTrailer.SetDictionaryItem("Size", PdfObject.GetDictionaryItem("Size"));
                pdfTrailer.SetDictionaryItem("Root", PdfObject.GetDictionaryItem("Root"));
                DictionaryItem = PdfObject.GetDictionaryItem("Info");
                if (DictionaryItem != null)
                {
                    pdfTrailer.SetDictionaryItem("Info", DictionaryItem);
                }
                DictionaryItem = PdfObject.GetDictionaryItem(PdfKey.Encrypt);
                if (DictionaryItem != null)
                {
                    pdfTrailer.SetDictionaryItem(PdfKey.Encrypt, DictionaryItem);
                }
                DictionaryItem = PdfObject.GetDictionaryItem("ID");
                if (DictionaryItem != null)
                {
                    pdfTrailer.SetDictionaryItem("ID", DictionaryItem);
                }
                this.document.trailer = pdfTrailer;
            }
            // True if there is no Prev, Prev is -1 or less, or Prev was already visited. Otherwise
            // the result is that of reading the previous stream, so a failing older section makes
            // the whole call false.
            int previous = -1;
            return !PdfObject.TryGetInt(PdfKey.Prev, out previous) || previous <= -1 || !this.visitedXRefOffsets.Add(previous) || this.ReadXRefStream(previous, false);
        }

        /// <summary>
        /// Scans lines from the start for one that begins "%PDF-" after trimming, and maps "1.3" to
        /// "1.7" to a version. Any other version text, an empty line before the header, or end of
        /// input gives PDF13.
        /// </summary>
        internal PDFVersion SkipWhitespaceNoComments()
        {
            PDFVersion result = PDFVersion.PDF13;
            this.lexer.Seek(0);
            while (true)
            {
                string text = this.lexer.ReadLine();
                if (Helper.IsNullOrEmpty(text))
                {
                    return result;
                }
                text = text.Trim();
                if (text.StartsWith("%PDF-") && text.Length > 4)
                {
                    text = text.Substring(5);
                    if (text.Equals("1.3"))
                    {
                        result = PDFVersion.PDF13;
                    }
                    else if (text.Equals("1.4"))
                    {
                        result = PDFVersion.PDF14;
                    }
                    else if (text.Equals("1.5"))
                    {
                        result = PDFVersion.PDF15;
                    }
                    else if (text.Equals("1.6"))
                    {
                        result = PDFVersion.PDF16;
                    }
                    else if (text.Equals("1.7"))
                    {
                        result = PDFVersion.PDF17;
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Any non-dictionary value read at the offset is discarded.
        /// </summary>
        internal PdfDictionary ReadDictionary(PdfObjectReference reference, int offset, out int endOffset)
        {
            PdfData value = null;
            return this.ReadDictionaryAt(reference.ObjectNumber(), reference.GenerationNumber(), offset, out endOffset, out value);
        }

        /// <summary>
        /// Reads the header at offset and returns null if it is missing or names another object
        /// number. For encrypted documents the per-object key is set before parsing, so strings in
        /// this object decrypt with it. If the body is not a dictionary, it is parsed again from
        /// dataStart as one value and returned through value with a null result. endOffset is where
        /// parsing stopped.
        /// </summary>
        internal PdfDictionary ReadDictionaryAt(int objectNumber, int generation, int offset, out int endOffset, out PdfData value)
        {
            value = null;
            endOffset = -1;
            int dataStart = -1;
            PdfObjectReference reference = this.ReadObjectHeader(offset, out dataStart);
            if (reference == null || objectNumber != reference.ObjectNumber())
            {
                return null;
            }
            if (this.DecryptStrings && this.document.encryption != null)
            {
                this.document.encryption.UpdateObjectKey(objectNumber, generation, false);
            }
            PdfDictionary pdfDictionary = this.ParseDictionary(out endOffset, true);
            if (pdfDictionary != null)
            {
                return pdfDictionary;
            }
            if (dataStart != -1)
            {
                this.lexer.Seek(dataStart);
                value = this.ParseValue();
                endOffset = this.lexer.GetPosition();
                return null;
            }
            return null;
        }

        /// <summary>
        /// An entry whose GetObjectNumber value is -1 counts as free; object 0 and numbers outside
        /// the table never do.
        /// </summary>
        internal bool IsFreeEntry(int objectNumber)
        {
            if (objectNumber <= 0 || objectNumber > this.document.xrefTable.Count - 1)
            {
                return false;
            }
            XrefEntry entry = this.document.xrefTable.GetEntry(objectNumber);
            return entry != null && entry.GetObjectNumber() == -1;
        }

        /// <summary>
        /// Returns the entry's GetObjectNumber value, which the loaders below use as a file offset.
        /// Object 0, numbers out of range, and missing or dirty entries give -1.
        /// </summary>
        internal int ParseAt(int objectNumber)
        {
            if (objectNumber <= 0 || objectNumber > this.document.xrefTable.Count - 1)
            {
                return -1;
            }
            XrefEntry entry = this.document.xrefTable.GetEntry(objectNumber);
            if (entry == null || entry.Dirty)
            {
                return -1;
            }
            return entry.GetObjectNumber();
        }

        /// <summary>
        /// Succeeds only when the first line read has "obj" at index 4 or later, the shortest form
        /// being "1 0 obj". Otherwise a second line is appended without being searched, and null is
        /// returned. dataStart is the position after the lines read unless ParseObjectHeader moves
        /// it.
        /// </summary>
        internal PdfObjectReference ReadObjectHeader(int offset, out int dataStart)
        {
            this.lexer.Seek(offset);
            int start = this.lexer.GetPosition();
            int i = 0;
            int index = 0;
            string text = null;
            while (i < 2)
            {
                if (i > 0 && !Helper.IsNullOrEmpty(text))
                {
                    index = text.IndexOf("obj");
                    if (index >= 0)
                    {
                        break;
                    }
                    text += this.lexer.ReadLine();
                }
                else
                {
                    text = this.lexer.ReadLine();
                }
                i++;
            }
            dataStart = this.lexer.GetPosition();
            if (index < 4)
            {
                return null;
            }
            return this.ParseObjectHeader(text, start, out dataStart);
        }

        /// <summary>
        /// When text follows "obj", as in "12 0 obj&lt;&lt;/Type/Page&gt;&gt;", only "12 0 obj" is
        /// parsed and the reader seeks to lineStart + 8, so the body on that line is read next.
        /// Otherwise the whole line is parsed and dataStart stays after it. Offsets count chars as
        /// bytes.
        /// </summary>
        private PdfObjectReference ParseObjectHeader(string line, int lineStart, out int dataStart)
        {
            PdfObjectReference reference = null;
            dataStart = this.lexer.GetPosition();
            int index = line.IndexOf("obj");
            if (index < 4)
            {
                return null;
            }
            string text = line.Trim();
            if (!text.EndsWith("obj") || text.Length > index + 3)
            {
                string text2 = line.Substring(0, index + 3);
                reference = PdfObject.ParseObjectRef(text2);
                dataStart = lineStart + text2.Length;
                this.lexer.Seek(dataStart);
            }
            else
            {
                reference = PdfObject.ParseObjectRef(line);
            }
            return reference;
        }

        /// <summary>
        /// Returns the raw bytes of the stream whose "stream" keyword is at offset, or null if
        /// offset is below 1 or the keyword is absent. After the keyword, spaces and one CR LF, CR
        /// or LF are skipped; any other byte is pushed back as data. Bytes are then copied until
        /// "endstream" (after which a trailing end-of-line is trimmed), "endobj" or end of input.
        /// The Length key is not consulted.
        /// </summary>
        internal MemoryStreamWriter IsEndOfLine(int offset)
        {
            MemoryStreamWriter buffer = new MemoryStreamWriter();
            if (offset < 1)
            {
                return null;
            }
            this.lexer.Seek(offset);
            string text = this.ReadBareText();
            if (text == null || !text.Equals("stream"))
            {
                return null;
            }
            int ch = this.lexer.ReadRawByte();
            while (ch == 32)
            {
                ch = this.lexer.ReadRawByte();
            }
            if (ch == 13)
            {
                ch = this.lexer.ReadRawByte();
                if (ch != 10)
                {
                    this.lexer.UnreadByte(ch);
                }
            }
            else
            {
                if (ch != 10)
                {
                    this.lexer.UnreadByte(ch);
                }
            }
            // On a failed partial match the matched prefix is written back, followed by the byte
            // that broke it: "endx" gives "end" and then "x".
            while ((ch = this.lexer.ReadRawByte()) != -1)
            {
                if (ch == XRefReader.CharE)
                {
                    ch = this.lexer.ReadRawByte();
                    if (ch == XRefReader.CharN)
                    {
                        ch = this.lexer.ReadRawByte();
                        if (ch == XRefReader.CharD)
                        {
                            ch = this.lexer.ReadRawByte();
                            if (ch == XRefReader.CharS)
                            {
                                ch = this.lexer.ReadRawByte();
                                if (ch == XRefReader.CharT)
                                {
                                    ch = this.lexer.ReadRawByte();
                                    if (ch == XRefReader.CharR)
                                    {
                                        ch = this.lexer.ReadRawByte();
                                        if (ch == XRefReader.CharE)
                                        {
                                            ch = this.lexer.ReadRawByte();
                                            if (ch == XRefReader.CharA)
                                            {
                                                ch = this.lexer.ReadRawByte();
                                                if (ch == XRefReader.CharM)
                                                {
                                                    buffer.TrimEndOfLine();
                                                    break;
                                                }
                                                // Passes how many leading bytes of "endstream" had
                                                // matched.
                                                buffer.WriteBytesWithLength(XRefReader.EndstreamBytes, 8);
                                            }
                                            else
                                            {
                                                buffer.WriteBytesWithLength(XRefReader.EndstreamBytes, 7);
                                            }
                                        }
                                        else
                                        {
                                            buffer.WriteBytesWithLength(XRefReader.EndstreamBytes, 6);
                                        }
                                    }
                                    else
                                    {
                                        buffer.WriteBytesWithLength(XRefReader.EndstreamBytes, 5);
                                    }
                                }
                                else
                                {
                                    buffer.WriteBytesWithLength(XRefReader.EndstreamBytes, 4);
                                }
                            }
                            else if (ch == XRefReader.CharO)
                            {
                                ch = this.lexer.ReadRawByte();
                                if (ch == XRefReader.CharB)
                                {
                                    ch = this.lexer.ReadRawByte();
                                    if (ch == XRefReader.CharJ)
                                    {
                                        break;
                                    }
                                    buffer.WriteBytesWithLength(XRefReader.EndobjBytes, 5);
                                }
                                else
                                {
                                    buffer.WriteBytesWithLength(XRefReader.EndobjBytes, 4);
                                }
                            }
                            else
                            {
                                buffer.WriteRawByte((byte)XRefReader.CharE);
                                buffer.WriteRawByte((byte)XRefReader.CharN);
                                buffer.WriteRawByte((byte)XRefReader.CharD);
                            }
                        }
                        else
                        {
                            buffer.WriteRawByte((byte)XRefReader.CharE);
                            buffer.WriteRawByte((byte)XRefReader.CharN);
                        }
                    }
                    else
                    {
                        buffer.WriteRawByte((byte)XRefReader.CharE);
                    }
                }
                if (ch != -1)
                {
                    buffer.WriteRawByte((byte)ch);
                }
            }
            return buffer;
        }

        internal static PdfObject LoadObject(int objectNumber, DocumentBase document)
        {
            return XRefReader.LoadObjectResolved(objectNumber, document, true);
        }

        /// <summary>
        /// Returns a cached Target if there is one. An in-use entry held in an object stream loads
        /// that container, itself cached on its own entry, and takes the object from it. An in-use
        /// entry outside one goes through LoadObjectStream. Other entries are read at their
        /// recorded offset. Object 0, numbers out of range, and null, dirty or empty entries
        /// without a Target give null. A loaded result is stored on the entry for later calls.
        /// </summary>
        internal static PdfObject LoadObjectResolved(int objectNumber, DocumentBase document, bool loadStream)
        {
            if (objectNumber > 0 && document != null && objectNumber < document.xrefTable.Count)
            {
                XrefEntry entry = document.xrefTable.GetEntry(objectNumber);
                if (entry != null && !entry.Dirty && (entry.Target != null || !entry.IsEmptyEntry()))
                {
                    if (entry.Target != null)
                    {
                        return entry.Target;
                    }
                    if (entry.IsInUse())
                    {
                        if (entry.HasStreamIndex())
                        {
                            PdfObject pdfObject = XRefReader.LoadObjectStream(entry.GetStreamIndex(), document, loadStream, false);
                            if (pdfObject != null && pdfObject is PdfObjStream)
                            {
                                entry.Target = ((PdfObjStream)pdfObject).GetObject(objectNumber);
                                return entry.Target;
                            }
                            return null;
                        }
                        else
                        {
                            entry.Target = XRefReader.LoadObjectStream(objectNumber, document, loadStream, false);
                            return entry.Target;
                        }

                    }
                    else
                    {
                        entry.Target = XRefReader.LoadObjectAt(objectNumber, entry.GetGenerationNumber(), entry.GetObjectNumber(), document);
                        return entry.Target;
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Reads through the document's StringHelper and wraps the result in a PdfResource holding
        /// either the dictionary or the plain value. pendingOffset marks the end of the dictionary,
        /// where GetStreamBytes later looks for "stream". Returns null if nothing was read.
        /// </summary>
        private static PdfObject LoadObjectAt(int objectNumber, int generation, int offset, DocumentBase document)
        {
            int endOffset = -1;
            PdfData value = null;
            PdfDictionary pdfDictionary = document.StringHelper.ReadDictionaryAt(objectNumber, generation, offset, out endOffset, out value);
            if (pdfDictionary == null && value == null)
            {
                return null;
            }
            PdfResource pdfResource = new PdfResource(document);
            if (pdfDictionary != null)
            {
                pdfResource.dictionary = pdfDictionary;
            }
            else
            {
                pdfResource.Data = value;
            }
            pdfResource.pendingOffset = endOffset;
            pdfResource.SetObjectIds(objectNumber, generation);
            return pdfResource;
        }

        /// <summary>
        /// Loads the uncompressed object for objectNumber. When loadStream is true and the object
        /// is an object stream (Type ObjStm with Length, First and N, and no Crypt), it parses
        /// every contained object into a PdfObjStream and caches that on the entry. A failed check
        /// returns the plain object. Compressed, dirty, empty or out-of-range entries give null.
        /// </summary>
        private static PdfObject LoadObjectStream(int objectNumber, DocumentBase document, bool loadStream, bool registerEntries)
        {
            if (objectNumber <= 0 || objectNumber > document.xrefTable.Count - 1)
            {
                return null;
            }
            XrefEntry entry = document.xrefTable.GetEntry(objectNumber);
            if (entry == null || entry.Dirty || entry.IsEmptyEntry() || entry.HasStreamIndex())
            {
                return null;
            }
            if (entry.Target != null)
            {
                return entry.Target;
            }
            XRefReader reader = document.StringHelper;
            reader.lexer.Seek(entry.GetObjectNumber());
            int dataStart = -1;
            PdfObjectReference reference = reader.ReadObjectHeader(entry.GetObjectNumber(), out dataStart);
            if (reference == null)
            {
                return null;
            }
            PdfObject PdfObject = XRefReader.LoadObjectAt(reference.ObjectNumber(), reference.GenerationNumber(), entry.GetObjectNumber(), document);
            if (PdfObject == null)
            {
                return null;
            }
            if (!loadStream)
            {
                return PdfObject;
            }
            PdfData DictionaryItem = PdfObject.GetDictionaryItem(PdfKey.Type);
            if (DictionaryItem == null || !Helper.StringEquals(DictionaryItem.RawData, "ObjStm", false))
            {
                return PdfObject;
            }
            DictionaryItem = PdfObject.GetDictionaryItem("Length");
            if (DictionaryItem == null)
            {
                return PdfObject;
            }
            int first = 0;
            if (!PdfObject.TryGetInt(PdfKey.First, out first))
            {
                return PdfObject;
            }
            int count = 0;
            if (!PdfObject.TryGetInt("N", out count))
            {
                return PdfObject;
            }
            if (PdfObject.GetDictionaryItem(PdfKey.Crypt) != null)
            {
                return PdfObject;
            }
            // Decrypts only if this reader decrypts strings, then decodes the filters.
            byte[] Data = XRefReader.GetStreamBytes(PdfObject, reader.DecryptStrings);
            if (Data == null)
            {
                return PdfObject;
            }
            // Rejecting an N larger than the data length bounds the two arrays allocated below.
            if (count < 0 || count > Data.Length)
            {
                return PdfObject;
            }
            MemoryStream memoryStream = new MemoryStream(Data);
            memoryStream.Position = 0L;
            // A separate parser reads the decoded bytes. Its string decryption is off because the
            // data was already decrypted as a whole above when decryption applied.
            ObjectParser parser = new ObjectParser(new StreamReader2(memoryStream, true), document, false);
            parser.DecryptStrings = false;
            int[] objectNumbers = new int[count];
            int[] offsets = new int[count];
            int value = 0;
            // The header holds N pairs of object number and offset relative to First. With First
            // 20, "7 0 8 15" places object 7 at 20 and object 8 at 35. A malformed pair stops the
            // loop and leaves the remaining slots at zero.
            for (int i = 0; i < count; i++)
            {
                DictionaryItem = parser.ParseValue();
                if (DictionaryItem == null || DictionaryItem.DataType != PdfDataType.Number || !Helper.TryParseInt(DictionaryItem.RawData, out value))
                {
                    break;
                }
                objectNumbers[i] = value;
                DictionaryItem = parser.ParseValue();
                if (DictionaryItem == null || DictionaryItem.DataType != PdfDataType.Number || !Helper.TryParseInt(DictionaryItem.RawData, out value))
                {
                    break;
                }
                offsets[i] = value + first;
            }

            PdfObjStream PdfObjStream = new PdfObjStream(document);
            PdfObjStream.SetObjectIds(PdfObject.ObjectNumber, PdfObject.generation);
            PdfObjStream.dictionary = PdfObject.dictionary;
            PdfObjStream.pendingOffset = PdfObject.pendingOffset;
            PdfResource PdfResource = null;
            for (int j = 0; j < count; j++)
            {
                // Slots left at zero are skipped. Contained objects get generation 0 and
                // pendingOffset -1, since they have no stream of their own.
                if (objectNumbers[j] > 0 || offsets[j] > 0)
                {
                    DictionaryItem = parser.ParseAt(offsets[j]);
                    if (DictionaryItem != null)
                    {
                        PdfResource = new PdfResource(document);
                        if (DictionaryItem.DataType == PdfDataType.Dictionary)
                        {
                            PdfResource.dictionary = (PdfDictionary)DictionaryItem;
                        }
                        else
                        {
                            PdfResource.Data = DictionaryItem;
                        }
                        PdfResource.pendingOffset = -1;
                        PdfResource.SetObjectIds(objectNumbers[j], 0);
                        PdfObjStream.Add(PdfResource);
                        // During a rebuild each contained object is registered as a compressed
                        // entry pointing at this stream and offset, replacing any existing entry.
                        if (registerEntries)
                        {
                            reader.SetXrefEntry(objectNumbers[j], new StreamXrefEntry(reference.ObjectNumber(), offsets[j], 0), true, true);
                        }
                    }
                }
            }
            entry.Target = PdfObjStream;

            if (memoryStream != null)
            {
                memoryStream.Close();
                memoryStream.Dispose();
            }
            return PdfObjStream;
        }

        /// <summary>
        /// Extracts the raw bytes that follow the dictionary end (pendingOffset), trims a trailing
        /// end-of-line, and copies only buffer.Length bytes of the backing buffer. It then decrypts
        /// for this object when decrypt is set and applies the dictionary's filters last. Returns
        /// null when the object, document, reader or data is missing or empty.
        /// </summary>
        internal static byte[] GetStreamBytes(PdfObject pdfObject, bool decrypt)
        {
            if (pdfObject != null && pdfObject.document != null)
            {
                DocumentBase document = pdfObject.document;
                XRefReader reader = document.StringHelper;
                if (reader == null)
                {
                    return null;
                }
                MemoryStreamWriter buffer = reader.IsEndOfLine(pdfObject.pendingOffset);
                if (buffer == null || buffer.Length == 0L)
                {
                    return null;
                }
                buffer.TrimEndOfLine();
                byte[] array = new byte[buffer.Length];
                System.Array.Copy(buffer.Buffer, array, buffer.Length);
                PdfEncryption encryption = document.encryption;
                if (encryption != null && decrypt)
                {
                    array = encryption.EncryptObjectData(pdfObject.ObjectNumber, pdfObject.generation, array, array.Length, true);
                }
                return Helper.ApplyFilters(array, pdfObject.dictionary, document);
            }
            return null;
        }

        /// <summary>
        /// The table is cleared and the type reset to Table, then every line not starting with '%'
        /// is passed to ParseObjectLine.
        /// </summary>
        private void RebuildXRef()
        {
            int length = this.lexer.GetLength();
            this.lexer.Seek(0);
            this.document.xrefTable.Clear();
            this.document.xrefType = XRefType.Table;
            while (this.lexer.GetPosition() < length)
            {
                int lineStart = this.lexer.GetPosition();
                string text = this.lexer.ReadLine();
                int dataStart = this.lexer.GetPosition();
                if (!Helper.IsNullOrEmpty(text) && text[0] != '%')
                {
                    this.ParseObjectLine(text, lineStart, out dataStart);
                }
            }
        }

        /// <summary>
        /// Whitespace chars are skipped and '%' ends the line. A digit starts an object header,
        /// which is registered at lineStart with overwrite, so a later definition of the same
        /// number replaces an earlier one. A 't' starts a trailer, and the last trailer found is
        /// kept. Any other char ends the line.
        /// </summary>
        private void ParseObjectLine(string line, int lineStart, out int dataStart)
        {
            dataStart = this.lexer.GetPosition();
            for (int i = 0; i < line.Length; i++)
            {
                int ch = (int)line[i];
                if (ch == 37)
                {
                    return;
                }
                switch (ch)
                {
                    case 0:
                    case 9:
                    case 10:
                    case 12:
                    case 13:
                    case 32:
                        continue;
                }
                if (ch >= 48 && ch <= 57)
                {
                    PdfObjectReference reference = this.ParseObjectHeader(line, lineStart, out dataStart);
                    if (reference != null)
                    {
                        this.SetXrefEntry(reference.ObjectNumber(), new XrefEntry(lineStart, reference.GenerationNumber()), false, true);
                        PdfObject PdfObject = XRefReader.LoadObjectAt(reference.ObjectNumber(), reference.GenerationNumber(), lineStart, this.document);
                        if (PdfObject != null)
                        {
                            PdfData DictionaryItem = PdfObject.GetDictionaryItem(PdfKey.Type);
                            if (DictionaryItem == null || !Helper.StringEquals(DictionaryItem.RawData, "ObjStm", false))
                            {
                                continue;
                            }
                            // Finding an object stream sets the type to Hybrid, and its contents
                            // are registered with overwrite.
                            this.document.xrefType = XRefType.Hybrid;
                            XRefReader.LoadObjectStream(reference.ObjectNumber(), this.document, true, true);
                            return;
                        }
                    }
                }
                else if (ch == 116)
                {
                    PdfTrailer pdfTrailer = this.ReadTrailer(line, lineStart);
                    if (pdfTrailer != null)
                    {
                        this.document.trailer = pdfTrailer;
                    }
                }
                return;
            }
        }
    }

}
