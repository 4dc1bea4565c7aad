/*
 * Object kinds numbered 0 to 9, from Invalid through brush, pen and path to CustomLineCap.
 */
namespace solroRio.PDFWriter.Emf {
    internal enum EmfMapMode {
        Invalid = 0,
        Brush = 1,
        Pen = 2,
        Path = 3,
        Region = 4,
        Image = 5,
        Font = 6,
        StringFormat = 7,
        ImageAttributes = 8,
        CustomLineCap = 9
    } // enum EmfMapMode
} // Namespace
