namespace SvgEngine.Pdf {
    /// <summary>
    /// Zero means no output type was chosen.
    /// </summary>
    internal enum PdfKind {
        None = 0,
        Standard = 1,
        Compressed = 2
    } // enum PdfKind
} // Namespace
