/*
 * Reads, copies and re-emits the maxp table as raw fields: a 4-byte version kept as bytes,
 * followed by fourteen 16-bit values, always in the same order. The owning Font2 creates the table
 * empty. ReadFrom fills it from a FontReader, CopyFrom clones a source table for a subset, and
 * WriteTo emits exactly the bytes that TableSize counts. Other tables depend on GetNumGlyphs;
 * LocaTable sizes its offset array from it.
 */
using System;
using System.Collections.Generic;
namespace solroRio.PDFWriter
{
    /* From Microsoft Typography Specification:
     This table establishes the memory requirements for this font.
     */
    internal class MaxpTable : FontTable
    {
        /// <summary>
        /// Kept as four raw bytes and written back unchanged, so no version value is interpreted
        /// here.
        /// </summary>
        private byte[] version;
        /// <summary>
        /// Returned by GetNumGlyphs; LocaTable reads and writes GetNumGlyphs() + 1 offsets, so a
        /// 500-glyph font has 501 loca entries.
        /// </summary>
        private ushort numGlyphs;
        private ushort maxPoints;
        private ushort maxContours;
        private ushort maxCompositePoints;
        private ushort maxCompositeContours;
        private ushort maxZones;
        private ushort maxTwilightPoints;
        private ushort maxStorage;
        private ushort maxFunctionDefs;
        private ushort maxInstructionDefs;
        private ushort maxStackElements;
        private ushort maxSizeOfInstructions;
        private ushort maxComponentElements;
        private ushort maxComponentDepth;

        internal MaxpTable(Font2 font)
            : base(font)
        {

        }

        /// <summary>
        /// The size is fixed whatever version the source table declared.
        /// </summary>
        internal override int ComputeSize()
        {
            return TableSize();
        }

        internal int GetNumGlyphs()
        {
            return Convert.ToInt32(numGlyphs);
        }

        /// <summary>
        /// 4 version bytes plus 14 fields of 2 bytes each: 4 + 28 = 32, matching what WriteTo
        /// emits.
        /// </summary>
        internal static int TableSize()
        {
            return 32;
        }

        protected internal override string TableTag()
        {
            return "maxp";
        }

        /// Create a copy of this table to construct a new file.
        protected override void CopyFrom(FontTable source, SubsetOptions options)
        {
            MaxpTable src = (source as MaxpTable);

            this.version = new byte[src.version.Length];
            src.version.CopyTo(this.version, 0);

            this.numGlyphs = src.numGlyphs;
            this.maxPoints = src.maxPoints;
            this.maxContours = src.maxContours;
            this.maxCompositePoints = src.maxCompositePoints;
            this.maxCompositeContours = src.maxCompositeContours;
            this.maxZones = src.maxZones;
            this.maxTwilightPoints = src.maxTwilightPoints;
            this.maxStorage = src.maxStorage;
            this.maxFunctionDefs = src.maxFunctionDefs;
            this.maxInstructionDefs = src.maxInstructionDefs;
            this.maxStackElements = src.maxStackElements;
            this.maxSizeOfInstructions = src.maxSizeOfInstructions;
            this.maxComponentElements = src.maxComponentElements;
            this.maxComponentDepth = src.maxComponentDepth;
        }

        /// <summary>
        /// Always reads the full 32 bytes; the field order here must stay identical to WriteTo.
        /// </summary>
        protected override void ReadFrom(FontReader reader)
        {
            this.version = reader.ReadBytes(4);
            this.numGlyphs = reader.ReadUInt16();
            this.maxPoints = reader.ReadUInt16();
            this.maxContours = reader.ReadUInt16();
            this.maxCompositePoints = reader.ReadUInt16();
            this.maxCompositeContours = reader.ReadUInt16();
            this.maxZones = reader.ReadUInt16();
            this.maxTwilightPoints = reader.ReadUInt16();
            this.maxStorage = reader.ReadUInt16();
            this.maxFunctionDefs = reader.ReadUInt16();
            this.maxInstructionDefs = reader.ReadUInt16();
            this.maxStackElements = reader.ReadUInt16();
            this.maxSizeOfInstructions = reader.ReadUInt16();
            this.maxComponentElements = reader.ReadUInt16();
            this.maxComponentDepth = reader.ReadUInt16();
        }

        protected override void WriteTo(TableWriter writer)
        {
            writer.WriteBytes(version);
            writer.WriteUInt16(numGlyphs);
            writer.WriteUInt16(maxPoints);
            writer.WriteUInt16(maxContours);
            writer.WriteUInt16(maxCompositePoints);
            writer.WriteUInt16(maxCompositeContours);
            writer.WriteUInt16(maxZones);
            writer.WriteUInt16(maxTwilightPoints);
            writer.WriteUInt16(maxStorage);
            writer.WriteUInt16(maxFunctionDefs);
            writer.WriteUInt16(maxInstructionDefs);
            writer.WriteUInt16(maxStackElements);
            writer.WriteUInt16(maxSizeOfInstructions);
            writer.WriteUInt16(maxComponentElements);
            writer.WriteUInt16(maxComponentDepth);
        }

        /// <summary>
        /// Only the version array is dropped; the numeric fields keep their values.
        /// </summary>
        internal override void Release()
        {
            this.version = null;
        }
    }
}
