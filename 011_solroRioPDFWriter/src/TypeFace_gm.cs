/*
 * Reads, copies and writes font file tables. NameRecord_gm and HMtxEntry_gm describe fixed-size
 * records of 12 and 4 bytes. Table_gm finds its directory entry by tag, reads from that entry's
 * offset, and can copy another table of the same type. On writing, it pads the output and stores
 * the new offset in the entry before the subclass writes. HHea_gm is the 36-byte horizontal header
 * table, read and written field by field in one fixed order.
 */
using System;
using System.Collections.Generic;



namespace solroRio.PDFWriter
{
    struct NameRecord_gm
    {
        internal ushort EncodingID_gm;

        internal ushort LanguageID_gm;

        internal ushort NameID_gm;

        internal ushort PlatformID_gm;

        internal ushort StringLength_gm;

        internal ushort StringOffset_gm;

        internal static int SizeOf_gm
        {
            get
            {
                // Six ushort fields at 2 bytes each.
                return 12;
            }
        }
    }

    struct HMtxEntry_gm
    {
        internal ushort AdvanceWidth_gm;

        internal short LeftSideBearing_gm;

        internal static int SizeOf_gm
        {
            get
            {
                // A ushort width and a short bearing, at 2 bytes each.
                return 4;
            }
        }
    }

    abstract class Table_gm
    {
        private DirectoryEntry_gm _dirEntry_pm;

        private TTFFile_gm _ttffile_pm;

        /// <summary>
        /// This tag is used to find the table's entry in the directory, and HHea_gm answers "hhea".
        /// </summary>
        protected internal abstract string ID_gm
        {
            get;
        }

        internal Table_gm(TTFFile_gm ttffile_pm)
        {
            _ttffile_pm = ttffile_pm;
        }

        protected internal DirectoryEntry_gm Entry_gm
        {
            get
            {
                // Only an entry that was found is cached. A null result is looked up again on the
                // next access, so an entry that Initialize_gm adds later is still found.
                if (_dirEntry_pm == null)
                {
                    _dirEntry_pm = TTFFile_gm.TableDirectory_gm[ID_gm];
                }

                return _dirEntry_pm;
            }
        }

        internal virtual int Length_gm
        {
            get
            {
                // Base tables report zero length, and HHea_gm overrides this with its fixed size.
                return 0;
            }
        }

        internal TTFFile_gm TTFFile_gm
        {
            get
            {
                return _ttffile_pm;
            }
        }

        internal void Initialize_gm(Table_gm pattern_pm)
        {
            Initialize_gm(pattern_pm, null);
        }

        internal void Initialize_gm(Table_gm table_pm, InitializeData_gm data_pm)
        {
            // Copying needs a table of exactly the same runtime type. A null or different table is
            // skipped without error, and nothing is added to the directory.
            if (table_pm == null || (!GetType().Equals(table_pm.GetType())))
            {
                return;
            }

            InitializeTable_gm(table_pm, data_pm);

            // A table created fresh for output has no entry yet, so it adds itself. A table that
            // is already in the directory is not added again.
            if (Entry_gm == null)
            {
                TTFFile_gm.TableDirectory_gm.AddEntry_gm(this);
            }
        }

        protected virtual void InitializeTable_gm(Table_gm pattern_pm, InitializeData_gm param_pm)
        {
        }

        internal void Read_gm(InputBuffer_gm stream_pm)
        {
            // Reading with no directory entry means the font file lacks this table, which is
            // treated as an error.
            if (Entry_gm == null)
            {
                throw new Exception("The required Font table not found in font file");
            }

            stream_pm.Seek_gm(Entry_gm.Offset_gm);
            ReadTable_gm(stream_pm);
        }

        protected virtual void ReadTable_gm(InputBuffer_gm stream_pm)
        {
        }

        internal void Write_gm(OutputBuffer_gm stream_pm)
        {
            // Padding comes first so the offset stored next is the padded position where the table
            // really begins.
            stream_pm.Pad_gm();

            if (Entry_gm != null)
            {
                // After this the entry holds the table's offset in the output stream.
                Entry_gm.InitializeOffset_gm(stream_pm.Position_gm);
            }

            WriteTable_gm(stream_pm);
        }

        protected virtual void WriteTable_gm(OutputBuffer_gm stream_pm)
        {
        }
    }

    class HHea_gm : Table_gm
    {
        private ushort _advanceWidthMax_pm;

        private short _ascender_pm;

        private short _caretSlopeRise_pm;

        private short _caretSlopeRun_pm;

        private short _descender_pm;

        private short _lineGap_pm;

        private short _metricDataFormat_pm;

        private short _minLeftSideBearing_pm;

        private short _minRightSideBearing_pm;

        private ushort _numberOfHMetrics_pm;

        private byte[] _reserved_pm;

        private byte[] _version_pm;

        private short _xMaxExtent_pm;

        internal HHea_gm(TTFFile_gm ttffile_pm) : base(ttffile_pm)
        {
        }

        internal short Ascender_gm
        {
            get
            {
                return _ascender_pm;
            }
        }

        internal short Descender_gm
        {
            get
            {
                return _descender_pm;
            }
        }

        internal override int Length_gm
        {
            get
            {
                return SizeOf_gm;
            }
        }

        internal int NumberOfHMetrics_gm
        {
            get
            {
                return _numberOfHMetrics_pm;
            }
        }

        /// <summary>
        /// 4 version bytes, nine 2-byte fields, 10 reserved bytes and two more 2-byte fields: 4 +
        /// 18 + 10 + 4 = 36.
        /// </summary>
        internal static int SizeOf_gm
        {
            get
            {
                return 36;
            }
        }

        protected internal override string ID_gm
        {
            get
            {
                return "hhea";
            }
        }

        protected override void InitializeTable_gm(Table_gm hhea_pm, InitializeData_gm param_pm)
        {
            // The cast cannot fail here because Initialize_gm has already checked the runtime
            // type. The source must have been read first, or its arrays are null.
            HHea_gm tmpHHea_pm = hhea_pm as HHea_gm;

            // The byte arrays are copied into new arrays so the two tables never share them.
            _version_pm = new byte[tmpHHea_pm._version_pm.Length];
            tmpHHea_pm._version_pm.CopyTo(_version_pm, 0);
            _ascender_pm = tmpHHea_pm._ascender_pm;
            _descender_pm = tmpHHea_pm._descender_pm;
            _lineGap_pm = tmpHHea_pm._lineGap_pm;
            _advanceWidthMax_pm = tmpHHea_pm._advanceWidthMax_pm;
            _minLeftSideBearing_pm = tmpHHea_pm._minLeftSideBearing_pm;
            _minRightSideBearing_pm = tmpHHea_pm._minRightSideBearing_pm;
            _xMaxExtent_pm = tmpHHea_pm._xMaxExtent_pm;
            _caretSlopeRise_pm = tmpHHea_pm._caretSlopeRise_pm;
            _caretSlopeRun_pm = tmpHHea_pm._caretSlopeRun_pm;
            _reserved_pm = new byte[tmpHHea_pm._reserved_pm.Length];
            tmpHHea_pm._reserved_pm.CopyTo(_reserved_pm, 0);
            _metricDataFormat_pm = tmpHHea_pm._metricDataFormat_pm;
            _numberOfHMetrics_pm = tmpHHea_pm._numberOfHMetrics_pm;
        }

        protected override void ReadTable_gm(InputBuffer_gm stream_pm)
        {
            // The field order here must match WriteTable_gm exactly, since both walk the same
            // 36-byte layout.
            _version_pm = stream_pm.ReadBytes_gm(4);
            _ascender_pm = stream_pm.ReadShort_gm();
            _descender_pm = stream_pm.ReadShort_gm();
            _lineGap_pm = stream_pm.ReadShort_gm();
            _advanceWidthMax_pm = stream_pm.ReadUShort_gm();
            _minLeftSideBearing_pm = stream_pm.ReadShort_gm();
            _minRightSideBearing_pm = stream_pm.ReadShort_gm();
            _xMaxExtent_pm = stream_pm.ReadShort_gm();
            _caretSlopeRise_pm = stream_pm.ReadShort_gm();
            _caretSlopeRun_pm = stream_pm.ReadShort_gm();
            _reserved_pm = stream_pm.ReadBytes_gm(10);
            _metricDataFormat_pm = stream_pm.ReadShort_gm();
            // This is read as unsigned, so counts up to 65535 stay positive.
            _numberOfHMetrics_pm = stream_pm.ReadUShort_gm();
        }

        protected override void WriteTable_gm(OutputBuffer_gm stream_pm)
        {
            stream_pm.WriteBytes_gm(_version_pm);
            stream_pm.WriteShort_gm(_ascender_pm);
            stream_pm.WriteShort_gm(_descender_pm);
            stream_pm.WriteShort_gm(_lineGap_pm);
            stream_pm.WriteUShort_gm(_advanceWidthMax_pm);
            stream_pm.WriteShort_gm(_minLeftSideBearing_pm);
            stream_pm.WriteShort_gm(_minRightSideBearing_pm);
            stream_pm.WriteShort_gm(_xMaxExtent_pm);
            stream_pm.WriteShort_gm(_caretSlopeRise_pm);
            stream_pm.WriteShort_gm(_caretSlopeRun_pm);
            stream_pm.WriteBytes_gm(_reserved_pm);
            stream_pm.WriteShort_gm(_metricDataFormat_pm);
            stream_pm.WriteUShort_gm(_numberOfHMetrics_pm);
        }
    }
}
