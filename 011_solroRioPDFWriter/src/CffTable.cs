namespace solroRio.PDFWriter
{
    /// <summary>
    /// The 'CFF ' table of an OpenType font with PostScript outlines: where its bytes lie in the file. Font2 reads
    /// them whole (CffData); such a font is embedded as it is, not subset.
    /// </summary>
    internal class CffTable
    {
        private TableDirectoryEntry entry;

        internal CffTable(TableDirectoryEntry entry)
        {
            this.entry = entry;
        }

        /// <summary>Offset of the table in the font file.</summary>
        internal int c()
        {
            return (int)entry.Offset;
        }

        /// <summary>Length of the table in bytes.</summary>
        internal int d()
        {
            return (int)entry.Length;
        }
    }
}
