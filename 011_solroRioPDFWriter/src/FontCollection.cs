using System.Linq;
namespace solroRio.PDFWriter
{
    internal class FontCollection
    {
        /// <summary>
        /// Only slot 0 is ever filled, and the other slots stay null, which the indexer skips.
        /// </summary>
        private Font2[] fonts;

        internal FontCollection()
        {

        }

        /// Method to index into this array with the name of the font.
        internal Font2 this[string name]
        {
            get
            {
                foreach (Font2 font in fonts)
                {
                    // Matching is done on the full name, name ID 4, and not on the family name.
                    if (font != null && Helper.StringEquals(font.GetNameTable().GetFullName(), name, true))
                    {
                        return font;
                    }
                }
                return null;
            }
        }

        /// reads the font information from the stream and returns the first font in the file
        internal Font2 LoadFont(BigEndianReader reader, string name)
        {
            Font2 font = null;

            // read the version and number of fonts from the stream
            reader.rx(0);
            TableDirectory directory = TableDirectory.ReadDirectory(reader);

            // load the fonts in .ttc font collection file
            directory.ReadHeader(reader);

            // For true type collection file type we will handle only 1 font in the collection.
            if (directory.GetNumTables() > 0)
            {
                // Only the first offset in the directory is used, so only the first font of a
                // collection is loaded.
                font = new Font2(directory.GetTableOffsets()[0]);

                // The directory and name table are read before the full parse.
                font.ReadGlyphTables(reader);
                font.ReadFrom(reader);

                fonts = new Font2[directory.GetNumTables()];
                fonts[0] = font;
            }
            return font;
        }
    }
}
