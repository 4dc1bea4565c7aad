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

        private byte[] _reserved;
        private byte[] _version;
        private short _xMaxExtent;

        #endregion

        #region Construction

        internal HorizontalHeaderTable(TableDirectoryEntry entry)
            : base(entry)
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

        /// <summary>
        /// This reports the fixed size rather than what was read, so Write must emit exactly 36
        /// bytes.
        /// </summary>
        internal override int Length
        {
            get { return TableSize; }
        }

        /// <summary>
        /// The value is widened from ushort, so it always lies between 0 and 65535.
        /// </summary>
        internal int HMetricCount
        {
            get
            {
                return _numberOfHMetrics;
            }
        }

        /// <summary>
        /// Fixed byte size of the table: 4 version bytes + 9 two-byte fields + 10 reserved bytes +
        /// metricDataFormat (2) + numberOfHMetrics (2) = 36. It must stay in step with Read and
        /// Write.
        /// </summary>
        internal static int TableSize
        {
            get { return 36; }
        }

        protected internal override string Tag
        {
            get { return "hhea"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The source must be a HorizontalHeaderTable that has already been read or copied.
        /// Otherwise the cast yields null or its arrays are null, and this throws.
        /// </summary>
        protected override void CopyFrom(FontTable source, CopyContext context)
        {
            HorizontalHeaderTable table = source as HorizontalHeaderTable;

            // The arrays are duplicated so the copy never shares buffers with the source.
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
        /// Fields are read in the table's on-disk order. Write must use the same order and widths.
        /// </summary>
        protected override void Read(FontReader reader)
        {
            _version = reader.ReadByteArray(4); // version
            _ascender = reader.ReadShort(); // Ascender
            _descender = reader.ReadShort(); // Descender
            _lineGap = reader.ReadShort(); // LineGap
            _advanceWidthMax = reader.ReadUShort(); // advanceWidthMax
            _minLeftSideBearing = reader.ReadShort(); // minLeftSideBearing
            _minRightSideBearing = reader.ReadShort(); // minRightSideBearing
            _xMaxExtent = reader.ReadShort(); // xMaxExtent
            _caretSlopeRise = reader.ReadShort(); // caretSlopeRise
            _caretSlopeRun = reader.ReadShort(); // caretSlopeRun
            _reserved = reader.ReadByteArray(10); // 5 reserved shorts
            _metricDataFormat = reader.ReadShort(); // metricDataFormat
            _numberOfHMetrics = reader.ReadUShort(); // numberOfHMetrics
        }

        /// <summary>
        /// This must mirror Read field for field so a round trip reproduces the same 36 bytes.
        /// </summary>
        protected override void Write(FontWriter writer)
        {
            writer.Write(_version); // version
            writer.WriteFWORD(_ascender); // Ascender
            writer.WriteFWORD(_descender); // Descender
            writer.WriteFWORD(_lineGap); // LineGap
            writer.WriteUFWORD(_advanceWidthMax); // advanceWidthMax
            writer.WriteFWORD(_minLeftSideBearing); // minLeftSideBearing
            writer.WriteFWORD(_minRightSideBearing); // minRightSideBearing
            writer.WriteFWORD(_xMaxExtent); // xMaxExtent
            writer.WriteFWORD(_caretSlopeRise); // caretSlopeRise
            writer.WriteFWORD(_caretSlopeRun); // caretSlopeRun
            writer.Write(_reserved); // 5 reserved shorts
            writer.WriteFWORD(_metricDataFormat); // metricDataFormat
            writer.WriteUFWORD(_numberOfHMetrics); // numberOfHMetrics
        }

        #endregion
    }
}
