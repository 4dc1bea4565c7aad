/*
 * Copies a barcode's auto-size flag, barcode type, orientation, System.Drawing graphics unit and
 * horizontal and vertical resolution into fields once, at construction.
 */
using System.Drawing;
using solroRio.DataReports.Barcodes;
namespace solroRio.DataReports
{
    internal class LayoutSettings
    {
        internal bool AutoSize;
        internal BarCodeType BarcodeType;
        internal Orientation Orientation;
        internal GraphicsUnit Unit;
        internal float DpiX;
        internal float DpiY;
        internal LayoutSettings(ref obtaDexBarcode barcode)
        {
            AutoSize = barcode.AutoSize;
            BarcodeType = barcode.BarcodeType;
            Orientation = barcode.Orientation;
            Unit = barcode.Unit;
            DpiX = barcode.DpiX;
            DpiY = barcode.DpiY;
        }
    }
}
