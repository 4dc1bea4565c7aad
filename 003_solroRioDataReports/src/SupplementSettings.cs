/*
 * Copies a barcode's UPC supplement kind, supplement text and left padding into fields once, when
 * constructed.
 */
using solroRio.DataReports.Barcodes;
namespace solroRio.DataReports
{
    internal class SupplementSettings
    {
        internal UPCSupplement Supplement;
        internal string SupplementText;
        internal float SupplementLeftPad;
        internal SupplementSettings(ref obtaDexBarcode barcode)
        {
            Supplement = barcode.UPCSupplement;
            SupplementText = barcode.UPCSupplementText;
            SupplementLeftPad = barcode.SupplementLeftPad;
        }
    }
}
