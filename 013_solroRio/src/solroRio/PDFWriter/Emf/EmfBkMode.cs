namespace solroRio.PDFWriter.Emf {
    /// <summary>
    /// There is no member for 2.
    /// </summary>
    internal enum EmfBkMode {
        Start = 0,
        Line = 1,
        Bezier = 3
    } // enum EmfBkMode
} // Namespace
