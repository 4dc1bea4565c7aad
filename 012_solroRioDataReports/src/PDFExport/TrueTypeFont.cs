using System;
namespace solroRio.DataReports.PDFExport
{
	/// <summary>
	/// Represents single font file within TrueType font collection.
	/// </summary>
	class TrueTypeFont
	{
		#region Public Protected Members

		/// <summary>
		/// Creates an empty font, used as the target of subsetting.
		/// </summary>
		internal TrueTypeFont()
			: this(0u)
		{
		}

		/// <summary>
		/// Creates a font and its tables.
		/// </summary>
		internal TrueTypeFont(uint offset)
		{
			// Every table object exists from construction, so Read and Build only fill them.
			m_directory = new TableDirectory(this);
			m_loca = new GlyphOffsetTable(this);
			m_maxp = new MaxProfileTable(this);
			m_glyf = new GlyphDataTable(this);
			m_hmtx = new HorizontalMetricsTable(this);
			m_post = new PostTable(this);
			m_head = new HeadTable(this);
			m_os = new Os2Table(this);
			m_hhea = new HorizontalHeaderTable(this);
			m_cmap = new CmapTable(this);
			m_name = new NameTable(this);
			m_prep = new RawTable(this, "prep");
			m_cvtStorage = new RawTable(this, "cvt ");
			m_fpgmStorage = new RawTable(this, "fpgm");
			m_bTryToReadPrepStorage = true;
			m_bTryToReadCVTStorage= true;
			m_bTryToReadFPGMStorage= true;
		}

		/// <summary>CMap table of the font </summary>
		internal CmapTable CmapTable
		{
			get
			{
				return m_cmap;
			}
		}

		/// <summary>CVT table of the font </summary>
		internal RawTable CvtTable
		{
			get
			{
				return m_cvtStorage;
			}
		}

		/// <summary>Font program table of the font </summary>
		internal RawTable FpgmTable
		{
			get
			{
				return m_fpgmStorage;
			}
		}

		/// <summary>Horizontal header table of the font </summary>
		internal HorizontalHeaderTable HorizontalHeaderTable
		{
			get
			{
				return m_hhea;
			}
		}

		/// <summary>Glyph location table of the font </summary>
		internal GlyphOffsetTable GlyphOffsetTable
		{
			get
			{
				return m_loca;
			}
		}

		/// <summary>Glyph table of the font </summary>
		internal GlyphDataTable GlyphDataTable
		{
			get
			{
				return m_glyf;
			}
		}

		/// <summary>
		/// HMTX table of the font
		/// </summary>
		internal HorizontalMetricsTable HorizontalMetricsTable
		{
			get
			{
				return m_hmtx;
			}
		}

		/// <summary>
		/// Returns true, if the index format of the head table is not 2.
		/// </summary>
		internal bool IsIndexFormatNotTwo
		{
			get
			{
				return !(HeadTable.IndexFormat == 2);
			}
		}

		/// <summary>Os/2 table of the font </summary>
		internal Os2Table Os2Table
		{
			get
			{
				return m_os;
			}
		}

		/// <summary>Max profile table of the font </summary>
		internal MaxProfileTable MaxProfileTable
		{
			get
			{
				return m_maxp;
			}
		}

		/// <summary>Names table of the font </summary>
		internal NameTable NameTable
		{
			get
			{
				return m_name;
			}
		}

		/// <summary>Head table of the font </summary>
		internal HeadTable HeadTable
		{
			get
			{
				return m_head;
			}
		}

		/// <summary>Postscript table of the font </summary>
		internal PostTable PostTable
		{
			get
			{
				return m_post;
			}
		}

		/// <summary>Prep table of the font </summary>
		internal RawTable PrepTable
		{
			get
			{
				return m_prep;
			}
		}

		/// <summary>Table directory of the font </summary>
		internal TableDirectory DirectoryTable
		{
			get
			{
				return m_directory;
			}
		}

		/// <summary>Version of the font </summary>
		internal uint FontVersion
		{
			get
			{
				return m_fontVersion;
			}
		}

		private void CollectGlyphs(ushort glyphIndex, GlyphCollector collector)
		{
			// A false result from Add ends the walk for this glyph.
			if (!collector.Add(glyphIndex))
				return;

			GlyphEntry glyph = GlyphDataTable.Glyphs[glyphIndex];
			// Only composite glyphs pull in further glyphs.
			if (glyph == null || !(glyph.Content is CompositeGlyph))
				return;

			CompositeGlyph cg = glyph.Content as CompositeGlyph;

			for (int i = 0; i < cg.ComponentCount; i++)
				CollectGlyphs((ushort)cg[i], collector);
		}

		/// <summary>
		/// Returns all glyphs needed for the specified characters
		/// </summary>
		/// <param name="charCodes"></param>
		/// <returns></returns>
		internal ushort[] GetSubsetGlyphs(ushort[] charCodes)
		{
			GlyphCollector collector = new GlyphCollector();

			// notdef character is always added
			CollectGlyphs(0, collector);

			for (int i = 0; i < charCodes.Length; i++)
				CollectGlyphs((ushort)CmapTable[System.Convert.ToUInt16(charCodes[i])], collector);

			return collector.Glyphs;
		}

		/// <summary>
		/// Returns index of the specified character
		/// </summary>
		/// <param name="charCode">Character</param>
		/// <returns>index</returns>
		internal ushort GetGlyphIndex(char charCode)
		{
			// The char is first mapped through the cmap. The result then selects the horizontal
			// metrics entry.
			return GetGlyphIndex(CmapTable[System.Convert.ToUInt16(charCode)]);
		}

		/// <summary>
		/// Returns index of the specified character
		/// </summary>
		/// <param name="charCode">Character</param>
		/// <returns>index</returns>
		internal ushort GetGlyphIndex(ushort charCode)
		{
			return HorizontalMetricsTable[charCode].Glyph;
		}

		/// <summary>
		/// Returns glyph index mapped to the specified code
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		internal ushort MapCodeToGlyph(ushort code)
		{
			return CmapTable[code];
		}

		private void BuildTables(TrueTypeFont b, SubsetContext c)
		{
			// Each table is built from the matching table of the source font. Only hhea receives
			// the subset context.
			m_hhea.Build(b.m_hhea, c);
			m_os.Build(b.m_os);
			m_loca.Build(b.m_loca);
			m_maxp.Build(b.m_maxp);
			m_glyf.Build(b.m_glyf);
			m_hmtx.Build(b.m_hmtx);
			m_prep.Build(b.m_prep);
			m_cvtStorage.Build(b.m_cvtStorage);
			m_fpgmStorage.Build(b.m_fpgmStorage);
			m_directory.Build(b.m_directory);
		}

		/// <summary>
		/// Reads font program from the specified buffer
		/// </summary>
		/// <param name="buffer"></param>
		internal void LoadTables(byte[] buffer)
		{
			FontReader rb = new FontReader(buffer);
			m_directory.Read(rb);
			m_loca.Read(rb);
			m_glyf.Read(rb);
			m_maxp.Read(rb);
			m_hmtx.Read(rb);
			m_os.Read(rb);
			m_hhea.Read(rb);
			// prep, cvt and fpgm are optional. A failed read sets its flag false instead of
			// stopping the load.
			m_bTryToReadPrepStorage = TryReadTable(m_prep, rb);
			m_bTryToReadCVTStorage = TryReadTable(m_cvtStorage, rb);
			m_bTryToReadFPGMStorage = TryReadTable(m_fpgmStorage, rb);
			m_head.Read(rb);
			m_post.Read(rb);
			m_name.Read(rb);
			// Throws when the font has no Windows cmap subtable with encoding 0, 1 or 3, or the
			// subtable format is not 2 or 4.
			m_cmap.Read(rb);
		}

		private bool TryReadTable(FontTable table, FontReader reader)
		{
			try
			{
				table.Read(reader);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the table directory and the names table.
		/// </summary>
		internal void LoadNameTable(byte[] buffer)
		{
			// Reads just enough to match a font by PostScript name while scanning a collection.
			FontReader rb = new FontReader(buffer);
			m_directory.Read(rb);
			m_name.Read(rb);
		}

		private void WriteTables(FontWriter bb)
		{
			m_directory.Write(bb);
			m_loca.Write(bb);
			m_glyf.Write(bb);
			m_maxp.Write(bb);
			m_hmtx.Write(bb);
			m_os.Write(bb);
			m_hhea.Write(bb);
			m_prep.Write(bb);
			m_cvtStorage.Write(bb);
			m_fpgmStorage.Write(bb);
			// Data must be flushed before the checksums are computed over it.
			bb.Flush();
			m_directory.CalculateCheckSum(bb);
			// The head checksum adjustment depends on the checksums computed just before.
			m_directory.FixHeadCheckSum(bb);
			m_loca.UpdateContent(bb);
		}

		/// <summary>
		/// Generates subset of the font and saves it as a buffer
		/// </summary>
		/// <param name="charsToKeep">Characters in the subset</param>
		/// <param name="newFontName">Name of the font of the subset</param>
		/// <returns>Font file buffer</returns>
		internal byte[] CreateSubset(ushort[] charsToKeep, string newFontName)
		{
			// create copy
			TrueTypeFont cp = new TrueTypeFont();
			FontWriter sb = new FontWriter();
			SubsetContext context = new SubsetContext();

			// get chars to keep...
			context.charCodes = charsToKeep;
			// The glyph set holds glyph 0, the glyphs of the kept characters and all their
			// composite components.
			context.gIndexes = GetSubsetGlyphs(charsToKeep);
			context.newFontName = newFontName;

			// build tables...
			cp.BuildTables(this, context);
			// cp is built from this font's tables, then serialized into the returned buffer.
			cp.WriteTables(sb);
			return sb.ReturnBuffer;
		}

	#endregion

		#region private members
		// tables-------------------
		private CmapTable m_cmap;
		private RawTable m_cvtStorage;
		private RawTable m_fpgmStorage;
		private HorizontalHeaderTable m_hhea;
		private GlyphOffsetTable m_loca;
		private GlyphDataTable m_glyf;
		private HorizontalMetricsTable m_hmtx;
		private Os2Table m_os;
		private MaxProfileTable m_maxp;
		private NameTable m_name;
		private HeadTable m_head;
		private PostTable m_post;
		private uint m_fontVersion;
		private RawTable m_prep;
		private TableDirectory m_directory;
		private bool m_bTryToReadPrepStorage;
		private bool m_bTryToReadCVTStorage;
		private bool m_bTryToReadFPGMStorage;
	#endregion
	}
}
