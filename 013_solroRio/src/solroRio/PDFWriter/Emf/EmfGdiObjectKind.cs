/*
 * Pixel formats, each given as a fixed integer code; Undefined, at zero, is the default value.
 */
namespace solroRio.PDFWriter.Emf {
    internal enum EmfGdiObjectKind {
        Undefined = 0,
        /// <summary>
        /// Members are not in ascending numeric order, so compare against named members rather than
        /// value ranges.
        /// </summary>
        Format1bppIndexed = 196865,
        Format4bppIndexed = 197634,
        Format8bppIndexed = 198659,
        Format16bppGrayScale = 1052676,
        Format16bppRgb555 = 135173,
        Format16bppRgb565 = 135174,
        Format16bppArgb1555 = 397319,
        Format24bppRgb = 137224,
        Format32bppRgb = 139273,
        Format32bppArgb = 2498570,
        Format32bppPArgb = 925707,
        Format48bppRgb = 1060876,
        Format64bppArgb = 3424269,
        Format64bppPArgb = 1720334
    } // enum EmfGdiObjectKind
} // Namespace
