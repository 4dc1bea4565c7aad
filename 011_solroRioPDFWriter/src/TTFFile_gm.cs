using System;
using System.IO;
using System.Drawing;
using solroRio.PDFWriter;

namespace solroRio.PDFWriter
{
	#region TTFFile
	/// <summary>
	///	TTF subset creation.
	///  
	///		Specifies a few tables explicitly
	///		Does not use multiple files in output
	/// 
	/// </summary>
	internal class TTFFile_gm
	{
		//Tables that make up the font.
		private CMap_gm _cmap_pm;
		private BinaryTable_gm _cvt_pm;
		private BinaryTable_gm _fpgm_pm;
		private Glyf_gm _glyf_pm;
		private Head_gm _head_pm;
		private HHea_gm _hhea_pm;
		private HMtx_gm _hmtx_pm;
		private Loca_gm _loca_pm;
		private MaxP_gm _maxp_pm;
		private Name_gm _name_pm;
		private OS2_gm _os2_pm;
		private Post_gm _post_pm;
		/// <summary>
		/// Offset of the table directory in the data; the parameterless constructor uses 0.
		/// </summary>
		private uint _offset_pm;
		private BinaryTable_gm _prep_pm;
		private Directory_gm _tableDirectory_pm;
		private bool _isPrep_pm;
		private bool _isCVT_pm;
		private bool _isFPGM_pm;		

		/// <summary>Constructs a ttf file with default values.</summary>
		internal TTFFile_gm() : this(0)
		{			
		}

		/// <summary>
		/// Constructs a ttf file with the start of the table directory being at offset.
		/// </summary>
		/// <param name="offset_pm">Offset to beginning of table directory.</param>
		internal TTFFile_gm(uint offset_pm) 
		{
			_offset_pm = offset_pm;

			_tableDirectory_pm = new Directory_gm(this);
			_head_pm = new Head_gm(this);
			_maxp_pm = new MaxP_gm(this);
			_hhea_pm = new HHea_gm(this);
			_hmtx_pm = new HMtx_gm(this);
			_post_pm = new Post_gm(this);
			_os2_pm = new OS2_gm(this);
			_loca_pm = new Loca_gm(this);
			_glyf_pm = new Glyf_gm(this);
			_cmap_pm = new CMap_gm(this);
			_name_pm = new Name_gm( this );

			_prep_pm = new BinaryTable_gm(this, "prep");
			// Table tags are exactly four characters, hence the trailing space.
			_cvt_pm = new BinaryTable_gm(this, "cvt ");
			_fpgm_pm = new BinaryTable_gm(this, "fpgm");

			// Not all font may have these tables
			_isPrep_pm = true;
			// Assumed present until Read_gm records whether reading each of these tables
			// succeeded.
			_isCVT_pm = true;
			_isFPGM_pm = true;
		}

		/// <summary>
		/// Cmap Table
		/// </summary>
		internal CMap_gm CMap_gm 
		{
			get {return _cmap_pm;}
		}

		/// <summary>
		/// Control Value Table
		/// </summary>
		internal BinaryTable_gm CVT_gm 
		{
			get {return _cvt_pm;}
		}

		/// <summary>Font Program Table.</summary>
		internal BinaryTable_gm FPGM_gm 
		{
			get {return _fpgm_pm;}
		}

		/// <summary>
		/// Glyf Table
		/// </summary>
		internal Glyf_gm Glyf_gm 
		{
			get {return _glyf_pm;}
		}

		/// <summary> 
		/// Head Table
		/// </summary>
		internal Head_gm Head_gm 
		{
			get {return _head_pm;}
		}

		/// <summary>
		/// Horizontal Header Table
		/// </summary>
		internal HHea_gm HHea_gm 
		{
			get {return _hhea_pm;}
		}

		/// <summary>
		/// Horizontal Metrics Table
		/// </summary>
		 internal HMtx_gm HMtx_gm 
		{
			get {return _hmtx_pm;}
		}

		internal bool IsEmbeddableFont_gm
		{
			// Only an fsType of exactly 2, restricted-license embedding, blocks embedding; values
			// combining 2 with other flags pass.
			get { return OS2_gm.FsType_gm != 2; }
		}

		/// <summary>
		/// Loca Table
		/// </summary>
		internal Loca_gm Loca_gm 
		{
			get {return _loca_pm;}
		}

		/// <summary>
		/// MaxP Table
		/// </summary>
		internal MaxP_gm MaxP_gm 
		{
			get {return _maxp_pm;}
		}

		/// <summary>
		/// Name Table
		/// </summary>
		internal Name_gm Name_gm 
		{
			get {return _name_pm;}
		}

		/// <summary>
		/// OS/2 Table
		/// </summary>
		internal OS2_gm OS2_gm 
		{
			get {return _os2_pm;}
		}

		/// <summary>
		/// Post Table
		/// </summary>
		internal Post_gm Post_gm 
		{
			get {return _post_pm;}
		}

		/// <summary>
		/// Control Value Program Table
		/// </summary>
		internal BinaryTable_gm Prep_gm 
		{
			get {return _prep_pm;}
		}

		/// <summary>
		/// Table Directory
		/// </summary>
		internal Directory_gm TableDirectory_gm 
		{
			get {return _tableDirectory_pm;}
		}

		internal uint Offset_gm 
		{
			get {return _offset_pm;}
		}

		#region Private functions
		/// <summary>Adds a glyphIndex to the list.</summary>
		/// <param name="glyphIndex_pm">Index to add</param>
		/// <param name="glyphlist_pm">List</param>
		private void AddGlyphIndex_pm(ushort glyphIndex_pm, GlyphIndexList_gm glyphlist_pm) 
		{			
			// Add_gm returns false for an index already listed; stopping here keeps a composite
			// from being walked twice and ends recursion on components that refer back.
			if(!glyphlist_pm.Add_gm(glyphIndex_pm))
				return;
			
			// Composite glyphs take their outlines from other glyphs, so every component index is
			// added as well, or the subset would lack the outlines they reference.
			GlyphData_gm glyph=Glyf_gm.Glyphs_gm[glyphIndex_pm];
			if(glyph!=null && glyph.Description_gm is CompositeGlyph_gm) 
			{				
				CompositeGlyph_gm desc=glyph.Description_gm as CompositeGlyph_gm;
				for(int i=0;i<desc.Count_gm;i++)				    
					AddGlyphIndex_pm(desc[i], glyphlist_pm);				
			}			
		}

		/// <summary>
		/// Adds Glyphs required for character codes contained in chars.
		/// </summary>
		/// <param name="chars_pm">Characters to add to subset</param>
		/// <returns>Contents of the subset loca table.</returns>
		internal ushort[] CreateGlyphIndeces_gm(ushort[] chars_pm) 
		{			
			GlyphIndexList_gm glyphList = new GlyphIndexList_gm();

			// always add glyph0
			this.AddGlyphIndex_pm(0, glyphList);

			// Characters go through the cmap, so duplicates and characters sharing a glyph still
			// add only one entry.
			for(int i=0;i<chars_pm.Length; i++) 			
				this.AddGlyphIndex_pm(this.CMap_gm[Convert.ToUInt16(chars_pm[i])], glyphList);			
			
			return glyphList.ToArray_gm;
		}

		/// <summary>
		/// Get width of character ch.
		/// </summary>
		/// <param name="ch_pm">Character</param>
		/// <returns>Width (unscaled)</returns>
		internal ushort GetCharWidth_gm(char ch_pm) 
		{			
			return this.GetCharWidth_gm(this.CMap_gm[Convert.ToUInt16(ch_pm)]);			
		}

		/// <summary>
		/// Get the char width for the glyphIndex.
		/// </summary>
		///  <param name="glyphIndex_pm">index of glyph</param>
		/// <returns>Width (unscaled)</returns>
		internal ushort GetCharWidth_gm(ushort glyphIndex_pm)  
		{						
			// Indexed by glyph, not by character; pass a cmap result here.
			return this.HMtx_gm[glyphIndex_pm].AdvanceWidth_gm;			
		}

		/// <summary>Returns the glyphIndex associated with this char.</summary>
		/// <param name="ch_pm">Char to get glyphIndex for.</param>
		/// <returns>The glyphIndex of 0 if invalid.</returns>
		internal ushort GetGlyphIndex_gm(ushort ch_pm) 
		{					
			return this.CMap_gm[ch_pm];			
		}

		/// <summary>
		/// Copies from file_pm only the tables the subset needs; only Glyf_gm receives the chosen
		/// glyphs and characters. Name, OS/2, post and cmap are neither copied nor written.
		/// </summary>
		private void Initialize_pm(TTFFile_gm file_pm, InitializeData_gm data_pm) 
		{
			this.Glyf_gm.Initialize_gm(file_pm.Glyf_gm, data_pm);
			this.Loca_gm.Initialize_gm(file_pm.Loca_gm);
			this.Head_gm.Initialize_gm(file_pm.Head_gm);
			this.MaxP_gm.Initialize_gm(file_pm.MaxP_gm);
			this.HHea_gm.Initialize_gm(file_pm.HHea_gm);
			this.HMtx_gm.Initialize_gm(file_pm.HMtx_gm);

			// The presence flags are copied so Write_pm emits exactly the optional tables the
			// source font had.
			this._isPrep_pm=file_pm._isPrep_pm;
			this._isCVT_pm=file_pm._isCVT_pm;
			this._isFPGM_pm=file_pm._isFPGM_pm;

			if(_isPrep_pm)
				this.Prep_gm.Initialize_gm(file_pm.Prep_gm);
			if(file_pm._isCVT_pm) 
				this.CVT_gm.Initialize_gm(file_pm.CVT_gm);
			if(file_pm._isFPGM_pm) 
				this.FPGM_gm.Initialize_gm(file_pm.FPGM_gm);

			// Initialize tableDirectory should be called last
			_tableDirectory_pm.Initialize_gm(file_pm.TableDirectory_gm);
		}

		/// <summary>Reads in the tt file from an array.</summary>
		/// <param name="data_pm">Byte array.</param>
		internal void Read_gm(byte[] data_pm) 
		{
			// A failure in any required table throws out of this method, while a failure in prep,
			// cvt or fpgm only clears that table's flag.
			InputBuffer_gm s = new InputBuffer_gm(data_pm);
			
			// required
			_tableDirectory_pm.Read_gm(s);
			_head_pm.Read_gm(s);
			_hhea_pm.Read_gm(s);
			_maxp_pm.Read_gm(s);
			_hmtx_pm.Read_gm(s);
			_loca_pm.Read_gm(s);
			_glyf_pm.Read_gm(s);

			// not required
			_isPrep_pm = ReadTable_pm( _prep_pm, s);
			_isCVT_pm = ReadTable_pm( _cvt_pm, s);
			_isFPGM_pm = ReadTable_pm( _fpgm_pm, s);

			// required
			_os2_pm.Read_gm(s);
			_post_pm.Read_gm(s);
			_name_pm.Read_gm(s);
			_cmap_pm.Read_gm(s);
			
		}

		/// <summary>
		/// Any exception while reading is taken to mean the table is absent.
		/// </summary>
		private bool ReadTable_pm( Table_gm t, InputBuffer_gm s  )
		{
			try
			{
				t.Read_gm(s);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Reads only the directory and the name table, for getting font names without parsing
		/// glyph data.
		/// </summary>
		internal void ReadNameTable_gm( byte[] data_pm )
		{
			InputBuffer_gm s = new InputBuffer_gm(data_pm);
			_tableDirectory_pm.Read_gm(s);
			_name_pm.Read_gm(s);
		}
	
		/// <summary>
		/// Order matters: tables first, then padding, then directory offsets and table checksums,
		/// and the head checksum adjustment last because it depends on the checksum of the whole
		/// file.
		/// </summary>
		private void Write_pm(OutputBuffer_gm stream_pm) 
		{			
			_tableDirectory_pm.Write_gm(stream_pm);			
			this.Head_gm.Write_gm(stream_pm);
			this.HHea_gm.Write_gm(stream_pm);
			this.MaxP_gm.Write_gm(stream_pm);
			this.HMtx_gm.Write_gm(stream_pm);
			this.Loca_gm.Write_gm(stream_pm);
			this.Glyf_gm.Write_gm(stream_pm);

			if(_isPrep_pm)
				this.Prep_gm.Write_gm(stream_pm);

			if(_isCVT_pm) 
				this.CVT_gm.Write_gm(stream_pm);

			if(_isFPGM_pm) 
				this.FPGM_gm.Write_gm(stream_pm);

			// Pad
			stream_pm.Pad_gm();

			// Write Offsets
			_tableDirectory_pm.WriteOffsets_gm(stream_pm);		
			_tableDirectory_pm.WriteCheckSum_gm(stream_pm);
			this.Head_gm.WriteCheckSumAdjustment_gm(stream_pm);			
		}

		/// <summary>Writes out a new TT file as an array.</summary>
		/// <param name="chars_pm">Chars to keep in the subset.</param>
		/// <param name="newFontName_pm">Name of the subset</param>
		internal byte[] Write_gm(ushort[] chars_pm, string newFontName_pm) 
		{			
			// The subset is built in a new file object initialised from the tables of this one.
			TTFFile_gm file = new TTFFile_gm();
			OutputBuffer_gm stream= new OutputBuffer_gm();
			InitializeData_gm initializeData = new InitializeData_gm();
					
			initializeData.Chars_gm = chars_pm;
			// Glyph 0 comes first, then the glyphs the characters map to and their composite
			// components.
			initializeData.GlyphIndex_gm = CreateGlyphIndeces_gm(chars_pm);
			initializeData.FontName_gm = newFontName_pm;
			file.Initialize_pm(this, initializeData);
			
			// write file
			file.Write_pm(stream);
			
			return stream.Data_gm;
		}
		#endregion
	}
	#endregion
}
