/*
 * Holds the fields of a font's OS/2 table; they are read from a FontReader, copied field by field
 * into a subset font, and written back in the same order. Reading stops after the two code page
 * ranges, which are set to zero for version 0. WriteTo always emits them, so the written table is
 * always the 86 bytes that TableSize reports. Font2 reads fsType through GetFsType to decide
 * whether embedding is allowed.
 */
namespace solroRio.PDFWriter
{
    internal class Os2Table : FontTable
    {
        /// <summary>
        /// Four single bytes in an array the constructor allocates once; ReadFrom and CopyFrom fill
        /// it in place.
        /// </summary>
        private sbyte[] vendorId;
        private ushort selection;
        /// <summary>
        /// Read as a signed 16-bit value; Font2.AllowsEmbedding refuses embedding only when it
        /// equals 2.
        /// </summary>
        private short fsType;
        private PanoseInfo panose;
        private short familyClass;
        private ushort typoAscender;
        private ushort typoDescender;
        private ushort typoLineGap;
        /// <summary>
        /// These stay zero unless the table version is above 0; see ReadFrom.
        /// </summary>
        private uint codePageRange1;
        private uint codePageRange2;
        private uint unicodeRange1;
        private uint unicodeRange2;
        private uint unicodeRange3;
        private uint unicodeRange4;
        private ushort firstCharIndex;
        private ushort lastCharIndex;
        private ushort weightClass;
        private ushort widthClass;
        private ushort winAscent;
        private ushort winDescent;
        private ushort version;
        private short avgCharWidth;
        private short strikeoutPosition;
        private short strikeoutSize;
        private short subscriptXOffset;
        private short subscriptXSize;
        private short subscriptYOffset;
        private short subscriptYSize;
        private short superscriptXOffset;
        private short superscriptXSize;
        private short superscriptYOffset;
        private short superscriptYSize;

        internal Os2Table(Font2 font)
            : base(font)
        {
            vendorId = new sbyte[4];
        }

        internal short GetFsType()
        {
            return fsType;
        }

        internal override int ComputeSize()
        {
            return TableSize();
        }

        internal PanoseInfo GetPanose()
        {
            return panose;
        }

        /// <summary>
        /// 32 bytes of sixteen 2-byte fields before panose, then 10 panose bytes (42), 16 for the
        /// unicode ranges (58), 4 for the vendor id (62), 16 for eight more 2-byte fields (78), and
        /// 8 for the code page ranges: 86.
        /// </summary>
        internal static int TableSize()
        {
            return 86;
        }

        protected internal override string TableTag()
        {
            return "OS/2";
        }

        /// <summary>
        /// Every field that ReadFrom sets is copied. vendorId is copied element by element into
        /// this table's own array instead of taking the source's reference, while panose is
        /// assigned as a whole.
        /// </summary>
        protected override void CopyFrom(FontTable source, SubsetOptions options)
        {
            Os2Table src = (source as Os2Table);

            this.version = src.version;
            this.avgCharWidth = src.avgCharWidth;
            this.weightClass = src.weightClass;
            this.widthClass = src.widthClass;
            this.fsType = src.fsType;
            this.subscriptXSize = src.subscriptXSize;
            this.subscriptYSize = src.subscriptYSize;
            this.subscriptXOffset = src.subscriptXOffset;
            this.subscriptYOffset = src.subscriptYOffset;
            this.superscriptXSize = src.superscriptXSize;
            this.superscriptYSize = src.superscriptYSize;
            this.superscriptXOffset = src.superscriptXOffset;
            this.superscriptYOffset = src.superscriptYOffset;
            this.strikeoutSize = src.strikeoutSize;
            this.strikeoutPosition = src.strikeoutPosition;
            this.familyClass = src.familyClass;
            this.panose = src.panose;
            this.unicodeRange1 = src.unicodeRange1;
            this.unicodeRange2 = src.unicodeRange2;
            this.unicodeRange3 = src.unicodeRange3;
            this.unicodeRange4 = src.unicodeRange4;
            this.vendorId[0] = src.vendorId[0];
            this.vendorId[1] = src.vendorId[1];
            this.vendorId[2] = src.vendorId[2];
            this.vendorId[3] = src.vendorId[3];
            this.selection = src.selection;
            this.firstCharIndex = src.firstCharIndex;
            this.lastCharIndex = src.lastCharIndex;
            this.typoAscender = src.typoAscender;
            this.typoDescender = src.typoDescender;
            this.typoLineGap = src.typoLineGap;
            this.winAscent = src.winAscent;
            this.winDescent = src.winDescent;
            this.codePageRange1 = src.codePageRange1;
            this.codePageRange2 = src.codePageRange2;
        }

        /// <summary>
        /// The field order follows the OS/2 layout and must stay in step with WriteTo and
        /// TableSize.
        /// </summary>
        protected override void ReadFrom(FontReader reader)
        {
            this.version = reader.ReadUInt16();
            this.avgCharWidth = reader.ReadInt16();

            this.weightClass = reader.ReadUInt16();
            this.widthClass = reader.ReadUInt16();
            this.fsType = reader.ReadInt16();
            this.subscriptXSize = reader.ReadInt16();
            this.subscriptYSize = reader.ReadInt16();
            this.subscriptXOffset = reader.ReadInt16();
            this.subscriptYOffset = reader.ReadInt16();
            this.superscriptXSize = reader.ReadInt16();
            this.superscriptYSize = reader.ReadInt16();
            this.superscriptXOffset = reader.ReadInt16();
            this.superscriptYOffset = reader.ReadInt16();

            this.strikeoutSize = reader.ReadInt16();
            this.strikeoutPosition = reader.ReadInt16();
            this.familyClass = reader.ReadInt16();

            this.panose = reader.ReadPanose();
            this.unicodeRange1 = reader.ReadUInt32();
            this.unicodeRange2 = reader.ReadUInt32();
            this.unicodeRange3 = reader.ReadUInt32();
            this.unicodeRange4 = reader.ReadUInt32();

            vendorId[0] = reader.ReadSByte();
            vendorId[1] = reader.ReadSByte();
            vendorId[2] = reader.ReadSByte();
            vendorId[3] = reader.ReadSByte();

            selection = reader.ReadUInt16();
            firstCharIndex = reader.ReadUInt16();
            lastCharIndex = reader.ReadUInt16();
            typoAscender = reader.ReadUInt16();
            typoDescender = reader.ReadUInt16();
            typoLineGap = reader.ReadUInt16();
            winAscent = reader.ReadUInt16();
            winDescent = reader.ReadUInt16();

            // A version 0 table ends before the code page ranges, so they are zeroed here. For
            // version 1 and later they are read, and any fields after them are neither kept nor
            // written.
            this.codePageRange1 = 0;
            this.codePageRange2 = 0;
            if (version > 0)
            {
                codePageRange1 = reader.ReadUInt32();
                codePageRange2 = reader.ReadUInt32();
            }
        }

        /// <summary>
        /// The code page ranges are written regardless of version, so a version 0 source produces
        /// 86 bytes ending in two zero words.
        /// </summary>
        protected override void WriteTo(TableWriter writer)
        {
            writer.WriteUInt16(version);
            writer.WriteInt16(avgCharWidth);
            writer.WriteUInt16(weightClass);
            writer.WriteUInt16(widthClass);
            writer.WriteInt16(fsType);
            writer.WriteInt16(subscriptXSize);
            writer.WriteInt16(subscriptYSize);
            writer.WriteInt16(subscriptXOffset);
            writer.WriteInt16(subscriptYOffset);
            writer.WriteInt16(superscriptXSize);
            writer.WriteInt16(superscriptYSize);
            writer.WriteInt16(superscriptXOffset);
            writer.WriteInt16(superscriptYOffset);

            writer.WriteInt16(strikeoutSize);
            writer.WriteInt16(strikeoutPosition);
            writer.WriteInt16(familyClass);

            writer.WritePanose(panose);
            writer.WriteUInt32(unicodeRange1);
            writer.WriteUInt32(unicodeRange2);
            writer.WriteUInt32(unicodeRange3);
            writer.WriteUInt32(unicodeRange4);

            writer.WriteSByte(vendorId[0]);
            writer.WriteSByte(vendorId[1]);
            writer.WriteSByte(vendorId[2]);
            writer.WriteSByte(vendorId[3]);

            writer.WriteUInt16(selection);
            writer.WriteUInt16(firstCharIndex);
            writer.WriteUInt16(lastCharIndex);
            writer.WriteUInt16(typoAscender);
            writer.WriteUInt16(typoDescender);
            writer.WriteUInt16(typoLineGap);
            writer.WriteUInt16(winAscent);
            writer.WriteUInt16(winDescent);

            writer.WriteUInt32(codePageRange1);
            writer.WriteUInt32(codePageRange2);
        }

        /// <summary>
        /// Only vendorId is dropped; the numeric fields keep their values.
        /// </summary>
        internal override void Release()
        {
            this.vendorId = null;
        }
    }
}
