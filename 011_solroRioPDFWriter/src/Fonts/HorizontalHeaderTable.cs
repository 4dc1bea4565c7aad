/*
 * Holds a font's fixed-size horizontal header table, tagged "hhea", as typed fields. ReadFrom
 * fills the fields from a FontReader in table order. CopyFrom duplicates them from another
 * instance of this class. WriteTo emits them through a TableWriter in that same order. The
 * vertical line metrics and the horizontal-metrics count are exposed read-only to the rest of the
 * font code.
 */
using System;

namespace solroRio.PDFWriter.Fonts
{
    internal class HorizontalHeaderTable : FontTable
    {
        #region Variables

        private ushort _advanceWidthMax;
        private short _ascender;
        private short _caretSlopeRise;
        private short _caretSlopeRun;
        private short _descender;
        private short _lineGap;
        private short _metricDataFormat;
        private short _minLeftSideBearing;
        private short _minRightSideBearing;
        private ushort _numberOfHMetrics;

        /// <summary>
        /// Kept as the raw 10 bytes of the five reserved shorts, so they are written back exactly
        /// as read.
        /// </summary>
        private byte[] _reserved;
        /// <summary>
        /// The version is held as 4 undecoded bytes and passed through unchanged.
        /// </summary>
        private byte[] _version;
        private short _xMaxExtent;

        #endregion

        #region Construction

        internal HorizontalHeaderTable(Font2 font)
            : base(font)
        {
        }

        #endregion

        #region Properties

        internal short Ascender
        {
            get
            {
                return _ascender;
            }
        }

        internal short Descender
        {
            get { return _descender; }
        }

        internal short LineGap
        {
            get { return _lineGap; }
        }

        /// <summary>
        /// Every field has a fixed width, so the serialized size never depends on the font's
        /// contents.
        /// </summary>
        internal override int ComputeSize()
        {
            return TableSize;
        }

        /// <summary>
        /// Per the TrueType standard, this is how many full advance-width/left-side-bearing pairs
        /// the hmtx table holds.
        /// </summary>
        internal int HMetricCount
        {
            get
            {
                return _numberOfHMetrics;
            }
        }

        /// <summary>
        /// 36 = 4 version bytes + 9 two-byte metrics (18) + 10 reserved bytes + metricDataFormat
        /// (2) + numberOfHMetrics (2).
        /// </summary>
        internal static int TableSize
        {
            get { return 36; }
        }

        protected internal override string TableTag()
        {
            return "hhea";
        }

        #endregion

        #region Methods

        protected override void CopyFrom(FontTable source, SubsetOptions context)
        {
            // The source must be a HorizontalHeaderTable; any other type makes table null, and the
            // next line then throws.
            HorizontalHeaderTable table = source as HorizontalHeaderTable;

            // Fresh arrays are allocated so the copy does not share byte buffers with the source
            // table.
            this._version = new byte[table._version.Length];
            table._version.CopyTo(_version, 0);
            this._ascender = table._ascender;
            this._descender = table._descender;
            this._lineGap = table._lineGap;
            this._advanceWidthMax = table._advanceWidthMax;
            this._minLeftSideBearing = table._minLeftSideBearing;
            this._minRightSideBearing = table._minRightSideBearing;
            this._xMaxExtent = table._xMaxExtent;
            this._caretSlopeRise = table._caretSlopeRise;
            this._caretSlopeRun = table._caretSlopeRun;
            this._reserved = new byte[table._reserved.Length];
            table._reserved.CopyTo(_reserved, 0);
            this._metricDataFormat = table._metricDataFormat;
            this._numberOfHMetrics = table._numberOfHMetrics;
        }

        /// <summary>
        /// Reads must follow the table's on-disk order exactly, since each call advances the
        /// reader; reordering would shift every later field.
        /// </summary>
        protected override void ReadFrom(FontReader reader)
        {
            _version = reader.ReadBytes(4); // version
            _ascender = reader.ReadInt16(); // Ascender
            _descender = reader.ReadInt16(); // Descender
            _lineGap = reader.ReadInt16(); // LineGap
            _advanceWidthMax = reader.ReadUInt16(); // advanceWidthMax
            _minLeftSideBearing = reader.ReadInt16(); // minLeftSideBearing
            _minRightSideBearing = reader.ReadInt16(); // minRightSideBearing
            _xMaxExtent = reader.ReadInt16(); // xMaxExtent
            _caretSlopeRise = reader.ReadInt16(); // caretSlopeRise
            _caretSlopeRun = reader.ReadInt16(); // caretSlopeRun
            _reserved = reader.ReadBytes(10); // 5 reserved shorts
            _metricDataFormat = reader.ReadInt16(); // metricDataFormat
            _numberOfHMetrics = reader.ReadUInt16(); // numberOfHMetrics
        }

        /// <summary>
        /// Mirrors ReadFrom's order and emits 36 bytes, matching ComputeSize, as long as _version
        /// and _reserved keep their read lengths of 4 and 10.
        /// </summary>
        protected override void WriteTo(TableWriter writer)
        {
            writer.WriteBytes(_version); // version
            writer.WriteInt16(_ascender); // Ascender
            writer.WriteInt16(_descender); // Descender
            writer.WriteInt16(_lineGap); // LineGap
            writer.WriteUInt16(_advanceWidthMax); // advanceWidthMax
            writer.WriteInt16(_minLeftSideBearing); // minLeftSideBearing
            writer.WriteInt16(_minRightSideBearing); // minRightSideBearing
            writer.WriteInt16(_xMaxExtent); // xMaxExtent
            writer.WriteInt16(_caretSlopeRise); // caretSlopeRise
            writer.WriteInt16(_caretSlopeRun); // caretSlopeRun
            writer.WriteBytes(_reserved); // 5 reserved shorts
            writer.WriteInt16(_metricDataFormat); // metricDataFormat
            writer.WriteUInt16(_numberOfHMetrics); // numberOfHMetrics
        }

        #endregion
    }
}
