namespace solroRio.PDFWriter.Emf {
    /// <summary>
    /// Zero is the default value.
    /// </summary>
    internal enum EmfFlag {
        Alternate = 0,
        Winding = 1
    } // enum EmfFlag
} // Namespace
