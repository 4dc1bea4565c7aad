using System;
using System.Text;
namespace solroRio.PDFWriter
{
	/// <summary>
	/// Represents CMap table.
	/// </summary>
	/// <remarks>
	/// This table maps character codes to glyph indices.
	/// </remarks>
	internal class CmapTable : FontTable
	{
		#region Public Protected Member

		internal CmapTable(Font2 fontFile)
			: base(fontFile)
		{
			cmap = new ushort[65536];
		}

		/// <summary>Number of entries in the glyph map</summary>
		internal int GlyphCount
		{
			get
			{
				return cmap.Length;
			}
		}


		/// <summary>
		/// Gets or Sets CMAP CharSet
		/// </summary>
		internal System.Text.Encoding Encoding
		{
			get
			{
				return m_encoding;
			}
			set
			{
				m_encoding = value;
			}
		}

		/// <summary>
		/// Returns format of the subtable
		/// </summary>
		internal ushort Format
		{
			get
			{
				return m_format;
			}
		}

		/// <summary>
		/// Returns glyph index of character
		/// </summary>
		internal ushort b(ushort charcode)
		{
			{
				ushort index = 0;
				if (m_format == 4)
				{
					if (m_platformEncoding == 0)
					{
						index = (ushort)(charcode + 0xF000);
					}
					else
					{
						index = charcode;
					}
				}

				if (m_format == 2 && m_encoding != null)
				{
					byte[] myStr = System.Text.Encoding.Convert(System.Text.Encoding.Unicode, m_encoding, System.Text.Encoding.Unicode.GetBytes(new char[] { (char)charcode }));
					if (myStr.Length > 1)
						index = (ushort)(myStr[0] << 8 | myStr[1]);
					else
						index = myStr[0];
				}
				return cmap[index];
			}
		}

		#endregion
		#region Protected Internal

		/// <summary>
		/// Tag for the table
		/// </summary>
		protected internal override string TableTag()
		{
			return "cmap";
		}

		/// <summary>
		/// Calculates size of the table
		/// </summary>
		internal override int ComputeSize()
		{
			{
				int csize = 14 + 2 * m_segCount + 2 + 6 * m_segCount;
				for (int i = 0; i < m_segCount; i++)
				{
					if (IDRangeOffset[i] != 0)
					{
						csize += System.Convert.ToInt32((endCode[i] - startCode[i] + 1) * 2);
					}
				}

				return 12 + csize;
			}
		}

	#endregion
		#region Private methods

		/// <summary>Writes Format 4 table</summary>
		private void WriteFmt4Table(TableWriter bb)
		{
			int start = bb.GetPosition();

			// format
			bb.WriteUInt16((ushort)4);

			// table length               
			bb.WriteUInt16((ushort)0);

			// language
			bb.WriteUInt16(m_language);

			// segCountx2
			bb.WriteUInt16((ushort)(m_segCount * 2));

			// searchRange
			double d = Math.Floor(Math.Log(m_segCount, 2));
			double searchRange = Math.Pow(2, d) * 2;
			bb.WriteUInt16((ushort)searchRange);

			// entrySelector
			bb.WriteUInt16((ushort)d);

			// rangeShift
			bb.WriteUInt16((ushort)(m_segCount * 2 - searchRange));

			// endCount[segCount] - Ending character code for each segment, last = 0xFFFF.
			for (int i = 0; i < endCode.Length; i++)
			{
				bb.WriteUInt16(endCode[i]);
			}

			// Set to 0.
			bb.WriteUInt16((ushort)0);

			// startCount[segCount] - Starting character code for each segment
			for (int i = 0; i < startCode.Length; i++)
			{
				bb.WriteUInt16(startCode[i]);
			}

			// idDelta[segCount] - Delta for all character codes in segment
			for (int i = 0; i < endCode.Length; i++)
			{
				bb.WriteUInt16(IDDelta[i]);
			}

			// idRangeOffset[segCount] 
			for (int i = 0; i < IDRangeOffset.Length; i++)
			{
				bb.WriteUInt16(IDRangeOffset[i]);
			}

			// Write gliphs
			WriteFmt4GlyphArray(bb);

			// we have to write the table length...
			int currSize = bb.GetPosition() - start;
			bb.SeekTo(start);
			bb.SkipBytes(2);
			bb.WriteUInt16((ushort)currSize);
			bb.SeekTo(start);
			bb.SkipBytes(currSize);
		}

		/// <summary>
		/// Writes cmap table
		/// </summary>
		/// <param name="bb"></param>
		protected override void WriteTo(TableWriter bb)
		{
			int start = bb.GetPosition();
			bb.WriteUInt16(m_version);
			bb.WriteUInt16(1);
			bb.WriteUInt16(3);
			bb.WriteUInt16(1);

			// specify the table location
			bb.WriteUInt32((uint)(bb.GetPosition() - start + 4));
			WriteFmt4Table(bb);
		}

		/// <summary>
		/// reads cmap table
		/// </summary>
		/// <param name="sb"></param>
		protected override void ReadFrom(FontReader sb)
		{
			int cmapOffset = sb.GetPosition();

			m_version = sb.ReadUInt16();
			int tableCount = System.Convert.ToInt32(sb.ReadUInt16());

			int subTableOffset = -1;
			for (int i = 0; i < tableCount; i++)
			{
				ushort platformId = sb.ReadUInt16();
				m_platformEncoding = sb.ReadUInt16();
				if (((platformId == 3) && (m_platformEncoding == 1)) || ((platformId == 3) && (m_platformEncoding == 0)) || ((platformId == 3) && (m_platformEncoding == 3)))
				{
					subTableOffset = System.Convert.ToInt32(sb.ReadUInt32());
					break;
				}
				sb.Skip(4);
			}

			if (subTableOffset == -1)
				throw new Exception("Unicode CMap not found in font file");

			sb.Seek(cmapOffset); // start of the cmap
			sb.Skip(subTableOffset); // start of the subtable

			// read format...
			ReadFormat(sb);
		}

		private void ReadFormat(FontReader sb)
		{
			m_glyphOffset = sb.GetPosition();
			m_format = sb.ReadUInt16();
			if (m_format == 2)
			{
				ReadFmt2Table(sb);
			}
			else if (m_format == 4)
			{
				ReadFmt4Table(sb);
			}
			else
			{
				throw new Exception("Invalid CMap format");
			}
		}

		/// <summary>Read Format2Table</summary>
		private void ReadFmt2Table(FontReader sb)
		{
			ushort tableLen = sb.ReadUInt16();
			m_language = sb.ReadUInt16();

			ushort[] SubHeaderMap = new ushort[256]; //8.8 subheadkeys map high byte
			System.Collections.ArrayList subheadkeyArray = new System.Collections.ArrayList();
			for (int i = 0; i < SubHeaderMap.Length; i++)
			{
				SubHeaderMap[i] = System.Convert.ToUInt16(sb.ReadUInt16() / 8);

				if (subheadkeyArray.Contains(SubHeaderMap[i]) == false)
				{
					subheadkeyArray.Add(SubHeaderMap[i]);
				}
			}

			CmapSegment[] subHeaderArray = new CmapSegment[subheadkeyArray.Count];
			int subheaderLen = System.Convert.ToInt32(sb.GetPosition() + subheadkeyArray.Count * 8);
			for (int i = 0; i < subheadkeyArray.Count; i++)
			{
				ushort firstCode = sb.ReadUInt16();
				ushort entryCount = sb.ReadUInt16();
				short idDelta = System.Convert.ToInt16(sb.ReadInt16());
				int idRangeOffsetStart = sb.GetPosition();
				ushort idrangeOffset = sb.ReadUInt16();
				subHeaderArray[i] = new CmapSegment(firstCode, entryCount, idDelta, System.Convert.ToInt32((idrangeOffset - (subheaderLen - idRangeOffsetStart)) / 2));
			}

			int glyphArryLen = tableLen - (sb.GetPosition() - m_glyphOffset);
			ushort[] glyphIndexArray = new ushort[glyphArryLen / 2];
			for (int l = 0; l < glyphIndexArray.Length; l++)
			{
				glyphIndexArray[l] = sb.ReadUInt16();
			}

			// glyph index array plus idDelta yields the glyph codes
			for (int i = 0; i < 256; i++)
			{
				if (SubHeaderMap[i] > 0 || i == 0)
				{
					for (int j = SubHeaderMap[i], k = 0; k < subHeaderArray[j].entryCount; k++)
					{
						ushort tmType = glyphIndexArray[subHeaderArray[j].glyphIndexArrayOffset + k];
						if (tmType != 0)
						{
							tmType += (ushort)subHeaderArray[j].idDelta;
							cmap[(i << 8) | subHeaderArray[j].firstCode + k] = tmType;
						}
					}
				}
			}
		}

		/// <summary>Read Format4Table</summary>
		private void ReadFmt4Table(FontReader sb)
		{
			sb.ReadUInt16(); // skip table length

			m_language = sb.ReadUInt16();	 // language

			// glyph table calc -------------------------------
			m_segCount = System.Convert.ToInt32(sb.ReadUInt16() / 2u); //2x segment count
			endCode = new ushort[m_segCount];
			startCode = new ushort[m_segCount];
			IDDelta = new ushort[m_segCount];
			IDRangeOffset = new ushort[m_segCount];

			// skip the searchRange,entrySelector,rangeShift

			sb.Skip(3 * 2);

			// end code-------------------------------------------
			for (int i = 0; i < m_segCount; i++)
			{
				endCode[i] = sb.ReadUInt16();
			}

			sb.Skip(2);

			for (int i = 0; i < m_segCount; i++)
			{
				startCode[i] = sb.ReadUInt16();
			}

			for (int i = 0; i < m_segCount; i++)
			{
				IDDelta[i] = sb.ReadUInt16();
			}

			for (int i = 0; i < m_segCount; i++)
			{
				IDRangeOffset[i] = sb.ReadUInt16();
			}

			int glyphStartOffset = sb.GetPosition();
			for (int i = 0; i < endCode.Length; i++)
			{
				for (int j = startCode[i]; j <= endCode[i]; j++)
				{
					ushort glyphMappedCode = 0;
					if (IDRangeOffset[i] != 0 && j != 0xffff)
					{
						int glphCodeOffset = (IDRangeOffset[i] / 2 + (j - startCode[i]) + i - endCode.Length) * 2;
						sb.Seek(glyphStartOffset);
						sb.Skip(glphCodeOffset);
						glyphMappedCode = sb.ReadUInt16();
						if (glyphMappedCode != 0)
						{
							glyphMappedCode = System.Convert.ToUInt16((glyphMappedCode + IDDelta[i]) & 0xffff);
						}
					}
					else
					{
						glyphMappedCode = System.Convert.ToUInt16((j + IDDelta[i]) & 0xffff);
					}
					cmap[j] = glyphMappedCode;
				}
			}
		}

		#endregion

		#region Subsetting


		/// <summary>
		/// Writes out the GlyphArray
		/// </summary>
		/// <param name="bb"></param>
		private void WriteFmt4GlyphArray(TableWriter bb)
		{
			for (int i = 0; i < IDRangeOffset.Length; i++)
			{
				if (IDRangeOffset[i] != 0)
				{
					for (int j = startCode[i]; j <= endCode[i]; j++)
					{
						bb.WriteUInt16(cmap[j]);
					}
				}
			}
		}

		/// <summary>
		/// Builds the table based on the charcteristics if the originating Font file
		/// </summary>
		/// <param name="font">Orginating Fontfile</param>
		/// <param name="charBuilder">CharBuilder</param>
		protected override void CopyFrom(FontTable font, SubsetOptions charBuilder)
		{
			ushort charCode;
			CmapTable fnFont = font as CmapTable;

			// these stay the same
			m_version = fnFont.m_version;
			m_language = fnFont.m_language;

			// build the tables as needed
			for (int i = 0; i < charBuilder.a.Length; i++)
			{
				// mapping glyph index to new font
				charCode = charBuilder.a[i];
				cmap[charCode] = fnFont.b(charCode);
			}

			DoSortFmt4Table(charBuilder);
		}

		/// <summary>
		///Sorts the character tables
		/// </summary>
		/// <param name="b">CharBuilder</param>
		private void DoSortFmt4Table(SubsetOptions b)
		{
			m_segCount = 0;
			for (int i = 0; i < b.a.Length - 1; i++)
			{
				if (b.a[i + 1] != (b.a[i] + 1))
				{
					m_segCount++;
				}
			}
			m_segCount += 2;

			// build tables
			endCode = new ushort[m_segCount];
			startCode = new ushort[m_segCount];
			IDDelta = new ushort[m_segCount];
			IDRangeOffset = new ushort[m_segCount];

			// build table...
			if (b.a.Length > 0)
			{
				int seg = 0;
				startCode[0] = b.a[0];
				for (int i = 0; i < b.a.Length - 1; i++)
				{
					if (b.a[i + 1] != (b.a[i] + 1))
					{
						endCode[seg] = b.a[i];
						startCode[seg + 1] = b.a[i + 1];
						seg++;
					}
				}
				endCode[seg] = b.a[b.a.Length - 1];
				endCode[seg + 1] = 0xffff;
				startCode[seg + 1] = 65535;
			}

			// build delta tables
			DoBuildDeltaArrays();
		}


		private void DoBuildDeltaArrays()
		{
			// the idRange array is the super position of all tables....
			int offset = 0;
			for (int seg = 0; seg < m_segCount; seg++)
			{
				// Set IdDelta and idRange Offset
				if (Subsequent(seg))
				{
					IDRangeOffset[seg] = 0;
					int ofset = cmap[startCode[seg]] - startCode[seg];
					if (ofset < 0)
					{
						ofset += 65536;
					}

					IDDelta[seg] = System.Convert.ToUInt16(ofset);
				}
				else
				{
					IDRangeOffset[seg] = (ushort)(offset + (int)(IDRangeOffset.Length - seg) * 2);
					offset += (endCode[seg] - startCode[seg] + 1) * 2;
					IDDelta[seg] = 0;
				}
			}
		}

		private bool Subsequent(int ndx)
		{
			// test intersubsequent
			for (int i = startCode[ndx]; i < endCode[ndx]; i++)
			{
				if (cmap[i + 1] != (cmap[i] + 1))
				{
					return false;
				}
			}
			return true;
		}
		#endregion
		internal override void Release()
		{
			base.Release();
			cmap = null;
			endCode = null;
			startCode = null;
			IDDelta = null;
			IDRangeOffset = null;
		}

		/// <summary>A format 2 subheader: first code, entry count, id delta and the start of its glyph ids.</summary>
		private struct CmapSegment
		{
			internal ushort firstCode;
			internal ushort entryCount;
			internal short idDelta;
			internal int glyphIndexArrayOffset;

			internal CmapSegment(ushort firstCode, ushort entryCount, short idDelta, int glyphIndexArrayOffset)
			{
				this.firstCode = firstCode;
				this.entryCount = entryCount;
				this.idDelta = idDelta;
				this.glyphIndexArrayOffset = glyphIndexArrayOffset;
			}
		}

		#region private members

		private ushort[] endCode;
		private ushort[] startCode;
		private ushort[] IDDelta;
		private ushort[] IDRangeOffset;
		private ushort[] cmap;

		// read values
		private int m_segCount;
		private ushort m_language;
		private ushort m_version;
		private ushort m_platformEncoding;
		private ushort m_format;
		private int m_glyphOffset;
		private Encoding m_encoding = null;
	#endregion
	}
}
