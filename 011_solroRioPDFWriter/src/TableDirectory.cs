/*
 * Reads a font collection header. ReadDirectory peeks at the word at byte 4 to choose the
 * subclass, then ReadHeader rewinds and reads the 4-byte tag, a header word, a count and that many
 * 32-bit offsets. FontCollection uses the count and the first offset to build its font.
 */
namespace solroRio.PDFWriter
{
    internal class TableDirectory
    {
        private uint count;
        private uint[] offsets;
        internal byte[] SfntVersion;
        internal uint HeaderWord;

        internal uint GetNumTables()
        {
            return count;
        }

        internal uint[] GetTableOffsets()
        {
            return offsets;
        }

        internal virtual void ReadHeader(FontReader reader)
        {
            reader.Seek(0);
            this.SfntVersion = reader.ReadBytes(4);
            this.HeaderWord = reader.ReadUInt32();
            count = reader.ReadUInt32();
            offsets = new uint[count];
            for (int i = 0; i < count; i++)
            {
                offsets[i] = reader.ReadUInt32();
            }
        }

        internal static TableDirectory ReadDirectory(FontReader reader)
        {
            reader.Seek(4);
            // 0x10000 is 1.0 in 16.16 fixed point; any other value, such as 0x20000, selects
            // OpenTypeDirectory, which reads three extra words.
            if (reader.ReadUInt32() != 0x10000u)
            {
                return new OpenTypeDirectory();
            }
            return new TrueTypeDirectory();
        }
    }
}
