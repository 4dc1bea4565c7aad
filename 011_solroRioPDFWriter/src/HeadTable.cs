/*
 * Reads the font header table from the source font, copies it into a subset and writes it back
 * byte for byte in the same field order. The copy keeps every field except checkSumAdjustment,
 * which starts at zero. Once the whole subset has been written and its checksum is known,
 * a(TableWriter) patches that value into the output. The getters give callers the scale, the glyph
 * bounds, the style bits and the loca format.
 */
using System;

namespace solroRio.PDFWriter
{
    /// <summary>
    /// The font header: units per em, the bounding box of all glyphs, the style bits and the loca offset format.
    /// Its checkSumAdjustment is written as zero with the table and patched in place (a(TableWriter)) once the
    /// checksum of the whole subset is known.
    /// </summary>
    internal class HeadTable : FontTable
    {
        private byte[] version;
        private byte[] fontRevision;
        private uint checkSumAdjustment;
        private uint magicNumber;
        private ushort flags;
        private ushort unitsPerEm;
        private byte[] created;
        private byte[] modified;
        private short xMin;
        private short yMin;
        private short xMax;
        private short yMax;
        private ushort macStyle;
        private ushort lowestRecPPEM;
        private short fontDirectionHint;
        private short indexToLocFormat;
        private short glyphDataFormat;

        internal HeadTable(Font2 font)
            : base(font)
        {
        }

        /// <summary>
        /// The fixed length of the fields WriteTo emits: four 4-byte values (16), flags and
        /// unitsPerEm (4), two 8-byte dates (16), four bounds (8) and five 2-byte fields (10) make
        /// 54. This must change together with ReadFrom and WriteTo.
        /// </summary>
        internal static int TableSize()
        {
            return 54;
        }

        internal override int ComputeSize()
        {
            return TableSize();
        }

        protected internal override string TableTag()
        {
            return "head";
        }

        /// <summary>The loca offset format: 0 for 16-bit offsets (halved), 1 for 32-bit ones.</summary>
        internal short g()
        {
            return indexToLocFormat;
        }

        internal ushort GetUnitsPerEm()
        {
            return unitsPerEm;
        }

        internal short GetXMin() { return xMin; }
        internal short GetYMin() { return yMin; }
        internal short GetXMax() { return xMax; }
        internal short GetYMax() { return yMax; }

        /// <summary>Bit 0 bold, bit 1 italic.</summary>
        internal ushort GetMacStyle()
        {
            return macStyle;
        }

        internal uint GetCheckSumAdjustment()
        {
            return checkSumAdjustment;
        }

        internal void SetCheckSumAdjustment(uint value)
        {
            checkSumAdjustment = value;
        }

        /// <summary>Writes checkSumAdjustment into the already written table (8 bytes into it).</summary>
        internal new void a(TableWriter writer)
        {
            // The writer's position is saved and restored, so that writing can go on at the end
            // after the patch.
            int end = writer.GetPosition();
            // The table must already be written and its entry offset set; the 8 bytes skipped are
            // version and fontRevision.
            writer.SeekTo((int)this.GetEntry().Offset + 8);
            writer.WriteUInt32(checkSumAdjustment);
            writer.SeekTo(end);
        }

        protected override void CopyFrom(FontTable source, SubsetOptions options)
        {
            // The source must be a HeadTable, or src is null and the first field access throws.
            // The byte arrays are cloned, so a Release on one table does not empty the other.
            HeadTable src = (source as HeadTable);
            this.version = (byte[])src.version.Clone();
            this.fontRevision = (byte[])src.fontRevision.Clone();
            // Zero while the table checksums are computed; b/a(TableWriter) put the real value in.
            this.checkSumAdjustment = 0;
            this.magicNumber = src.magicNumber;
            this.flags = src.flags;
            this.unitsPerEm = src.unitsPerEm;
            this.created = (byte[])src.created.Clone();
            this.modified = (byte[])src.modified.Clone();
            this.xMin = src.xMin;
            this.yMin = src.yMin;
            this.xMax = src.xMax;
            this.yMax = src.yMax;
            this.macStyle = src.macStyle;
            this.lowestRecPPEM = src.lowestRecPPEM;
            this.fontDirectionHint = src.fontDirectionHint;
            this.indexToLocFormat = src.indexToLocFormat;
            this.glyphDataFormat = src.glyphDataFormat;
        }

        /// <summary>
        /// The fields are read in file order, and this order must match WriteTo exactly, since the
        /// table has no field tags.
        /// </summary>
        protected override void ReadFrom(FontReader reader)
        {
            this.version = reader.ReadBytes(4);
            this.fontRevision = reader.ReadBytes(4);
            this.checkSumAdjustment = reader.ReadUInt32();
            this.magicNumber = reader.ReadUInt32();
            this.flags = reader.ReadUInt16();
            this.unitsPerEm = reader.ReadUInt16();
            this.created = reader.ReadBytes(8);
            this.modified = reader.ReadBytes(8);
            this.xMin = reader.ReadInt16();
            this.yMin = reader.ReadInt16();
            this.xMax = reader.ReadInt16();
            this.yMax = reader.ReadInt16();
            this.macStyle = reader.ReadUInt16();
            this.lowestRecPPEM = reader.ReadUInt16();
            this.fontDirectionHint = reader.ReadInt16();
            this.indexToLocFormat = reader.ReadInt16();
            this.glyphDataFormat = reader.ReadInt16();
        }

        protected override void WriteTo(TableWriter writer)
        {
            writer.WriteBytes(version);
            writer.WriteBytes(fontRevision);
            writer.WriteUInt32(checkSumAdjustment);
            writer.WriteUInt32(magicNumber);
            writer.WriteUInt16(flags);
            writer.WriteUInt16(unitsPerEm);
            writer.WriteBytes(created);
            writer.WriteBytes(modified);
            writer.WriteInt16(xMin);
            writer.WriteInt16(yMin);
            writer.WriteInt16(xMax);
            writer.WriteInt16(yMax);
            writer.WriteUInt16(macStyle);
            writer.WriteUInt16(lowestRecPPEM);
            writer.WriteInt16(fontDirectionHint);
            writer.WriteInt16(indexToLocFormat);
            writer.WriteInt16(glyphDataFormat);
        }

        /// <summary>
        /// Only the byte arrays are dropped; the scalar getters still answer, but WriteTo and
        /// CopyFrom need the arrays and fail after this.
        /// </summary>
        internal override void Release()
        {
            base.Release();
            this.version = null;
            this.fontRevision = null;
            this.created = null;
            this.modified = null;
        }
    }
}
