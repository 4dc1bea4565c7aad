/*
 * Holds one parsed TrueType or OpenType font as a set of per-table objects, each keeping a
 * back-reference to this font, and builds subset font files from it. ReadFrom fills the tables
 * from a FontReader once the table directory is read. ComputeSubset follows cmap mappings and
 * composite glyph components to gather the glyph ids to keep. Subset copies the needed tables into
 * a fresh Font2 and serialises it through a TableWriter into a byte array. When a "CFF " table is
 * present, its raw bytes are kept in CffData.
 */
using System;
using System.Linq;
using solroRio.PDFWriter.Fonts;

namespace solroRio.PDFWriter
{
    internal class Font2
    {
        private CmapTable cmapTable;
        private RawTable cvtTable;
        private RawTable fpgmTable;
        private GlyfTable glyfTable;
        private HeadTable headTable;
        private HorizontalHeaderTable hheaTable;
        private HmtxTable hmtxTable;
        private LocaTable locaTable;
        private MaxpTable maxpTable;
        private NameTable nameTable;
        private Os2Table os2Table;
        private PostTable postTable;
        /// <summary>
        /// Set by the constructor and returned unchanged by GetFontIndex; FontCollection passes the
        /// first offset from the collection header here.
        /// </summary>
        private uint fontIndex;
        private RawTable prepTable;
        private TableDirectoryReader directory;
        /// <summary>
        /// These start true, then ReadFrom replaces them with TryRead results and CopyTablesFrom
        /// takes the source font's values; WriteTo writes prep, cvt and fpgm only when the matching
        /// flag is set.
        /// </summary>
        private bool hasPrep;
        private bool hasCvt;
        private bool hasFpgm;

        /// <summary>
        /// Non-null only when ReadFrom's directory lookup for "CFF " returns a table; HasCff tests
        /// exactly this.
        /// </summary>
        internal CffTable CffTable;
        /// <summary>
        /// Bytes read at the end of ReadFrom from the position and length given by CffTable; null
        /// for fonts without that table and after Release.
        /// </summary>
        internal byte[] CffData;

        /// <summary>
        /// Subset uses this form, so each output font has index 0.
        /// </summary>
        internal Font2() : this(0)
        {
        }

        /// <summary>
        /// Every table is created empty with a back-reference to this font, so table code can reach
        /// its sibling tables; LocaTable, for one, uses the head, maxp and glyf tables this way. No
        /// data is read until ReadFrom.
        /// </summary>
        internal Font2(uint font)
        {
            fontIndex = font;

            directory = new TableDirectoryReader(this);
            headTable = new HeadTable(this);
            maxpTable = new MaxpTable(this);
            hheaTable = new HorizontalHeaderTable(this);
            hmtxTable = new HmtxTable(this);
            postTable = new PostTable(this);
            os2Table = new Os2Table(this);
            locaTable = new LocaTable(this);
            glyfTable = new GlyfTable(this);
            cmapTable = new CmapTable(this);
            nameTable = new NameTable(this);
            prepTable = new RawTable(this, "prep");
            prepTable.d = false;
            cvtTable = new RawTable(this, "cvt ");
            cvtTable.d = false;
            fpgmTable = new RawTable(this, "fpgm");
            fpgmTable.d = false;
            hasPrep = true;
            hasCvt = true;
            hasFpgm = true;
        }
        internal bool HasCff()
        {
            return this.CffTable != null;
        }
        internal CmapTable GetCmapTable()
        {
            return cmapTable;
        }
        internal RawTable GetCvtTable()
        {
            return cvtTable;
        }
        internal RawTable GetFpgmTable()
        {
            return fpgmTable;
        }
        internal GlyfTable GetGlyfTable()
        {
            return glyfTable;
        }
        internal HeadTable GetHeadTable()
        {
            return headTable;
        }
        internal HorizontalHeaderTable GetHheaTable()
        {
            return hheaTable;
        }
        internal HmtxTable GetHmtxTable()
        {
            return hmtxTable;
        }
        /// <summary>
        /// Returns false only when fsType equals exactly 2, the restricted-license value in the
        /// OpenType OS/2 table; every other value, including 2 combined with other bits, returns
        /// true.
        /// </summary>
        internal bool AllowsEmbedding()
        {
            return (GetOs2Table().GetFsType() == 2) ? false : true;
        }
        internal LocaTable GetLocaTable()
        {
            return locaTable;
        }
        internal MaxpTable GetMaxpTable()
        {
            return maxpTable;
        }
        internal NameTable GetNameTable()
        {
            return nameTable;
        }
        internal Os2Table GetOs2Table()
        {
            return os2Table;
        }
        internal PostTable GetPostTable()
        {
            return postTable;
        }
        internal RawTable GetPrepTable()
        {
            return prepTable;
        }
        internal TableDirectoryReader GetDirectory()
        {
            return directory;
        }
        internal uint GetFontIndex()
        {
            return fontIndex;
        }

        /// Method called recursively to collate the glyphs list
        private void CollectGlyphs(ushort baseGlyphID, GlyphSet glyphSet)
        {
            // Recursion continues only while glyphSet.a(baseGlyphID) returns true.
            if (!glyphSet.a(baseGlyphID))
            {
                return;
            }

            // Without glyf data, such as for a CFF font or after Release, there are no components
            // to follow.
            if (this.GetGlyfTable() == null || this.GetGlyfTable().a() == null)
                return;

            // The glyph id indexes the glyf array directly; a null entry or a non-composite glyph
            // has no components.
            Glyph glyph = this.GetGlyfTable().a()[baseGlyphID];
            if (glyph == null || !(glyph.f() is CompositeGlyph))
                return;

            CompositeGlyph compGlyph = glyph.f() as CompositeGlyph;
            // Each component id goes back through this same method, so nested composites are
            // followed to any depth.
            for (int i = 0; i < compGlyph.a(); i++)
            {
                this.CollectGlyphs(compGlyph.a(i), glyphSet);
            }
        }

        /// <summary>
        /// Glyph 0, the .notdef glyph shown for missing characters in TrueType, is gathered first.
        /// Then comes the cmap glyph for each char code, then each extra id if extraGlyphs is
        /// given. charCodes must not be null, but extraGlyphs may be. For example, charCodes {0x41}
        /// mapping to glyph 36 runs CollectGlyphs(0) and then CollectGlyphs(36), and glyphSet.b()
        /// supplies the returned array.
        /// </summary>
        internal ushort[] ComputeSubset(ushort[] charCodes, ushort[] extraGlyphs)
        {
            GlyphSet glyphSet = new GlyphSet();
            this.CollectGlyphs((ushort)0, glyphSet);
            int count = charCodes.Length;
            for (int i = 0; i < count; i++)
            {
                this.CollectGlyphs(this.GetCmapTable().b(Convert.ToUInt16(charCodes[i])), glyphSet);
            }
            if (extraGlyphs != null)
            {
                count = extraGlyphs.Length;
                for (int i = 0; i < count; i++)
                {
                    this.CollectGlyphs(extraGlyphs[i], glyphSet);
                }
            }
            return glyphSet.b();
        }

        internal ushort GetGlyphIndex(char c)
        {
            // Returns the glyph index that cmap maps the character to.
            return this.GetCmapTable().b(Convert.ToUInt16(c));
        }

        /// <summary>
        /// The id goes straight to the hmtx table's a(glyphId), and the AdvanceWidth of the
        /// returned HorizontalMetric is in font design units.
        /// </summary>
        internal ushort GetAdvanceWidth(ushort glyphId)
        {
            return this.GetHmtxTable().a(glyphId).AdvanceWidth;
        }

        /// <summary>
        /// This is the same cmap lookup as GetGlyphIndex, but it takes the code as a ushort and so
        /// needs no char conversion.
        /// </summary>
        internal ushort MapCharCode(ushort charCode)
        {
            return this.GetCmapTable().b(charCode);
        }

        /// make the tables for the subset from the tables of the source font
        private void CopyTablesFrom(Font2 source, SubsetOptions options)
        {
            // glyf is filled first, with the options carrying the glyph list and family name;
            // LocaTable.CopyFrom sizes its offsets from this font's glyf entries, so glyf has to
            // be in place before loca.
            this.GetGlyfTable().a(source.GetGlyfTable(), options);
            this.GetLocaTable().a(source.GetLocaTable());
            this.GetHeadTable().a(source.GetHeadTable());
            this.GetMaxpTable().a(source.GetMaxpTable());
            this.GetHheaTable().a(source.GetHheaTable());
            this.GetHmtxTable().a(source.GetHmtxTable());
            // cmap, name, OS/2 and post are not copied here, so in the subset font they stay the
            // empty objects the constructor made.
            hasPrep = source.hasPrep;
            hasCvt = source.hasCvt;
            hasFpgm = source.hasFpgm;
            if (hasPrep)
            {
                this.GetPrepTable().a(source.GetPrepTable());
            }
            if (source.hasCvt)
            {
                this.GetCvtTable().a(source.GetCvtTable());
            }
            if (source.hasFpgm)
            {
                this.GetFpgmTable().a(source.GetFpgmTable());
            }
            directory.a(source.GetDirectory());
        }

        /// Parse the font file and load the information into subset_font
        internal void ReadFrom(FontReader reader)
        {
            // Rewinds and reads the directory before any table, and the "CFF " lookup just below
            // depends on it.
            reader.Seek(0);
            this.directory.b(reader);

            this.CffTable = directory.a("CFF ");
            if (this.CffTable != null)
            {
                // don't need to load the tables as these tables are not needed in a CFF font program file.
                maxpTable.d = false;
                postTable.d = false;
                os2Table.d = false;
                locaTable.d = false;
                glyfTable.d = false;
            }
            // Order matters: LocaTable.ReadFrom uses maxp's glyph count and head's g() flag, so
            // head and maxp must be read before loca.
            headTable.a(reader);
            hheaTable.a(reader);
            maxpTable.a(reader);
            hmtxTable.a(reader);
            locaTable.a(reader);
            glyfTable.a(reader);

            // A missing or unreadable optional table does not abort loading, because TryRead turns
            // any exception into false.
            hasPrep = this.TryRead(prepTable, reader);
            hasCvt = this.TryRead(cvtTable, reader);
            hasFpgm = this.TryRead(fpgmTable, reader);

            this.os2Table.a(reader);
            postTable.a(reader);

            // As this table is mandatory always parse it.
            nameTable.a(reader);

            ((FontTable)cmapTable).a(reader);

            // The CFF bytes are read last by seeking to CffTable.c() and reading CffTable.d()
            // bytes, which leaves the reader at a different position.
            if (this.CffTable != null)
            {
                reader.Seek(this.CffTable.c());
                CffData = reader.ReadBytes(this.CffTable.d());
            }
        }

        /// reads an optional table, returns false when the table is not present
        private bool TryRead(FontTable table, FontReader reader)
        {
            // Any exception from the read is caught and reported as absent; otherwise the result
            // is the table's c flag.
            try
            {
                table.a(reader);
                return table.c;
            }
            catch
            {
                return false;
            }
        }

        /// reads the table directory and the name table
        internal void ReadGlyphTables(FontReader reader)
        {

            // Only the directory and the name table are read, which is enough for the full-name
            // lookup in FontCollection; ReadFrom later reads both again.
            reader.Seek(0);
            this.directory.b(reader);
            nameTable.a(reader);
        }

        /// writes the subset font to the stream
        private void WriteTo(TableWriter writer)
        {
            // directory.e runs before any table body and directory.c, d and b run after them; the
            // head table is passed to the writer a second time at the very end.
            this.directory.e(writer);
            this.GetGlyfTable().a(writer);
            this.GetLocaTable().a(writer);
            ((FontTable)this.GetHeadTable()).a(writer);
            this.GetHheaTable().a(writer);
            this.GetMaxpTable().a(writer);
            this.GetHmtxTable().a(writer);
            // The optional tables are written only when the source font had them, so the output
            // matches the flags copied in CopyTablesFrom.
            if (hasPrep)
            {
                this.GetPrepTable().a(writer);
            }
            if (hasCvt)
            {
                this.GetCvtTable().a(writer);
            }
            if (hasFpgm)
            {
                this.GetFpgmTable().a(writer);
            }
            // Aligns the stream to a 4-byte boundary before the closing directory calls;
            // PadToAlign4 adds four zero bytes when the position is already aligned.
            writer.PadToAlign4();
            this.directory.c(writer);
            this.directory.d(writer);
            this.directory.b(writer);
            this.GetHeadTable().a(writer);

        }

        /// <summary>
        /// A new Font2 is built on every call, so repeated subsets of one source font each start
        /// from empty tables. The glyphs go into options.b and family_name into options.c for the
        /// table copies.
        /// </summary>
        internal byte[] Subset(ushort[] glyphs, string family_name)
        {
            Font2 font = new Font2();
            TableWriter writer = new TableWriter(); // a generic memory stream writer interface that can be used

            SubsetOptions options = new SubsetOptions();
            options.b = glyphs;
            options.c = family_name;

            font.CopyTablesFrom(this, options); // make the tables from the font file that are to be copied

            font.WriteTo(writer); // write out the font to the memory stream data as bytes

            return writer.ToArray(); // returns the contents in the C# memory stream object.
        }

        /// <summary>
        /// Each table is released and its reference set to null, the directory through
        /// directory.a(), and the CFF fields are cleared; after this the getters return null.
        /// </summary>
        internal void Release()
        {
            if (this.cmapTable != null)
            {
                this.cmapTable.Release();
                this.cmapTable = null;
            }
            if (this.cvtTable != null)
            {
                this.cvtTable.Release();
                this.cvtTable = null;
            }
            if (this.fpgmTable != null)
            {
                this.fpgmTable.Release();
                this.fpgmTable = null;
            }
            if (this.glyfTable != null)
            {
                this.glyfTable.Release();
                this.glyfTable = null;
            }
            if (this.headTable != null)
            {
                this.headTable.Release();
                this.headTable = null;
            }
            if (this.hheaTable != null)
            {
                this.hheaTable.Release();
                this.hheaTable = null;
            }
            if (this.hmtxTable != null)
            {
                this.hmtxTable.Release();
                this.hmtxTable = null;
            }
            if (this.locaTable != null)
            {
                this.locaTable.Release();
                this.locaTable = null;
            }
            if (this.maxpTable != null)
            {
                this.maxpTable.Release();
                this.maxpTable = null;
            }
            if (this.nameTable != null)
            {
                this.nameTable.Release();
                this.nameTable = null;
            }
            if (this.os2Table != null)
            {
                this.os2Table.Release();
                this.os2Table = null;
            }
            if (this.postTable != null)
            {
                this.postTable.Release();
                this.postTable = null;
            }
            if (this.prepTable != null)
            {
                this.prepTable.Release();
                this.prepTable = null;
            }
            if (this.directory != null)
            {
                this.directory.a();
                this.directory = null;
            }
            this.CffData = null;
            this.CffTable = null;
        }
    }
}
