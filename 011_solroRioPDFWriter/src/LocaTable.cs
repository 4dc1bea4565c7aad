using System;
using System.Linq;
namespace solroRio.PDFWriter
{
    /* From Microsoft Typography Document:
    This table stores the offsets to the location of each glyph in the glyf table.
     */
    internal class LocaTable : FontTable
    {
        /// <summary>
        /// Glyph start offsets into the glyf table; holds one more entry than there are glyphs, so
        /// the last entry marks the end of the final glyph.
        /// </summary>
        private uint[] offsets;

        internal LocaTable(Font2 font)
            : base(font)
        {

        }

        internal int Count()
        {
            return offsets.Length;
        }

        internal uint this[ushort index]
        {
            get { return offsets[index]; }
        }

        /// <summary>
        /// With head flag 1 each entry takes 4 bytes, otherwise 2. For example, 11 entries in short
        /// form take 22 bytes.
        /// </summary>
        internal override int ComputeSize()
        {
            return (base.a().GetHeadTable().g() == 1 ? 4 : 2) * this.Count();
        }

        protected internal override string TableTag()
        {
            return "loca";
        }

        protected override void CopyFrom(FontTable source, SubsetOptions options)
        {
            LocaTable src = (source as LocaTable);
            // The array is sized from the source count, so it keeps the extra end slot that is
            // filled after the loop.
            this.offsets = new uint[src.Count()];

            uint currSize = 0;

            // create the loca tables for the new font based on size of the modified glyf table for the new font.
            for (int i = 0; i < base.a().GetGlyfTable().a().Length; i++)
            {
                // Each offset is the running total of the sizes of all earlier glyphs, so a
                // missing glyph gets the same offset as the next one and a length of zero.
                offsets[i] = currSize;
                // some characters might not be available in font to obtain the index
                // for those cases the size is 0 and not to be calculated
                if (base.a().GetGlyfTable().a()[i] != null)
                {
                    currSize = (uint)(currSize + base.a().GetGlyfTable().a()[i].e());
                }
            }
            // This end entry lets the last glyph's length be found as the difference of two
            // neighbouring offsets.
            offsets[base.a().GetGlyfTable().a().Length] = currSize;
        }

        protected override void ReadFrom(FontReader reader)
        {
            this.offsets = new uint[base.a().GetMaxpTable().GetNumGlyphs() + 1];

            for (int i = 0; i < base.a().GetMaxpTable().GetNumGlyphs() + 1; i++)
            {
                // Short entries store half the real offset. A stored 0x0040 reads as 0x80.
                offsets[i] = base.a().GetHeadTable().g() == 1 ? reader.ReadUInt32() :
                    Convert.ToUInt32(reader.ReadUInt16()) << 1;
            }
        }

        protected override void WriteTo(TableWriter writer)
        {
            for (int i = 0; i < base.a().GetMaxpTable().GetNumGlyphs() + 1; i++)
            {
                if (base.a().GetHeadTable().g() == 1)
                {
                    writer.WriteUInt32(offsets[i]);
                }
                else
                {
                    // Halving only round-trips when the offset is even.
                    writer.WriteUInt16(Convert.ToUInt16(offsets[i] >> 1));
                }
            }
        }

        internal override void Release()
        {
            this.offsets = null;
        }
    }
}
