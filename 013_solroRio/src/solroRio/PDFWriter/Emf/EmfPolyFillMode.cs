/*
 * Fill kinds numbered 0 to 4, with SolidColor as the default value.
 */
namespace solroRio.PDFWriter.Emf {
    internal enum EmfPolyFillMode {
        SolidColor = 0,
        HatchFill = 1,
        TextureFill = 2,
        PathGradient = 3,
        LinearGradient = 4
    } // enum EmfPolyFillMode
} // Namespace
