/*
 * Copies a barcode's code-text alignment, symbol flag, font, spacing and visibility into fields at
 * construction. The font is a shared reference, and the other values are copied once.
 */
using System.Drawing;
using solroRio.DataReports.Barcodes;
namespace solroRio.DataReports
{
    internal class CodeTextSettings
    {
        internal TextAlignment CodeTextAlignment;
        internal bool CodeTextAsSymbol;
        internal Font CodeTextFont;
        internal float CodeTextSpace;
        internal bool CodeTextVisible;
        internal CodeTextSettings(ref obtaDexBarcode barcode)
        {
            CodeTextAlignment = barcode.CodeTextAlignment;
            CodeTextAsSymbol = barcode.CodeTextAsSymbol;
            CodeTextFont = barcode.CodeTextFont;
            CodeTextSpace = barcode.CodeTextSpace;
            CodeTextVisible = barcode.CodeTextVisible;
        }
    }
}
