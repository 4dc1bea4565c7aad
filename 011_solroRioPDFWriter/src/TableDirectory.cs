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

        internal virtual void ReadHeader(BigEndianReader reader)
        {
            reader.c(0);
            this.SfntVersion = reader.rz(4);
            this.HeaderWord = reader.b();
            count = reader.b();
            offsets = new uint[count];
            for (int i = 0; i < count; i++)
            {
                offsets[i] = reader.b();
            }
        }

        /// <summary>
        /// Reads the 32-bit value at byte 4. Only 0x10000 selects the plain TrueType directory, and
        /// any other value selects the OpenType form.
        /// </summary>
        internal static TableDirectory ReadDirectory(BigEndianReader reader)
        {
            reader.c(4);
            if (reader.b() != 0x10000u)
            {
                return new OpenTypeDirectory();
            }
            return new TrueTypeDirectory();
        }
    }
}
