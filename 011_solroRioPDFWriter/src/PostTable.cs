/*
 * Parses the post table's fixed 32-byte header and, for format 2.0, its glyph name index and extra
 * Pascal-string names, and writes them back in the same layout. ParseFixed turns the 16.16 fixed
 * values, stored as raw bytes, into floats for the version and the italic angle. When copied for a
 * subset, the table is switched to format 3.0 and its glyph names are not carried over, so the
 * subset's post table is only the 32-byte header. Any format other than 1, 2 or 3 throws wherever
 * the version is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace solroRio.PDFWriter
{
    /* From Apple Typography Specification:
    This table (Post) contains information needed to use the fonts on a PostScript printer.
    */
    internal class PostTable : FontTable
    {
        /// <summary>
        /// Raw 4-byte 16.16 version that GetVersion decodes; 00 02 00 00, for example, is 2.0.
        /// </summary>
        private byte[] format;
        /// <summary>
        /// Filled only for format 2.0 and left null for every other format.
        /// </summary>
        private ushort[] glyphNameIndex;
        private string[] glyphNames;
        private uint isFixedPitch;
        private byte[] italicAngle;
        private uint maxMemType1;
        private uint maxMemType42;
        private uint minMemType1;
        private uint minMemType42;
        private short underlinePosition;
        private short underlineThickness;

        internal PostTable(Font2 font)
            : base(font)
        {
        }

        internal float GetVersion()
        {
            return PostTable.ParseFixed(format);
        }

        internal float GetItalicAngle()
        {
            return PostTable.ParseFixed(this.italicAngle);
        }

        internal override int ComputeSize()
        {
            // The 32 header bytes are two 4-byte fixed values, two shorts and five 32-bit values:
            // 8 + 4 + 20.
            return 32 + this.ComputeNamesSize();
        }

        protected internal override string TableTag()
        {
            return "post";
        }

        internal bool IsFixedPitch()
        {
            if (this.isFixedPitch == 0)
                return false;
            return true;
        }

        private int ComputeNamesSize()
        {
            float type = this.GetVersion();
            this.ValidateFormat(type);
            if (type != 2.0f) return 0;

            // Counts 2 bytes for the count, 2 per index, then each name's length plus one length
            // byte. For example, 3 indexes with the names "ab" and "c" give 2 + 6 + 3 + 2 = 13.
            int size = 2 + this.glyphNameIndex.Length * 2;
            for (int i = 0; i < glyphNames.Length; i++)
            {
                size += glyphNames[i].Length + 1;
            }
            return size;
        }
        /// Create a new table that needs to be written out for this font.
        protected override void CopyFrom(FontTable source, SubsetOptions options)
        {
            PostTable src = (source as PostTable);

            // Forces format 3.0, which has no glyph names, so ComputeSize and WriteTo never touch
            // the name arrays this copy leaves null.
            byte[] fixedFormat = new byte[] { 00, 03, 00, 00 };
            this.format = fixedFormat;

            // The italic angle bytes are cloned so the copy does not share the source's array.
            this.italicAngle = new byte[src.italicAngle.Length];
            src.italicAngle.CopyTo(this.italicAngle, 0);

            this.underlinePosition = src.underlinePosition;
            this.underlineThickness = src.underlineThickness;

            this.isFixedPitch = src.isFixedPitch;
            this.minMemType42 = src.minMemType42;
            this.maxMemType42 = src.maxMemType42;
            this.minMemType1 = src.minMemType1;
            this.maxMemType1 = src.maxMemType1;
        }

        /// Reads the glyph names of a format 2.0 table.
        private void ReadGlyphNames(FontReader reader)
        {

            float type = this.GetVersion();
            this.ValidateFormat(type);

            // Type 2.0 Post table is the only one with glyph names
            if (type == 2.0f)
            {
                ushort count = reader.ReadUInt16(); // number of glyphs in the glyph name index.

                this.glyphNameIndex = new ushort[count];

                int numExtraNames = 0;

                for (int i = 0; i < count; i++)
                {
                    this.glyphNameIndex[i] = reader.ReadUInt16();
                    // Indexes 0 to 257 name glyphs of the standard Macintosh set; each entry above
                    // 257 adds one to the number of Pascal strings read next.
                    if (this.glyphNameIndex[i] > 257) // there are extra names other than mac names
                    {
                        numExtraNames += 1;
                    }
                }

                // extra names are there
                this.glyphNames = new string[numExtraNames];

                for (int i = 0; i < numExtraNames; i++)
                {
                    glyphNames[i] = this.ReadPascalString(reader);
                }
            }
        }

        /// Reads 1 string from the table
        private string ReadPascalString(FontReader reader)
        {
            string name = "";
            // Reads one length byte, then that many bytes, each widened to a char.
            int size = reader.ReadSByte();
            for (int i = 0; i < size; i++)
            {
                name += (char)reader.ReadByte();
            }
            return name;
        }

        /// Parses the table
        protected override void ReadFrom(FontReader reader)
        {

            // The header fields are read in table order, and ReadGlyphNames continues from the
            // same reader position.
            this.format = reader.ReadBytes(4);
            this.italicAngle = reader.ReadBytes(4);
            this.underlinePosition = reader.ReadInt16();
            this.underlineThickness = reader.ReadInt16();
            this.isFixedPitch = reader.ReadUInt32();
            this.minMemType42 = reader.ReadUInt32();
            this.maxMemType42 = reader.ReadUInt32();
            this.minMemType1 = reader.ReadUInt32();
            this.maxMemType1 = reader.ReadUInt32();

            ReadGlyphNames(reader);
        }

        /// Verify if the table has the right format
        private void ValidateFormat(float type)
        {
            // The float comparison is exact, so 2.5 (00 02 80 00) is rejected along with every
            // other value.
            if (type != 1f && type != 2f && type != 3f)
            {
                throw new Exception(@"Invalid Post format in Font File");
            }
        }

        private void WriteGlyphNames(TableWriter writer)
        {
            float type = this.GetVersion();
            ValidateFormat(type);
            // Type 2.0 Post table is the only one with glyph names
            if (type == 2.0f)
            {
                writer.WriteUInt16((ushort)this.glyphNameIndex.Length);
                for (int i = 0; i < this.glyphNameIndex.Length; i++)
                {
                    writer.WriteUInt16(this.glyphNameIndex[i]);
                }

                for (int i = 0; i < this.glyphNames.Length; i++)
                {
                    this.WritePascalString(writer, this.glyphNames[i]);
                }

            }
        }

        /// writes a pascal string to the subset
        private void WritePascalString(TableWriter writer, String str)
        {
            // Writes a length byte and then one byte per char, mirroring ReadPascalString; only
            // the low 8 bits of each char are kept.
            writer.WriteSByte((sbyte)str.Length);

            for (int i = 0; i < str.Length; i++)
            {
                writer.WriteByte((byte)str[i]);
            }
        }

        protected override void WriteTo(TableWriter writer)
        {
            writer.WriteBytes(format);
            writer.WriteBytes(italicAngle);
            writer.WriteInt16(underlinePosition);
            writer.WriteInt16(underlineThickness);
            writer.WriteUInt32(isFixedPitch);
            writer.WriteUInt32(minMemType42);
            writer.WriteUInt32(maxMemType42);
            writer.WriteUInt32(minMemType1);
            writer.WriteUInt32(maxMemType1);

            WriteGlyphNames(writer);
        }
        /// Converts a 4 byte hex data to real representation.
        internal static float ParseFixed(byte[] b)
        {
            // Any array that is not exactly four bytes long yields 0.
            if (b.Length != 4)
                return 0.0f;

            byte[] con = new byte[4];

            // the font file stores Fixed values in big endian form, so shuffle the bytes
            // if the system is little-endian.
            if (BitConverter.IsLittleEndian)
            {
                // The bytes are reversed on little-endian hosts so that con[2..3] hold the integer
                // part and con[0..1] the fraction, both then read natively.
                for (int i = 0; i < 4; i++) { con[i] = b[4 - i - 1]; }
            }
            else
            {
                for (int i = 0; i < 4; i++) { con[i] = b[i]; }
            }

            // For example, 00 02 80 00 gives val1 = 2 and val2 = 0x8000, so 2 + 32768/65536 = 2.5;
            // FF F4 80 00 gives -12 + 0.5 = -11.5, the signed 16.16 value.
            short val1 = BitConverter.ToInt16(con, 2);
            ushort val2 = BitConverter.ToUInt16(con, 0);

            if (val2 != 0)
            {
                return Convert.ToSingle(val1 + val2 / 65536.0);
            }
            return Convert.ToSingle(val1);
        }

        /// <summary>
        /// Drops all four arrays; the numeric header fields keep their values.
        /// </summary>
        internal override void Release()
        {
            this.format = null;
            this.glyphNameIndex = null;
            this.glyphNames = null;
            this.italicAngle = null;
        }
    }
}
