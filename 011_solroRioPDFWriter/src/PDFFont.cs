using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using solroRio.PDFWriter.Element;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// A font of the document. Three kinds:
    /// - a standard 14 base font or a CJK font on a predefined CMap (StandardFont): named, never embedded;
    /// - an installed TrueType font (System.Drawing.Font, found by FontFileLocator and read by Font2), embedded
    ///   as a Type0 font over a CIDFontType2 whose font program is the subset of the glyphs the text used
    ///   (glyph ids as CIDs, Identity-H), with a ToUnicode map;
    /// - the same font not embedded: a simple TrueType font in WinAnsiEncoding with the widths of the file.
    /// A System.Drawing font whose file is not installed (or may not be embedded) falls back to the base font of
    /// its kind (Courier, Times, Symbol, ZapfDingbats, else Helvetica).
    /// Metrics are in 1/1000 em; the Get* methods scale them to a font size.
    /// </summary>
    public class PDFFont : PdfObject
    {
        private StandardFont standardFont;
        private Font2 trueType;
        private int unitsPerEm = 1000;
        private string postScriptName;
        private string fontName;
        private FontStyle style;
        private bool embed;
        private string resourceName = "F0";
        private int defaultFontKind;
        private bool disposed;
        private int ascent;
        private int descent;
        private int lineGap;

        /// <summary>Characters the text used, with their glyph ids (TrueType).</summary>
        private SortedDictionary<char, ushort> usedChars = new SortedDictionary<char, ushort>();

        public PDFFont(StandardFonts font, FontStyle style)
        {
            this.standardFont = CreateStandardFont(font, style);
            this.fontName = this.standardFont.FontName;
            this.style = style;
            this.SetMetrics();
            this.isNew = true;
        }

        public PDFFont(System.Drawing.Font font, bool embed)
            : this(font, embed, null)
        {
        }

        /// <summary>The font of a System.Drawing font read from the given TrueType file (a report's font files) instead of the installed one.</summary>
        internal PDFFont(System.Drawing.Font font, bool embed, string fontFile)
        {
            // The name asked for (the family found may be a substitute for it, as fontconfig gives under Mono).
            this.fontName = string.IsNullOrEmpty(font.OriginalFontName) ? font.FontFamily.Name : font.OriginalFontName;
            this.style = font.Style;
            this.embed = embed;
            // A symbol font that is not installed must not be replaced by a text font: its codes are not letters.
            if (string.Equals(this.fontName, font.FontFamily.Name, StringComparison.OrdinalIgnoreCase) || !IsSymbolFamily(this.fontName))
            {
                this.trueType = fontFile != null ? LoadFontFile(new FontFileLocator.FontFile { Path = fontFile }) : LoadFontFile(font.FontFamily.Name, this.style);
            }
            if (this.trueType != null)
            {
                this.unitsPerEm = this.trueType.GetHeadTable().GetUnitsPerEm();
                this.postScriptName = ToPdfName(this.trueType.GetNameTable().GetNameById(6));
                if (string.IsNullOrEmpty(this.postScriptName))
                {
                    this.postScriptName = ToPdfName(font.FontFamily.Name);
                }
                this.ascent = this.Scale(this.trueType.GetHheaTable().Ascender);
                this.descent = Math.Abs(this.Scale(this.trueType.GetHheaTable().Descender));
                this.lineGap = this.Scale(this.trueType.GetHheaTable().LineGap);
            }
            else
            {
                this.standardFont = CreateStandardFont(GetFallbackFont(this.fontName), this.style);
                this.SetMetrics();
            }
            this.isNew = true;
        }

        /// <summary>The family (or base font) name the font was asked for with.</summary>
        internal string FontName
        {
            get { return fontName; }
        }

        internal FontStyle Style
        {
            get { return style; }
        }

        /// <summary>The name of the font in the resource dictionaries of pages and forms (/Fn).</summary>
        public override string ObjectName
        {
            get { return resourceName; }
            set { resourceName = value; }
        }

        /// <summary>0, or the default font this instance stands for: 1 text, 2 barcode, 3 check box.</summary>
        internal int DefaultFontKind
        {
            get { return defaultFontKind; }
            set { defaultFontKind = value; }
        }

        internal bool IsDisposed
        {
            get { return disposed; }
        }

        /// <summary>True when the font program goes into the file.</summary>
        internal bool IsEmbedded
        {
            get { return this.embed && this.trueType != null && !this.trueType.HasCff(); }
        }

        /// <summary>Names the font F, the document's file id (set when an existing PDF is edited, so the name does
        /// not meet the names its pages hold) and its index, as shadings (Sh), patterns (Ps) and images (I) are.</summary>
        internal void SetResourceIndex(int index)
        {
            this.resourceName = "F" + (this.document != null ? this.document.fileId : string.Empty) + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Fonts that write the same font dictionary.</summary>
        internal static bool IsEqual(PDFFont a, PDFFont b)
        {
            if (a == b)
            {
                return true;
            }
            if (a == null || b == null)
            {
                return false;
            }
            return (a.standardFont == null) == (b.standardFont == null)
                && string.Equals(a.fontName, b.fontName, StringComparison.OrdinalIgnoreCase)
                && a.style == b.style && a.embed == b.embed;
        }

        public float GetAscent(float fontSize)
        {
            return ascent * fontSize / 1000f;
        }

        /// <summary>The descent below the baseline, as a positive length.</summary>
        public float GetDescent(float fontSize)
        {
            return descent * fontSize / 1000f;
        }

        public float GetLineGap(float fontSize)
        {
            return lineGap * fontSize / 1000f;
        }

        /// <summary>Ascent plus descent.</summary>
        internal float Height(float fontSize)
        {
            return (ascent + descent) * fontSize / 1000f;
        }

        public float GetTextWidth(string text, float fontSize)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0f;
            }
            if (this.standardFont != null)
            {
                return this.standardFont.GetTextWidth(text, fontSize);
            }
            float width = 0f;
            for (int i = 0; i < text.Length; i++)
            {
                width += this.GetCharWidth(text[i]);
            }
            return width * fontSize / 1000f;
        }

        /// <summary>Notes the characters of a text, whose glyphs the embedded subset must hold.</summary>
        internal void AddText(string text)
        {
            if (this.trueType == null || text == null)
            {
                return;
            }
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (!this.usedChars.ContainsKey(ch))
                {
                    this.usedChars.Add(ch, this.trueType.MapCharCode(ch));
                }
            }
        }

        /// <summary>
        /// The text as the string operand of a text operator: "&lt;glyph ids&gt;" for an embedded font, UTF-16
        /// codes for a CJK font, else a literal string of the font's single-byte codes ('?' for a character the
        /// encoding lacks).
        /// </summary>
        internal string ConvertString(string text)
        {
            if (text == null)
            {
                text = string.Empty;
            }
            // Text already turned into UTF-16BE bytes with a byte order mark (GraphicsElement.encapUTF8) is read back.
            if (text.Length >= 2 && text.Length % 2 == 0 && text[0] == '\u00FE' && text[1] == '\u00FF')
            {
                StringBuilder decoded = new StringBuilder();
                for (int i = 2; i + 1 < text.Length; i += 2)
                {
                    decoded.Append((char)((text[i] << 8) | (text[i + 1] & 0xFF)));
                }
                text = decoded.ToString();
            }
            StringBuilder result = new StringBuilder();
            if (this.IsEmbedded)
            {
                this.AddText(text);
                result.Append('<');
                for (int i = 0; i < text.Length; i++)
                {
                    result.Append(this.usedChars[text[i]].ToString("X4"));
                }
                return result.Append('>').ToString();
            }
            if (this.standardFont is CJKFont)
            {
                result.Append('<');
                for (int i = 0; i < text.Length; i++)
                {
                    result.Append(((int)text[i]).ToString("X4"));
                }
                return result.Append('>').ToString();
            }
            this.AddText(text);
            result.Append('(');
            for (int i = 0; i < text.Length; i++)
            {
                int code = this.GetCode(text[i]);
                if (code < 0)
                {
                    code = '?';
                }
                if (code == '(' || code == ')' || code == '\\')
                {
                    result.Append('\\').Append((char)code);
                }
                else if (code < 32 || code > 126)
                {
                    result.Append('\\').Append(Convert.ToString(code, 8).PadLeft(3, '0'));
                }
                else
                {
                    result.Append((char)code);
                }
            }
            return result.Append(')').ToString();
        }

        /// <summary>Width of a character at a font size (the line composer measures glyph by glyph).</summary>
        internal float GetCharWidth(char ch, float fontSize)
        {
            return this.GetCharWidth(ch) * fontSize / 1000f;
        }

        /// <summary>Width of a character in 1/1000 em.</summary>
        private float GetCharWidth(char ch)
        {
            if (this.standardFont != null)
            {
                return this.standardFont.GetCharWidth(ch);
            }
            if (!this.IsEmbedded && StandardFont.GetWinAnsiCode(ch) < 0)
            {
                ch = '?';
            }
            return this.Scale(this.trueType.GetAdvanceWidth(this.trueType.MapCharCode(ch)));
        }

        /// <summary>The single-byte code of a character, -1 when the font's encoding lacks it.</summary>
        private int GetCode(char ch)
        {
            WidthTableFont table = this.standardFont as WidthTableFont;
            return table != null ? table.GetCode(ch) : StandardFont.GetWinAnsiCode(ch);
        }

        private int Scale(int value)
        {
            return (int)Math.Round(value * 1000.0 / unitsPerEm);
        }

        private void SetMetrics()
        {
            this.ascent = this.standardFont.Ascent;
            this.descent = Math.Abs(this.standardFont.Descent);
            this.lineGap = this.standardFont.LineGap;
        }

        internal override void Dispose()
        {
            if (this.trueType != null)
            {
                this.trueType.Release();
                this.trueType = null;
                if (this.standardFont == null)
                {
                    // Text measured after disposal uses the base font of the kind.
                    this.standardFont = CreateStandardFont(GetFallbackFont(this.fontName), this.style);
                }
            }
            this.usedChars.Clear();
            this.disposed = true;
        }

        public override void Close(ref PdfStreamWriter writer)
        {
            if (this.IsClosed)
            {
                return;
            }
            this.Write(ref writer);
        }

        /// <summary>Writes the font dictionary and, as the kind needs, its descendant font, descriptor, font
        /// program and ToUnicode map.</summary>
        public override void Write(ref PdfStreamWriter writer)
        {
            if (this.IsClosed)
            {
                return;
            }
            if (this.ObjectNumber == 0)
            {
                this.Register(this.document);
            }
            if (this.standardFont is CJKFont)
            {
                this.WriteCJKFont(ref writer, this.standardFont as CJKFont);
            }
            else if (this.standardFont != null)
            {
                this.BeginObject(ref writer, this.ObjectNumber);
                writer.WriteLine(string.Format("<< /Type /Font /Subtype /Type1 /Name /{0} /BaseFont /{1}", this.resourceName, this.standardFont.FontName));
                if (!this.standardFont.IsSymbolic)
                {
                    writer.WriteLine("/Encoding /WinAnsiEncoding");
                }
                writer.WriteLine(">>");
                writer.WriteLine("endobj");
            }
            else if (this.IsEmbedded)
            {
                this.WriteEmbeddedFont(ref writer);
            }
            else
            {
                this.WriteTrueTypeFont(ref writer);
            }
            this.closed = true;
        }

        private void WriteCJKFont(ref PdfStreamWriter writer, CJKFont font)
        {
            int descendant = this.document.AllocateObjectNumber();
            int descriptor = this.document.AllocateObjectNumber();
            this.BeginObject(ref writer, this.ObjectNumber);
            writer.WriteLine(string.Format("<< /Type /Font /Subtype /Type0 /Name /{0} /BaseFont /{1} /Encoding /{2} /DescendantFonts [{3} 0 R] >>",
                this.resourceName, font.FontName, font.Encoding, descendant));
            writer.WriteLine("endobj");
            this.BeginObject(ref writer, descendant);
            writer.WriteLine(string.Format("<< /Type /Font /Subtype /CIDFontType2 /BaseFont /{0}", font.FontName));
            writer.WriteLine(string.Format("/CIDSystemInfo << /Registry {0} /Ordering {1} /Supplement {2} >>",
                this.EncryptedText(font.Registry, descendant), this.EncryptedText(font.Ordering, descendant), font.Supplement));
            writer.WriteLine(string.Format("/FontDescriptor {0} 0 R /W {1} /DW 1000 >>", descriptor, font.WidthArray));
            writer.WriteLine("endobj");
            this.WriteDescriptor(ref writer, descriptor, font.FontName, 4, font.BBox, font.ItalicAngle, font.CapHeight, 0);
        }

        private void WriteEmbeddedFont(ref PdfStreamWriter writer)
        {
            this.AddText(" ");
            ushort[] chars = new ushort[this.usedChars.Count];
            int n = 0;
            foreach (char ch in this.usedChars.Keys)
            {
                chars[n++] = ch;
            }
            ushort[] glyphs = this.trueType.ComputeSubset(chars, null);
            string baseFont = SubsetTag(glyphs) + "+" + this.postScriptName;
            byte[] program = this.trueType.Subset(glyphs, baseFont);

            int descendant = this.document.AllocateObjectNumber();
            int descriptor = this.document.AllocateObjectNumber();
            int fontFile = this.document.AllocateObjectNumber();
            int toUnicode = this.document.AllocateObjectNumber();

            this.BeginObject(ref writer, this.ObjectNumber);
            writer.WriteLine(string.Format("<< /Type /Font /Subtype /Type0 /Name /{0} /BaseFont /{1} /Encoding /Identity-H /DescendantFonts [{2} 0 R] /ToUnicode {3} 0 R >>",
                this.resourceName, baseFont, descendant, toUnicode));
            writer.WriteLine("endobj");

            this.BeginObject(ref writer, descendant);
            writer.WriteLine(string.Format("<< /Type /Font /Subtype /CIDFontType2 /BaseFont /{0}", baseFont));
            writer.WriteLine(string.Format("/CIDSystemInfo << /Registry {0} /Ordering {1} /Supplement 0 >>",
                this.EncryptedText("Adobe", descendant), this.EncryptedText("Identity", descendant)));
            writer.WriteLine(string.Format("/FontDescriptor {0} 0 R /CIDToGIDMap /Identity /DW {1}", descriptor, this.Scale(this.trueType.GetAdvanceWidth(0))));
            StringBuilder widths = new StringBuilder("/W [");
            foreach (ushort glyph in glyphs)
            {
                widths.Append(string.Format("{0} [{1}] ", glyph, this.Scale(this.trueType.GetAdvanceWidth(glyph))));
            }
            writer.WriteLine(widths.Append("] >>").ToString());
            writer.WriteLine("endobj");

            this.WriteDescriptor(ref writer, descriptor, baseFont, this.GetFlags(true), this.GetBBox(), (int)this.trueType.GetPostTable().GetItalicAngle(), this.ascent, fontFile);
            this.WriteStream(ref writer, fontFile, string.Format("/Length1 {0}", program.Length), program);
            this.WriteStream(ref writer, toUnicode, string.Empty, Encoding.ASCII.GetBytes(this.BuildToUnicode()));
        }

        private void WriteTrueTypeFont(ref PdfStreamWriter writer)
        {
            int descriptor = this.document.AllocateObjectNumber();
            this.BeginObject(ref writer, this.ObjectNumber);
            writer.WriteLine(string.Format("<< /Type /Font /Subtype /TrueType /Name /{0} /BaseFont /{1} /Encoding /WinAnsiEncoding /FirstChar 32 /LastChar 255",
                this.resourceName, this.postScriptName));
            StringBuilder widths = new StringBuilder("/Widths [");
            for (int code = 32; code < 256; code++)
            {
                char ch = StandardFont.GetWinAnsiChar(code);
                widths.Append((int)this.GetCharWidth(ch)).Append(code % 16 == 15 ? "\n" : " ");
            }
            writer.WriteLine(widths.Append("]").ToString());
            writer.WriteLine(string.Format("/FontDescriptor {0} 0 R >>", descriptor));
            writer.WriteLine("endobj");
            this.WriteDescriptor(ref writer, descriptor, this.postScriptName, this.GetFlags(false), this.GetBBox(), (int)this.trueType.GetPostTable().GetItalicAngle(), this.ascent, 0);
        }

        private void WriteDescriptor(ref PdfStreamWriter writer, int number, string name, int flags, int[] bbox, int italicAngle, int capHeight, int fontFile)
        {
            this.BeginObject(ref writer, number);
            writer.WriteLine(string.Format("<< /Type /FontDescriptor /FontName /{0} /Flags {1} /FontBBox [{2} {3} {4} {5}] /ItalicAngle {6}",
                name, flags, bbox[0], bbox[1], bbox[2], bbox[3], italicAngle));
            writer.WriteLine(string.Format("/Ascent {0} /Descent {1} /CapHeight {2} /StemV 80", this.ascent, -this.descent, capHeight));
            if (fontFile > 0)
            {
                writer.WriteLine(string.Format("/FontFile2 {0} 0 R", fontFile));
            }
            writer.WriteLine(">>");
            writer.WriteLine("endobj");
        }

        /// <summary>Writes a stream object, compressed when the document compresses, encrypted when it is.</summary>
        private void WriteStream(ref PdfStreamWriter writer, int number, string entries, byte[] data)
        {
            bool compress = this.document.Compress;
            if (compress)
            {
                data = Helper.CompressBytes(data, data.Length).Content;
            }
            PdfEncryption encryption = this.document.encryption;
            if (encryption != null)
            {
                encryption.SetObjectIds(number, 0);
                data = encryption.EncryptBytes(data, data.Length);
            }
            this.BeginObject(ref writer, number);
            writer.WriteLine(string.Format("<< /Length {0} {1}{2}>>", data.Length, compress ? "/Filter /FlateDecode " : string.Empty, entries.Length > 0 ? entries + " " : string.Empty));
            writer.WriteStringCrLf("stream");
            writer.WriteBytesWithLength(data, data.Length);
            writer.WriteStringCrLf(string.Empty);
            writer.WriteLine("endstream");
            writer.WriteLine("endobj");
        }

        private void BeginObject(ref PdfStreamWriter writer, int number)
        {
            this.document.SetObjectOffset(number, (int)writer.Position);
            writer.WriteLine(string.Format("{0} 0 obj", number));
        }

        /// <summary>A string of an object's dictionary as a PDF string: literal, or encrypted with the object's key
        /// (in hex) when the document is encrypted.</summary>
        private string EncryptedText(string text, int number)
        {
            PdfEncryption encryption = this.document.encryption;
            if (encryption == null)
            {
                return "(" + text + ")";
            }
            encryption.SetObjectIds(number, 0);
            byte[] data = encryption.EncryptBytes(Encoding.ASCII.GetBytes(text), text.Length);
            StringBuilder hex = new StringBuilder("<");
            foreach (byte b in data)
            {
                hex.Append(b.ToString("X2"));
            }
            return hex.Append('>').ToString();
        }

        private int GetFlags(bool symbolic)
        {
            int flags = symbolic ? 4 : 32;
            if (this.trueType.GetPostTable().IsFixedPitch())
            {
                flags |= 1;
            }
            if ((this.trueType.GetHeadTable().GetMacStyle() & 2) != 0 || this.trueType.GetPostTable().GetItalicAngle() != 0f)
            {
                flags |= 64;
            }
            return flags;
        }

        private int[] GetBBox()
        {
            HeadTable head = this.trueType.GetHeadTable();
            return new int[] { this.Scale(head.GetXMin()), this.Scale(head.GetYMin()), this.Scale(head.GetXMax()), this.Scale(head.GetYMax()) };
        }

        /// <summary>The ToUnicode CMap: each used glyph id to its character.</summary>
        private string BuildToUnicode()
        {
            StringBuilder map = new StringBuilder();
            map.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
            map.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
            map.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
            map.Append("1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n");
            List<KeyValuePair<char, ushort>> entries = new List<KeyValuePair<char, ushort>>();
            HashSet<ushort> mapped = new HashSet<ushort>();
            foreach (KeyValuePair<char, ushort> entry in this.usedChars)
            {
                if (entry.Value != 0 && mapped.Add(entry.Value))
                {
                    entries.Add(entry);
                }
            }
            for (int start = 0; start < entries.Count; start += 100)
            {
                int count = Math.Min(100, entries.Count - start);
                map.Append(count).Append(" beginbfchar\n");
                for (int i = start; i < start + count; i++)
                {
                    map.Append(string.Format("<{0:X4}> <{1:X4}>\n", entries[i].Value, (int)entries[i].Key));
                }
                map.Append("endbfchar\n");
            }
            map.Append("endcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");
            return map.ToString();
        }

        /// <summary>Six capital letters that tell this subset from other subsets of the font.</summary>
        private static string SubsetTag(ushort[] glyphs)
        {
            uint hash = 2166136261u;
            foreach (ushort glyph in glyphs)
            {
                hash = unchecked((hash ^ glyph) * 16777619u);
            }
            char[] tag = new char[6];
            for (int i = 0; i < 6; i++)
            {
                tag[i] = (char)('A' + hash % 26);
                hash /= 26;
            }
            return new string(tag);
        }

        /// <summary>A name without the characters a PDF name or a subset tag may not hold.</summary>
        private static string ToPdfName(string name)
        {
            if (name == null)
            {
                return null;
            }
            StringBuilder result = new StringBuilder();
            foreach (char ch in name)
            {
                if (ch > 32 && ch < 127 && "()<>[]{}/%#".IndexOf(ch) < 0)
                {
                    result.Append(ch);
                }
            }
            return result.ToString();
        }

        /// <summary>Reads the installed file of a family and style, null when there is none usable.</summary>
        private static Font2 LoadFontFile(string family, FontStyle style)
        {
            return LoadFontFile(FontFileLocator.Find(family, style));
        }

        private static Font2 LoadFontFile(FontFileLocator.FontFile file)
        {
            if (file == null)
            {
                return null;
            }
            try
            {
                using (FileStream stream = File.OpenRead(file.Path))
                {
                    Font2 font = new Font2(file.Offset);
                    font.ReadFrom(new StreamFontSource(stream));
                    if (!font.AllowsEmbedding())
                    {
                        font.Release();
                        return null;
                    }
                    return font;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool IsSymbolFamily(string family)
        {
            StandardFonts kind = GetFallbackFont(family);
            return kind == StandardFonts.Symbol || kind == StandardFonts.ZapfDingbats;
        }

        internal static StandardFonts GetFallbackFont(string family)
        {
            string name = (family ?? string.Empty).ToLowerInvariant();
            if (name.Contains("courier") || name.Contains("mono"))
            {
                return StandardFonts.Courier;
            }
            if (name.Contains("times") || name.Contains("serif"))
            {
                return StandardFonts.TimesRoman;
            }
            if (name.Contains("symbol"))
            {
                return StandardFonts.Symbol;
            }
            if (name.Contains("wingdings") || name.Contains("dingbats"))
            {
                return StandardFonts.ZapfDingbats;
            }
            return StandardFonts.Helvetica;
        }

        private static StandardFont CreateStandardFont(StandardFonts font, FontStyle style)
        {
            bool bold = (style & FontStyle.Bold) != 0;
            bool italic = (style & FontStyle.Italic) != 0;
            switch (font)
            {
                case StandardFonts.Courier:
                    return bold ? (italic ? (StandardFont)new CourierBoldOblique(style) : new CourierBold(style))
                        : (italic ? (StandardFont)new CourierOblique(style) : new CourierRegular(style));
                case StandardFonts.TimesRoman:
                    return bold ? (italic ? (StandardFont)new TimesBoldItalic(style) : new TimesBold(style))
                        : (italic ? (StandardFont)new TimesItalic(style) : new TimesRoman(style));
                case StandardFonts.Symbol:
                    return new SymbolFont(style);
                case StandardFonts.ZapfDingbats:
                    return new ZapfDingbatsFont(style);
                case StandardFonts.STSongLight:
                    return new STSongLight();
                case StandardFonts.MSungLight:
                    return new MSungLight();
                case StandardFonts.MHeiMedium:
                    return new MHeiMedium();
                case StandardFonts.HeiseiMinW3:
                    return new HeiseiMinW3();
                case StandardFonts.HeiseiKakuGoW5:
                    return new HeiseiKakuGoW5();
                case StandardFonts.HYGothicMedium:
                    return new HYGothicMedium();
                case StandardFonts.HYSMyeongJoMedium:
                    return new HYSMyeongJoMedium();
                default:
                    return bold ? (italic ? (StandardFont)new HelveticaBoldOblique(style) : new HelveticaBold(style))
                        : (italic ? (StandardFont)new HelveticaOblique(style) : new HelveticaRegular(style));
            }
        }
    }
}
