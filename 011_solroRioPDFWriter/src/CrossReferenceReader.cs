/*
 * Reads a PDF file's cross-reference data into the document's entry list zv and loads indirect
 * objects from it on demand. ReadCrossReference finds startxref near the end of the input, tries
 * that target first as an XRef stream and otherwise as a classic xref table, and each reader
 * follows older sections by offset, with visited-offset sets ending loops. Within this class,
 * entries enter zv only through SetXRefEntry, which grows the list and decides whether a
 * later-read value may replace an existing one. When the table is unreadable,
 * RebuildCrossReference scans every line for object headers and trailers. LoadObject then uses the
 * entries to read objects at their offsets or out of object streams, caching each result in the
 * entry's ys.
 */
namespace solroRio.PDFWriter
{
    using solroRio.PDFWriter.Element;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    
    internal class CrossReferenceReader:ga
    {
        /// <summary>
        /// Letter codes that ReadStream compares one at a time; they also build the two prefix
        /// arrays below.
        /// </summary>
        private static int E = 101;
        private static int N = 110;
        private static int D = 100;
        private static int S = 115;
        private static int T = 116;
        private static int R = 114;
        private static int A = 97;
        private static int M = 109;
        private static int O = 111;
        private static int B = 98;
        private static int J = 106;
        /// <summary>
        /// Holds E,N,D,S,T,R,E,A,M in order. When a match of this sequence fails after k letters,
        /// ReadStream passes its first k entries to afl.
        /// </summary>
        private static byte[] EndStreamBytes = new byte[] {
            ((byte)(CrossReferenceReader.E)), 
            ((byte)(CrossReferenceReader.N)), 
            ((byte)(CrossReferenceReader.D)), 
            ((byte)(CrossReferenceReader.S)), 
            ((byte)(CrossReferenceReader.T)), 
            ((byte)(CrossReferenceReader.R)), 
            ((byte)(CrossReferenceReader.E)), 
            ((byte)(CrossReferenceReader.A)), 
            ((byte)(CrossReferenceReader.M))};
        private static byte[] EndObjBytes = new byte[] {
            ((byte)(CrossReferenceReader.E)), 
            ((byte)(CrossReferenceReader.N)), 
            ((byte)(CrossReferenceReader.D)), 
            ((byte)(CrossReferenceReader.O)), 
            ((byte)(CrossReferenceReader.B)), 
            ((byte)(CrossReferenceReader.J))};
        
        /// <summary>
        /// Offsets already followed by ReadXRefTable and by ReadXRefStream. Each set is cleared on
        /// a top-level call. An offset that Add reports as already present stops the chain, so
        /// sections that point back at each other do not recurse forever.
        /// </summary>
        private HashSet<int> visitedTableOffsets = new HashSet<int>();
        private HashSet<int> visitedStreamOffsets = new HashSet<int>();
        
        internal CrossReferenceReader(DocumentBase doc, dy input):base(input, doc, false)
        {
        }
        
        /// <summary>
        /// Collects hex digits from ch onward until code 62 ('&gt;') or a negative read, skipping
        /// bytes for which Utilities.wr is true. Each pair forms one char: the first value shifted
        /// left by 4 is appended, and the second is added into that same char. If wt gives 4 and 10
        /// for the digits of "4A", the result holds char 0x4A. An odd count leaves the last char
        /// with a low nibble of 0.
        /// </summary>
        internal StringBuilder ReadHexString(int ch)
        {
            bool a = true;
            StringBuilder b = new StringBuilder();
            int c = 0;
            while (((ch >= 0) 
                        && (ch != 62)))
            {
                if ((Utilities.wr(ch) == false))
                {
                    ch = Utilities.wt(ch);
                    // A byte that wt cannot map fails the whole read with PDFWriterException, and
                    // the partial result is emptied first.
                    if (ch < 0)
                    {
                        b.Length = 0;
                        throw new PDFWriterException("Error Reading Hex String");
                    }
                    if (a)
                    {
                        c = (ch << 4);
                        b.Append(((char)(c)));
                        a = false;
                    }
                    else
                    {
                        b[b.Length - 1] = ((char)((c + ch)));
                        a = true;
                    }
                }
                ch = this.cgh.__n740ad77624c4f99b541a67d8();
            }
            return b;
        }
        
        /// <summary>
        /// Reads an unsigned run of decimal digits (codes 48 to 57) after cgx. No digits, or a
        /// value too large for int.Parse, yields 0 instead of an error. The byte that stopped the
        /// run is handed back to cgh through __n6c0a5239a2cc4c94083c6a07, unless it was the end
        /// marker -1, so it remains for the next read.
        /// </summary>
        private int ReadInteger()
        {
            this.cgx();
            int a = 0;
            int b = 0;
            StringBuilder c = new StringBuilder();
            while (((((b = this.cgh.__n740ad77624c4f99b541a67d8()) != -1) 
                        && ((b >= 48) 
                        && (b <= 57)))))
            {
                c.Append(((char)(b)));
            }
            if ((c.Length > 0))
            {
                try
                {
                    a = int.Parse(c.ToString());
                }
                catch
                {
                }
            }
            if ((b != -1))
            {
                this.cgh.__n6c0a5239a2cc4c94083c6a07(b);
            }
            return a;
        }
        
        /// <summary>
        /// Returns the integer after the last "startxref" in a tail window of the input, and throws
        /// PDFWriterException when there is none. The window is 1024 bytes, or exz when that is
        /// smaller. For exz = 5000 it starts at 3976, and bvb(1024) supplies the text searched. A
        /// match at index c puts the number at 3976 + c + 9, 9 being the keyword's length.
        /// </summary>
        private int ReadStartXRef()
        {
            int a = 1024;
            if ((this.cgh.exz < 1024))
            {
                a = this.cgh.exz;
            }
            int b = (this.cgh.exz - a);
            this.cgh.__n73f3e3139d70187af326b313(b);
            int c = this.cgh.bvb(a).LastIndexOf("startxref");
            if ((c < 0))
            {
                throw new PDFWriterException("startxref not found");
            }
            this.cgh.__n73f3e3139d70187af326b313(((b + (c + 9))));
            this.cgw();
            c = this.ReadInteger();
            return c;
        }

        /// <summary>
        /// Clears zv and reads the startxref target as an XRef stream. Only when that returns false
        /// is it read again as a classic table, and zu then stays Table unless a trailer's XRefStm
        /// switches it to Hybrid.
        /// </summary>
        internal void ReadCrossReference()
        {
            this.cgi.zv.Clear();
            this.cgi.zu = XRefType.Table;
            if (ReadXRefStream(-1, true))
            {
                this.cgi.zu = XRefType.Stream;
            }
            else
            {
                ReadXRefTable(-1, true);
            }
        }
        
        /// <summary>
        /// Reads one classic section at offset a, then its trailer, then older sections. With b
        /// true the offset comes from startxref, is kept in zw, and the visited set is reset. A
        /// non-positive offset ends the read. A section that does not open with the xref keyword
        /// makes the whole table be rebuilt by scanning the file.
        /// </summary>
        internal void ReadXRefTable(int a, bool b)
        {
            int c;
            int d;
            int e;
            int f;
            int h;
            string i;
            string[] j;
            char[] k;
            string l;
            int m;
            string n;
            PdfTrailer o;
            int p;
            int r;
            if (b)
            {
                this.visitedTableOffsets.Clear();
                a = this.ReadStartXRef();
                this.cgi.zw = a;
            }
            if ((a <= 0))
            {
                return;
            }
            this.cgh.__n73f3e3139d70187af326b313(a);
            string q = this.cgo();
            if ((((Utilities.wn(q) == false) 
                        && q.Trim().Equals("xref")) 
                        == false))
            {
                this.RebuildCrossReference();
                return;
            }
            c = 0;
            d = 0;
            e = 0;
            f = 0;
            h = -1;
            // Entry lines are split on spaces; the empty pieces left by repeated spaces are
            // dropped.
            k = new char[] {' '};
            // Each pass reads one subsection header: first object number c and entry count d. A
            // count read as 0, including when no digits are present, ends the table.
            while (true)
            {
                c = this.ReadInteger();
                d = this.ReadInteger();
                if ((d == 0))
                {
                    break;
                }
                this.cgx();
                for (int s = 0; (s < d); s++)
                {
                    h = this.cgh.bva();
                    // The entry loop stops early at end of input, at a byte Utilities.wp accepts,
                    // or at code 116 ('t'), where the trailer keyword begins. The outer loop then
                    // reads the next header.
                    if (((h == -1) 
                                || (Utilities.wp(h) 
                                || (h == 116))))
                    {
                        break;
                    }
                    i = this.cgh.bvc();
                    if ((Utilities.wn(i) != false))
                    {
                        break;
                    }
                    // Only the first two tokens and the last are used: offset, generation, and the
                    // flag n (in use) or f (free). As the entry for object 3, "0000000017 00000 n"
                    // stores bq(17, 0). Numbers that int.Parse rejects leave the entry unset.
                    j = i.Split(k, StringSplitOptions.RemoveEmptyEntries);
                    if ((j.Length < 3))
                    {
                        break;
                    }
                    l = j[(j.Length - 1)];
                    if ((l == "n"))
                    {
                        try
                        {
                            e = int.Parse(j[0]);
                            f = int.Parse(j[1]);
                            this.SetXRefEntry(c, new bq(e, f), false, false);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        if ((l == "f"))
                        {
                            // Free entries store an empty bq, except object 0, which gets null and
                            // so leaves its slot open to later sections.
                            this.SetXRefEntry(c, ((c == 0) ? null : new bq()), false, false);
                        }
                    }
                    // The object number advances for every entry line, including lines with an
                    // unknown flag, so numbering stays aligned with line order.
                    c = (c + 1);
                    this.cgx();
                }
            }
            // The trailer must begin with code 116, checked once more after cgx. Otherwise the
            // section ends with no trailer and no older section is followed.
            if ((this.cgh.bva() != 116))
            {
                this.cgx();
                if ((this.cgh.bva() != 116))
                {
                    return;
                }
            }
            // m keeps the position before the trailer line; ReadTrailer needs it when the
            // dictionary starts on that same line.
            m = this.cgh.exy;
            n = this.cgh.bvc();
            if ((Utilities.wn(n) != false))
            {
                return;
            }
            o = this.ReadTrailer(n, m);
            p = -1;
            // XRefStm marks the file Hybrid and reads that stream without resetting the visited
            // sets, and SetXRefEntry's Hybrid rules decide which stream entries may replace table
            // ones. Because zu is already Hybrid, ReadXRefStream builds no trailer of its own,
            // which leaves zo to this table's trailer.
            if (o.adt(PdfKey.XRefStm, out p))
            {
                this.cgi.zu = XRefType.Hybrid;
                this.ReadXRefStream(p, false);
            }
            // The first trailer read becomes the document trailer; trailers read later are used
            // only for their offsets.
            if ((this.cgi.zo == null))
            {
                this.cgi.zo = o;
            }
            // The offset from o.cno() is followed only when it is positive and not yet in
            // visitedTableOffsets.
            r = o.cno();
            if (((r > 0) 
                        && this.visitedTableOffsets.Add(r)))
            {
                this.ReadXRefTable(r, false);
            }
        }

        /// <summary>
        /// Accepts a line that is exactly "trailer" after trimming, or one that starts with it and
        /// carries more text. In the second case offset b + 7, past the seven-letter keyword, is
        /// handed to cgh so the dictionary is parsed from that same line. Any other line returns
        /// null. The value cgn reports through c is kept in adb.
        /// </summary>
        private PdfTrailer ReadTrailer(string a, int b)
        {
            int c;
            PdfTrailer d;
            if ((a.Trim().Equals("trailer") == false))
            {
                if (a.StartsWith("trailer"))
                {
                    this.cgh.__n73f3e3139d70187af326b313(((b + 7)));
                }
                else
                {
                    return null;
                }
            }
            d = new PdfTrailer(this.cgi, false);
            c = -1;
            d.adm = this.cgn(out c, true);
            d.adb = c;
            return d;
        }
        
        /// <summary>
        /// Indexes past the end are first padded with nulls: with Count 3 and a = 5, three nulls
        /// are added so index 5 exists. d forces an overwrite. Otherwise, outside Hybrid mode, the
        /// first value stored for an object is kept, so sections read earlier win over those read
        /// later.
        /// </summary>
        private void SetXRefEntry(int a, bq b, bool c, bool d)
        {
            int e;
            int f;
            bq g;
            if ((a >= this.cgi.zv.Count))
            {
                e = ((a - this.cgi.zv.Count) 
                            + 1);
                f = 0;
                for (; (f < e); f++)
                {
                    this.cgi.zv.Add(null);
                }
            }
            if (d)
            {
                this.cgi.zv[a] = b;
            }
            else
            {
                // In Hybrid mode, c marks a value from an XRef stream, which replaces an existing
                // entry only when that entry has eus set and eux clear. A table value (c false)
                // never replaces. When it has eus clear and the same eut as an existing entry with
                // eux set, that entry is flagged IsWriteToXRefTable instead.
                if ((this.cgi.zu == XRefType.Hybrid))
                {
                    g = this.cgi.zv[a];
                    if ((g == null))
                    {
                        this.cgi.zv[a] = b;
                    }
                    else
                    {
                        if (c)
                        {
                            if ((g.eus && !g.eux))
                            {
                                this.cgi.zv[a] = b;
                            }
                        }
                        else
                        {
                            if (((b != null) 
                                        && ((!b.eus && g.eux) 
                                        && (g.eut == b.eut))))
                            {
                                g.IsWriteToXRefTable = true;
                            }
                        }
                    }
                }
                else
                {
                    if ((this.cgi.zv[a] == null))
                    {
                        this.cgi.zv[a] = b;
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads an XRef stream object at offset a and stores its rows in zv. It returns false when
        /// anything needed is absent or malformed, and ReadCrossReference then uses the table
        /// reader. The object needs Type XRef, a Length, an integer Size, and a W array of three
        /// integers that give the byte widths of each row's three fields.
        /// </summary>
        internal bool ReadXRefStream(int a, bool b)
        {
            int c;
            PdfObjectReference d;
            PdfObject e;
            PdfData f;
            int g;
            PdfData pd;
            PdfArray h;
            int i;
            PdfData j = null;
            int k;
            PdfArray l;
            int m;
            int o;
            int p;
            int r;
            PdfTrailer bd;
            int ae;
            if (b)
            {
                this.visitedStreamOffsets.Clear();
                a = this.ReadStartXRef();
                this.cgi.zw = a;
            }
            if ((a <= 0))
            {
                return false;
            }
            this.cgh.__n73f3e3139d70187af326b313(a);
            c = -1;
            // The object is found through its own header; a missing header or an unreadable object
            // means this is not an XRef stream.
            d = this.ReadObjectHeader(a, out c);
            if ((d == null))
            {
                return false;
            }
            e = CrossReferenceReader.ReadIndirectObject(d.Id, d.Generation, a, this.cgi);
            if ((e == null))
            {
                return false;
            }
            f = e.GetDictionaryItem(PdfKey.Type);
            if (((f == null) 
                        || ((f.euq != PdfValueType.Name) 
                        || (Utilities.wx(f.RawData, "XRef", false) == false))))
            {
                return false;
            }
            pd = e.GetDictionaryItem("Length");
            if ((pd == null))
            {
                return false;
            }
            g = 0;
            if ((e.adt("Size", out g) == false))
            {
                return false;
            }
            pd = e.GetDictionaryItem("W");
            if (((pd == null) 
                        || (pd.euq != PdfValueType.Array)))
            {
                return false;
            }
            h = ((PdfArray)(pd));
            if ((h.Items.Count != 3))
            {
                return false;
            }
            i = 0;
            j = h.Items[0];
            l = null;
            if (((j == null) 
                        || ((j.euq != PdfValueType.Number) 
                        || (Utilities.xf(j.RawData, out i) == false))))
            {
                return false;
            }
            k = 0;
            j = h.Items[1];
            if (((j == null) 
                        || ((j.euq != PdfValueType.Number) 
                        || (Utilities.xf(j.RawData, out k) == false))))
            {
                return false;
            }
            m = 0;
            j = h.Items[2];
            if (((j == null) 
                        || (j.euq != PdfValueType.Number)))
            {
                return false;
            }
            else if ((Utilities.xf(j.RawData, out m) == false))
            {
                return false;
            }
            // Index lists pairs of first object number and count. When it is absent the default is
            // one range from 0 covering Size objects, so Size 6 gives [0 6].
            j = e.GetDictionaryItem("Index");
            if ((j != null))
            {
                if ((j.euq != PdfValueType.Array))
                {
                    return false;
                }
                l = ((PdfArray)(j));
            }
            else
            {
                l = new PdfArray();
                l.Add(new PdfNumber("0"));
                l.Add(new PdfNumber(g.ToString()));
            }
            // Passing false keeps zn.ahs out of the decode. The widths must be non-negative and,
            // together, fit in the data at least once.
            byte[] bu = CrossReferenceReader.DecodeStream(e, false);
            if (((bu == null) 
                        || ((i < 0) 
                        || ((k < 0) 
                        || ((m < 0) 
                        || ((((long)(i)) + k) + m) > bu.Length)))))
            {
                return false;
            }
            int u = 0;
            int v = 0;
            // w is one row's byte length; a total of 0 would never advance through the data, so it
            // is rejected.
            int w = (i 
                        + (k + m));
            if ((w <= 0))
            {
                return false;
            }
            int y = 0;
            // y is the byte offset of the current row and carries across all Index pairs, because
            // rows for every range are stored back to back. A pair with an unparsable or negative
            // number is skipped without consuming rows.
            for (int z = 0; ((z + 1) < l.Items.Count); z = (z + 2))
            {
                if ((Utilities.xf(l.Items[z].RawData, out u) 
                            && Utilities.xf(l.Items[(z + 1)].RawData, out v) 
                            && (u >= 0) 
                            && (v >= 0)))
                {
                    int bs = (v + u);
                    for (int bt = u; (bt < bs); bt++)
                    {
                        // The current range stops as soon as a whole row no longer fits in the
                        // decoded bytes.
                        if (((y + w) > bu.Length))
                        {
                            break;
                        }
                        // An object that IsFreeEntry reports, one whose existing entry has eut -1,
                        // keeps that entry, and its row is skipped.
                        if (this.IsFreeEntry(bt))
                        {
                            y = (y + w);
                        }
                        else
                        {
                            // Each field is read big-endian over its width, and a type width of 0
                            // means type 1. Example with W = [1 2 1] and row 01 00 1F 00: o = 1, p
                            // = 0x001F = 31 and r = 0, so the object gets jt(31, 0).
                            o = 1;
                            if ((i > 0))
                            {
                                o = 0;
                                for (int x = 0; (x < i); x++)
                                {
                                    o = (o 
                                                + ((bu[(y 
                                                + x)] & 255) 
                                                << ((i - x - 1) * 8)));
                                }
                            }
                            p = 0;
                            for (int q = 0; (q < k); q++)
                            {
                                p = (p 
                                            + ((bu[((y + q) 
                                            + i)] & 255) 
                                            << ((k - q - 1) * 8)));
                            }
                            r = 0;
                            for (int t = 0; (t < m); t++)
                            {
                                r = (r 
                                            + ((bu[(((y + t) 
                                            + i) 
                                            + k)] & 255) 
                                            << ((m - t - 1) * 8)));
                            }
                            // Type 0 stores an empty jt, type 1 jt(p, r) and type 2 jt(p, r, 0).
                            // In the XRef stream layout, type 1 carries offset and generation, and
                            // type 2 carries the containing stream's number and an index. Rows of
                            // any other type are consumed but store nothing.
                            switch (o)
                            {
                                case 0:
                                    this.SetXRefEntry(bt, new jt(), true, false);
                                    break;
                                case 1:
                                    this.SetXRefEntry(bt, new jt(p, r), true, false);
                                    break;
                                case 2:
                                    this.SetXRefEntry(bt, new jt(p, r, 0), true, false);
                                    break;
                                default:
                                    break;
                            }
                            y = (y + w);
                        }
                    }
                }
            }
            // The stream's own object number (evb) gets an empty bq under the same priority rules
            // as the rows.
            this.SetXRefEntry(e.evb, new bq(), true, false);
            // A trailer is built from the stream dictionary only when none exists yet and the file
            // is not Hybrid. Size and Root are copied, plus Info, Encrypt and ID when present.
            if ((this.cgi.zo == null))
            {
                if (((this.cgi.zu != XRefType.Hybrid) 
                            && (e.GetDictionaryItem("Root") != null)))
                {
                    bd = new PdfTrailer(this.cgi, false);
                    bd.SetDictionaryItem("Size", e.GetDictionaryItem("Size"));
                    bd.SetDictionaryItem("Root", e.GetDictionaryItem("Root"));
                    j = e.GetDictionaryItem("Info");
                    if ((j != null))
                    {
                        bd.SetDictionaryItem("Info", j);
                    }
                    j = e.GetDictionaryItem(PdfKey.Encrypt);
                    if ((j != null))
                    {
                        bd.SetDictionaryItem(PdfKey.Encrypt, j);
                    }
                    j = e.GetDictionaryItem("ID");
                    if ((j != null))
                    {
                        bd.SetDictionaryItem("ID", j);
                    }
                    this.cgi.zo = bd;
                }
            }
            // True when there is no Prev, Prev is -1 or less, Prev was already visited, or the
            // older stream at Prev reads successfully. A false from any older stream makes this
            // call false, and a Prev of 0 reaches the recursive call, which returns false at its
            // offset check.
            ae = -1;
            return ((e.adt(PdfKey.Prev, out ae) == false) 
                        || ((ae <= -1) 
                        || ((this.visitedStreamOffsets.Add(ae) == false) 
                        || this.ReadXRefStream(ae, false))));
        }

        /// <summary>
        /// Reads lines from offset 0 until one, once trimmed, starts with "%PDF-". The rest of that
        /// line must equal a version exactly: "%PDF-1.6" gives PDF16. Any other text, such as
        /// "2.0", or running out of lines, gives PDF13.
        /// </summary>
        internal PDFVersion ReadPdfVersion()
        {
            PDFVersion a = PDFVersion.PDF13;
            this.cgh.__n73f3e3139d70187af326b313(0);
            string b;
            do
            {
                b = this.cgh.bvc();
                if ((Utilities.wn(b) != false))
                {
                    return a;
                }
                b = b.Trim();
            }
            while (((b.StartsWith("%PDF-") 
                        && (b.Length > 4)) == false));
            b = b.Substring(5);
            if (b.Equals("1.3"))
            {
                a = PDFVersion.PDF13;
            }
            else
            {
                if (b.Equals("1.4"))
                {
                    a = PDFVersion.PDF14;
                }
                else
                {
                    if (b.Equals("1.5"))
                    {
                        a = PDFVersion.PDF15;
                    }
                    else
                    {
                        if (b.Equals("1.6"))
                        {
                            a = PDFVersion.PDF16;
                        }
                        else
                        {
                            if (b.Equals("1.7"))
                            {
                                a = PDFVersion.PDF17;
                            }
                        }
                    }
                }
            }
            return a;
        }
        
        /// <summary>
        /// Takes the object number and generation from the reference, and discards any
        /// non-dictionary value.
        /// </summary>
        internal PdfDictionary ReadDictionary(PdfObjectReference a, int b, out int c)
        {
            PdfData d = null;
            return this.ReadDictionary(a.Id, a.Generation, b, out c, out d);
        }
        
        /// <summary>
        /// Reads the object whose header is at offset c and returns its dictionary, or null. The
        /// header's number must equal a; b is not compared with the header's generation. When no
        /// dictionary is parsed but the header's end position f is known, the value is read again
        /// from f and returned through pd, with d set to the position after it. d starts at -1.
        /// </summary>
        internal PdfDictionary ReadDictionary(int a, int b, int c, out int d, out PdfData pd)
        {
            int e = -1;
            int f = -1;
            pd = null;
            d = f;
            f = e;
            PdfObjectReference g = this.ReadObjectHeader(c, out f);
            if ((g == null))
            {
                return null;
            }
            else if ((a != g.Id))
            {
                return null;
            }
            // With cgj set and zn present, zn.aho receives the object number and generation before
            // the body is parsed.
            if (this.cgj)
            {
                if ((this.cgi.zn != null))
                {
                    this.cgi.zn.aho(a, b, false);
                }
            }

            PdfDictionary h = this.cgn(out d, true);
            if ((h != null))
            {
                return h;
            }
            else if ((f != -1))
            {
                this.cgh.__n73f3e3139d70187af326b313(f);
                pd = this.cgq();
                d = this.cgh.exy;
                return null;
            }
            return null;
        }
        
        /// <summary>
        /// True only for an entry in 1 to Count - 1 that is not null and has eut -1. Object 0,
        /// out-of-range numbers and null slots give false.
        /// </summary>
        internal bool IsFreeEntry(int a)
        {
            if (((a <= 0) 
                        || (a > this.cgi.zv.Count - 1)))
            {
                return false;
            }
            bq b = this.cgi.zv[a];
            if (((b != null) 
                        && (b.eut == -1)))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Returns the entry's eut, or -1 for object 0, numbers outside zv, null slots and entries
        /// with yt set.
        /// </summary>
        internal int GetEntryOffset(int a)
        {
            if (((a <= 0) 
                        || (a > this.cgi.zv.Count - 1)))
            {
                return -1;
            }
            bq b = this.cgi.zv[a];
            if (((b == null) 
                        || b.yt))
            {
                return -1;
            }
            return b.eut;
        }
        
        /// <summary>
        /// Reads a second line at offset a only when Utilities.wn holds for the first, so one empty
        /// line before the header is tolerated. c keeps where reading began, which
        /// ParseObjectHeader needs when the header shares its line with the body.
        /// </summary>
        internal PdfObjectReference ReadObjectHeader(int a, out int b)
        {
            this.cgh.__n73f3e3139d70187af326b313(a);
            int c = this.cgh.exy;
            string d = null;
            for (int e = 0; 
            ((Utilities.wn(d) != false) 
                        && (e < 2)); e++)
            {
                d = this.cgh.bvc();
            }
            b = this.cgh.exy;
            if ((Utilities.wn(d) != false))
            {
                return null;
            }
            return this.ParseObjectHeader(d, c, out b);
        }
        
        /// <summary>
        /// "obj" must sit at index 4 or later; in "1 0 obj", the shortest header, it sits exactly
        /// at 4. If the trimmed line continues past it, as in "12 0 obj&lt;&lt;" starting at b =
        /// 500, only "12 0 obj" is parsed and 508 is handed to cgh so the body is read from the
        /// same line. Otherwise c is the position after the whole line.
        /// </summary>
        private PdfObjectReference ParseObjectHeader(string a, int b, out int c)
        {
            PdfObjectReference d = null;
            c = this.cgh.exy;
            int e = a.IndexOf("obj");
            if ((e < 4))
            {
                return null;
            }
            if ((a.Trim().EndsWith("obj") == false))
            {
                string f = a.Substring(0, (e + 3));
                d = PdfObject.adq(f);
                c = (b + f.Length);
                this.cgh.__n73f3e3139d70187af326b313(c);
            }
            else
            {
                d = PdfObject.adq(a);
            }
            return d;
        }
        
        /// <summary>
        /// Collects the bytes of a stream whose keyword line is at offset a. It returns null for an
        /// offset below 1 or when that line is not exactly "stream". Spaces after the keyword are
        /// skipped, then one line end (CR LF, CR or LF) is consumed; any other byte is handed back
        /// so it counts as data.
        /// </summary>
        internal bu ReadStream(int a)
        {
            bu b = new bu();
            int c;
            if ((a < 1))
            {
                return null;
            }
            this.cgh.__n73f3e3139d70187af326b313(a);
            string d = this.cgo();
            if (((d == null) 
                        || (d.Equals("stream") == false)))
            {
                return null;
            }
            c = this.cgh.__n740ad77624c4f99b541a67d8();
            while ((c == 32))
            {
                c = this.cgh.__n740ad77624c4f99b541a67d8();
            }
            if ((c == 13))
            {
                c = this.cgh.__n740ad77624c4f99b541a67d8();
                if ((c != 10))
                {
                    this.cgh.__n6c0a5239a2cc4c94083c6a07(c);
                }
            }
            else
            {
                if ((c != 10))
                {
                    this.cgh.__n6c0a5239a2cc4c94083c6a07(c);
                }
            }
            // Data runs until endstream or endobj, matched letter by letter. When a match fails
            // after k letters, those letters go to afl as data and the mismatching byte follows,
            // so text such as "ends" inside the data is kept. A full endstream calls ada before
            // stopping; endobj stops without it.
            while (((c = this.cgh.__n740ad77624c4f99b541a67d8()) != -1))
            {
                if ((c == CrossReferenceReader.E))
                {
                    c = this.cgh.__n740ad77624c4f99b541a67d8();
                    if ((c == CrossReferenceReader.N))
                    {
                        c = this.cgh.__n740ad77624c4f99b541a67d8();
                        if ((c == CrossReferenceReader.D))
                        {
                            c = this.cgh.__n740ad77624c4f99b541a67d8();
                            if ((c == CrossReferenceReader.S))
                            {
                                c = this.cgh.__n740ad77624c4f99b541a67d8();
                                if ((c == CrossReferenceReader.T))
                                {
                                    c = this.cgh.__n740ad77624c4f99b541a67d8();
                                    if ((c == CrossReferenceReader.R))
                                    {
                                        c = this.cgh.__n740ad77624c4f99b541a67d8();
                                        if ((c == CrossReferenceReader.E))
                                        {
                                            c = this.cgh.__n740ad77624c4f99b541a67d8();
                                            if ((c == CrossReferenceReader.A))
                                            {
                                                c = this.cgh.__n740ad77624c4f99b541a67d8();
                                                if ((c == CrossReferenceReader.M))
                                                {
                                                    b.ada();
                                                    break;
                                                }
                                                else
                                                {
                                                    b.afl(CrossReferenceReader.EndStreamBytes, 8);
                                                }
                                            }
                                            else
                                            {
                                                b.afl(CrossReferenceReader.EndStreamBytes, 7);
                                            }
                                        }
                                        else
                                        {
                                            b.afl(CrossReferenceReader.EndStreamBytes, 6);
                                        }
                                    }
                                    else
                                    {
                                        b.afl(CrossReferenceReader.EndStreamBytes, 5);
                                    }
                                }
                                else
                                {
                                    b.afl(CrossReferenceReader.EndStreamBytes, 4);
                                }
                            }
                            else
                            {
                                if ((c == CrossReferenceReader.O))
                                {
                                    c = this.cgh.__n740ad77624c4f99b541a67d8();
                                    if ((c == CrossReferenceReader.B))
                                    {
                                        c = this.cgh.__n740ad77624c4f99b541a67d8();
                                        if ((c == CrossReferenceReader.J))
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            b.afl(CrossReferenceReader.EndObjBytes, 5);
                                        }
                                    }
                                    else
                                    {
                                        b.afl(CrossReferenceReader.EndObjBytes, 4);
                                    }
                                }
                                else
                                {
                                    b.afl(((byte)(CrossReferenceReader.E)));
                                    b.afl(((byte)(CrossReferenceReader.N)));
                                    b.afl(((byte)(CrossReferenceReader.D)));
                                }
                            }
                        }
                        else
                        {
                            b.afl(((byte)(CrossReferenceReader.E)));
                            b.afl(((byte)(CrossReferenceReader.N)));
                        }
                    }
                    else
                    {
                        b.afl(((byte)(CrossReferenceReader.E)));
                    }
                }
                if ((c != -1))
                {
                    b.afl(((byte)(c)));
                }
            }
            return b;
        }
        
        /// <summary>
        /// Same as LoadObject with b true, which lets LoadObjectStream unpack object stream
        /// contents.
        /// </summary>
        internal static PdfObject LoadObject(int a, DocumentBase doc)
        {
            return CrossReferenceReader.LoadObject(a, doc, true);
        }
        
        /// <summary>
        /// Returns null when a is outside 1 to Count - 1, the slot is null, or the entry has yt or
        /// eus set. A result cached in ys is returned directly; otherwise the read result is stored
        /// there. A null result is not cached, so a failed read is tried again on the next call.
        /// </summary>
        internal static PdfObject LoadObject(int a, DocumentBase doc, bool b)
        {
            if ((((a > 0) 
                        && (doc != null)) 
                        && (a < doc.zv.Count)))
            {
                bq c = doc.zv[a];
                if ((((c != null) 
                            && (c.yt == false)) 
                            && (c.eus == false)))
                {
                    if ((c.ys != null))
                    {
                        return c.ys;
                    }
                    // With eux and euw both set, euv names the stream object to load, and that
                    // PdfObjStream's crd(a) supplies the object; null is returned when what loads
                    // is not a PdfObjStream. With eux alone, object a is itself loaded through
                    // LoadObjectStream.
                    if (c.eux)
                    {
                        if ((c.euw == true))
                        {
                            PdfObject d = CrossReferenceReader.LoadObjectStream(c.euv, doc, b, false);
                            if (((d != null) 
                                        && ((d is PdfObjStream) == true)))
                            {
                                c.ys = ((PdfObjStream)(d)).crd(a);
                                return c.ys;
                            }
                            return null;
                        }
                        c.ys = CrossReferenceReader.LoadObjectStream(a, doc, b, false);
                        return c.ys;
                    }
                    // Other entries are read at offset eut with generation euu.
                    c.ys = CrossReferenceReader.ReadIndirectObject(a, c.euu, c.eut, doc);
                    return c.ys;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Reads through the document's reader zz and wraps the result in a PdfResource: a
        /// dictionary goes to adm, any other value to eve, and null is returned when neither was
        /// read. adb gets the position ReadDictionary reported, and adp sets number and generation.
        /// </summary>
        private static PdfObject ReadIndirectObject(int a, int b, int c, DocumentBase doc)
        {
            int d = -1;
            PdfData e = null;
            PdfDictionary f = doc.zz.ReadDictionary(a, b, c, out d, out e);
            if (((f == null) 
                        && (e == null)))
            {
                return null;
            }
            PdfResource g = new PdfResource(doc);
            if ((f != null))
            {
                g.adm = f;
            }
            else
            {
                g.eve = e;
            }
            g.adb = d;
            g.adp(a, b);
            return g;
        }
        
        /// <summary>
        /// Loads entry a's object and, when b is true and it is an object stream, unpacks the
        /// objects it contains into a PdfObjStream. Null or yt, eus or euw entries give null. A
        /// missing Type ObjStm, Length, First or N, a Crypt key, or undecodable data returns the
        /// plain object, which is not stored in ys; only the unpacked PdfObjStream is cached. With
        /// c true, each contained object's zv entry is overwritten to point into this stream.
        /// </summary>
        private static PdfObject LoadObjectStream(int a, DocumentBase doc, bool b, bool c)
        {
            int d;
            bq e;
            CrossReferenceReader f;
            PdfObjectReference g;
            if (((a <= 0) 
                        || (a > (doc.zv.Count - 1))))
            {
                return null;
            }
            e = doc.zv[a];
            if (((e == null) 
                        || (e.yt 
                        || (e.eus 
                        || e.euw))))
            {
                return null;
            }
            if ((e.ys != null))
            {
                return e.ys;
            }
            f = doc.zz;
            f.cgh.__n73f3e3139d70187af326b313(e.eut);
            d = -1;
            g = f.ReadObjectHeader(e.eut, out d);
            if ((g == null))
            {
                return null;
            }
            PdfObject h = CrossReferenceReader.ReadIndirectObject(g.Id, g.Generation, e.eut, doc);
            if ((h == null))
            {
                return null;
            }
            if ((b == false))
            {
                return h;
            }
            PdfData k = h.GetDictionaryItem(PdfKey.Type);
            if (((k == null) 
                        || (Utilities.wx(k.RawData, "ObjStm", false) == false)))
            {
                return h;
            }
            k = h.GetDictionaryItem("Length");
            if ((k == null))
            {
                return h;
            }
            int j = 0;
            if ((h.adt(PdfKey.First, out j) == false))
            {
                return h;
            }
            int bh = 0;
            if ((h.adt("N", out bh) == false))
            {
                return h;
            }
            if ((h.GetDictionaryItem(PdfKey.Crypt) != null))
            {
                return h;
            }
            byte[] data = CrossReferenceReader.DecodeStream(h, f.cgj);
            if ((data == null))
            {
                return h;
            }
            // N below 0 or above the decoded length, or a negative First, is rejected, which
            // bounds the two arrays allocated next by the data size.
            if (((bh < 0) 
                        || ((bh > data.Length) 
                        || (j < 0))))
            {
                return h;
            }
            MemoryStream i = new MemoryStream(data);
            i.Position = 0;
            // A separate parser over the decoded bytes, with cgj false on it, reads the N header
            // pairs.
            ga l = new ga(new dx(i, true), doc, false);
            l.cgj = false;
            int[] m = new int[bh];
            int[] n = new int[bh];
            int o = 0;
            // Each pair is an object number and an offset relative to First. With First 20 and
            // pairs 7 0 8 15, object 7 starts at 20 and object 8 at 35. A pair that is not two
            // numbers stops the loop and leaves the later slots at 0.
            for (int p = 0; (p < bh); p++)
            {
                k = l.cgq();
                if (((k == null) 
                            || ((k.euq != PdfValueType.Number) 
                            || (Utilities.xf(k.RawData, out o) == false))))
                {
                    break;
                }
                m[p] = o;
                k = l.cgq();
                if (((k == null) 
                            || ((k.euq != PdfValueType.Number) 
                            || (Utilities.xf(k.RawData, out o) == false))))
                {
                    break;
                }
                n[p] = (o + j);
            }
            // The PdfObjStream takes the stream object's number, generation, dictionary and adb.
            PdfObjStream q = new PdfObjStream(doc);
            q.adp(h.evb, h.ade);
            q.adm = h.adm;
            q.adb = h.adb;
            PdfResource r = null;
            for (int s = 0; (s < bh); s++)
            {
                // Slots whose number and offset are both 0, which covers pairs never read, are
                // skipped. Each contained value is parsed at its offset and given adb -1 and
                // generation 0.
                if (((m[s] > 0) 
                            || (n[s] > 0)))
                {
                    k = l.cgq(n[s]);
                    if ((k != null))
                    {
                        r = new PdfResource(doc);
                        if ((k.euq == PdfValueType.Dictionary))
                        {
                            r.adm = ((PdfDictionary)(k));
                        }
                        else
                        {
                            r.eve = k;
                        }
                        r.adb = -1;
                        r.adp(m[s], 0);
                        q.cre(r);
                        // With c true the entry is set to jt(stream number, offset, 0), and
                        // because d is true it overwrites whatever the line scan stored.
                        if (c)
                        {
                            f.SetXRefEntry(m[s], new jt(g.Id, n[s], 0), true, true);
                        }
                    }
                }
            }
            e.ys = q;
            if ((i != null))
            {
                i.Close();
                i.Dispose();
            }
            return q;
        }
        
        /// <summary>
        /// Returns null when po, its document, the reader zz or the stream bytes are missing.
        /// ReadStream reads the raw bytes at po.adb. With a true and zn present, zn.ahs processes
        /// them using the object's number and generation, and Utilities.xu then handles them with
        /// po's dictionary.
        /// </summary>
        internal static byte[] DecodeStream(PdfObject po, bool a)
        {
            if (((po == null) 
                        || (po.adf == null)))
            {
                return null;
            }
            DocumentBase b = po.adf;
            CrossReferenceReader c = b.zz;
            if ((c == null))
            {
                return null;
            }
            bu d = c.ReadStream(po.adb);
            if (((d == null) 
                        || (d.evi == 0)))
            {
                return null;
            }
            // ada runs before euz is copied, and only the first evi bytes are taken.
            d.ada();
            byte[] e = new byte[d.evi];
            System.Array.Copy(d.euz, e, d.evi);
            XRefTable f = b.zn;
            if (((f != null) 
                        && a))
            {
                e = f.ahs(po.evb, po.ade, e, e.Length, true);
            }
            return Utilities.xu(e, po.adm, b);
        }
        
        /// <summary>
        /// Runs when no xref keyword is found. It clears zv and scans from offset 0 up to exz line
        /// by line, passing each line that is not empty and does not start with '%' to
        /// ParseObjectLine. Entries stored here overwrite earlier ones, so the last header for an
        /// object number in the file wins.
        /// </summary>
        private void RebuildCrossReference()
        {
            int a = this.cgh.exz;
            this.cgh.__n73f3e3139d70187af326b313(0);
            this.cgi.zv.Clear();
            this.cgi.zu = XRefType.Table;
            while ((this.cgh.exy < a))
            {
                string b;
                int c = this.cgh.exy;
                b = this.cgh.bvc();
                int d = this.cgh.exy;
                if (((Utilities.wn(b) == false) 
                            && (b[0] != '%')))
                {
                    this.ParseObjectLine(b, c, out d);
                }
            }
        }
        
        /// <summary>
        /// Judges line a, which starts at offset b, by its first character after codes 0, 9, 12,
        /// 10, 13 and 32. A '%', or any character other than a digit or code 116 ('t'), ends the
        /// line. A digit starts an object header, whose offset and generation are stored. Code 116
        /// tries a trailer, and a non-null result replaces zo, so the last trailer in the file is
        /// used.
        /// </summary>
        private void ParseObjectLine(string a, int b, out int c)
        {
            int d;
            c = this.cgh.exy;
            {
                int e = 0;
                for (; (e < a.Length); e++)
                {
                    d = a[e];
                    if ((d == '%'))
                    {
                        return;
                    }
                    else
                    {
                        switch (d)
                        {
                            case 0:
                                continue;
                            case 9:
                                continue;
                            case 12:
                                continue;
                        }
                    }
                    switch (d)
                    {
                        case 10:
                            continue;
                        case 13:
                            continue;
                        case 32:
                            continue;
                    }
                    if (((d >= 48) 
                                && (d <= 57)))
                    {
                        PdfObjectReference f = this.ParseObjectHeader(a, b, out c);
                        if ((f != null))
                        {
                            this.SetXRefEntry(f.Id, new bq(b, f.Generation), false, true);
                            // The object is read from c, just past its header, so its Type can be
                            // checked.
                            PdfObject g = CrossReferenceReader.ReadIndirectObject(f.Id, f.Generation, c, this.cgi);
                            if ((g != null))
                            {
                                PdfData h = g.GetDictionaryItem(PdfKey.Type);
                                if (((h == null) 
                                            || (Utilities.wx(h.RawData, "ObjStm", false) == false)))
                                {
                                    continue;
                                }
                                // An object stream found by the scan switches zu to Hybrid and has
                                // its contents unpacked with c true, so their entries point into
                                // the stream.
                                this.cgi.zu = XRefType.Hybrid;
                                g = CrossReferenceReader.LoadObjectStream(f.Id, this.cgi, true, true);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if ((d == 116))
                        {
                            PdfTrailer i = this.ReadTrailer(a, b);
                            if ((i != null))
                            {
                                this.cgi.zo = i;
                            }
                        }
                    }
                    return;
                }
            }
        }
    }
}
