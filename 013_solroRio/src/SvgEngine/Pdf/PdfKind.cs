namespace SvgEngine.Pdf {
    /// <summary>
    /// Where a marker goes on a shape's vertices (MarkerElement.DrawMarker): a the start, b the middle ones, c the end.
    /// </summary>
    internal enum PdfKind {
        a = 0,
        b = 1,
        c = 2
    } // enum PdfKind
} // Namespace
