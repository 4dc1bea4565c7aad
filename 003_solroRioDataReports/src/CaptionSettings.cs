/*
 * Copies a barcode's caption alignment, font, spacing and caption type into fields at
 * construction. The Font is the same object the barcode holds, not a copy.
 */
using System.Drawing;
using solroRio.DataReports.Barcodes;
namespace solroRio.DataReports
{
    internal class CaptionSettings
    {
        internal TextAlignment CaptionAlignment;
        internal Font CaptionFont;
        internal float CaptionSpace;
        internal CaptionType CaptionType;
        internal CaptionSettings(ref obtaDexBarcode barcode)
        {
            CaptionAlignment = barcode.CaptionAlignment;
            CaptionFont = barcode.CaptionFont;
            CaptionSpace = barcode.CaptionSpace;
            CaptionType = barcode.CaptionType;
        }
    }
}
