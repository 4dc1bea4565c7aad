namespace solroRio.PDFWriter
{
    /// <summary>What a subset keeps: the character codes, the glyph ids and the name of the new font.</summary>
    internal class SubsetOptions
    {
        /// <summary>Character codes of the subset, ascending (for a cmap of the subset).</summary>
        internal ushort[] a;

        /// <summary>Glyph ids kept in glyf; the others stay empty so ids keep their numbers.</summary>
        internal ushort[] b;

        /// <summary>Name of the subset font.</summary>
        internal string c;
    }
}
