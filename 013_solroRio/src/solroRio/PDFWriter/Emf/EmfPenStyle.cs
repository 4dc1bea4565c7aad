/*
 * Pen styles numbered 1 to 5; no member has value 0, so default(EmfPenStyle) names none of them.
 */
namespace solroRio.PDFWriter.Emf {
    internal enum EmfPenStyle {
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        Custom = 5
    } // enum EmfPenStyle
} // Namespace
