/*
 * Numbers brush styles from 0, Solid, to 5, DibPattern; Solid is the default value.
 */
namespace solroRio.PDFWriter.Emf {
    internal enum EmfBrushStyle {
        Solid = 0,
        Null = 1,
        Hatched = 2,
        Pattern = 3,
        Indexed = 4,
        DibPattern = 5
    } // enum EmfBrushStyle
} // Namespace
