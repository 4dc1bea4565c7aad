using System;
using System.Collections.Generic;
using System.Text;

namespace solroRio.PDFWriter
{
    /// <summary>One record of a font's table directory: tag, checksum, offset and length of a table.</summary>
    internal class TableDirectoryEntry
    {
        internal string Tag;
        internal uint CheckSum;
        internal uint Offset;
        internal uint Length;

        internal TableDirectoryEntry(string tag)
        {
            this.Tag = tag;
        }
    }

    /// <summary>
    /// The table directory of one font (Font2): the offset subtable at the font's start (its offset inside a
    /// collection) and one entry per table. When a subset is written it lists the tables that were copied, and
    /// it fills in their offsets, checksums and the head table's checkSumAdjustment.
    /// </summary>
    internal class TableDirectoryReader
    {
        private Font2 font;
        private uint sfntVersion = 0x00010000u;
        private List<TableDirectoryEntry> entries = new List<TableDirectoryEntry>();
        private int start;

        internal TableDirectoryReader(Font2 font)
        {
            this.font = font;
        }

        internal int Count
        {
            get { return entries.Count; }
        }

        internal TableDirectoryEntry GetEntry(string tag)
        {
            foreach (TableDirectoryEntry entry in entries)
            {
                if (entry.Tag == tag)
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>Lists a table of the font being built (once).</summary>
        internal void Add(string tag)
        {
            if (this.GetEntry(tag) == null)
            {
                entries.Add(new TableDirectoryEntry(tag));
            }
        }

        /// <summary>Records where a written table lies.</summary>
        internal TableDirectoryEntry SetEntry(string tag, int offset, int length)
        {
            this.Add(tag);
            TableDirectoryEntry entry = this.GetEntry(tag);
            entry.Offset = (uint)offset;
            entry.Length = (uint)length;
            return entry;
        }

        /// <summary>Reads the directory at the font's offset in the file.</summary>
        internal void b(FontReader reader)
        {
            reader.Seek((int)font.GetFontIndex());
            this.sfntVersion = reader.ReadUInt32();
            int count = reader.ReadUInt16();
            // searchRange, entrySelector and rangeShift follow from the count.
            reader.Skip(6);
            entries.Clear();
            for (int i = 0; i < count; i++)
            {
                TableDirectoryEntry entry = new TableDirectoryEntry(Encoding.ASCII.GetString(reader.ReadBytes(4)));
                entry.CheckSum = reader.ReadUInt32();
                entry.Offset = reader.ReadUInt32();
                entry.Length = reader.ReadUInt32();
                entries.Add(entry);
            }
        }

        /// <summary>The CFF table of an OpenType font, or null when the font has TrueType outlines.</summary>
        internal CffTable a(string tag)
        {
            TableDirectoryEntry entry = this.GetEntry(tag);
            return entry == null ? null : new CffTable(entry);
        }

        /// <summary>Takes the version of the source font; the tables copied before are listed in tag order.</summary>
        internal void a(TableDirectoryReader source)
        {
            this.sfntVersion = source.sfntVersion;
            entries.Sort((x, y) => string.CompareOrdinal(x.Tag, y.Tag));
        }

        /// <summary>Writes the offset subtable and room for the entries, which c and d fill in.</summary>
        internal void e(TableWriter writer)
        {
            this.start = writer.GetPosition();
            int count = entries.Count;
            int power = 1;
            int log = 0;
            while (power * 2 <= count)
            {
                power *= 2;
                log++;
            }
            writer.WriteUInt32(sfntVersion);
            writer.WriteUInt16((ushort)count);
            writer.WriteUInt16((ushort)(power * 16));
            writer.WriteUInt16((ushort)log);
            writer.WriteUInt16((ushort)(count * 16 - power * 16));
            writer.WriteBytes(new byte[16 * count]);
        }

        /// <summary>Writes each entry's tag, offset and length.</summary>
        internal void c(TableWriter writer)
        {
            int end = writer.GetPosition();
            writer.SeekTo(start + 12);
            foreach (TableDirectoryEntry entry in entries)
            {
                writer.WriteBytes(Encoding.ASCII.GetBytes(entry.Tag));
                writer.WriteUInt32(entry.CheckSum);
                writer.WriteUInt32(entry.Offset);
                writer.WriteUInt32(entry.Length);
            }
            writer.SeekTo(end);
        }

        /// <summary>Computes each table's checksum over the written bytes and writes it into its entry.</summary>
        internal void d(TableWriter writer)
        {
            int end = writer.GetPosition();
            for (int i = 0; i < entries.Count; i++)
            {
                TableDirectoryEntry entry = entries[i];
                entry.CheckSum = writer.ComputeChecksum((int)entry.Offset, (int)entry.Length);
                writer.SeekTo(start + 12 + 16 * i + 4);
                writer.WriteUInt32(entry.CheckSum);
            }
            writer.SeekTo(end);
        }

        /// <summary>Computes the checksum of the whole font and hands the head table its checkSumAdjustment.</summary>
        internal void b(TableWriter writer)
        {
            uint sum = writer.ComputeChecksum(0, writer.GetLength());
            font.GetHeadTable().SetCheckSumAdjustment(unchecked(0xB1B0AFBAu - sum));
        }

        internal void a()
        {
            entries.Clear();
        }
    }
}
